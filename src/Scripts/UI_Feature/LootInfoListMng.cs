/*
 * Runs the loot and merchant screens: an equipment-loot pick list, a chip (PAb) loot pick list,
 * and a shop goods list, each with detail panels that compare an offered item with what the player
 * has equipped. Opening a loot list points the UI module at loot, blocks player actions and camera
 * follow, hides the weapon HUD and map, and fills the list with hidden pooled buttons; the box
 * animation's open-complete callback shows them, and its close callback clears the list and gives
 * control back. Choosing one item abandons the others and sets the animator's Close flag after
 * 0.65 s; selling pays the stored reward and sets Recycle instead. Loot and shop share
 * CurrentELootList, EquippedEDteailPanel and m_curEquippedWpDetailBoxIndex. m_CurLootBox must be
 * set before any choose or sell call, because their effects and sounds are placed at its position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.UI;
using Pixeye.Unity;

public class LootInfoListMng : MonoBehaviour
{
    /// <summary>
    /// 对象池
    /// </summary>
    protected SpawnPool UIPool;

    /// <summary>
    /// Used only when a loot chip replaces an installed chip, to add the new chip to the chip pool.
    /// </summary>
    protected TalentPAbPoolManager PAbPoolMng;

    /// <summary>
    /// Opening either loot list sets Actived and closing it sets Inactive; the merchant list leaves
    /// the state unchanged.
    /// </summary>
    public enum StateOfInterface
    {
        /// <summary>
        /// 未激活
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// 激活中（商店或loot开启）
        /// </summary>
        Actived
    }

    /// <summary>
    /// 装备解锁面板
    /// </summary>
    [Tooltip("装备解锁面板")]
    public EquipmentUnlockPanel EUnlockPanel;

    /// <summary>
    /// Public so other code can read it.
    /// </summary>
    public StateOfInterface InterfaceState;

    protected string[] tempEqData;

    protected MachineLabUI.WeaponDataForUI TempWeaponData;

    protected MachineLabUI.ArmorDataForUI TempArmorData;

    protected MachineLabUI.EngineDataForUI TempEngineData;

    protected MachineLabUI.CoreDataForUI TempCoreData;

    [Tooltip("购买成功特效")]
    public GameObject RecycleEffect;

    [Tooltip("")]
    public GameObject DestroyEffect;

    #region Loot装备相关

    [Header("装备Loot相关")]
    [Tooltip("整体装备loot界面")]
    public GameObject TotalELootPanel;

    [Tooltip("")]
    public BoxUIAnimEvent TotalELootUIAnim;

    /// <summary>
    /// 当前装备loot列表
    /// </summary>
    [HideInInspector]
    public List<ELootButton> CurrentELootList = new List<ELootButton>();

    [Tooltip("武器Loot框Pre")]
    public GameObject WLootButtonPre;

    [Tooltip("")]
    public GameObject ALootButtonPre;

    [Tooltip("")]
    public GameObject ELootButtonPre;

    [Tooltip("")]
    public GameObject CLootButtonPre;

    [Tooltip("装备Loot按钮 父节点")]
    public Transform LootEListTrans;

    [Tooltip("全部出售后合成金属收入文本")]
    public Text EquipSellSMReward;

    [Tooltip("全部出售后机密数据收入文本")]
    public Text EquipSellSDReward;

    [Tooltip("装备详细信息框")]
    public EquipmentDetailPanel EDetailPanel;

    /// <summary>
    /// Distance of one scroll step, in the content's own units. The scroll methods divide it by
    /// content height to get a normalized step: 120 / 1200 = 0.1 per click.
    /// </summary>
    [Tooltip("")]
    public float ScrollDis = 120;

    [Tooltip("装备出售按钮")]
    public EventSingleButton EquipSellButton;

    [Foldout("当前装备信息框相关", true)]
    [Tooltip("当前已安装装备的详细信息框")]
    public EquipmentDetailPanel EquippedEDteailPanel;
    [Tooltip("当前装备信息面板")]
    public ScrollRect SR_EquipPanel;

    [Tooltip("战利品用 当前已安装装备信息框位置")]
    public RectTransform LootBoxCompRectTran;

    [Foldout("当前装备信息框相关", false)]
    [Tooltip("商店用 当前已安装装备信息框位置")]
    public RectTransform MerCompRectTran;

    #endregion

    #region Loot天赋相关

    [Header("PAb Loot相关")]

    [Tooltip("")]
    public BoxUIAnimEvent TotalPAbLootUIAnim;

    [Tooltip("整体被动loot界面")]
    public GameObject TotalPAbLootPanel;

    /// <summary>
    /// 当前被动loot列表
    /// </summary>
    protected List<PAbLootButton> CurrentPAbLootList = new List<PAbLootButton>();

    [Tooltip("被动选择框Pre")]
    public GameObject LootPAbButtonPre;

    [Tooltip("被动List父节点")]
    public Transform LootPAbListTrans;

    [Tooltip("Loot详细信息面板")]
    public ScrollRect SR_LootInforPanel;

    [Tooltip("")]
    public PAbDetailInfoBox PAbLootDetailBox;

    [Tooltip("被动全部出售后收入文本")]
    public Text PAbSellReward;

    [Tooltip("")]
    public Text PAbSellText;

    [Tooltip("用于防止多次选择的透明遮罩")]
    public Image ControlInterMask;

    [Tooltip("终止替换行为按钮")]
    public EventSingleButton CancleReplaceButton;

    [Tooltip("天赋出售按钮")]
    public EventSingleButton PAbSellButton;

    /// <summary>
    /// Null means no loot chip is chosen, which makes ChooseChipInsteadPlayersChip only close the
    /// panel. ClosePAblootList resets it.
    /// </summary>
    [HideInInspector]
    public PAbLootButton CurChosenLootPAb;

    /// <summary>
    /// ChooseChipInsteadPlayersChip casts it to PAbLootButton to place the recycle effect, so it
    /// must hold a PAbLootButton on that path.
    /// </summary>
    [HideInInspector]
    public BasicSingleButton CurChosenPAbButton;

    /// <summary>
    /// 当前玩家已安装天赋id列表
    /// </summary>
    protected List<int> PlayersChipPAbIDList = new List<int>();

    [Tooltip("芯片池回顾面板")]
    public GameObject ChipPoolReviewPanel;

    [Tooltip("回顾芯片按钮的父节点")]
    public Transform ChipPAbListParent;

    [Tooltip("回顾芯片按钮prefab")]
    public GameObject ChipPAbReviewBoxPre;


    #endregion

    #region 房间战利品盒子相关
    /// <summary>
    /// The box whose loot is on screen. Sale popups and pick sounds are placed at its position, and
    /// each close method calls it back.
    /// </summary>
    protected RoomLootBox m_CurLootBox;
    #endregion

    #region 商店相关

    [Header("商店相关")]
    [Tooltip("商品用按钮")]
    public GameObject EGoodsButtonPre;

    [Tooltip("商店用面板")]
    public GameObject GoodsPanel;

    [HideInInspector]
    public GoodsSellPanel GoodsSellPanelScript;

    [Tooltip("商品按钮根节点")]
    public Transform GoodsListNode;

    /// <summary>
    /// Set by OpenEGoodsList. Buy, refresh and not-enough-cash reactions are all sent to this
    /// merchant.
    /// </summary>
    [HideInInspector]
    public MerchantNPC MerchantThisTime;

    [Tooltip("商品详细信息框根节点")]
    public EquipmentDetailPanel MerDetailBoxRootNode;

    [Tooltip("武器Loot的详细信息框")]
    public EquipmentDetailTextBox MerWLootDetailBox;

    [Tooltip("商品信息面板")]
    public ScrollRect SR_MerInforPanel;

    /// <summary>
    /// Fixed goods slots that are reused. Their count caps how many goods one visit can show.
    /// </summary>
    [Tooltip("")]
    public List<EGoodsButton> GoodsButtonList;
    
    [Tooltip("")]
    public BoxUIAnimEvent MerchantUIEvent;
    
    #endregion

    /// <summary>
    /// Which weapon slot (1 or 2) the equipped-weapon box is showing. It is seeded from
    /// CurrentWeaponIndex and flipped by LeftAlt in Update.
    /// </summary>
    private int m_curEquippedWpDetailBoxIndex;

    private Player pl;

    /// <summary>
    /// Equipment loot: the summed first recycle-price element. Chip loot: the whole-list chip
    /// price, which SellPAb pays out.
    /// </summary>
    protected int m_sellSMReward;

    protected int m_sellSDReward;

    /// <summary>
    /// Replaced by each GetGearRecyclePrice result. Index 0 is added to the synthetic-metal total
    /// and index 1 to the secret-data total.
    /// </summary>
    protected int[] m_RewardRes = new int[2];


    /// <summary>
    /// Does the wiring that every later call relies on: it caches pool references, hides the loot
    /// detail panel, and subscribes the sell buttons and the open/close callbacks of all three box
    /// animations. These handlers are added here once only.
    /// </summary>
    private void Start()
    {
        UIPool = MetalMindGameManager.GMInstance.UIPool;
        PAbPoolMng = MachineLabUI.Instance.TalentPoolManager;

        EDetailPanel.gameObject.SetActive(false);

        //有时候从Boss战回来UIPool会丢失 改善方案2/26/20
        if (!UIPool )
        {
            // Tries once more, 0.02 s later. If the pool is still missing then, no further attempt
            // is made.
            Invoke(nameof(TryToRegetUIPool), 0.02f);
        }

        GoodsSellPanelScript = GoodsPanel.GetComponent<GoodsSellPanel>();

        PAbSellButton.OnClickEvent += SellPAb;
        EquipSellButton.OnClickEvent += SellLoot;


        // Buttons are spawned inactive and only shown here, after the open animation finishes, so
        // they don't show up mid-animation. Tutorial runs also hide the sell button and reward
        // texts.
        TotalELootUIAnim.OnOpenCompleteEvent += () =>
        {
            for (int i = 0; i < CurrentELootList.Count; i++)
            {
                CurrentELootList[i].gameObject.SetActive(true);
            }

            if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
            {
                EquipSellButton.gameObject.SetActive(false);
                EquipSellSMReward.gameObject.SetActive(false);
                EquipSellSDReward.gameObject.SetActive(false);
            }
            else
            {
                EquipSellButton.gameObject.SetActive(true);
                EquipSellSMReward.gameObject.SetActive(true);
                // The reward texts are filled here from the totals OpenELootList summed up.
                EquipSellSMReward.text = m_sellSMReward.ToString();
                EquipSellSDReward.gameObject.SetActive(true);
                EquipSellSDReward.text = m_sellSDReward.ToString();
            }

        };


        // Teardown waits for the close animation (started by a pick, a sale or otherwise): texts
        // and panel are hidden, the sell button is re-enabled for the next box, and CloseElootList
        // returns control.
        TotalELootUIAnim.OnCloseBoxEvent += () =>
        {

            EquipSellSMReward.gameObject.SetActive(false);
            EquipSellSDReward.gameObject.SetActive(false);
            TotalELootPanel.SetActive(false);
            EquipSellButton.ToggleInteractPermit(true);

            CloseElootList();
        };





        // PAbSellReward shows m_sellSMReward, which OpenPAbLootList has just set to the chip
        // list's sale price.
        TotalPAbLootUIAnim.OnOpenCompleteEvent += () =>
        {
            for (int i = 0; i < CurrentPAbLootList.Count; i++)
            {
                CurrentPAbLootList[i].gameObject.SetActive(true);
            }

            PAbSellReward.gameObject.SetActive(true);
            PAbSellReward.text = m_sellSMReward.ToString();
            PAbSellButton.gameObject.SetActive(true);
        };



        // Same ordering as the equipment close callback: the sell button is re-enabled before
        // ClosePAblootList clears the list and returns control.
        TotalPAbLootUIAnim.OnCloseBoxEvent += () =>
        {
            PAbSellReward.gameObject.SetActive(false);
            PAbSellButton.gameObject.SetActive(false);
            PAbSellButton.ToggleInteractPermit(true);


            ClosePAblootList();
        };





        // Every slot in GoodsButtonList is activated, even ones OpenEGoodsList left empty.
        // CloseMerList hides them again.
        MerchantUIEvent.OnOpenCompleteEvent += () =>
        {
            GoodsSellPanelScript.ToggleButtons(true);
            PAbSellText.gameObject.SetActive(true);
            for (int i = 0; i < GoodsButtonList.Count; i++)
            {
                GoodsButtonList[i].gameObject.SetActive(true);
            }


        };

        // The goods panel is turned off only after the merchant close animation has played.
        MerchantUIEvent.OnCloseBoxEvent += () =>
        {
            GoodsPanel.SetActive(false);
        };
    }


    /// <summary>
    /// Only runs if the pool was missing in Start. It re-reads both cached references.
    /// </summary>
    private void TryToRegetUIPool()
    {
        UIPool = MetalMindGameManager.GMInstance.UIPool;
        PAbPoolMng = MachineLabUI.Instance.TalentPoolManager;
    }


    /// <summary>
    /// LeftAlt switches the equipped-weapon comparison between weapon slots 1 and 2. This works
    /// only while a weapon detail is showing, in either the loot panel or the shop.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftAlt))
        {
            "需要转移至UIManager中".GetColoredString(Color.red);
            if (TotalELootPanel.activeInHierarchy&&EquippedEDteailPanel.DetailBoxList[0].gameObject.activeInHierarchy)
            {
                pl= MetalMindGameManager.PlayerSc;
                // Example: index 1 with Weapon02 present becomes 2, and both the equipped box and
                // the loot comparison switch to Weapon02. If the other slot is empty, or the index
                // is neither 1 nor 2, nothing changes.
                switch (m_curEquippedWpDetailBoxIndex)
                {
                    case 1:
                        if (pl.Weapon02)
                        {
                            m_curEquippedWpDetailBoxIndex = 2;
                            EquippedEDteailPanel.ShowEqDetailInfo(pl.Weapon02.EquipmentID, Equipment.EquipmentType.Weapon);
                            EDetailPanel.CompareProperty(pl.Weapon02.EquipmentID, Equipment.EquipmentType.Weapon);
                        }
                        break;
                    case 2:
                        if (pl.Weapon01)
                        {
                            m_curEquippedWpDetailBoxIndex = 1;
                            EquippedEDteailPanel.ShowEqDetailInfo(pl.Weapon01.EquipmentID, Equipment.EquipmentType.Weapon);
                            EDetailPanel.CompareProperty(pl.Weapon01.EquipmentID, Equipment.EquipmentType.Weapon);
                        }
                        break;
                }
            }
            else if (GoodsPanel.activeInHierarchy && MerWLootDetailBox.gameObject.activeInHierarchy)
            {
                pl = MetalMindGameManager.PlayerSc;
                switch (m_curEquippedWpDetailBoxIndex)
                {
                    case 1:

                        if (pl.Weapon02 && pl.Weapon02.EquipmentID != 0)
                        {
                            m_curEquippedWpDetailBoxIndex = 2;
                            EquippedEDteailPanel.ShowEqDetailInfo(pl.Weapon02.EquipmentID, Equipment.EquipmentType.Weapon);
                            MerDetailBoxRootNode.CompareProperty(pl.Weapon02.EquipmentID, Equipment.EquipmentType.Weapon);
                        }
                        break;
                    case 2:
                        if (pl.Weapon01 && pl.Weapon01.EquipmentID != 0)
                        {
                            m_curEquippedWpDetailBoxIndex = 1;
                            EquippedEDteailPanel.ShowEqDetailInfo(pl.Weapon01.EquipmentID, Equipment.EquipmentType.Weapon);
                            MerDetailBoxRootNode.CompareProperty(pl.Weapon01.EquipmentID, Equipment.EquipmentType.Weapon);
                        }
                        break;
                }
            }
        }
    }
    /// <summary>
    /// Moves the equipped-gear panel by one step. direction is expected to be +1 or -1, e.g. +1
    /// with 120 / 600 adds 0.2 to the normalized position.
    /// </summary>
    public void ScrollCurEqRect(int direction)
    {
        SR_EquipPanel.verticalNormalizedPosition += direction * (ScrollDis / SR_EquipPanel.content.rect.height);
    }

    /// <summary>
    /// 激活Loot列表 创建List界面
    /// </summary>
    /// <param name="EIDList"></param>
    public void OpenELootList(List<int> EIDList, RoomLootBox curBox)
    {
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Loot);
        //关闭战斗信息栏中的武器旋转HUD
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, gameObject);
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

        // Totals restart at zero because the loop below only adds to them.
        m_sellSMReward = 0;
        m_sellSDReward = 0;

        InterfaceState = StateOfInterface.Actived;
        m_CurLootBox = curBox;
        //在战斗中 取消玩家的操作许可
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);



        TotalELootPanel.SetActive(true);

        //遍历Id数组游戏对象根据丢失id创建游戏对象

        ClearCurELootList();

        // Prices are added even when SpawnLootEButton skips an ID. Example: prices [10,2] and
        // [5,0] give totals SM 15 and SD 2.
        for (int i = 0; i < EIDList.Count; i++)
        {

            SpawnLootEButton(EIDList[i]);
            m_RewardRes = CurrencyMng.CurrencyMngIns.GetGearRecyclePrice(EIDList[i]);
            m_sellSMReward += m_RewardRes[0];
            m_sellSDReward += m_RewardRes[1];
        }

    }

    /// <summary>
    /// Reached through the close animation callback. Module, map permission, state, panels,
    /// buttons, player control and camera are all restored before the box is called back.
    /// </summary>
    public void CloseElootList()
    {
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);


        InterfaceState = StateOfInterface.Inactive;
        //装备面板和装备详细面板关闭
        EquippedEDteailPanel.gameObject.SetActive(false);
        EDetailPanel.gameObject.SetActive(false);

        //先清空已有列表
        ClearCurELootList();

        //开启玩家的操作许可
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);

        //要先于ClosePAbLootList运行 回调会开启下一个UI
        if (m_CurLootBox)
        {
            m_CurLootBox.CallBackTheBox();
        }
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(true, gameObject);

    }

    /// <summary>
    /// Each button's action state 1 is cleared before it goes back to the pool, so a reused button
    /// starts without it. UIPool must be set by now.
    /// </summary>
    protected void ClearCurELootList()
    {
        for (int i = 0; i < CurrentELootList.Count; i++)
        {
            CurrentELootList[i].ChangeButtonActionState(1, false);
            UIPool.Despawn(CurrentELootList[i].transform);
        }
        CurrentELootList.Clear();
    }

    /// <summary>
    /// Picks the prefab by the ID's first decimal digit (1 W, 2 A, 3 E, 4 C), e.g. 2105 gives
    /// ALootButtonPre. IDs with no equipment data, or starting with any other character (a minus
    /// sign, say), spawn nothing.
    /// </summary>
    protected void SpawnLootEButton(int EID)
    {
        GameObject buttonGameObject = null;
        string[] EData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        if (EData == null) { return; }
        string id = EID.ToString();
        switch (id[0].ToString())
        {
            case "1":
                buttonGameObject = WLootButtonPre;
                break;
            case "2":
                buttonGameObject = ALootButtonPre;
                break;
            case "3":
                buttonGameObject = ELootButtonPre;
                break;
            case "4":
                buttonGameObject = CLootButtonPre;
                break;
        }
        
        if (buttonGameObject == null)
        {
            return;
        }
        ELootButton button = UIPool.Spawn(buttonGameObject).GetComponent<ELootButton>();
        // SetParent with its default keeps the world transform, so local scale and position can
        // drift. They are reset right after.
        button.transform.SetParent(LootEListTrans);
        //由于先设置了父节点再从池里拿 可能会导致位置出问题
        button.transform.localScale = Vector3.one;
        button.ButtonRectTrans.localPosition = Vector3.zero;

        button.InitLootButton(EID);
        CurrentELootList.Add(button);
        // Stays hidden until the open-complete callback shows it.
        button.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the hovered loot item next to the player's equipped item of the same type and marks
    /// the differences. All other loot buttons are locked with their ChosenLockImg.
    /// </summary>
    public void ShowELootDetailInfo(ELootButton theButton)
    {

        EquippedEDteailPanel.GetComponent<RectTransform>().position = LootBoxCompRectTran.position;


        EDetailPanel.gameObject.SetActive(true);
        EDetailPanel.ShowEqDetailInfo(theButton.MyEquipmentID, theButton.EType);


        //当前人物已经有的装备的ID
        int CurPCEquipmentID = 0;
        pl = MetalMindGameManager.PlayerSc;
        switch (theButton.EType)
        {
            // ArmorMode and EngineMode are read without a null check, unlike CoreMode and
            // CurrentWeapon.
            case Equipment.EquipmentType.Armor:

                CurPCEquipmentID = pl.ArmorMode.EquipmentID;



                EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(true);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(false);
                break;
            case Equipment.EquipmentType.Core:



                EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(false);

                if (pl.CoreMode)
                {
                    CurPCEquipmentID = pl.CoreMode.EquipmentID;


                    EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(true);
                }


                break;
            // The engine case does not change which DetailBoxList entries are visible; they stay
            // as the last call left them.
            case Equipment.EquipmentType.Engine:

                CurPCEquipmentID = pl.EngineMode.EquipmentID;

                break;
            case Equipment.EquipmentType.Weapon:
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(false);

                if (pl.CurrentWeapon)
                {
                    CurPCEquipmentID = pl.CurrentWeapon.EquipmentID;

                    EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(true);
                    // Stored so that the first LeftAlt press switches away from the weapon
                    // currently in hand.
                    m_curEquippedWpDetailBoxIndex = pl.CurrentWeaponIndex;
                }
                break;
        }
        
        // ID 0 means that slot is empty. Both branches show and compare the same way, but the
        // empty case also marks every property of the loot item as positive.
        if (CurPCEquipmentID != 0)
        {
            EquippedEDteailPanel.gameObject.SetActive(true);
            EquippedEDteailPanel.ShowEqDetailInfo(CurPCEquipmentID, theButton.EType);
            EDetailPanel.CompareProperty(CurPCEquipmentID, theButton.EType);
        }
        //相应装备类型为无时
        else
        {
            EquippedEDteailPanel.gameObject.SetActive(true);
            EquippedEDteailPanel.ShowEqDetailInfo(CurPCEquipmentID, theButton.EType);
            EDetailPanel.CompareProperty(CurPCEquipmentID, theButton.EType);
            EDetailPanel.ShowAllPositive(theButton.EType);
        }



        // The lock images go on every other button so only the inspected one stands out.
        // CloseELootDetailInfo takes them off again.
        for (int i = 0; i < CurrentELootList.Count; i++)
        {
            if (CurrentELootList[i] != theButton)
            {

                CurrentELootList[i].ChosenLockImg.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Removes every lock image and hides both detail panels. The button argument is not read.
    /// </summary>
    public void CloseELootDetailInfo(ELootButton theButton)
    {
        for (int i = 0; i < CurrentELootList.Count; i++)
        {
            CurrentELootList[i].ChosenLockImg.gameObject.SetActive(false);
        }
        EDetailPanel.CleanDetailPanel();
        EDetailPanel.gameObject.SetActive(false);
        EquippedEDteailPanel.gameObject.SetActive(false);


    }

    /// <summary>
    /// Abandons every other button and disables selling so the sale can't pay out after a pick. The
    /// close is then set off 0.65 s later. m_CurLootBox must not be null, because its position
    /// places the sound.
    /// </summary>
    public void AfterChoseELoot(ELootButton chosenOne)
    {
        for (int i = 0; i < CurrentELootList.Count; i++)
        {
            if (CurrentELootList[i] != chosenOne)
            {
                CurrentELootList[i].OnBeAbandoned();
            }
        }

        EquipSellButton.ToggleInteractPermit(false);
        StartCoroutine(DelayCloseELootPanel(0.65f));
        AudioManager.AudioMngIns.PlayLootGetSE(LootManager.ClassOfLoot.Equipment, m_CurLootBox.transform.position);
    }

    /// <summary>
    /// Only sets the animator flag; the actual teardown happens in the OnCloseBoxEvent handler
    /// wired in Start.
    /// </summary>
    IEnumerator DelayCloseELootPanel(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);


        TotalELootUIAnim.RelAnim.SetBool("Close", true);
    }
    /// <summary>
    /// Pays both totals and shows a popup for each near the box. Synthetic metal goes 0–1 right and
    /// 1.5–2 up; secret data goes 0–1 left and 0.5–1 up, so the two popups are kept apart.
    /// </summary>
    public void SellLoot()
    {
        CurrencyMng.CurrencyMngIns.
            GetCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, m_sellSMReward);

        Vector3 displayVec = m_CurLootBox.transform.position;
        displayVec += new Vector3(Random.Range(0f, 1f), Random.Range(1.5f, 2f), 0f);

        BattleInfoShowMng.BIMInstance.SpawnCurrencyChangeInfo(
            CurrencyMng.TypeOfCurrency.SyntheticMetal, m_sellSMReward, displayVec);

        CurrencyMng.CurrencyMngIns.
            GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData, m_sellSDReward);

        displayVec = m_CurLootBox.transform.position;
        displayVec += new Vector3(Random.Range(-1f, 0f), Random.Range(0.5f, 1f), 0f);

        BattleInfoShowMng.BIMInstance.SpawnCurrencyChangeInfo(
            CurrencyMng.TypeOfCurrency.SecrectData, m_sellSDReward, displayVec);

        EquipSellButton.ToggleInteractPermit(false);

        for (int i = 0; i < CurrentELootList.Count; i++)
        {
            // Drop permission is returned for each gear before the list is cleared, because the
            // IDs are read from the buttons.
            LootManager.LootMngIns.RecoverGearDropPermission(CurrentELootList[i].MyEquipmentID);
            CurrentELootList[i].SpawnOnDestroyedEffect();

        }
        ClearCurELootList();


        TotalELootUIAnim.RelAnim.SetBool("Recycle", true);
    }

    /// <summary>
    /// 滚装备Loot框
    /// </summary>
    /// <param name="direction"></param>
    public void ScrollLootItem(int direction)
    {
        //ScrollRect Rect高 (Content 避免ContentFitSzie错误
        SR_LootInforPanel.verticalNormalizedPosition += direction * (ScrollDis / SR_LootInforPanel.content.rect.height);

    }

    #region PAbLoot
    /// <summary>
    /// Runs the same setup as OpenELootList for chips, except it does not assign a UI module. The
    /// sale price is computed once for the whole ID list, not per button.
    /// </summary>
    public void OpenPAbLootList(List<int> PAbIDList, RoomLootBox curLootBox)
    {
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, gameObject);
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

        m_sellSMReward = CurrencyMng.CurrencyMngIns.GetAListChipSellPrice(PAbIDList);
        PAbSellReward.text = m_sellSMReward.ToString();

        InterfaceState = StateOfInterface.Actived;
        m_CurLootBox = curLootBox;
        //在战斗中，取消玩家的操作许可
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);

        TotalPAbLootPanel.SetActive(true);

        ClearCurPAbLootList();

        for (int i = 0; i < PAbIDList.Count; i++)
        {
            SpawnPAbLootButton(PAbIDList[i]);
        }

        // A handler is added to the cancel button on each call. It closes the review panel,
        // re-enables loot clicks, and clears action state 1 on the chosen button.
        CancleReplaceButton.OnClickEvent += () =>
        {
            ChipPoolReviewPanel.SetActive(false);

            ToggleLootPAbClickPermission(true);
            //两种保险 清除许可 和 调用Despawn
            CurChosenPAbButton.ChangeButtonActionState(1, false);
            for (int i = 0; i < CurrentPAbLootList.Count; i++)
            {
                CurrentPAbLootList[i].ToggleInteractPermit(true);
            }
        };
    }

    /// <summary>
    /// Reached through the chip close animation callback. It clears the chosen chip, hides the
    /// panels, clears the buttons and returns control before calling the box back.
    /// </summary>
    public void ClosePAblootList()
    {
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
        InterfaceState = StateOfInterface.Inactive;
        CurChosenLootPAb = null;

        TotalPAbLootPanel.SetActive(false);
        ChipPoolReviewPanel.SetActive(false);
        ClearCurPAbLootList();

        //开启玩家的操作许可
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);


        //要先于ClosePAbLootList运行 回调会开启下一个UI
        if (m_CurLootBox)
        {
            m_CurLootBox.CallBackTheBox();
        }


        PAbLootDetailBox.gameObject.SetActive(false);
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(true, gameObject);




    }

    /// <summary>
    /// Same reset-then-despawn order as ClearCurELootList.
    /// </summary>
    protected void ClearCurPAbLootList()
    {

        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {
            CurrentPAbLootList[i].ChangeButtonActionState(1, false);
            UIPool.Despawn(CurrentPAbLootList[i].transform);
        }
        CurrentPAbLootList.Clear();
    }

    /// <summary>
    /// Unlike the equipment path, the ID is not checked before the button is spawned and
    /// initialized.
    /// </summary>
    public void SpawnPAbLootButton(int PAbID)
    {
        PAbLootButton buttonGameObject = UIPool.Spawn(LootPAbButtonPre).GetComponent<PAbLootButton>();
        buttonGameObject.transform.SetParent(LootPAbListTrans);
        //由于先设置了父节点再从池里拿 可能会导致位置出问题
        buttonGameObject.transform.localScale = Vector3.one;
        buttonGameObject.ButtonRectTrans.localPosition = Vector3.zero;

        buttonGameObject.InitLootPAbButton(PAbID);
        CurrentPAbLootList.Add(buttonGameObject);
        buttonGameObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// The button fills PAbLootDetailBox itself through FillDetailInfo; this method only shows the
    /// box and locks the other buttons.
    /// </summary>
    public void ShowPAbLootDetailInfo(PAbLootButton theButton)
    {
        PAbLootDetailBox.gameObject.SetActive(true);

        theButton.FillDetailInfo();

        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {
            if (CurrentPAbLootList[i] != theButton)
            {
                CurrentPAbLootList[i].ChosenLockImg.gameObject.SetActive(true);

            }
        }

    }

    /// <summary>
    /// Also called at the start of AfterChoseLootPAb, so the detail box never stays open after a
    /// pick.
    /// </summary>
    public void ClosePAbLootDetailInfo()
    {
        PAbLootDetailBox.gameObject.SetActive(false);
        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {
            CurrentPAbLootList[i].ChosenLockImg.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Abandons all but the chosen chip and disables selling, then closes after 0.65 s.
    /// m_CurLootBox is read for the sound position.
    /// </summary>
    public void AfterChoseLootPAb(PAbLootButton chosenOne)
    {
        //详细介绍面板随时关闭
        ClosePAbLootDetailInfo();

        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {
            if (CurrentPAbLootList[i] != chosenOne)
            {
                CurrentPAbLootList[i].OnBeAbandoned();
            }

        }

        PAbSellButton.ToggleInteractPermit(false);

        StartCoroutine(DelayClosePAbLootPanel());


        AudioManager.AudioMngIns.PlayLootGetSE(LootManager.ClassOfLoot.PAb, m_CurLootBox.transform.position);
    }

    /// <summary>
    /// Uses the same fixed 0.65 s as DelayCloseELootPanel, here written into the method.
    /// </summary>
    IEnumerator DelayClosePAbLootPanel()
    {
        yield return new WaitForSeconds(0.65f);

        TotalPAbLootUIAnim.RelAnim.SetBool("Close", true);
    }

    /// <summary>
    /// 防止在播放动画是选择loot
    /// </summary>
    public void ToggleLootPAbClickPermission(bool toggle)
    {
        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {
            CurrentPAbLootList[i].ToggleClickPermission(toggle);
            CurrentPAbLootList[i].ToggleInteractPermit(toggle);
        }
    }

    /// <summary>
    /// Pays m_sellSMReward, the chip price from OpenPAbLootList, as SecrectData with one popup near
    /// the box. Every button is then abandoned, disabled, given its destroy effect and despawned.
    /// </summary>
    public void SellPAb()
    {
        CurrencyMng.CurrencyMngIns.
            GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData, m_sellSMReward);

        Vector3 displayVec = m_CurLootBox.transform.position;
        displayVec += new Vector3(Random.Range(-1f, 1f), Random.Range(0.5f, 1f), 0f);

        BattleInfoShowMng.BIMInstance.SpawnCurrencyChangeInfo(
            CurrencyMng.TypeOfCurrency.SecrectData, m_sellSMReward, displayVec);

        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {

            CurrentPAbLootList[i].OnBeAbandoned();
        }

        PAbSellButton.ToggleInteractPermit(false);


        for (int i = 0; i < CurrentPAbLootList.Count; i++)
        {
            CurrentPAbLootList[i].SpawnOnDestroyedEffect();
        }

        ClearCurPAbLootList();
        TotalPAbLootUIAnim.RelAnim.SetBool("Recycle", true);
    }

    /// <summary>
    /// 显示玩家已安装芯片
    /// </summary>
    public void OpenChipPoolReviewPanel()
    {
        ChipPoolReviewPanel.SetActive(true);

        ControlInterMask.raycastTarget = false;

        //清除之前的列表项
        if (PlayersChipPAbIDList.Count != 0)
        {
            for (int i = ChipPAbListParent.childCount - 1; i >= 0; i--)
            {
                UIPool.Despawn(ChipPAbListParent.GetChild(i));
            }
        }



        // Copied from the talent pool manager's equipped list into this class's own list, whose
        // count the next call checks.
        PlayersChipPAbIDList.Clear();
        List<int> tempList = MachineLabUI.Instance.TalentPoolManager.EquipedChipPAbIDList;
        for (int i = 0; i < tempList.Count; i++)
        {
            PlayersChipPAbIDList.Add(tempList[i]);
        }

        for (int i = 0; i < PlayersChipPAbIDList.Count; i++)
        {
            ChipPAbReviewButton buttonGameObject = UIPool.Spawn(ChipPAbReviewBoxPre).GetComponent<ChipPAbReviewButton>();
            buttonGameObject.transform.SetParent(ChipPAbListParent);
            //由于先设置了父节点再从池里拿 可能会导致位置出问题
            buttonGameObject.transform.localScale = Vector3.one;

            buttonGameObject.InitLootPAbButton(PlayersChipPAbIDList[i]);
        }
        // Sets action state 1 on the chosen loot button. Both the cancel handler and
        // ClearCurPAbLootList clear it.
        CurChosenPAbButton.ChangeButtonActionState(1, true);
    }


    /// <summary>
    /// 选择已经安装的芯片
    /// </summary>
    /// <param name="tobeRemovedChip"></param>
    public void ChooseChipInsteadPlayersChip(BasicTalentPAbBoxUI tobeRemovedChip)
    {
        //点击了回显芯片池 却不想换芯片 应该收回loot框。
        if (CurChosenLootPAb == null)
        {
            // No loot chip chosen: the panel just closes, and nothing is uninstalled.
            StartCoroutine(DelayClosePAbLootPanel());
            return;
        }



        tobeRemovedChip.UninstallMyPAbFromPlayer();

        PAbPoolMng.AddChipPAbToChipPool(CurChosenLootPAb.RelativePAbID);
        AfterChoseLootPAb(CurChosenLootPAb);

        ControlInterMask.raycastTarget = true;
        // The effect is parented to this object's parent, and its offsets, position and scale are
        // copied from the chosen button so it covers the same area.
        RectTransform cashRewardEffectRect = MetalMindGameManager.GMInstance.UIPool.Spawn(RecycleEffect).GetComponent<RectTransform>();

        cashRewardEffectRect.SetParent(transform.parent);
        cashRewardEffectRect.offsetMin = (CurChosenPAbButton as PAbLootButton).ButtonRectTrans.offsetMin;
        cashRewardEffectRect.offsetMax = (CurChosenPAbButton as PAbLootButton).ButtonRectTrans.offsetMax;
        cashRewardEffectRect.position = (CurChosenPAbButton as PAbLootButton).ButtonRectTrans.position;
        cashRewardEffectRect.localScale = Vector3.one;

        (CurChosenPAbButton as PAbLootButton).IconImage.enabled = true;

        StartCoroutine(DelayClosePAbLootPanel());
    }

    #endregion


    #region Goods

    /// <summary>
    /// Fills goods slot index with the item. The ID must have data and start with 1–4, like
    /// SpawnLootEButton, but here the prefab only serves as that check, since slots are reused
    /// instead of spawned.
    /// </summary>
    protected void SpawnGoodsButton(int EID, int index)
    {
        GameObject buttonGameObject = null;
        string[] EData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        if (EData == null) { Debug.Log("return"); return; }
        string id = EID.ToString();
        switch (id[0].ToString())
        {
            case "1":
                buttonGameObject = WLootButtonPre;
                break;
            case "2":
                buttonGameObject = ALootButtonPre;
                break;
            case "3":
                buttonGameObject = ELootButtonPre;
                break;
            case "4":
                buttonGameObject = CLootButtonPre;
                break;
        }
        
        if (buttonGameObject == null)
        {
            return;
        }


        //需要index小于5作为控制
        if (index > GoodsButtonList.Count - 1)
        {
            return;
        }
        GoodsButtonList[index].ToggleInteractPermit(true);

        GoodsButtonList[index].InitLootButton(EID);
        CurrentELootList.Add(GoodsButtonList[index]);

    }




    /// <summary>
    /// 回收旧装备
    /// </summary>
    public void RecycleEGoodsButton(EGoodsButton button)
    {
        MerchantThisTime.BuyAnythingThisTime = true;
        MerchantThisTime.SellItem(button.MyEquipmentID);
        CurrentELootList.Remove(button);
        button.ClearButton();
        EquippedEDteailPanel.gameObject.SetActive(false);
        CloseMerELootDetailInfo();
        if (CurrentELootList.Count==0)
        {
            MerchantThisTime.ArticleDisplay(MerchantNPC.TypeOfArticle.Refresh);
            MerchantThisTime.DecideTheLoot(LootManager.LimitTypeOfGearDrop.AnyType, true);
        }
        else
        {
            // Reached through the LootManager singleton's LootInfoMng rather than this instance's
            // own field.
            LootManager.LootMngIns.LootInfoMng.MerchantThisTime.PlayThxAnim();
        }
        
    }

    /// <summary>
    /// Shop version of ShowELootDetailInfo: it anchors at MerCompRectTran and compares with
    /// MerDetailBoxRootNode. Here the engine case does set DetailBoxList 2 visible. Other goods
    /// buttons get no lock image.
    /// </summary>
    public void ShowMerELootDetailInfo(EGoodsButton theButton)
    {
        EquippedEDteailPanel.GetComponent<RectTransform>().position = MerCompRectTran.position;


        MerDetailBoxRootNode.gameObject.SetActive(true);
        pl = MetalMindGameManager.PlayerSc;
        MerDetailBoxRootNode.ShowEqDetailInfo(theButton.MyEquipmentID, theButton.EType);


        //当前人物已经有的装备的ID
        int CurPCEquipmentID = 0;
        switch (theButton.EType)
        {
            case Equipment.EquipmentType.Weapon:
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(false);

                if (pl.CurrentWeapon)
                {
                    CurPCEquipmentID = pl.CurrentWeapon.EquipmentID;

                    EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(true);
                    m_curEquippedWpDetailBoxIndex = pl.CurrentWeaponIndex;
                }

                break;
            case Equipment.EquipmentType.Armor:

                CurPCEquipmentID = pl.ArmorMode.EquipmentID;



                EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(true);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(false);

                break;
            case Equipment.EquipmentType.Engine:

                CurPCEquipmentID = pl.EngineMode.EquipmentID;

                EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(true);
                EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(false);

                break;
            case Equipment.EquipmentType.Core:



                EquippedEDteailPanel.DetailBoxList[0].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[1].gameObject.SetActive(false);
                EquippedEDteailPanel.DetailBoxList[2].gameObject.SetActive(false);

                if (pl.CoreMode)
                {
                    CurPCEquipmentID = pl.CoreMode.EquipmentID;


                    EquippedEDteailPanel.DetailBoxList[3].gameObject.SetActive(true);
                }


                break;

        }

        // As in the loot version, ID 0 means the slot is empty and everything is marked positive.
        if (CurPCEquipmentID != 0)
        {
            EquippedEDteailPanel.gameObject.SetActive(true);
            EquippedEDteailPanel.ShowEqDetailInfo(CurPCEquipmentID, theButton.EType);
            MerDetailBoxRootNode.CompareProperty(CurPCEquipmentID, theButton.EType);
        }
        //相应装备类型为无时
        else
        {
            EquippedEDteailPanel.gameObject.SetActive(true);
            EquippedEDteailPanel.ShowEqDetailInfo(CurPCEquipmentID, theButton.EType);
            MerDetailBoxRootNode.CompareProperty(CurPCEquipmentID, theButton.EType);
            MerDetailBoxRootNode.ShowAllPositive(theButton.EType);
        }
    }

    /// <summary>
    /// Static, so it acts on whichever merchant the LootManager singleton's LootInfoMng holds.
    /// </summary>
    public static void DisplayNotEnoughCash()
    {
        LootManager.LootMngIns.LootInfoMng.MerchantThisTime.PlayFailActionAnim();
        LootManager.LootMngIns.LootInfoMng.MerchantThisTime.ArticleDisplay(MerchantNPC.TypeOfArticle.NotEnoughCash);
    }

    public void CloseMerELootDetailInfo()
    {
        MerDetailBoxRootNode.gameObject.SetActive(false);
        EquippedEDteailPanel.gameObject.SetActive(false);
    }


    /// <summary>
    /// Resets every slot first, then fills slots by position; slots past EIDList's count stay
    /// empty. Neither InterfaceState nor player control is changed.
    /// </summary>
    public void OpenEGoodsList(List<int> EIDList, MerchantNPC merchantNPC)
    {
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Merchant);

        //Goods面板自身需要用商人的信息
        MerchantThisTime = merchantNPC;

        GoodsPanel.SetActive(true);

        GoodsSellPanelScript.RelMerchant = merchantNPC;
        GoodsSellPanelScript.CheckAllRefreshButtonShow();



        //先清空已有列表
        for (int i = 0; i < GoodsButtonList.Count; i++)
        {
            GoodsButtonList[i].ClearButton();
        }
        CurrentELootList.Clear();



        for (int i = 0; i < EIDList.Count; i++)
        {

            SpawnGoodsButton(EIDList[i], i);

        }

    }
    /// <summary>
    /// Clears and hides every slot and both detail panels, then starts the close animation; its
    /// callback turns off GoodsPanel.
    /// </summary>
    public void CloseMerList()
    {
        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.Null);
        //先清空已有列表
        for (int i = 0; i < GoodsButtonList.Count; i++)
        {
            GoodsButtonList[i].ClearButton();
            GoodsButtonList[i].gameObject.SetActive(false);
        }
        CurrentELootList.Clear();
        EquippedEDteailPanel.CleanDetailPanel();
        EquippedEDteailPanel.gameObject.SetActive(false);
        MerDetailBoxRootNode.CleanDetailPanel();
        MerDetailBoxRootNode.gameObject.SetActive(false);
        GoodsSellPanelScript.ToggleButtons(false);
        PAbSellText.gameObject.SetActive(false);


        MerchantUIEvent.RelAnim.SetBool("Close", true);
    }


    /// <summary>
    /// 滚装备Loot框
    /// </summary>
    /// <param name="direction"></param>
    public void ScrollMerRect(int direction)
    {
        SR_MerInforPanel.verticalNormalizedPosition += direction * (ScrollDis / SR_MerInforPanel.content.rect.height);

    }

    #endregion

}
