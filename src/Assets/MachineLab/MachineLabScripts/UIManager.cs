/*
 * Acts as a scene-wide singleton, registered in Awake, that holds references to the HUD and
 * machine-lab panels. Each frame it routes keyboard and mouse-wheel input to whichever UI module
 * is current, and it also runs the enter and leave sequence of the machine lab. CurUITotalModule
 * is the shared state: AssignCurUITotalModule sets it and toggles the weapon-rotation HUD, Update
 * switches on it to pick key handlers, and LeaveCurUIModule reads it to close the active module
 * before resetting it to Null. Entering the lab goes ActiveMachineLab, then DelayShowMachineLabUI,
 * then DelyShowEnterAnim, and the coroutine handles are kept so CancleEnterMachineLab and
 * LeaveMachineLab(mlm) can stop them. Static helpers reach the instance through UIMInstance to
 * play the damage, shutdown, skill-disabled and room-complete screen effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;//对象池插件的命名空间
using UnityEngine.UI;
using Pixeye.Unity;
using DG.Tweening;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the static helpers (OnDamageEffect, SetCurrencyTipPos,
    /// ToggleShutdownEffect and the rest) only work after this component has woken. If more than
    /// one UIManager wakes, the last one to do so is kept.
    /// </summary>
    public static UIManager UIMInstance;
    public Canvas UICanvas;
    [HideInInspector]
    public SpawnPool UIPool;
    public CanvasScaler CurCanvasScaler;
    [Tooltip("系统UI的Cam")]
    public Camera UICamera;
    [Tooltip("战斗信息的Cam")]
    public Camera BattleInfoCam;
    public TotalModuleOfUI CurUITotalModule;

    [Tooltip("虚拟光标的UI父节点")]
    public Transform VCursorParent;
    [HideInInspector]
    public Vector3 CursorCanvasPos;

    [Tooltip("小地图管理")]
    public LittleMapManager LMapManager;
    [Tooltip("公告板模块")]
    public AnnouncementBoardMng AnnBoardMng;

    #region 属性面板
    /// <summary>
    /// Filled by InitAllUIData from MetalMindGameManager.PlayerSc. UpdateBarPosition and
    /// ShowBattleStateBox read it, so both need that initialisation to have run first.
    /// </summary>
    [HideInInspector]
    public Player MyPlayer;

    #region 属性面板变量
    [HideInInspector]
    public bool IsShowProperty;
    #endregion

    public GameObject PropertyValueBox;
    [Tooltip("MachineLab界面上方标签")]
    public GameObject MachineLabTagBox;
    [Tooltip("物品栏列表框")]
    public GameObject InventoryPanel;
    [Tooltip("属性条框")]
    public GameObject PropertyBarBox;
    [Tooltip("电力条框")]
    public GameObject ElecBarBox;
    [Tooltip("已装备的装备面板")]
    public GameObject EquippedGearPanel;
    [Tooltip("装甲片操作面板")]
    public GameObject ShieldActPanel;

    [Tooltip("通用的纯文字提示面板")]
    public PureTextTipBox GeneralPureTextTipBox;
    #endregion

    [Tooltip("完成确认按钮")]
    public GameObject CompleteButton;

    #region 初始位置和最终位置
    /// <summary>
    /// While idle, each panel sits at its Origin transform (see InitBoxPosition and the leave
    /// path). When the lab shows it, it jumps to the matching EndPos transform. The inventory panel
    /// has no EndPos here and is only ever returned to its origin.
    /// </summary>
    [Tooltip("MachineLab标签框起始位置")]
    public Transform OriginPos_MLTagBox;
    [Tooltip("物品栏初始位置")]
    public Transform OriginPos_EListBox;
    [Tooltip("属性条初始位置")]
    public Transform OriginPos_HPBarBox;
    [Tooltip("电力条初始位置")]
    public Transform OriginPos_ElecBarBox;
    [Tooltip("已装备栏初始位置")]
    public Transform OriginPos_EquippedBox;
    [Tooltip("装甲片操作框初始位置")]
    public Transform OriginPos_ShieldActBox;

    public Transform EndPos_MLTagBox;
    public Transform EndPos_HPBarBox;
    public Transform EndPos_ElecBarBox;
    public Transform EndPos_EquippedBox;
    public Transform EndPos_ShieldActBox;

    #endregion

    [Tooltip("伴随提示框出现的底部幕布")]
    public GameObject CurtainImageUnderTipBox;

    [Tooltip("视野遮罩遮罩图片 ")]
    public GameObject EyeSightMaskImage;

    [Tooltip("")]
    public Image ScreenBlur;

    [Tooltip("换装界面 UI移动时间")]
    public float MachineLabUIMoveTime = 0.5f;

    public MachineLabUI.ModuleOfMachineLab CurTargetModule;
    //目前正在工作的动画
    public List<DG.Tweening.Tweener> CurWorkingAnim = new List<DG.Tweening.Tweener>();

    #region 规则换装界面内按键触发事件

    public delegate void OnCheckArmorHandel();
    public static event OnCheckArmorHandel CheckArmorEvent;
    public delegate void OnCheckEngineHandel();
    public static event OnCheckEngineHandel CheckEngineEvent;
    public delegate void OnCheckWeapon01Handel();
    public static event OnCheckWeapon01Handel CheckWeapon01Event;
    public delegate void OnCheckWeapon02Handel();
    public static event OnCheckWeapon02Handel CheckWeapon02Event;

    #endregion

    [Pixeye.Unity.Foldout("战斗UI 相关", true)]
    public WeaponStateBoxManager WeaponStateBoxMng;
    public BodyEAbBoxManager AAbStateBoxMng;
    [Tooltip("房间完成提示")]
    public Animator RoomCompleteTip;
    [Pixeye.Unity.Foldout("战斗UI 相关", false)]
    [Tooltip("战斗信息管理")]
    public BattleInfoShowMng BattleInfoMng;
    [Tooltip("测试用按钮界面")]
    [Header("额外测试")]
    public TestButtonMng TestButtonGroup;

    public FilterTemplateMng TemplateMoudle;

    [Header("教程相关")]
    [Tooltip("")]
    public TutorialBookMng TutorBookMng;

    [Header("Buff层级提示相关")]
    [Tooltip("玩家buff/被动 提示Icon根节点")]
    public RectTransform PlayerBuffStateRoot;
    [Tooltip("玩家Debuff 提示Icon根节点")]
    public RectTransform PlayerDebuffStateRoot;
    [Tooltip("玩家技能CD 提示Icon根节点")]
    public RectTransform PlayerPAbCDStateRoot;
    [Tooltip("提示UI预制体")]
    public PlayerBuffStateNode PlayerBuffStateNodePre;

    [Pixeye.Unity.Foldout("货币相关", true)]
    [Tooltip("货币显示组件")]
    public RectTransform CurrencyObj;
    [Tooltip("通常情况位置")]
    public RectTransform CurrencyNormalPos;
    [Tooltip("组装及小地图位置")]
    public RectTransform CurrencyTipPos;
    [Tooltip("合成金属显示Text")]
    public Text SyntheticMetal;
    [Tooltip("机密数据显示Text")]
    public Text SecrectData;
    [Pixeye.Unity.Foldout("货币相关", false)]
    [Tooltip("")]
    public Text MrX;

    [Pixeye.Unity.Foldout("按键提示相关", true)]
    [Tooltip("装甲技能按键提示")]
    public Image ArmorSkillTip;
    [Tooltip("引擎技能按键提示")]
    public Image EngineSkillTip;
    [Pixeye.Unity.Foldout("按键提示相关", false)]
    [Tooltip("武器切换按键提示")]
    public Image SwitchWeaponTip;

    [Pixeye.Unity.Foldout("特殊状态及受伤屏幕提示", true)]
    [Tooltip("装甲值伤害特效")]
    public Animator ShieldDamageEffect;
    [Tooltip("结构值伤害特效")]
    public Animator StructDamageEffect;
    [Tooltip("低结构值警告特效")]
    public Animator LowStructCautionEffect;
    [Tooltip("")]
    public GameObject ShutdownEffect;
    [Tooltip("")]
    public Animator ShutdownEffect_Up;
    [Tooltip("")]
    public Animator ShutdownEffect_Left;
    [Tooltip("")]
    public Animator ShutdownEffect_Right;
    [Pixeye.Unity.Foldout("特殊状态及受伤屏幕提示", false)]
    [Tooltip("")]
    public Animator ShutdownEffect_Down;

    //计时破盾屏幕晃动
    private WaitForSeconds m_DmgTimerBreak = new WaitForSeconds(0.35f);
    //控制屏幕晃动的计时器
    private Coroutine m_onlineDmgTimer;

    //固定地图的按键方案
    private bool MapWithDefKeyInput;

    #region 界面模块区分
    /// <summary>
    /// Null means no module is open. In that state Update only listens for the map and pause keys,
    /// and AssignCurUITotalModule shows the weapon-rotation HUD again.
    /// </summary>
    public enum TotalModuleOfUI
    {
        Null,
        System,
        MachineLab,
        MapScroll,
        TutorialBook,
        TalentUnlock,
        EquipmentUnlock,
        TechUpgrade,
        AnnouncementBoard,
        Loot,
        Merchant,
    }
    #endregion

    #region 重缩放UI Canves的方法
    /// <summary>
    /// Scales the canvas by screen width alone, and height plays no part. On a 1280-wide screen the
    /// factor is 1280 / 1920 ≈ 0.667; on a 3840-wide screen it is 2.
    /// </summary>
    public void RescaleUI()
    {
        // The float cast keeps the division fractional. Integer division would give 0 for any
        // width under 1920 and collapse the canvas.
        float XScaleFac = (float)Screen.width / 1920f;
        this.CurCanvasScaler.scaleFactor = XScaleFac;
    }
    #endregion

    #region 调节战斗钩挂中不同的按键提示
    /// <summary>
    /// Start runs this once. The three key-tip icons shown stay as fetched from IconManager unless
    /// this method is called again.
    /// </summary>
    public void AdjustKeyTip()
    {
        //从IconManager中获得sprite，赋值给UIM
        this.ArmorSkillTip.sprite = IconManager.GetKeySpirte(IconManager.TypeOfKeyTip.ArmorSkillTip);
        this.EngineSkillTip.sprite = IconManager.GetKeySpirte(IconManager.TypeOfKeyTip.EngineSkillTip);
        this.SwitchWeaponTip.sprite = IconManager.GetKeySpirte(IconManager.TypeOfKeyTip.SwitchWeaponTip);
    }
    #endregion

    #region 初始动作
    /// <summary>
    /// Registering in Awake, which runs before any Start, lets other scripts use UIMInstance from
    /// their own Start methods.
    /// </summary>
    void Awake()
    {
        UIMInstance = this;
    }

    // Use this for initialization
    void Start()
    {
        // InitBoxPosition goes through MachineLabUI.Instance, so that singleton must already exist
        // when this Start runs.
        InitBoxPosition();
        RescaleUI();
        AdjustKeyTip();
    }
    #endregion

    #region 游戏进入阶段
    /// <summary>
    /// Order matters here. The talent pool is initialised first, then MyPlayer is cached from the
    /// game manager, then that same player is handed to MachineLabUI, BattleInfoMng and the
    /// optional test buttons. PlayerSc therefore has to be set before this is called.
    /// </summary>
    public void InitAllUIData()
    {
        //属性面板
        MachineLabUI.Instance.TalentPoolManager.InitTalentPool();
        //属性面板需要的实质性游戏对象信息
        //属性栏参数初始
        MyPlayer = MetalMindGameManager.PlayerSc;
        MachineLabUI.Instance.InitOutsideData(MyPlayer);
        UICamera.gameObject.SetActive(true);

        BattleInfoMng.InitExtraData(MyPlayer);

        // TestButtonGroup is optional. Unity's object bool test skips the call when the field is
        // unassigned or the object has been destroyed.
        if (TestButtonGroup)
        {
            TestButtonGroup.InitTestButtonMng(MyPlayer);
        }
    }

    #region 对象池的初始化
    /// <summary>
    /// Paired with CleanRelativePools below. Both only delegate to the minimap manager's pool
    /// create and clean calls.
    /// </summary>
    public void CreateRelativePools()
    {
        //回收在场上显示的敌人及其元素小地图图标
        LMapManager.CreateLMPool();
    }
    #endregion

    #region 局内清理阶段
    public void CleanRelativePools()
    {
        LMapManager.CleanLMPool();
    }
    #endregion

    #region 系统UI模块相关
    //Switch UI Cam
    public void ToggleUICamera(bool toggle)
    {
        // The system UI camera and the battle-info camera are always switched together.
        UICamera.gameObject.SetActive(toggle);
        BattleInfoCam.gameObject.SetActive(toggle);
    }
    //Assign CurUITotalModule
    public void AssignCurUITotalModule(TotalModuleOfUI module)
    {
        CurUITotalModule = module;
        // Any module other than Null hides the weapon-rotation HUD, passing this GameObject as the
        // requester. Returning to Null shows it again through the same requester.
        if (CurUITotalModule != TotalModuleOfUI.Null)
        {
            BattleInfoMng.ToggleWeaponRotHUDByGo(false, gameObject);
        }
        else
        {
            BattleInfoMng.ToggleWeaponRotHUDByGo(true, gameObject);
        }
    }
    #endregion

    #region 多UI模块切换中的退出当前模块的动作
    /// <summary>
    /// 多UI模块切换中的退出当前模块的动作
    /// </summary>
    public void LeaveCurUIModule()
    {
        // Only five modules have a close action here: MachineLab, MapScroll, System, TutorialBook
        // and TalentUnlock. For the other modules nothing is closed, yet the module is still reset
        // to Null below.
        switch (CurUITotalModule)
        {
            case TotalModuleOfUI.MachineLab:
                //退出换工艺模块
                MachineLabUI.Instance.LeaveMachineLab();
                break;
            case TotalModuleOfUI.MapScroll:
                //退出地图相关模块
                LMapManager.ToggleMap(false);
                break;
            case TotalModuleOfUI.System:
                //退出系统菜单模块
                MainPauseMenu.CallbackMenu();
                break;
            case TotalModuleOfUI.TutorialBook:
                //退出教程菜单模块
                TutorBookMng.ToggleTutorialBookPanel(false);
                break;
            case TotalModuleOfUI.TalentUnlock:
                //退出天赋解锁面板
                MachineLabUI.Instance.TalentPoolManager.CloseTalentUnlockPanel();
                break;
        }
        AssignCurUITotalModule(TotalModuleOfUI.Null);   //如果执行了退出动作，当前模块进入Null
    }

    #endregion

    public static void SetCurrencyTipPos(bool flag)
    {
        // With true, the currency display is moved to its normal anchor; with false, to the lab
        // and map anchor. Only the anchor's world position at this moment is copied, so if the
        // anchor moves later the display does not follow.
        UIMInstance.CurrencyObj.position = flag ? UIMInstance.CurrencyNormalPos.position : UIMInstance.CurrencyTipPos.position;
    }

    #region 按键相关功能
    // Update is called once per frame
    void Update()
    {
        //不在游戏中的时候,则不影响正常使用
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
            return;

        // This is polled before the per-module switch, so P can open the equipment unlock panel
        // from any module while the game is ongoing.
        KeyFunc_EnterEquipemntUnlockPanel();
        // Each frame, only the handlers for the current module are polled, so the same key means
        // different things per module. Escape opens the pause menu from Null but closes the lab,
        // book or panel when one of those is current.
        switch (CurUITotalModule)
        {
            case TotalModuleOfUI.Null:
                KeyFunc_ToggleMapScroll();
                KeyFunc_DisplayPauseMenu();
                break;
            case TotalModuleOfUI.MachineLab:
                // While the tutorial book is open temporarily over the lab, only the book's keys
                // are read. The early break skips every lab key for that frame.
                if (TutorBookMng.TutoBookMode == TutorialBookMng.ModeOfTutoBook.TempMode)
                {
                    KeyFunc_ExitTutorialBook();
                    KeyFunc_TutorialTagKeepUp();
                    KeyFunc_TutorialTagKeepDown();
                    KeyFunc_ScrollTutorialPanel();
                    break;
                }
                // Only the Transform and TalentPool sub-modules take input. Any other lab
                // sub-module, including the Null set on map exit, reads no keys here.
                switch (MachineLabUI.Instance.CurMachineLabModule)
                {
                    case MachineLabUI.ModuleOfMachineLab.Transform:
                        KeyFunc_DetailPanelScrollKeepUp();
                        KeyFunc_DetailPanelScrollKeepDown();

                        KeyFunc_ScrollInventoryPanel();
                        KeyFunc_EquipEquipment();
                        KeyFunc_UnloadEquipment();
                        KeyFunc_HoldToDestroyEquipment();
                        KeyFunc_SwitchWeaponDetail();
                        KeyFunc_TogglePropertyPanel();
                        KeyFunc_ScrollPropertyPanel();
                        KeyFunc_LeaveMachineLab();

                        KeyFunc_ShowTutorBookInMLab();
                        break;
                    case MachineLabUI.ModuleOfMachineLab.TalentPool:
                        KeyFunc_TogglePropertyPanel();
                        KeyFunc_ScrollBaseTalentPoolPanel();
                        KeyFunc_ScrollPropertyPanel();
                        KeyFunc_LeaveMachineLab();
                        break;
                }
                break;
            case TotalModuleOfUI.MapScroll:
                //地图界面
                KeyFunc_ToggleMapScroll();
                KeyFunc_TogglePropertyPanel();

                //只有属性界面需要
                switch (MachineLabUI.Instance.MLabMode)
                {
                    // Inside the map, ScanInfo mode (set by ShowMLabByLMapTag) uses W/S and the
                    // wheel to scroll the detail, inventory and property panels. Every other mode
                    // uses W/A/S/D to pan the map and LeftShift to switch weapon detail.
                    default:
                        KeyFunc_ScrollMap();
                        KeyFunc_SwitchWeaponDetail();
                        break;
                    case MachineLabUI.ModeOfMLab.ScanInfo:
                        KeyFunc_DetailPanelScrollKeepUp();
                        KeyFunc_DetailPanelScrollKeepDown();
                        KeyFunc_ScrollInventoryPanel();
                        KeyFunc_ScrollPropertyPanel();
                        break;
                }
                break;
            case TotalModuleOfUI.System:
                //系统按钮界面
                KeyFunc_HidePauseMenu();
                break;
            case TotalModuleOfUI.TutorialBook:
                //教程界面
                KeyFunc_ExitTutorialBook();
                KeyFunc_TutorialTagKeepUp();
                KeyFunc_TutorialTagKeepDown();
                KeyFunc_ScrollTutorialPanel();
                break;
            case TotalModuleOfUI.TalentUnlock:
                //天赋解锁界面（传奇器件附属功能）
                KeyFunc_ExitTalentUnlockPanel();
                KeyFunc_ScrollTalentUnlockPanel();
                break;
            case TotalModuleOfUI.EquipmentUnlock:
                //器件解锁界面
                KeyFunc_ExitEquipmentUnlockPanel();
                KeyFunc_UnlockDetailPanelScrollKeepUp();
                KeyFunc_UnlockDetailPanelScrollKeepDown();
                KeyFunc_EquipPanelScroll();
                break;
            case TotalModuleOfUI.TechUpgrade:
                //科技升级界面
                KeyFunc_ExitTechPanel();
                break;
            case TotalModuleOfUI.AnnouncementBoard:
                //公告板界面
                KeyFunc_ExitAnnBoard();
                break;
            case TotalModuleOfUI.Loot:
                //战利品界面
                KeyFunc_ScrollLootPanel();
                break;
            case TotalModuleOfUI.Merchant:
                //商人界面
                KeyFunc_ScrollMerchantPanel();
                KeyFunc_ExitMerchantPanel();
                break;
        }
    }
    #endregion

    #region 关于按键的方法

    #region 开关地图（组）
    /// <summary>
    /// In the condition below, &amp;&amp; binds tighter than ||. Tab therefore always toggles the
    /// map, while Escape only does so once the map has been shown. Neither key toggles anything
    /// during dialogue.
    /// </summary>
    void KeyFunc_ToggleMapScroll()
    {
        //打开地图的主动操作时(tab)就算按住wsad也可以开关地图
        if (Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.Escape) && LMapManager.HasShownMap)
        {
            if (!DialogueUIManager.DialogueMng.IsInDialogue)
            {
                // If a movement key is already held when the map toggles, MapWithDefKeyInput is
                // set. KeyFunc_ScrollMap then ignores panning until one of W/A/S/D is released, so
                // a key held for walking does not scroll the map at once.
                if (Input.GetKey(KeyCode.W) | Input.GetKey(KeyCode.S) | Input.GetKey(KeyCode.A) | Input.GetKey(KeyCode.D))
                {
                    MapWithDefKeyInput = true;
                }
                LMapManager.ToggleWholeScroll();
                // The ability state box is refreshed after every toggle, whether the map opened or
                // closed.
                AAbStateBoxMng.UpdateAAbStateBox();
            }
        }
    }
    //按键滑动地图组的方法
    public void KeyFunc_ScrollMap()
    {
        // The release check sits before the early return, so letting go of any one of the four
        // keys clears the block set when the map opened.
        if (Input.GetKeyUp(KeyCode.W) | Input.GetKeyUp(KeyCode.S) | Input.GetKeyUp(KeyCode.A) | Input.GetKeyUp(KeyCode.D))
        {
            MapWithDefKeyInput = false;
        }
        if (MapWithDefKeyInput)
        {
            return;
        }
        // Because of the else branches, W wins over S and A wins over D, but one vertical and one
        // horizontal key combine into a diagonal. The offsets are opposite to the key: W sends (0,
        // -1) and A sends (1, 0).
        if (Input.GetKey(KeyCode.W))
        {
            UIManager.UIMInstance.LMapManager.ScrollTheScroll(0f, -1f);
        }
        else
        if (Input.GetKey(KeyCode.S))
        {
            UIManager.UIMInstance.LMapManager.ScrollTheScroll(0f, 1f);
        }
        if (Input.GetKey(KeyCode.A))
        {
            UIManager.UIMInstance.LMapManager.ScrollTheScroll(1f, 0f);
        }
        else
        if (Input.GetKey(KeyCode.D))
        {
            UIManager.UIMInstance.LMapManager.ScrollTheScroll(-1f, 0f);
        }
    }

    #endregion

    #region 滚轮相关功能
    void KeyFunc_ScrollInventoryPanel()
    {
        //物品栏向上滚动
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            MachineLabUI.Instance.ScrollInventoryPanel(1);
        }
        //物品栏向下滚动
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            MachineLabUI.Instance.ScrollInventoryPanel(-1);
        }
    }
    //器件详细信息向上滚动(持续按w)
    void KeyFunc_DetailPanelScrollKeepUp()
    {
        // GetKey is true on every frame the key is held, so the detail panel scrolls continuously
        // instead of once per press.
        if (Input.GetKey(KeyCode.W))
        {
            MachineLabUI.Instance.DetailPanelScrollKeepUp();
        }
    }
    //器件详细信息向下滚动(持续按s)
    void KeyFunc_DetailPanelScrollKeepDown()
    {
        if (Input.GetKey(KeyCode.S))
        {
            MachineLabUI.Instance.DetailPanelScrollKeepDown();
        }
    }
    #endregion

    #region 装备器件
    //装备器件
    void KeyFunc_EquipEquipment()
    {
        //装备器件(按下1小键盘)
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            MachineLabUI.Instance.EquipKeyFunc();
        }
    }

    #endregion

    #region 卸载器件
    //卸载器件
    void KeyFunc_UnloadEquipment()
    {
        //卸载器件(按下2小键盘)
        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            MachineLabUI.Instance.UnloadKeyFunc();
        }
    }
    #endregion

    #region 长按f分解物品
    //长按f分解物品
    void KeyFunc_HoldToDestroyEquipment()
    {
        // While F is down, HoldKeyToDestroyGear is called every frame. On the release frame GetKey
        // is false and GetKeyUp is true, so the else branch ends the hold exactly once.
        if (Input.GetKey(KeyCode.F))
        {
            //长按f分解物品
            MachineLabUI.Instance.HoldKeyToDestroyGear();
        }
        else if (Input.GetKeyUp(KeyCode.F))
        {
            //结束长按分解物品的操作
            MachineLabUI.Instance.StopHoldingKeyToDestroyGear();
        }
    }

    #endregion

    #region 切换武器的详细信息
    void KeyFunc_SwitchWeaponDetail()
    {
        //切换武器的详细信息
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            MachineLabUI.Instance.SwitchWeaponDetailKeyFunc();
        }
    }
    #endregion
    #endregion

    #region 开关属性面板
    void KeyFunc_TogglePropertyPanel()
    {
        //开关属性面板
        if (Input.GetKeyDown(KeyCode.X))
        {
            MachineLabUI.Instance.TogglePropertyPanel();
        }
    }
    #endregion

    #region 退出Mlabui中的事情
    void KeyFunc_LeaveMachineLab()
    {
        #region 退出MachineLabUI
        //退出MachineLabUI(按下Esc)
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LeaveMachineLab();

        }
        #endregion
    }
    public void LeaveMachineLab()
    {
        // During the tutorial, Escape never closes the lab directly. A temporarily opened book is
        // closed first; otherwise the tutorial manager handles the press. Outside the tutorial the
        // lab closes normally. This is separate from the coroutine overload LeaveMachineLab(mlm)
        // further down.
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
        {
            if (TutorBookMng.TutoBookMode == TutorialBookMng.ModeOfTutoBook.TempMode)
            {
                TutorBookMng.TemporarilyToggleBookPanel(false);
            }
            else
            {
                TutorialManager.TutorialMngIns.DealOnPressExitInMLab();
            }
        }
        else
        {
            MachineLabUI.Instance.LeaveMachineLab();
        }
    }
    void KeyFunc_ShowTutorBookInMLab()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            ShowTutorialBookInMLab();
        }
    }
    public void ShowTutorialBookInMLab()
    {
        // Q only opens the book in the tutorial and while the book has no mode. It does nothing
        // otherwise, including when the book is already open temporarily.
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial &&
             TutorBookMng.TutoBookMode == TutorialBookMng.ModeOfTutoBook.Null)
        {
            TutorBookMng.TemporarilyToggleBookPanel(true);
        }
    }
    #endregion

    #region 滚动天赋池相关方法
    void KeyFunc_ScrollBaseTalentPoolPanel()
    {
        // The direction of the wheel maps to a sign: backward passes -1 and forward +1.
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            MachineLabUI.Instance.TalentPoolManager.ScrollBasicTalentPanel(-1);
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            MachineLabUI.Instance.TalentPoolManager.ScrollBasicTalentPanel(1);
        }
    }
    #endregion

    #region 关于属性面板的按键事件
    void KeyFunc_ScrollPropertyPanel()
    {
        #region 属性面板信息滚轮变化
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            MachineLabUI.Instance.ScrollPropertyPanel(-1);
        }
        else
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            MachineLabUI.Instance.ScrollPropertyPanel(1);
        }
        #endregion
    }
    #endregion

    #region 关于教程书的按键事件
    protected void KeyFunc_ExitTutorialBook()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitTutorialBook();
        }
    }
    public void ExitTutorialBook()
    {
        // Each way of opening the book has its own close call. A book shown temporarily over the
        // lab uses TemporarilyToggleBookPanel; a book opened as its own module uses
        // ToggleTutorialBookPanel.
        if (this.TutorBookMng.TutoBookMode != TutorialBookMng.ModeOfTutoBook.TempMode)
        {
            TutorBookMng.ToggleTutorialBookPanel(false);
        }
        else
        {
            TutorBookMng.TemporarilyToggleBookPanel(false);
        }
    }
    void KeyFunc_ScrollTutorialPanel()
    {
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            TutorBookMng.ScrollDetailPanel(+1);
        }
        else
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            TutorBookMng.ScrollDetailPanel(-1);
        }
    }
    void KeyFunc_TutorialTagKeepUp()
    {
        if (Input.GetKey(KeyCode.W))
        {
            TutorBookMng.TagPanelScrollKeepUp();
        }
    }
    void KeyFunc_TutorialTagKeepDown()
    {
        if (Input.GetKey(KeyCode.S))
        {
            TutorBookMng.TaglPanelScrollKeepDown();
        }
    }
    #endregion

    //打开菜单
    void KeyFunc_DisplayPauseMenu()
    {
        #region 打开系统菜单
        //打开系统菜单（Esc）
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape first calls CallbackMenu and only then opens the menu with CalloutMenu, and
            // it does not open it during dialogue. The Ongoing check repeats the one Update
            // already makes before reaching this.
            MainPauseMenu.CallbackMenu();
            if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
            {
                if (!DialogueUIManager.DialogueMng.IsInDialogue)
                {
                    MainPauseMenu.CalloutMenu();
                }
            }
        }

        #endregion
    }
    void KeyFunc_HidePauseMenu()
    {
        #region 关闭系统菜单
        //关闭菜单（Escape）
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MainPauseMenu.CallbackMenu();
        }
        #endregion
    }

    #region 天赋解锁界面中的键盘按键
    void KeyFunc_ExitTalentUnlockPanel()
    {
        #region 天赋解锁界面退出(Escape)
        // As in the equipment unlock exit below, Escape is ignored while a dialogue is running.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!DialogueUIManager.DialogueMng.IsInDialogue)
            {
                MachineLabUI.Instance.TalentPoolManager.CloseTalentUnlockPanel();
            }
        }
        #endregion
    }
    void KeyFunc_ScrollTalentUnlockPanel()
    {
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            MachineLabUI.Instance.TalentPoolManager.TalentUnlockPanel.ScrollMyPanel(-1);
        }
        else
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            MachineLabUI.Instance.TalentPoolManager.TalentUnlockPanel.ScrollMyPanel(1);
        }
    }
    #endregion

    #region 器件解锁面板
    //器件解锁面板
    void KeyFunc_ExitEquipmentUnlockPanel()
    {
        #region 器件解锁界面退出(Escape)
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!DialogueUIManager.DialogueMng.IsInDialogue)
            {
                LootManager.LootMngIns.LootInfoMng.EUnlockPanel.CloseUnlockPanel();
            }
        }
        #endregion
    }
    public void KeyFunc_EnterEquipemntUnlockPanel()
    {
        //打开器件解锁面板
        if (Input.GetKeyDown(KeyCode.P))
        {
            LootManager.LootMngIns.LootInfoMng.EUnlockPanel.OpenUnlockPanel();
        }
    }
    //器件详细信息向上滚动(持续按w)
    public void KeyFunc_UnlockDetailPanelScrollKeepUp()
    {
        if (Input.GetKey(KeyCode.W))
        {
            LootManager.LootMngIns.LootInfoMng.EUnlockPanel.EDetailPanel.KeepScrollUp();
        }
    }
    //器件详细信息向下滚动(持续按s)
    public void KeyFunc_UnlockDetailPanelScrollKeepDown()
    {
        if (Input.GetKey(KeyCode.S))
        {
            LootManager.LootMngIns.LootInfoMng.EUnlockPanel.EDetailPanel.KeepScrollDown();
        }
    }
    //持续滚动滚轮
    public void KeyFunc_EquipPanelScroll()
    {
        #region 滚轮切换器件选择
        // Unlike the detail panel, the list is driven by the wheel. A positive axis calls
        // KeepScrollUp and a negative one KeepScrollDown.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            LootManager.LootMngIns.LootInfoMng.EUnlockPanel.KeepScrollUp();
        }
        else
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            LootManager.LootMngIns.LootInfoMng.EUnlockPanel.KeepScrollDown();
        }
        #endregion
    }
    #endregion

    #region 科技升级面板
    //科技升级面板
    public void KeyFunc_ExitTechPanel()
    {
        #region 科技升级界面退出(Escape)
        // Escape is also blocked while IsTipsShowing is true (ShowCustomTip sets it) and during
        // dialogue.
        if (Input.GetKeyDown(KeyCode.Escape) && !this.IsTipsShowing && !DialogueUIManager.DialogueMng.IsInDialogue)
        {
            TechUpgradeManager.TechUpgradeManagerIns.CloseUnlockPanel();
        }
        #endregion
    }
    #endregion

    #region 公告板界面
    public void KeyFunc_ExitAnnBoard()
    {
        //退出公告板界面
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.AnnBoardMng.CloseAnnBoard();
        }
    }
    #endregion

    #region 战利品界面
    protected void KeyFunc_ScrollLootPanel()
    {
        //战利品界面主动滚动时
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            LootManager.LootMngIns.LootInfoMng.ScrollCurEqRect(-1);
            LootManager.LootMngIns.LootInfoMng.ScrollLootItem(-1);
        }
        //物品栏向下滚动
        else
       if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            LootManager.LootMngIns.LootInfoMng.ScrollCurEqRect(1);
            LootManager.LootMngIns.LootInfoMng.ScrollLootItem(1);
        }
    }
    #endregion

    #region 商人界面
    protected void KeyFunc_ScrollMerchantPanel()
    {
        //物品栏向上滚动, 买和卖两个栏目都会更新
        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            LootManager.LootMngIns.LootInfoMng.ScrollCurEqRect(-1);
            LootManager.LootMngIns.LootInfoMng.ScrollMerRect(-1);
        }
        //物品栏向下滚动、
        else
       if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            LootManager.LootMngIns.LootInfoMng.ScrollCurEqRect(1);
            LootManager.LootMngIns.LootInfoMng.ScrollMerRect(1);
        }
    }
    protected void KeyFunc_ExitMerchantPanel()
    {
        //退出商人界面
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LootManager.LootMngIns.LootInfoMng.GoodsSellPanelScript.ExitMerchantPanel();
        }
    }
    #endregion
    #endregion

    #region 装甲伤害屏幕晃动
    public static void OnDamageEffect(bool isShieldHurt)
    {
        //动画处理
        if (UIMInstance.m_onlineDmgTimer == null)
        {
            if (isShieldHurt == true)
            {
                UIMInstance.ShieldDamageEffect.transform.localScale = Vector3.one;
                UIMInstance.ShieldDamageEffect.enabled = true;
                UIMInstance.ShieldDamageEffect.Rebind();
                UIMInstance.m_onlineDmgTimer = UIMInstance.StartCoroutine(UIMInstance.DamageEffectTimer(isShieldHurt));
            }
            else
            {
                UIMInstance.StructDamageEffect.transform.localScale = Vector3.one;
                UIMInstance.StructDamageEffect.enabled = true;
                UIMInstance.StructDamageEffect.Rebind();
                UIMInstance.m_onlineDmgTimer = UIMInstance.StartCoroutine(UIMInstance.DamageEffectTimer(isShieldHurt));
            }
        }
    }

    private IEnumerator DamageEffectTimer(bool isShieldHurt)
    {
        // This yields the cached 0.35 s wait, then hides the effect by scaling it to zero, clears
        // the handle so the next hit can start, and disables the animator.
        yield return m_DmgTimerBreak;
        if (isShieldHurt)
        {
            ShieldDamageEffect.transform.localScale = Vector3.zero;
            m_onlineDmgTimer = null;
            UIMInstance.ShieldDamageEffect.enabled = false;
        }
        else
        {
            StructDamageEffect.transform.localScale = Vector3.zero;
            m_onlineDmgTimer = null;
            UIMInstance.StructDamageEffect.enabled = false;
        }
    }
    #endregion

    #region 机体停止运作特效
    public static void ToggleShutdownEffect(bool flag)
    {
        //如果开启
        if (flag)
        {
            UIMInstance.ShutdownEffect.transform.localScale = Vector3.one;

            UIMInstance.ShutdownEffect_Up.enabled = true;
            UIMInstance.ShutdownEffect_Up.Rebind();

            UIMInstance.ShutdownEffect_Left.enabled = true;
            UIMInstance.ShutdownEffect_Left.Rebind();

            UIMInstance.ShutdownEffect_Right.enabled = true;
            UIMInstance.ShutdownEffect_Right.Rebind();

            UIMInstance.ShutdownEffect_Down.enabled = true;
            UIMInstance.ShutdownEffect_Down.Rebind();
        }
        //如果关闭
        else
        {
            UIMInstance.ShutdownEffect.transform.localScale = Vector3.zero;

            UIMInstance.ShutdownEffect_Up.enabled = false;
            UIMInstance.ShutdownEffect_Left.enabled = false;
            UIMInstance.ShutdownEffect_Right.enabled = false;
            UIMInstance.ShutdownEffect_Down.enabled = false;
        }

    }
    #endregion

    #region 技能被禁提示动画
    public static void ToggleSkillDisAnimTip(Equipment.EquipmentType eType)
    {
        switch (eType)
        {
            // The animation only starts while its animator is disabled, so repeated calls during
            // playback do not restart it. Equipment types other than Armor and Engine are ignored.
            case Equipment.EquipmentType.Armor:
                //只有技能不在此状态才会处理
                if (!UIMInstance.AAbStateBoxMng.ArmorSkillDisAnim.enabled)
                {
                    UIMInstance.AAbStateBoxMng.ArmorSkillDisAnim.enabled = true;
                    UIMInstance.AAbStateBoxMng.ArmorSkillDisAnim.Rebind();
                }
                break;
            case Equipment.EquipmentType.Engine:
                //只有技能不在此状态才会处理
                if (!UIMInstance.AAbStateBoxMng.EngineSkillDisAnim.enabled)
                {
                    UIMInstance.AAbStateBoxMng.EngineSkillDisAnim.enabled = true;
                    UIMInstance.AAbStateBoxMng.EngineSkillDisAnim.Rebind();
                }
                break;
        }
    }
    #endregion

    #region 伴随主角，更新Bar
    private void LateUpdate()
    {
        // LateUpdate runs after every Update this frame and skips the bar update when no player
        // object exists.
        if (MetalMindGameManager.GMInstance.PlayerObj)
        {
            UpdateBarPosition();
        }
    }
    #endregion

    #region 坐标系转化
    /// <summary>
    /// 这个方法将世界坐标转换为相对于UI Canvas的坐标，(CanvasWPos == ScreenWPos)返回值 == targetParentTrans本地坐标
    /// </summary>
    /// <param name="targetParentTrans"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Vector3 ConvertWPosToUIScreenLPos(Transform targetParentTrans, Vector3 pos)
    {
        #region 获得物体的屏幕坐标
        //主结构 屏幕中的位置
        var ScreenWpos = Camera.main.WorldToScreenPoint(pos);

        //主结构屏幕坐标转化为UI Canvas中的世界坐标
        ScreenWpos = new Vector3(ScreenWpos.x, ScreenWpos.y, UIManager.UIMInstance.UICanvas.planeDistance);
        //转化为世界坐标
        var CanvasWPos = UIManager.UIMInstance.UICamera.ScreenToWorldPoint(ScreenWpos);

        //将画布中的世界坐标转化为附属文字的部分的局部坐标
        Vector3 ParentLpos = targetParentTrans.worldToLocalMatrix.MultiplyPoint(CanvasWPos);
        #endregion
        // Path to the result: the main camera projects the world point to screen pixels. The z
        // value is replaced with the canvas planeDistance so that UICamera.ScreenToWorldPoint
        // lands on the canvas plane. worldToLocalMatrix then expresses that point in
        // targetParentTrans's local space.
        return ParentLpos;
    }
    #endregion

    #region 设置 详细信息面板 的位置
    /// <summary>
    /// Resets the panel to its parent's origin, moves it to baseBox's world x, then adds baseYPos
    /// locally. It is then pushed sideways by half of both widths plus offsetX. towardIndex 0
    /// prefers +x; any other value prefers -x. Example: baseBox width 200, panel width 300, offsetX
    /// 20 gives BasicWidth 100 + 150 + 20 = 270.
    /// </summary>
    public void SetDetailPanelPosBesideAnBox(Transform panelTrans, Transform baseBox, int towardIndex, float baseYPos, float offsetX)
    {
        //先将位置初始化
        panelTrans.localPosition = Vector3.zero;

        //将其和父界面靠拢
        var NewPos = (baseBox.position.x) - (panelTrans.position.x);
        // Only x changes in world space, so the panel keeps its reset height until baseYPos is
        // added locally.
        panelTrans.position = panelTrans.position + new Vector3(NewPos, 0f, 0f);

        ////局部位置加入基础高度
        panelTrans.localPosition = panelTrans.localPosition + new Vector3(0f, baseYPos, 0f);

        //计算基础水平间距
        var BasicWidth = Mathf.Abs(baseBox.GetComponent<RectTransform>().sizeDelta.x / 2) + Mathf.Abs(panelTrans.GetComponent<RectTransform>().sizeDelta.x / 2);
        //前外加间距
        BasicWidth = BasicWidth + offsetX;
        //镜像位置矢量
        Vector3 MirrorShift = Vector3.zero;
        float SideLeftDis = 0;
        //一面水平位置设置
        if (towardIndex == 0)
        {
            // Example continued: local x 100 gives 100 + 270 + 150 = 520. On a 1920-wide screen,
            // 520 < 960, so the shift is +270 and the final x is 370. If the sum reached 960 or
            // more, the panel would flip to -270 instead.
            SideLeftDis = panelTrans.localPosition.x + BasicWidth + Mathf.Abs(panelTrans.GetComponent<RectTransform>().sizeDelta.x / 2);
            if (SideLeftDis < (Screen.width / 2f))
            {
                MirrorShift = MirrorShift + new Vector3(BasicWidth, 0f, 0f);
            }
            else
            {
                MirrorShift = MirrorShift - new Vector3(BasicWidth, 0f, 0f);
            }
        }
        //另一面水平位置设置
        else
        {
            // Mirror case: local x -100 gives |-100 - 270 - 150| = 520. That is under 960, so the
            // shift is -270 and the final x is -370; a larger distance flips it to +270.
            SideLeftDis = Mathf.Abs(panelTrans.localPosition.x - BasicWidth - Mathf.Abs(panelTrans.GetComponent<RectTransform>().sizeDelta.x / 2));
            if (SideLeftDis < (Screen.width / 2f))
            {
                MirrorShift = MirrorShift - new Vector3(BasicWidth, 0f, 0f);
            }
            else
            {
                MirrorShift = MirrorShift + new Vector3(BasicWidth, 0f, 0f);
            }
        }

        //最终位置
        panelTrans.localPosition = panelTrans.localPosition + MirrorShift;
    }
    #endregion

    #region 箱子位置初始方法
    public void InitBoxPosition()
    {
        // Start calls this. It puts six panels at their origin anchors, then has the talent pool
        // and scan info managers reset their own UI positions.
        this.MachineLabTagBox.transform.position = OriginPos_MLTagBox.position;
        this.InventoryPanel.transform.position = OriginPos_EListBox.position;
        this.PropertyBarBox.transform.position = OriginPos_HPBarBox.position;
        this.ElecBarBox.transform.position = OriginPos_ElecBarBox.position;
        this.EquippedGearPanel.transform.position = OriginPos_EquippedBox.position;
        this.ShieldActPanel.transform.position = OriginPos_ShieldActBox.position;

        MachineLabUI.Instance.TalentPoolManager.InitUIPos();
        MachineLabUI.Instance.ScanInfoManager.InitUIPos();
    }
    #endregion

    #region 属性面板方法

    public void ShowPropertyBox()
    {

    }
    #region 刷新属性面板
    public void UpdatePropertyScan()
    {
        // The scan box only refreshes while the lab or the map is the current module.
        // UpdatePropertyScanByMechanical below refreshes it regardless of the module.
        if (this.CurUITotalModule == TotalModuleOfUI.MachineLab || this.CurUITotalModule == TotalModuleOfUI.MapScroll)
        {
            MachineLabUI.Instance.ScanInfoManager.UpdatePropTotalScanBox();
        }
    }
    public void UpdatePropertyScanByMechanical()
    {
        MachineLabUI.Instance.ScanInfoManager.UpdatePropTotalScanBox();
    }
    #endregion

    #endregion

    #region  多模块切换
    #region 多模块切换中单元素的切换
    /// <summary>
    /// 显示改造模块界面，则进入此方法
    /// </summary>
    public void TransformModuleOnStage()
    {
        // Shows the inventory, equipped and shield panels, and moves the last two to their end
        // anchors. The inventory keeps whatever position it already had.
        ToggleTransformModuleElements(true);
        this.EquippedGearPanel.transform.position = EndPos_EquippedBox.position;
        this.ShieldActPanel.transform.position = EndPos_ShieldActBox.position;

        MachineLabUI.Instance.KeyActionTipMng.SwitchKeyTipForLabMoudle(MachineLabUI.ModuleOfMachineLab.Transform);
    }
    /// <summary>
    /// 退出改造模块界面，则进入此方法
    /// </summary>
    public void TransformModuleOffStage()
    {
        // Hides the same three panels and returns two of them to their origins. It also hides both
        // detail panels so none stays open after leaving.
        ToggleTransformModuleElements(false);
        this.EquippedGearPanel.transform.position = OriginPos_EquippedBox.position;
        this.ShieldActPanel.transform.position = OriginPos_ShieldActBox.position;

        MachineLabUI.Instance.InventoryDetailPanel.gameObject.SetActive(false);
        MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.SetActive(false);
    }
    protected void ToggleTransformModuleElements(bool toggle)
    {
        this.InventoryPanel.SetActive(toggle);
        this.EquippedGearPanel.SetActive(toggle);
        this.ShieldActPanel.SetActive(toggle);
    }
    #endregion

    #region 多模块切换中小地图模块出来的动作
    /// <summary>
    /// 多模块切换调用的伴随小地图而打开的MachineLab的动作
    /// </summary>
    public void ShowMLabByLMapTag()
    {
        //强行关闭
        this.InventoryPanel.SetActive(false);
        // The map version of the lab shows only the equipped panel, with the inventory forced
        // hidden. It suppresses the enter animation, switches to ScanInfo mode and refreshes the
        // scan box before granting act permission to this object. ShowBattleStateBox(false, false)
        // hides both the weapon box and the ability box.
        this.EquippedGearPanel.SetActive(true);
        MachineLabUI.Instance.EnterAnim.gameObject.SetActive(false);
        this.EquippedGearPanel.transform.position = EndPos_EquippedBox.position;
        MachineLabUI.Instance.SwitchMode(MachineLabUI.ModeOfMLab.ScanInfo);
        MachineLabUI.Instance.ScanInfoManager.UpdatePropTotalScanBox();
        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);

        MachineLabUI.Instance.WeightBarObj.transform.position = MachineLabUI.Instance.OnTransformWeightPos.position;
        MachineLabUI.Instance.WeightBarObj.SetActive(true);
        ShowBattleStateBox(false, false);
    }
    /// <summary>
    /// 多模块切换调用的伴随小地图而关闭的MachineLab的动作
    /// </summary>
    public void ExitMLabByMapTag()
    {
        //强行关闭
        this.InventoryPanel.SetActive(false);
        // Reverses ShowMLabByLMapTag. It hides and resets the panels, closes key tips and the
        // property panel, sets the lab sub-module to Null so Update reads no lab keys, revokes
        // permission and restores both battle boxes.
        this.EquippedGearPanel.SetActive(false);


        //再将GameObject归位
        this.InventoryPanel.transform.position = OriginPos_EListBox.position;
        this.EquippedGearPanel.transform.position = OriginPos_EquippedBox.position;
        MachineLabUI.Instance.KeyActionTipMng.CloseAllKeyTip();
        MachineLabUI.Instance.ScanInfoManager.ClosePropertyPanel();
        MachineLabUI.Instance.CurMachineLabModule = MachineLabUI.ModuleOfMachineLab.Null;
        MachineLabUI.Instance.ToggleActPermission(false, this.gameObject);

        MachineLabUI.Instance.WeightBarObj.SetActive(false);
        ShowBattleStateBox(true, true);
    }

    #endregion
    #endregion

    #region 状态栏的相关操作
    public static void ToggleBuffState(bool flag)
    {
        // The buff icons and the ability key tips are toggled together. Entering the lab turns
        // them off and LeaveMachineLab(mlm) turns them back on.
        UIMInstance.PlayerBuffStateRoot.gameObject.SetActive(flag);
        UIMInstance.AAbStateBoxMng.ToggleKeyTip(flag);
    }
    #endregion

    #region 进入和退出MachineLab主动动作的方法
    public void ActiveMachineLab(MachineLabMachine mlm)
    {
        LMapManager.ToggleMiniMap(false);
        switch (this.CurUITotalModule)
        {
            // Coming from the full map, the map is closed and only the ability box is restored,
            // while the weapon box stays hidden. From any other module nothing extra is closed.
            case TotalModuleOfUI.MapScroll:
                LMapManager.ToggleMap(false);
                this.ShowBattleStateBox(false, true);
                break;
            default:
                break;
        }
        SetCurrencyTipPos(false);
        //进入画面的特效
        EyeSightMaskImage.gameObject.SetActive(true);
        // Both overlays are activated before DOFade so the 0.35 s fade-in is visible.
        // LeaveMachineLab(mlm) fades them back to zero.
        EyeSightMaskImage.GetComponent<Image>().DOFade(1, 0.35f);
        EyeSightMaskImage.gameObject.SetActive(true);
        ScreenBlur.gameObject.SetActive(true);
        ScreenBlur.DOFade(1, 0.35f);

        //画面转移，状态栏关闭
        ToggleBuffState(false);


        MachineLabUI.Instance.OnceEnterLabByMlm(mlm);
        MachineLabUI.Instance.SwitchMode(MachineLabUI.ModeOfMLab.Normal);
        // Setting MachineLab here switches Update's key routing and hides the weapon-rotation HUD
        // at once, although the panels only move in after the 0.2 s delay.
        AssignCurUITotalModule(TotalModuleOfUI.MachineLab);
        // The handle is kept so CancleEnterMachineLab can stop the delayed reveal if the lab is
        // abandoned within 0.2 s.
        m_EnterLabCoro = StartCoroutine(DelayShowMachineLabUI());
        this.ShieldActPanel.GetComponent<ShieldActionManager>().AdjustActionAvailable();

        MachineLabUI.Instance.AfterEnterMLabUIByMachine();
        MachineLabUI.Instance.ToggleActPermission(true, this.gameObject);
    }
    #region 控制enterMachineLab的Coro
    public void CancleEnterMachineLab()
    {
        // This stops only the delayed reveal. The enter animation coroutine is stopped by
        // LeaveMachineLab(mlm) instead.
        if (m_EnterLabCoro != null)
        {
            StopCoroutine(m_EnterLabCoro);
            m_EnterLabCoro = null;
        }
    }

    /// <summary>
    /// A null handle means the coroutine is not running. Each coroutine clears its own handle when
    /// it finishes.
    /// </summary>
    protected Coroutine m_EnterLabCoro;
    protected Coroutine m_EnterAnimCoro;
    #endregion
    protected IEnumerator DelayShowMachineLabUI()
    {
        // After 0.2 s the bars move to their end anchors and the ability box hides. The Transform
        // sub-module and its key tips are set and the tag box moves in. Then the enter animation
        // starts and the first tag is chosen. Only in the tutorial's MLab_W phase is the book
        // opened to assist.
        yield return new WaitForSeconds(0.2f);
        PropertyBarBox.transform.position = EndPos_HPBarBox.position;
        ElecBarBox.transform.position = EndPos_ElecBarBox.position;
        AAbStateBoxMng.gameObject.SetActive(false);

        MachineLabUI.Instance.CurMachineLabModule = MachineLabUI.ModuleOfMachineLab.Transform;
        MachineLabUI.Instance.KeyActionTipMng.SwitchKeyTipForLabMoudle(MachineLabUI.ModuleOfMachineLab.Transform);
        MachineLabTagBox.transform.position = EndPos_MLTagBox.position;
        TransformModuleOnStage();

        m_EnterAnimCoro = StartCoroutine(DelyShowEnterAnim());

        //初始化效果
        MachineLabUI.Instance.ModuleTagManager.AutoFirstTagChosen();

        //新手教程中自动打开tutorialbook，辅助
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial && TutorialManager.TutorialMngIns.TutorialPhase == TutorialManager.PhaseOfTutorial.MLab_W)
        {
            StartCoroutine(TutorBookMng.TempOpenForMLabTuotorial());
        }

        // Cleared on finish so a later CancleEnterMachineLab call finds nothing to stop.
        m_EnterLabCoro = null;
    }
    public IEnumerator DelyShowEnterAnim()
    {
        // The animation stays hidden for 0.2 s, then is shown and restarted from the beginning
        // with Rebind. After 1 s its animator is disabled so it stops updating.
        MachineLabUI.Instance.EnterAnim.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        MachineLabUI.Instance.EnterAnim.gameObject.SetActive(true);
        MachineLabUI.Instance.EnterAnim.enabled = true;
        MachineLabUI.Instance.EnterAnim.Rebind();
        yield return new WaitForSeconds(1f);
        MachineLabUI.Instance.EnterAnim.enabled = false;
        m_EnterAnimCoro = null;
    }

    public IEnumerator LeaveMachineLab(MachineLabMachine mlm)
    {
        // This is an iterator, so it only runs when started with StartCoroutine. The module
        // becomes Null and the panels return to their origins at once. The player's action mode
        // for mlm ends only after 0.2 s.
        ToggleBuffState(true);
        LMapManager.ToggleMiniMap(true);
        SetCurrencyTipPos(true);

        //fade aolphla res
        EyeSightMaskImage.GetComponent<Image>().DOFade(0, 0.35f);
        // ScreenBlur is deactivated only once its fade finishes. The eyesight mask stays active at
        // zero alpha.
        ScreenBlur.DOFade(0, 0.35f).OnComplete(delegate { ScreenBlur.gameObject.SetActive(false); });
        AssignCurUITotalModule(TotalModuleOfUI.Null);

        this.PropertyBarBox.transform.position = OriginPos_HPBarBox.position;
        this.ElecBarBox.transform.position = OriginPos_ElecBarBox.position;
        AAbStateBoxMng.gameObject.SetActive(true);

        this.MachineLabTagBox.transform.position = OriginPos_MLTagBox.position;

        MachineLabUI.Instance.ExecuteExitCurModuleUIEvent();
        yield return new WaitForSeconds(0.2f);
        //关闭使用模式
        MetalMindGameManager.PlayerSc.ExitEquipmentActionMode(mlm.gameObject);
        MachineLabUI.Instance.WeightBarObj.transform.position = MachineLabUI.Instance.OnTransformWeightPos.position;
        // If the lab is left before the enter animation's 1.2 s have passed, that coroutine is
        // stopped here and its handle cleared.
        if (m_EnterAnimCoro != null)
        {
            StopCoroutine(m_EnterAnimCoro);
            m_EnterAnimCoro = null;
        }
    }

    #endregion

    public void ShowOverWeightTip()
    {
        // Each tip method fills the shared general tip box with its text, then opens it through
        // ToggleComplexTipBoxUI, which also shows the curtain.
        this.GeneralPureTextTipBox.GetComponent<PureTextTipForMachineLab>().OverWeightTip();
        ToggleComplexTipBoxUI(this.GeneralPureTextTipBox, true);
    }
    public void ShowCantEquipTip()
    {
        this.GeneralPureTextTipBox.GetComponent<PureTextTipForMachineLab>().CantEquipTip();
        ToggleComplexTipBoxUI(this.GeneralPureTextTipBox, true);
    }
    public void ShowContainerNoSpaceTip()
    {
        this.GeneralPureTextTipBox.GetComponent<PureTextTipForMachineLab>().NoSpaceTip();
        ToggleComplexTipBoxUI(this.GeneralPureTextTipBox, true);
    }

    public void ShowCustomTip(string str)
    {
        this.GeneralPureTextTipBox.GetComponent<PureTextTipForMachineLab>().CustomTip(str);
        ToggleComplexTipBoxUI(this.GeneralPureTextTipBox, true);
        // Only the custom tip sets this flag, which makes KeyFunc_ExitTechPanel ignore Escape.
        IsTipsShowing = true;
    }

    #region 新老架构UI信息面板的转化
    /// <summary>
    /// 位置转换并让UI根据其旋转
    /// </summary>
    public void UpdateBarPosition()
    {
        // LateUpdate already requires a player object; this adds the Ongoing check. The projection
        // below reads MyPlayer.HeatBarTrans, so InitAllUIData must have run first.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
            return;

        //主结构位置
        var ScreenWpos = Camera.main.WorldToScreenPoint(MyPlayer.HeatBarTrans.position);
        ScreenWpos = new Vector3(ScreenWpos.x, ScreenWpos.y, this.UICanvas.planeDistance);
    }
    #endregion

    [HideInInspector]
    public bool IsTipsShowing;
    #region 外部调取战斗状态接口
    /// <summary>
    /// 是否展示武器系统And被动能力系统
    /// </summary>
    /// <param name="flag"></param>
    public void ShowBattleStateBox(bool toggleWeapon, bool togglePAb)
    {
        // Both boxes are re-initialised on every call whatever the flags are. The weapon box uses
        // the player's CurrentWeaponIndex, so MyPlayer must be set.
        this.AAbStateBoxMng.gameObject.SetActive(togglePAb);
        this.WeaponStateBoxMng.ToggleWeaponBox(toggleWeapon);
        AAbStateBoxMng.InitAbStateBox();
        WeaponStateBoxMng.InitWeaponBoxState(UIManager.UIMInstance.MyPlayer.CurrentWeaponIndex);
    }
    #endregion

    /// <summary>
    /// 开启或关闭BasicComplexBoxUI
    /// </summary>
    /// <param name="boxUI"></param>
    /// <param name="toggle"></param>
    public void ToggleComplexTipBoxUI(BasicComplexBoxUI boxUI, bool toggle)
    {
        // The curtain is switched first with the same flag, so it is shown under the box on entry
        // and removed on exit.
        ToggleCurtain(toggle);
        if (toggle)
        {
            boxUI.EnterThisBox();
        }
        else
        {
            boxUI.ExitThisBox();
        }
    }

    /// <summary>
    /// 开启或关闭幕布
    /// </summary>
    /// <param name="toggle"></param>
    public void ToggleCurtain(bool toggle)
    {
        this.CurtainImageUnderTipBox.SetActive(toggle);
    }

    public static void ShowRoomCompTip()
    {
        // Scale one plus Rebind replays the room-complete animation from the start. This method
        // only shows the tip.
        UIMInstance.RoomCompleteTip.transform.localScale = Vector3.one;
        UIMInstance.RoomCompleteTip.Rebind();
        return;
    }

    public void ToggleTestButtonGroup(bool toggle)
    {
        // Unlike InitAllUIData, this does not check whether TestButtonGroup is assigned.
        TestButtonGroup.gameObject.SetActive(toggle);
    }


    public void EnterTemplateFilterMoudle(GameObject theMachine)
    {
        // Passes the machine that opened the template filter straight to the template module's
        // entry method.
        this.TemplateMoudle.OnEnterTemplateInterface(theMachine);
    }
}
