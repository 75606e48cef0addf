/*
 * Runs the equipment unlock screen. UpdateEquipmentData rebuilds the lock state from LootManager's
 * ID lists and sorts every known ID into four kind lists by ID / 10000. SwitchToTargetPage shows
 * one of those lists as pooled UnlockBox entries, each marked locked or unlocked. Start wires the
 * four tab buttons, the scroll buttons and a button that clears all unlocks. UnlockBox entries
 * call back into UnlockIt, OnPEnter and OnPExit, which unlock and save, or show the detail panel
 * beside the hovered box. m_LastChosenBtn carries the current tab between calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class EquipmentUnlockPanel : MonoBehaviour, IUnlockFunction
{
    
    [Tooltip("装备框预制体")]
    public UnlockBox UIBoxPre;
    [Tooltip("初始锁定装备用根节点")]
    public RectTransform Root_OriLockParent;

    [Header("标签按钮")]
    /// <summary> 装甲标签按钮UI引用 </summary>
    [Tooltip("装甲标签按钮")]
    public EventSingleButton Btn_Armor;
    /// <summary> 引擎标签按钮UI引用 </summary>
    [Tooltip("引擎标签按钮")]
    public EventSingleButton Btn_Engine;
    /// <summary> 核心标签按钮UI引用 </summary>
    [Tooltip("核心标签按钮")]
    public EventSingleButton Btn_Core;
    /// <summary> 武器标签按钮UI引用 </summary>
    [Tooltip("武器标签按钮")]
    public EventSingleButton Btn_Weapon;
    /// <summary> 总标题UI引用 </summary>
    [Tooltip("总标题")]
    public Text TitleText;

    /// <summary> 子界面展示框UI引用 </summary>
    [Tooltip("装备说明面板")]
    public EquipmentDetailPanel EDetailPanel;
    /// <summary> 解锁进度条UI引用 </summary>
    [Tooltip("解锁进度条")]
    public Image UnlockProcessBar;
    /// <summary> 解锁费用 </summary>
    [Tooltip("每装等解锁金额")]
    public int CostEachLv;

    //展示列表中的装备框复用
    protected List<Transform> m_SpawnedItemList = new List<Transform>();

    //装备栏表
    /// <summary> 完整ID表 </summary>
    public List<int> OriLockedEquipList = new List<int>();
    /// <summary>
    /// These per-kind ID lists are filled by UpdateEquipmentData, and an ID enters a list only once
    /// however often that runs.
    /// </summary>
    protected List<int> m_ArmorIDList = new List<int>();
    protected List<int> m_EngineIDList = new List<int>();
    protected List<int> m_CoreIDList = new List<int>();
    protected List<int> m_WeaponIDList = new List<int>();

    [Tooltip("解锁操作提示")]
    public Text Lab_UnlockKeyTip;
    [Tooltip("")]
    public ScrollRect ContentScroll;
    protected RectTransform m_ContentScrollRect;

    [Tooltip("")]
    public EventSingleButton Btn_ContentUp;
    [Tooltip("")]
    public EventSingleButton Btn_ContentDown;
    [Tooltip("")]
    public float ScrollPix;
    /// <summary>
    /// Normalized scroll step per second, equal to ScrollPix divided by the scroll view's height
    /// and recalculated whenever a page is displayed.
    /// </summary>
    protected float m_ScrollSpd;

    /// <summary> 上一个选择的按钮 </summary>
    protected EventSingleButton m_LastChosenBtn;

    [Tooltip("test only")]
    public Button Btn_LockAllBtn;

    private void Start()
    {
        //页签按钮AddListener
        Btn_Armor.OnClickEvent += STArmorPage;
        Btn_Engine.OnClickEvent += STEnginePage;
        Btn_Core.OnClickEvent += STCorePage;
        Btn_Weapon.OnClickEvent += STWeaponPage;

        // The texts are written once now and again on every language change event.
        UpdateUIText();
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;

        //默认开启为高亮的选项，只是为了更新不能为空
        STArmorPage();

        // Clearing every unlock record and then rebuilding puts all initially locked items back to
        // locked, saves that state, and shows the armor tab again.
        Btn_LockAllBtn.onClick.AddListener(() => {
            LootManager.LootMngIns.CurUnlockedEIDList.Clear();
            UpdateEquipmentData();
            MMArchiveManager.ArchiveMngIns.SaveArchive();
            STArmorPage();
        });

        // Click and hold both call the scroll step, so a held button scrolls on each hold event as
        // well as on the click.
        Btn_ContentUp.OnClickEvent += KeepScrollUp;
        Btn_ContentUp.OnHoldClickEvent += KeepScrollUp;

        Btn_ContentDown.OnClickEvent += KeepScrollDown;
        Btn_ContentDown.OnHoldClickEvent += KeepScrollDown;
        if (ContentScroll)
        {
            m_ContentScrollRect = ContentScroll.GetComponent<RectTransform>();
        }
        
    }
    void UpdateUIText()
    {
        TitleText.text = UITextManager.UnlockEquip_Title;

        // Each tab has three text components for its normal, chosen and pointer-over looks, and
        // all of them get the same string.
        Btn_Armor.RelText.text
        = Btn_Armor.RelTextOnChoose.text
        = Btn_Armor.RelTextOnPEnter.text
        = UITextManager.ArmorBox;
        Btn_Engine.RelText.text
        = Btn_Engine.RelTextOnPEnter.text
        = Btn_Engine.RelTextOnChoose.text
        = UITextManager.EngineBox;
        Btn_Core.RelText.text
        = Btn_Core.RelTextOnChoose.text
        = Btn_Core.RelTextOnPEnter.text
        = UITextManager.CoreBox;
        Btn_Weapon.RelText.text
        = Btn_Weapon.RelTextOnChoose.text
        = Btn_Weapon.RelTextOnPEnter.text
        = UITextManager.WeaponBox;

        Lab_UnlockKeyTip.text = UITextManager.UnlockPAb_KeyTip;
    }

    /// <summary> 更新装备数据（在关闭装备解锁面板时执行） </summary>
    public void UpdateEquipmentData()
    {
        // The locked list is rebuilt from scratch on each run, while the kind lists and
        // OriLockedEquipList are only added to.
        LootManager.LootMngIns.CurLockedEIDList.Clear();
        for (int i = 0; i < LootManager.LootMngIns.AllEIDList.Count; i++)
        {
            string[] temp = MetalMindGameManager.GMInstance.GetEDataByID(LootManager.LootMngIns.AllEIDList[i]);           
            if (temp != null)
            {
                // An ID counts as initially locked when field 21 of its data row is not empty.
                if (temp[21] != string.Empty)
                {
                    LootManager.LootMngIns.CurLockedEIDList.Add(LootManager.LootMngIns.AllEIDList[i]);
                    OriLockedEquipList.Add(LootManager.LootMngIns.AllEIDList[i]);
                }
                // The kind comes from ID / 10000: for example 20315 / 10000 is 2, so that ID goes
                // in the armor list, and IDs outside 1 to 4 join no tab.
                switch (LootManager.LootMngIns.AllEIDList[i] / 10000)
                {
                    case 1:
                        if (!m_WeaponIDList.Contains(LootManager.LootMngIns.AllEIDList[i]))
                        {
                            m_WeaponIDList.Add(LootManager.LootMngIns.AllEIDList[i]);
                        }
                        
                        break;
                    case 2:
                        if (!m_ArmorIDList.Contains(LootManager.LootMngIns.AllEIDList[i]))
                        {
                            m_ArmorIDList.Add(LootManager.LootMngIns.AllEIDList[i]);
                        }
                        
                        break;
                    case 3:
                        if (!m_EngineIDList.Contains(LootManager.LootMngIns.AllEIDList[i]))
                        {
                            m_EngineIDList.Add(LootManager.LootMngIns.AllEIDList[i]);
                        }
                        
                        break;
                    case 4:
                        if (!m_CoreIDList.Contains(LootManager.LootMngIns.AllEIDList[i]))
                        {
                            m_CoreIDList.Add(LootManager.LootMngIns.AllEIDList[i]);
                        }
                        
                        break;
                    default:
                        break;
                }
            }
        }
        // Unlock records for IDs that are not in the locked list are dropped; they are gathered
        // first and removed afterwards so the list is not changed while it is being walked.
        List<int> tempList = new List<int>();
        for (int i = 0; i < LootManager.LootMngIns.CurUnlockedEIDList.Count; i++)
        {
            if (!LootManager.LootMngIns.CurLockedEIDList.Contains(LootManager.LootMngIns.CurUnlockedEIDList[i]))
            {
                tempList.Add(LootManager.LootMngIns.CurUnlockedEIDList[i]);
            }
        }
        for (int i = 0; i < tempList.Count; i++)
        {
            LootManager.LootMngIns.CurUnlockedEIDList.Remove(tempList[i]);
        }
        // Every remaining unlocked ID is then taken out of the locked list. Example: locked
        // {10001, 20002} with unlocked {10001, 30005} ends with unlocked {10001} and locked
        // {20002}.
        for (int i = LootManager.LootMngIns.CurUnlockedEIDList != null ? LootManager.LootMngIns.CurUnlockedEIDList.Count : 0, j = 0; j < i; j++)
        {
            if (LootManager.LootMngIns.CurLockedEIDList.Contains(LootManager.LootMngIns.CurUnlockedEIDList[j]))
            {
                LootManager.LootMngIns.CurLockedEIDList.Remove(LootManager.LootMngIns.CurUnlockedEIDList[j]);
            }
        }
        //执行一次期望锁定装备ID
        LootManager.LootMngIns.ExpectLockedEquipID(LootManager.LootMngIns.CurLockedEIDList);
        //重置默认开启
        m_LastChosenBtn = Btn_Engine;
    }
    /// <summary>打开解锁面板
    /// </summary>
    public void OpenUnlockPanel()
    {
        // Player actions are switched off with this panel as the source, and CloseUnlockPanel
        // makes the matching call with true.
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(false, gameObject);
        gameObject.SetActive(true);
        // Opening always asks for the armor tab, but if armor is already the chosen tab the list
        // is not rebuilt.
        STArmorPage();
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.EquipmentUnlock);
    }
    /// <summary>关闭解锁面板
    /// </summary>
    public void CloseUnlockPanel()
    {
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(true, gameObject);
        
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
        Btn_Armor.ChangeButtonActionState(1, false);
        Btn_Engine.ChangeButtonActionState(1, false);
        Btn_Core.ChangeButtonActionState(1, false);
        Btn_Weapon.ChangeButtonActionState(1, false);
        gameObject.SetActive(false);
        EDetailPanel.gameObject.SetActive(false);
    }

    public void KeepScrollUp()
    {
        if (ContentScroll == null)
        {
            return;
        }
        // Time.unscaledDeltaTime keeps the scroll pace when the time scale is slowed or zero; with
        // m_ScrollSpd at 0.5 and a 0.02 s frame, the position moves 0.01.
        ContentScroll.normalizedPosition += new Vector2(0, m_ScrollSpd) * Time.unscaledDeltaTime;
    }
    public void KeepScrollDown()
    {
        if (ContentScroll == null)
        {
            return;
        }
        ContentScroll.normalizedPosition += new Vector2(0, -m_ScrollSpd) * Time.unscaledDeltaTime;
    }
    /// <summary>默认/StV，显示装甲页签
    /// </summary>
    protected void STArmorPage()
    {
        SwitchToTargetPage(0);
    }
    protected void STEnginePage()
    {
        SwitchToTargetPage(1);
    }
    protected void STCorePage()
    {
        SwitchToTargetPage(2);
    }
    protected void STWeaponPage()
    {
        SwitchToTargetPage(3);
    }
    protected void SwitchToTargetPage(int pageIndex)
    {
        // Indexes 0 to 3 map to armor, engine, core and weapon. Choosing the tab already shown
        // returns at once. Otherwise the old tab loses its highlight, the new list is laid out and
        // the new tab is highlighted at the end. UpdateEquipmentData leaves m_LastChosenBtn at
        // Btn_Engine, so a following armor switch is not stopped by this check.
        switch (pageIndex)
        {
            case 0:
                if (m_LastChosenBtn == Btn_Armor)
                {
                    return;
                }
                m_LastChosenBtn.ChangeButtonActionState(2, false);
                m_LastChosenBtn = Btn_Armor;
                SpawnAndDisplayEqList(m_ArmorIDList);
                break;
            case 1:
                if (m_LastChosenBtn == Btn_Engine)
                {
                    return;
                }
                m_LastChosenBtn.ChangeButtonActionState(2, false);
                SpawnAndDisplayEqList(m_EngineIDList);
                m_LastChosenBtn = Btn_Engine;
                break;
            case 2:
                if (m_LastChosenBtn == Btn_Core)
                {
                    return;
                }
                m_LastChosenBtn.ChangeButtonActionState(2, false);
                SpawnAndDisplayEqList(m_CoreIDList);
                m_LastChosenBtn = Btn_Core;
                break;
            case 3:
                if (m_LastChosenBtn == Btn_Weapon)
                {
                    return;
                }
                m_LastChosenBtn.ChangeButtonActionState(2, false);
                SpawnAndDisplayEqList(m_WeaponIDList);
                m_LastChosenBtn = Btn_Weapon;
                break;
            // Any other index changes nothing but applies the highlight to the current tab again.
            default:break;
        }

        m_LastChosenBtn.ChangeButtonActionState(2, true);
        


    }
    /// <summary> 将装备栏更新到目标的组 </summary>
    /// <param name="IDList"> 装备ID表 </param>
    protected void SpawnAndDisplayEqList(List<int> IDList)
    {
        // All boxes from the previous page are re-parented to the panel and returned to the UI
        // pool before the new ones are spawned.
        int tempAmount = m_SpawnedItemList.Count;
        for (int i = 0; i < tempAmount; i++)
        {       
            m_SpawnedItemList[i].SetParent(transform);
            MetalMindGameManager.GMInstance.UIPool.Despawn(m_SpawnedItemList[i]);
        }
        m_SpawnedItemList.Clear();
        
        tempAmount = IDList.Count;
        //先铺上背景的未解锁图同时在原锁定list的装备不再复用出现
        for (int i = 0; i < tempAmount; i++)
        {
            // Only IDs that were initially locked get a box, and everything else in the kind list
            // is skipped.
            if (!OriLockedEquipList.Contains(IDList[i]))
            {
                continue;
            }
            var tempBox = MetalMindGameManager.GMInstance.UIPool.Spawn(UIBoxPre.transform, Root_OriLockParent).GetComponent<UnlockBox>();
            int tempCost = CurrencyMng.CurrencyMngIns.GetGearUnlockPrice(IDList[i]);
            tempBox.InitBox(IDList[i], IconManager.GetEquipIcon(IDList[i]), this, tempCost);
            // A box shows as locked while its ID is still in CurLockedEIDList and as unlocked
            // otherwise.
            if (LootManager.LootMngIns.CurLockedEIDList.Contains(IDList[i]))
            {
                tempBox.SetLockState(UnlockBox.StateOfUnlock.Locked);
            }
            else
            {
                tempBox.SetLockState(UnlockBox.StateOfUnlock.Unlocked);
            }
            //避免代码标记Bug
            tempBox.transform.localPosition = new Vector3(tempBox.transform.localPosition.x, tempBox.transform.localPosition.y, 0);
            // Spawned boxes are tracked so that the next page switch can return them to the pool.
            m_SpawnedItemList.Add(tempBox.transform);
        }
        // Example: a ScrollPix of 300 over a view 600 high gives 0.5, which is half the scroll
        // range per second of holding.
        m_ScrollSpd = ScrollPix / ContentScroll.GetComponent<RectTransform>().rect.height;
    }

    /// <summary> 将面板放在装备框的右侧。基于图层的找锚点的算法
    /// </summary>
    /// <param name="panelTrans"> 该面板的Transform </param>
    /// <param name="baseBox"> 作为基础的装备框 </param>
    /// <param name="baseYPos"> 基础――》面板Y的偏移量 </param>
    public void SetDetailPanelPosBesideAnBox(Transform panelTrans, Transform baseBox, float baseYPos, float offsetX)
    {
        // The panel is first reset to its parent's origin so that the world-space gap to the box
        // is measured from a known spot.
        panelTrans.localPosition = Vector3.zero;
        float posOffset = baseBox.position.x - panelTrans.position.x;
        // The x gap is multiplied by 10 and half the box width is added, so a gap of 2 next to a
        // box 100 wide moves the panel 70 to the right.
        panelTrans.localPosition += new Vector3(posOffset * 10 + Mathf.Abs(baseBox.GetComponent<RectTransform>().rect.width / 2), 0, 0);
        // baseYPos is then added as a plain local y offset, and OnPEnter passes -540.
        panelTrans.localPosition += new Vector3(0, baseYPos, 0);
    }

    #region 解锁功能测试代码
    public void UnlockIt(UnlockBox box)
    {
        // The unlock is recorded through LootManager and the archive is saved straight away, so
        // the unlock is kept on disk.
        LootManager.UnlockEquipment(box.RelID);
        
        MMArchiveManager.ArchiveMngIns.SaveArchive();
    }

    public void OnPEnter(UnlockBox box)
    {
        EDetailPanel.gameObject.SetActive(true);
        // The same ID / 10000 rule picks the kind for the detail panel; for an ID outside 1 to 4
        // the panel is shown with no new details.
        switch (box.RelID / 10000)
        {
            case 1:
                EDetailPanel.ShowEqDetailInfo(box.RelID, Equipment.EquipmentType.Weapon);
                break;
            case 2:
                EDetailPanel.ShowEqDetailInfo(box.RelID, Equipment.EquipmentType.Armor);
                break;
            case 3:
                EDetailPanel.ShowEqDetailInfo(box.RelID, Equipment.EquipmentType.Engine);
                break;
            case 4:
                EDetailPanel.ShowEqDetailInfo(box.RelID, Equipment.EquipmentType.Core);
                break;
            default:
                break;
        }
        // The box's unlock cost is written into the panel's RecycleSMText field.
        EDetailPanel.RecycleSMText.text =
            box.UnlockCost.ToString();
        SetDetailPanelPosBesideAnBox(EDetailPanel.transform, box.transform, -540.0F, 0);
    }

    public void OnPExit(UnlockBox box)
    {
        EDetailPanel.gameObject.SetActive(false);
    }

    public void UpdateUnlockProcess(float fillamount)
    {
        // Image.fillAmount clamps the value to the 0 to 1 range.
        UnlockProcessBar.fillAmount = fillamount;
    }

    public void LockIt(UnlockBox box)
    {
    }

    public void UpdateLockProcess(float fillAmout)
    {
    }

    #endregion
}
