/*
 * Drives the machine lab status panel. It shows, hides, positions and scrolls the panel, fills in
 * the stat values, and lists active fixed talents, random talents, chips and the active-ability
 * level. Awake collects the placeholder boxes under the three talent parent nodes and hides all
 * but the first of each. UpdatePassiveAbility reuses those boxes, spawns more from the UI pool
 * when needed and hides the ones left over. InitOutsideData sets the player and starts refreshing
 * the text on language change. Tweens in CurWorkingAmin are checked to report whether animations
 * have finished, and are played backwards to cancel them.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScanPropInfoManager : MonoBehaviour
{
    /// <summary>
    /// 用于处理信息框查看的相关事宜
    /// </summary>

    #region 角色状况总览面板
    [Tooltip("属性总览框体")]
    public BasicPureInfoBoxUI TotalPropertyPanel;
    [Tooltip("总框体的scrollRect")]
    public ScrollRect TotalPanelScroll;

    [Tooltip("属性名")]
    public List<Text> PropertiesHeader = new List<Text>();

    /// <summary>
    /// Backing flag for IsPropertyPanelOpen; only ShowPropertyPanel and ClosePropertyPanel change
    /// it.
    /// </summary>
    protected bool IsPropertyPanelOpened;
    public bool IsPropertyPanelOpen { get { return IsPropertyPanelOpened; } }

    protected float ScrollSpd = 0.55f;

    [Tooltip("背景")]
    public Image BackgroundImage;

    [Tooltip("属性面板登场位置")]
    public Transform OnTransformStagePos;

    [Tooltip("天赋面板登场位置")]
    public Transform OnTalnetStagePos;

    [Tooltip("属性面板退场位置")]
    public Transform OffStagePos;

    /// <summary>
    /// Set by InitOutsideData, or filled lazily from the global player in UpdatePropTotalScanBox.
    /// </summary>
    protected Player MyPlayer;

    /// <summary>
    /// Awake starts by closing the panel, so it begins hidden, off-stage and flagged as closed.
    /// </summary>
    protected ScanInfoEBox m_CurChosenEBox;

    #endregion


    private void Awake()
    {
        ClosePropertyPanel();

        // Collects the ImageTextBox components active under the node, including one on the node
        // itself, skipping the title. Each is hidden, and slot 0 is shown again as the slot that
        // carries the "none" message.
        ImageTextBox[] childBoxs = FixedPAbParentNode.GetComponentsInChildren<ImageTextBox>();
        for (int i = 0; i < childBoxs.Length; i++)
        {
            if (FixedTitle != childBoxs[i])
            {
                m_FixedPAbBoxList.Add(childBoxs[i]);
                childBoxs[i].gameObject.SetActive(false);
            }
        }
        // Each of the three nodes must yield at least one box, or this index fails.
        m_FixedPAbBoxList[0].gameObject.SetActive(true);

        childBoxs = RandomPAbParentNode.GetComponentsInChildren<ImageTextBox>();
        for (int i = 0; i < childBoxs.Length; i++)
        {
            if (RandomTitle != childBoxs[i])
            {
                m_RandomPAbBoxList.Add(childBoxs[i]);
                childBoxs[i].gameObject.SetActive(false);
            }
        }
        m_RandomPAbBoxList[0].gameObject.SetActive(true);

        childBoxs = ChipParentNode.GetComponentsInChildren<ImageTextBox>();
        for (int i = 0; i < childBoxs.Length; i++)
        {
            if (ChipTitle != childBoxs[i])
            {
                m_ChipListBoxList.Add(childBoxs[i]);
                childBoxs[i].gameObject.SetActive(false);
            }
        }
        m_ChipListBoxList[0].gameObject.SetActive(true);
    }

    public void InitOutsideData(Player player)
    {
        MyPlayer = player;
        UpdateUIText();
        // Later language changes re-run UpdateUIText, which also refreshes the talent
        // placeholders.
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;
    }

    protected void UpdateUIText()
    {
        // PropertiesHeader must hold at least 19 Text entries, assigned in this fixed order.
        PropertiesHeader[0].text = UITextManager.PlayDetail_WeaponDmg;
        PropertiesHeader[1].text = UITextManager.PlayDetail_WeaponAtkSpd;
        PropertiesHeader[2].text = UITextManager.PlayDetail_CritChance;
        PropertiesHeader[3].text = UITextManager.PlayDetail_CritDmg;
        PropertiesHeader[4].text = UITextManager.PlayDetail_HeatSpd;
        PropertiesHeader[5].text = UITextManager.PlayDetail_HeatTime;
        PropertiesHeader[6].text = UITextManager.PlayDetail_RotateSpd;
        PropertiesHeader[7].text = UITextManager.PlayDetail_DmgAvoid;
        PropertiesHeader[8].text = UITextManager.PlayDetail_MoveSpd;
        PropertiesHeader[9].text = UITextManager.PlayDetail_WeightPunish;
        PropertiesHeader[10].text = UITextManager.PlayDetail_ElecRecSpd;
        PropertiesHeader[11].text = UITextManager.PlayDetail_AbilitySth;
        PropertiesHeader[12].text = UITextManager.PlayDetail_AbilityLv;
        PropertiesHeader[13].text = UITextManager.PlayDetail_AbilityDes;
        PropertiesHeader[14].text = UITextManager.PlayDetail_BasicPAb;
        PropertiesHeader[15].text = UITextManager.PlayDetail_AdvanPAb;
        PropertiesHeader[16].text = UITextManager.PlayDetail_Chip;
        PropertiesHeader[17].text = UITextManager.PlayDetail_ActDissHeatRate;
        PropertiesHeader[18].text = UITextManager.PlayDetail_ActDissHeatCD;

        // The talent list is refreshed here too, because its empty-state messages come from
        // localized text.
        UpdatePassiveAbility();
        MainTitle.text = UITextManager.PlayDetail_StatusPanel;
        PropertyTitle.text = UITextManager.PlayDetail_Properties;
    }

    public void InitUIPos()
    {
        TotalPropertyPanel.transform.position = OffStagePos.position;
    }

    public bool InfoModuleIsFinish()
    {
        // Finished means no tweens are tracked in CurWorkingAmin.
        return (CurWorkingAmin.Count == 0) ? true : false;
    }

    public void InfoModuleCancle()
    {
        for (int i = 0; i < CurWorkingAmin.Count; i++)
        {
            // Each tracked tween is reversed toward its start; the list itself is left unchanged.
            CurWorkingAmin[i].PlayBackwards();
        }
    }
    #region 人物属性总览面板
    public void TogglePropertyPanel()
    {
        if (!IsPropertyPanelOpened)
        {
            ShowPropertyPanel();
        }
        else
        {
            ClosePropertyPanel();
        }
    }

    public void ShowPropertyPanel()
    {
        IsPropertyPanelOpened = true;
        TotalPropertyPanel.gameObject.SetActive(true);
        // Placement depends on the current lab module; for any other module the panel keeps its
        // last position, which is off-stage after ClosePropertyPanel.
        if (MachineLabUI.Instance.CurMachineLabModule == MachineLabUI.ModuleOfMachineLab.Transform)
        {
            TotalPropertyPanel.transform.position = OnTransformStagePos.position;
        }
        else if (MachineLabUI.Instance.CurMachineLabModule == MachineLabUI.ModuleOfMachineLab.TalentPool)
        {
            TotalPropertyPanel.transform.position = OnTalnetStagePos.position;
        }

        // The inventory detail panel is only checked and hidden when the equipped-gear detail
        // panel was active.
        if (MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.activeInHierarchy)
        {
            MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.SetActive(false);
            if (MachineLabUI.Instance.InventoryDetailPanel.gameObject.activeInHierarchy)
            {
                MachineLabUI.Instance.InventoryDetailPanel.gameObject.SetActive(false);
            }
        }
    }

    public void ClosePropertyPanel()
    {
        IsPropertyPanelOpened = false;
        TotalPropertyPanel.gameObject.SetActive(false);
        // Closing always parks the panel at the off-stage point, so the next open starts from a
        // known position.
        TotalPropertyPanel.transform.position = OffStagePos.position;
    }

    public void ScrollMyPanel(int towardIndex)
    {
        if (!IsPropertyPanelOpen)
        {
            return;
        }
        if (TotalPanelScroll == null)
        {
            return;
        }
        // Any direction other than 1 becomes −1; for example, 0 scrolls the same way as −1.
        towardIndex = (towardIndex == 1) ? 1 : -1;
        // Each call moves 120 content units, converted to a normalized step: with content 1200
        // units tall, each call changes the position by 0.1, and +1 moves toward the top.
        TotalPanelScroll.verticalNormalizedPosition += (120f / TotalPanelScroll.content.rect.height) * towardIndex;
    }
    #endregion
    #region
    /// <summary>
    /// 更新属性
    /// </summary>
    public void UpdateInfoAfterEquiping()
    {
        UpdatePropTotalScanBox();
    }

    public void UpdatePropTotalScanBox()
    {
        if (MyPlayer == null)
        {
            // Falls back to the global player when InitOutsideData has not set one.
            MyPlayer = MetalMindGameManager.PlayerSc;
        }
        // The player's property strings go to the panel's text boxes in the order returned.
        List<string> infor = MyPlayer.UpdatePropertytoPass();

        TotalPropertyPanel.AssignTextBoxValue(infor);
        UpdatePassiveAbility();
    }
    #endregion

    #region 天赋框相关
    [Header("天赋框相关")]
    [Tooltip("固定天赋框体父节点")]
    public RectTransform FixedPAbParentNode;
    [Tooltip("随机天赋框体父节点")]
    public RectTransform RandomPAbParentNode;
    [Tooltip("芯片框体父节点")]
    public RectTransform ChipParentNode;

    [Tooltip("已回收装备管理面板")]
    public StoreEquipTabManager StoreEquipTabMan;

    public Text FixedTitle;
    /// <summary>
    /// Fixed-talent display slots; slot 0 also shows the "no fixed talent" message. The list grows
    /// when more boxes are spawned.
    /// </summary>
    protected List<ImageTextBox> m_FixedPAbBoxList = new List<ImageTextBox>();

    public Text RandomTitle;
    /// <summary>
    /// Random-talent display slots, kept in the same way as the fixed-talent list.
    /// </summary>
    protected List<ImageTextBox> m_RandomPAbBoxList = new List<ImageTextBox>();

    public Text ChipTitle;
    /// <summary>
    /// Chip display slots, kept in the same way as the fixed-talent list.
    /// </summary>
    protected List<ImageTextBox> m_ChipListBoxList = new List<ImageTextBox>();

    [HideInInspector]
    public List<Text> m_CurSpawnedUIBox = new List<Text>();

    /// <summary>
    /// Tweens read by InfoModuleIsFinish and reversed by InfoModuleCancle.
    /// </summary>
    public List<Tweener> CurWorkingAmin = new List<Tweener>();

    protected Color m_DefImgColor;
    #endregion

    #region 已储存装备管理面板
    [Header("")]
    [Tooltip("已存储装备UI框的父节点")]
    public Transform StoredEBoxParentNode;
    [Tooltip("")]
    public GameObject StoredEBoxPre;

    protected List<StoredEInforBox> m_StoredEquipList = new List<StoredEInforBox>();
    /// <summary>
    /// StoreEquipTabManager.SelectPage reads this list and the three below it as pages 0 to 3.
    /// </summary>
    [HideInInspector]
    public List<StoredEInforBox> WorkedSAromrList = new List<StoredEInforBox>();
    [HideInInspector]
    public List<StoredEInforBox> WorkedSCoreList = new List<StoredEInforBox>();
    [HideInInspector]
    public List<StoredEInforBox> WorkedSEngineList = new List<StoredEInforBox>();
    [HideInInspector]
    public List<StoredEInforBox> WorkedSWeaponList = new List<StoredEInforBox>();

    #endregion

    #region 不同场合使用切换相关
    [Header("不同场合使用切换相关")]
    [Tooltip("已回收装备列表")]
    public GameObject InWarehouseEquip;
    [Tooltip("已回收装备分类按钮")]
    public GameObject EquipSeleTabButtons;
    [Tooltip("装备中装备对应按钮组")]
    public GameObject EquipedButtons;
    [Tooltip("小地图模式位置")]
    public RectTransform MapModePos;
    [Tooltip("机械台模式位置")]
    public RectTransform MachineLabModePos;
    #endregion

    #region 天赋说明
    [Tooltip("天赋说明用UI预制体")]
    public GameObject TalentBoxPre;
    [Tooltip("RecArea")]
    public RectTransform RecArea;
    #endregion

    #region 等级显示
    [Tooltip("")]
    public Image LvImage;
    #endregion

    #region 标题栏
    [Header("标题栏")]
    [Tooltip("")]
    public Text MainTitle;
    [Tooltip("")]
    public Text PropertyTitle;
    /// <summary>
    /// Category color for the talent entry being written; it is reset on each loop iteration in
    /// UpdatePassiveAbility.
    /// </summary>
    private ColorDef.FixedScanColor m_colorType;
    #endregion


    public void UpdatePassiveAbility()
    {
        // The talent pool's active list drives all three categories; if it is empty, every
        // category shows only its placeholder.
        List<BasicTalentPAbBoxUI> allPAbList = MachineLabUI.Instance.TalentPoolManager.ActivedPAbList;
        if (allPAbList.Count == 0)
        {
            for (int i = 1; i < m_FixedPAbBoxList.Count; i++)
            {
                m_FixedPAbBoxList[i].gameObject.SetActive(false);
            }
            // In this branch the placeholder text is colored by category.
            m_FixedPAbBoxList[0].SetContent(ColorDef.GetColoredString(UITextManager.NoFixedTalentNow, ColorDef.FixedScanColor.FixedTalentColor));

            for (int i = 1; i < m_RandomPAbBoxList.Count; i++)
            {
                m_RandomPAbBoxList[i].gameObject.SetActive(false);
            }
            m_RandomPAbBoxList[0].SetContent(ColorDef.GetColoredString(UITextManager.NoRandomTalentNow, ColorDef.FixedScanColor.RandomTalentColor));

            for (int i = 1; i < m_ChipListBoxList.Count; i++)
            {
                m_ChipListBoxList[i].gameObject.SetActive(false);
            }
            m_ChipListBoxList[0].SetContent(ColorDef.GetColoredString(UITextManager.NoChipNow, ColorDef.FixedScanColor.ChipColor));
        }
        else
        {
            // Each category keeps its own counter, so entries can arrive in any order and still
            // fill their own slots in sequence.
            List<ImageTextBox> curTypeBoxList = new List<ImageTextBox>();
            int chipCounter = 0;
            int fixedCounter = 0;
            int randomCounter = 0;

            int curTypeBoxCounter = 0;
            RectTransform curParent = null;
            for (int i = 0; i < allPAbList.Count; i++)
            {
                switch (allPAbList[i].PAbBoxType)
                {
                    case BasicTalentPAbBoxUI.TypeOfPAbBox.ChipPoolBox:
                        curTypeBoxList = m_ChipListBoxList;
                        // The counter is read before it is incremented and so gives the slot
                        // index: the third chip uses slot 2 and leaves chipCounter at 3.
                        curTypeBoxCounter = chipCounter;
                        chipCounter += 1;
                        curParent = ChipParentNode;
                        m_colorType = ColorDef.FixedScanColor.ChipColor;
                        break;
                    case BasicTalentPAbBoxUI.TypeOfPAbBox.FixPoolBox:
                        curTypeBoxList = m_FixedPAbBoxList;
                        curTypeBoxCounter = fixedCounter;
                        fixedCounter += 1;
                        curParent = FixedPAbParentNode;
                        m_colorType = ColorDef.FixedScanColor.FixedTalentColor;
                        break;
                    case BasicTalentPAbBoxUI.TypeOfPAbBox.RandomPoolBox:
                        curTypeBoxList = m_RandomPAbBoxList;
                        curTypeBoxCounter = randomCounter;
                        randomCounter += 1;
                        curParent = RandomPAbParentNode;
                        m_colorType = ColorDef.FixedScanColor.RandomTalentColor;
                        break;
                }

                // When the slot index equals the pool size, one new box is spawned. One spawn is
                // enough because the index grows by one per entry.
                if (curTypeBoxCounter >= curTypeBoxList.Count)
                {
                    Transform uiBoxTrans = MetalMindGameManager.GMInstance.UIPool.Spawn(TalentBoxPre);
                    // SetParent keeps the world transform by default, so local scale and z are
                    // reset afterward to keep the box flat and at normal size.
                    uiBoxTrans.GetComponent<RectTransform>().SetParent(curParent);
                    uiBoxTrans.localScale = new Vector3(1, 1, 1);
                    uiBoxTrans.localPosition = new Vector3(uiBoxTrans.localPosition.x, uiBoxTrans.localPosition.y, 0);
                    curTypeBoxList.Add(uiBoxTrans.GetComponent<ImageTextBox>());
                }
                // GetInfor must return at least two strings: the title, colored by category, and
                // the description in normal text color, joined by a newline.
                List<string> infor = allPAbList[i].GetInfor();
                curTypeBoxList[curTypeBoxCounter].gameObject.SetActive(true);
                curTypeBoxList[curTypeBoxCounter].SetContent(
                        IconManager.GetPAbIcon(allPAbList[i].RelativePAbID),
                        ColorDef.GetColoredString(infor[0], m_colorType) + "\n" + ColorDef.GetColoredString(infor[1], ColorDef.FixedScanColor.NormalTextColor));
            }
            // Slots past this refresh's count for each category are hidden, including boxes
            // spawned earlier.
            for (int i = chipCounter; i < m_ChipListBoxList.Count; i++)
            {
                m_ChipListBoxList[i].gameObject.SetActive(false);
            }
            for (int i = fixedCounter; i < m_FixedPAbBoxList.Count; i++)
            {
                m_FixedPAbBoxList[i].gameObject.SetActive(false);
            }
            for (int i = randomCounter; i < m_RandomPAbBoxList.Count; i++)
            {
                m_RandomPAbBoxList[i].gameObject.SetActive(false);
            }
            // A category with no entries shows slot 0 with its message, uncolored in this branch.
            if (chipCounter == 0)
            {
                m_ChipListBoxList[0].gameObject.SetActive(true);
                m_ChipListBoxList[0].SetContent(UITextManager.NoChipNow);
            }
            if (fixedCounter == 0)
            {
                m_FixedPAbBoxList[0].gameObject.SetActive(true);
                m_FixedPAbBoxList[0].SetContent(UITextManager.NoFixedTalentNow);
            }
            if (randomCounter == 0)
            {
                m_RandomPAbBoxList[0].gameObject.SetActive(true);
                m_RandomPAbBoxList[0].SetContent(UITextManager.NoRandomTalentNow);
            }
        }

        // Sets the active-ability level icon; a level outside Lv1–Lv3 leaves the sprite unchanged.
        switch (MetalMindGameManager.PlayerSc.CurAAbLevel )
        {
            case BasicBEActiveAb.LevelOfAAb.Lv1:
                LvImage.sprite = IconManager.IconIns.Lv1Icon;
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv2:
                LvImage.sprite = IconManager.IconIns.Lv2Icon;
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv3:
                LvImage.sprite = IconManager.IconIns.Lv3Icon;
                break;
        }

    }

}
