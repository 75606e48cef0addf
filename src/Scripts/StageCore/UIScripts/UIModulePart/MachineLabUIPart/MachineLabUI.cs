/*
 * Runs the machine lab's equipment-change screen through one scene-wide instance. It keeps
 * recovered gear as pooled select boxes in the inventory list, keeps five equipped-gear boxes
 * taken from a fixed child order, and caches per-type UI data keyed by equipment ID. Selecting an
 * inventory box or an equipped box opens detail panels beside it, compares stats and previews the
 * carry-weight change. Equip, unload and decompose commands go through the Player or the lab
 * machine's animation, and OnEquipComplete and OnUnloadComplete then rebuild the list, bars and
 * selection. Input is gated by CanAct, which is false while BanActObjList has any entry, by
 * CanSubPageUIWork, and by the equip, unload and decompose flags that each selection sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Linq;
using PathologicalGames;
using DG.Tweening;
using Pixeye.Unity;

/// <summary>
/// 此类是机制实验室UI管理
/// </summary>
public class MachineLabUI : MonoBehaviour {

    #region 公共成员

    /// <summary>
    /// Set in Awake, so it refers to the last MachineLabUI to wake. The static PayloadChange and
    /// ClosePayloadChanger read it and throw if no instance has woken yet.
    /// </summary>
    public static MachineLabUI Instance;

    /// <summary>
    /// 缓存池
    /// </summary>
    protected PathologicalGames.SpawnPool m_UIPool;

    /// <summary>
    /// 玩家
    /// </summary>
    [HideInInspector]
    public Player MyPlayer;
    /// <summary>
    /// 当前引用到的机器MachineLabMachine
    /// </summary>
    [HideInInspector]
    public MachineLabMachine CurRelativeMLM;

    /// <summary>
    /// 记录当前机制实验室使用模式
    /// </summary>
    public ModeOfMLab MLabMode;

    /// <summary>
    /// 当前机制实验室工作状态
    /// </summary>
    [HideInInspector]
    public ModuleOfMachineLab CurMachineLabModule;

    /// <summary>
    /// 模块标签管理
    /// </summary>
    [Tooltip("模块标签管理")]
    public TagButtonManager ModuleTagManager;

    /// <summary>
    /// 管理装甲片操作
    /// </summary>
    [Tooltip("管理装甲片操作")]
    public ShieldActionManager ShieldActManager;

    /// <summary>
    /// 临时武器UI数据
    /// </summary>
    public WeaponDataForUI TempWeaponData;

    /// <summary>
    /// 临时装甲UI数据
    /// </summary>
    public ArmorDataForUI TempArmorData;

    /// <summary>
    /// 临时引擎UI数组
    /// </summary>
    public EngineDataForUI TempEngineData;

    /// <summary>
    /// 临时核心UI数据
    /// </summary>
    public CoreDataForUI TempCoreData;

    #endregion

    #region 库存栏相关

    /// <summary>
    /// 库存栏当前展示的装备类型
    /// </summary>
    [HideInInspector]
    public UIEquipmentType UIEType;

    /// <summary>
    /// Caption rewritten by SelectTagType, SelectInventoryClass and UpdateInventoryPage with the
    /// UITextManager label of the type being shown.
    /// </summary>
    [Tooltip("当前已回收装备框名称")]
    public Text CurRecycleBoxName;
    #endregion


    #region 框体位置相关

    /// <summary>
    /// 库存栏存在的独立父节点
    /// </summary>
    [Pixeye.Unity.Foldout("框体位置相关", true)]
    [Tooltip("库存栏独立父节点")]
    public Transform InventoryIndieParent;

    #endregion


    #region  储存区相关

    /// <summary>
    /// 已回收的装备的标签栏管理
    /// </summary>
    [Header("储存区相关")]
    [Tooltip("已回收的装备Tag管理")]
    public TagButtonManager RecycledETagMng;

    /// <summary>
    /// 可选择的装备框Prefab
    /// </summary>
    [Tooltip("储存区的装备框Prefab")]
    public GameObject ESelectBoxUIPre;

    /// <summary>
    /// 储存区滚动条相关
    /// </summary>
    [Tooltip("库存栏ScrollRect")]
    public ScrollRect InventoryScrollRect;
    /// <summary>
    /// 内容上滚按钮
    /// </summary>
    [Tooltip("内容上滚按钮")]
    public EventSingleButton UpScrollButton;
    /// <summary>
    /// 内容下滚按钮
    /// </summary>
    [Tooltip("内容下滚按钮")]
    public EventSingleButton DownScrollButton;
    /// <summary>
    /// 装甲和引擎装备列表激活时，滚动条 左侧点位置
    /// </summary>
    [Tooltip("左滚动条点位")]
    public Transform LeftScrollPos;
    /// <summary>
    /// 武器装备列表激活时，滚动条 左侧点位置
    /// </summary>
    [Tooltip("右滚动条点位")]
    public Transform RightScrollPos;

    /// <summary>
    /// 装备框容器可容纳的装备框上限
    /// </summary>
    [Tooltip("当前装备列表能容纳的上限数")]
    public int ContainerCurLimNum;
    /// <summary>
    /// 装备框容器父节点
    /// </summary>
    [Tooltip("ContainerList父节点")]
    public Transform ContainerParent;
    /// <summary>
    /// 在脱离使用后， 回收的单位装备框缓存节点
    /// </summary>
    [Tooltip("Despawned装备框父节点")]
    public Transform DespawnedEBoxTrans;
    /// <summary>
    /// EquipmentID of the selected inventory box, with 0 meaning none. UnableAllSelection and
    /// OnLostFocusOnInventoryEle reset it to 0, and CheckGearDestroyCondition tests it.
    /// </summary>
    public int CurSelectedInvenEID;
    #endregion
    #region 详细信息框
    /// <summary>
    /// 详情面板
    /// </summary>
    [Header("详细信息框")]
    [Tooltip("物品栏装备的详细信息面板")]
    public EquipmentDetailPanel InventoryDetailPanel;

    /// <summary>
    /// Shows the equipped item being inspected or compared. OnSelectEleOfInventory places it beside
    /// InventoryDetailPanel, and OnSelectEquippedEBox places it beside the equipped box itself.
    /// </summary>
    [Tooltip("已装备的装备详细信息面板")]
    public EquipmentDetailPanel EquippedGearDetailPanel;

    [Tooltip("")]
    public GameObject GearMaskRoot;
    #endregion
    #region 已装备区面板相关

    /// <summary>
    /// 已装备区面板
    /// </summary>
    [Header("已装备区面板相关")]
    [Tooltip("已装备区 面板")]
    public GameObject EquippedGearPanel;
    /// <summary>
    /// 所有已装备框框的父节点
    /// </summary>
    [Tooltip("所有已装备框父节点")]
    public Transform EquippedEBoxParent;
    /// <summary>
    /// InitInsideData fills this from child 0 of EquippedEBoxParent. The four slot references below
    /// come from children 1 to 4, in the order core, engine, weapon 1, weapon 2.
    /// </summary>
    [HideInInspector]
    public EquippedGearBox EquippedArBox;
    [HideInInspector]
    public EquippedGearBox EquippedCoreBox;
    [HideInInspector]
    public EquippedGearBox EquippedEngBox;
    [HideInInspector]
    public EquippedGearBox EquippedWpBox01;
    [HideInInspector]
    public EquippedGearBox EquippedWpBox02;
    /// <summary>
    /// 当前选择被装备框
    /// </summary>
    [HideInInspector]
    public EquippedGearBox CurSelectedEquippedBox;
    /// <summary>
    /// 当前被选择的装备框选项UI
    /// </summary>
    [HideInInspector]
    public EquipmentSelectBoxUI CurSelectedInvenBox;
    /// <summary>
    /// 换装过渡动画时用来记录选择的被装备框
    /// </summary>
    [HideInInspector]
    public EquipmentSelectBoxUI RecordedSelectedEBox;
    /// <summary>
    /// 当前被选中的可装备物品Inventory
    /// </summary>
    public Equipment CurSelectInventoryEq;
    /// <summary>
    /// 上一个选择的装备框UI
    /// </summary>
    [HideInInspector]
    public BasicSingleButton LastSelectedEBUI;

    /// <summary>
    /// 确认开始换装的装备
    /// </summary>
    protected Equipment m_ConfirmedEToEquip;
    /// <summary>
    /// 当前被选择的已装备装备
    /// </summary>
    public Equipment CurSelectedEquippedE;
    #endregion


    #region 按键操作相关
    /// <summary>
    /// 操作按键提示管理
    /// </summary>
    [Pixeye.Unity.Foldout("按键操作相关", true)]
    [Tooltip("操作按键提示管理")]
    public MLabKeyActionTipMng KeyActionTipMng;

    /// <summary>
    /// 选择武器槽位的提示框
    /// </summary>
    [Tooltip("选择武器槽位的提示框")]
    public BasicComplexBoxUI WeaponSlotSelectionBox;
    /// <summary>
    /// 分解装备所需按住按键时间
    /// </summary>
    [Pixeye.Unity.Foldout("按键操作相关", false)]
    [Tooltip("分解装备所需按住按键时间")]
    public float DecomposeHoldKeyTime = 2.5f;

    /// <summary>
    /// 当前分解销毁时间
    /// </summary>
    protected float CurDecomposeProgress;

    /// <summary>
    /// Set from CheckGearDestroyCondition when an inventory box is selected. It is cleared as soon
    /// as a hold completes, so one hold decomposes at most one item.
    /// </summary>
    [HideInInspector]
    public bool CanDecomposeFlag;
    /// <summary>
    /// True only while an equipped box is focused, and not when that box holds ID 20000 or 30000.
    /// Gates UnloadKeyFunc and the detail-panel scroll keys.
    /// </summary>
    [HideInInspector]
    public bool CanUnloadFlag;
    /// <summary>
    /// True only while an inventory box that holds equipment is selected. Gates EquipKeyFunc,
    /// SwitchWeaponDetailKeyFunc and the detail-panel scroll keys.
    /// </summary>
    [HideInInspector]
    public bool CanEquipFlag;
    /// <summary>
    /// Weapon slot, 1 or 2, that OnEquipComplete fills. EquipAction sets it only when a weapon box
    /// is the current equipped selection, and SelectWeaponSlot sets it too; otherwise it keeps its
    /// previous value.
    /// </summary>
    [HideInInspector]
    public int SelectedWSort;
    #endregion

    #region 属性栏相关

    [Pixeye.Unity.Foldout("属性栏相关", true)]
    [Tooltip("属性栏负重情况条")]
    public GameObject CarryWeightBar;

    /// <summary>
    /// Start finds these as the children named FrontBar and ContentText of CarryWeightBar, and
    /// finds the other fill bars by the same child name, so the prefabs must keep those names.
    /// PayloadChange repeats the FrontBar lookup because it is static and cannot use this field.
    /// </summary>
    protected Image m_CarryWeightBarFrontBar;
    protected Text m_CarryWeightBarText;
    [Tooltip("超重时提示Icon")]
    public Image WarningImage;
    [Tooltip("属性栏装甲值条")]
    public GameObject ShieldBar;
    [Tooltip("装甲值文本")]
    public Text ShieldLabel;

    protected Image m_ShieldBarFrontBar;
    [Tooltip("属性栏结构值条")]
    public GameObject StructBar;
    [Tooltip("结构值文本")]
    public Text StructLabel;

    protected Image m_StructBarFrontBar;
    [Tooltip("")]
    public Image StructCautionImg;
    [Tooltip("属性栏电力值条")]
    public GameObject ElectricityBar;
    protected Image m_ElectrictyBarFrontBar;   
    [Tooltip("电力当前值文本框")]
    public Text ElectrictyBarValueText;
    [Tooltip("技能强度文本框")]
    public Text PlayerAAbStrengthText;

    [Pixeye.Unity.Foldout("属性栏相关", false)]
    [Tooltip("技能强度图标")]
    public Image PlayerAAbStrengthIcon;
    #region 负重变化指示条相关参数

    [Pixeye.Unity.Foldout("负重变化指示条相关参数", true)]
    [Tooltip("负重条本体")]
    public GameObject WeightBarObj;

    [Tooltip("负重变化部分用显示RectTransform")]
    public RectTransform WeightChangePartRect;
    [Tooltip("负重变化部分显示用图片")]
    public Image WeightChangeImg;
    [Tooltip("负重条初始颜色")]
    public Color WeightBarDefColor;

    [Tooltip("负重条超重颜色")]
    public Color WeightBarWarningColor;

    [Tooltip("阶段1最大值")]
    public float Lv1Param;
    [Tooltip("阶段1颜色")]
    public Color Lv1Color;
    [Tooltip("阶段2最大值")]
    public float Lv2Param;
    [Tooltip("阶段2颜色")]
    public Color Lv2Color;
    [Tooltip("阶段3颜色")]
    public Color Lv3Color;

    [Tooltip("负重条图标")]
    public Image WeightIcon;
    private Color m_tempColor;

    [Tooltip("处于换装面板时负重条位置")]
    public Transform OnTransformWeightPos;

    [Pixeye.Unity.Foldout("负重变化指示条相关参数", false)]
    [Tooltip("处于天赋面板时负重条位置")]
    public Transform OnTalentWeightPos;

    [Tooltip("")]
    public Animator EnterAnim;
    #endregion

    #endregion


    #region 虚拟骨骼
    /// <summary>
    /// Set by AddSpecialEquipment when the registered item is an armor; the engine pair below is
    /// set the same way for engines.
    /// </summary>
    [HideInInspector]
    public GameObject OriginSkeletonArmorGo;
    [HideInInspector]
    public BasicArmor OriginSkeletonArmor;
    [HideInInspector]
    public GameObject OriginSkeletonEngineGo;
    [HideInInspector]
    public BasicEngine OriginSkeletonEngine;
    [Tooltip("销毁时生成的特效")]
    public EffectAnimObj DestroyEffectPre;
    public DestroyActBox DestroyAlterBox;

    #endregion

    #region 通用动画的触发相关（也许之后会有更完整的系统）

    /// <summary>
    /// Records which command StartActingEquipment or StartShieldAction began, so that
    /// OperateTheEquipment knows what to do when the machine animation ends. Only Equip and Unload
    /// have an effect there.
    /// </summary>
    public TypeOfCurCommand CurCommandType;

    #endregion


    #region 被动池相关

    /// <summary>
    /// 被动池管理者
    /// </summary>
    [Header("被动池相关")]
    [Tooltip("被动池管理者")]
    public TalentPAbPoolManager TalentPoolManager;

    #endregion

    #region 信息总览

    [Header("信息总览")]
    [Tooltip("信息总览管理")]
    public ScanPropInfoManager ScanInfoManager;

    #endregion

    #region 教程提示相关

    [Pixeye.Unity.Foldout("教程提示相关", true)]
    [Tooltip("图标预制体")]
    public GameObject GenTipPre;

    /// <summary>
    /// 武器1号槽位置
    /// </summary>
    [Tooltip("武器盒1号位置")]
    public Transform W01TipPos;
    /// <summary>
    /// 武器2号槽位置
    /// </summary>
    [Tooltip("武器盒2号位置")]
    public Transform W02TipPos;
    /// <summary>
    /// 装甲大盒位置
    /// </summary>
    [Tooltip("装甲位置")]
    public Transform ArmorTipPos;
    /// <summary>
    /// 核心大盒位置
    /// </summary>
    [Tooltip("核心位置")]
    public Transform CoreTipPos;
    /// <summary>
    /// 引擎大盒位置
    /// </summary>
    [Pixeye.Unity.Foldout("教程提示相关", false)]
    [Tooltip("引擎位置")]
    public Transform EngineTipPos;
    [Tooltip("")]
    public GameObject MapTipPre;

    /// <summary>
    /// Number of inventory boxes of each type that still carry the new mark. StoreTheEquipment
    /// raises a count and OnSelectEleOfInventory lowers it, and the matching equipped box keeps its
    /// own mark while its count is above zero.
    /// </summary>
    protected int m_NewArmorCount;
    protected int m_NewEngineCount;
    protected int m_NewCoreCount;
    protected int m_NewWeaponCount;
    #endregion

    #region 音效相关
    [Pixeye.Unity.Foldout("音效相关", true)]
    [Tooltip("分解装备按住时音效")]
    public GameObject DecomposeGearHoldSFXPre;
    /// <summary>
    /// Hold sound started on the first frame of a decompose hold and kept here so that it is
    /// created only once. StopHoldingKeyToDestroyGear stops it and clears the reference.
    /// </summary>
    protected SoundEffectObj DecomposeHoldSFX;
    [Tooltip("分解装备完成时音效")]
    public GameObject DecomposeGearCompSFXPre;
    #endregion

    #region 检查当前谁执行了BanAction操作的参数
    /// <summary>
    /// Each entry is one active ban on input. The same object may appear more than once, and each
    /// of its entries needs its own ToggleActPermission(true) call to be lifted.
    /// </summary>
    public List<GameObject> BanActObjList = new List<GameObject>();
    #endregion
    /// <summary>
    /// Recomputed by ToggleActPermission: it is true only when BanActObjList is empty.
    /// </summary>
    public bool CanAct = true;
    /// <summary>
    /// Cleared for the span of BanActionForSec. OnSelectEleOfInventory, EquipAction and
    /// UnloadEquipment refuse to run while it is false.
    /// </summary>
    public bool CanSubPageUIWork = true;

    #region 通用函数
    //off stage时要执行的函数事件
    public delegate void ExitCurModuleUIHandle();
    /// <summary>
    /// Subscribers are run by ExecuteExitCurModuleUIEvent. LeaveMachineLab clears both module
    /// events and then adds one exit handler chosen by the current module.
    /// </summary>
    public event ExitCurModuleUIHandle ExitCurModuleUIEvent;
    //on stage时要执行的函数事件
    public delegate void ShowTargetModuleUIHandle();
    public event ShowTargetModuleUIHandle ShowTargetModuleUIEvent;

    public delegate bool CurModuleStateCheckeHandle();
    /// <summary>
    /// ClearModuleUIMoveEvent leaves this event's subscribers in place.
    /// </summary>
    public event CurModuleStateCheckeHandle CurMoudleStateCheck;
    #endregion
    #region 枚举
    /// <summary>
    /// Normal is the only mode in which equip, unload, decompose and leaving the lab act. In
    /// ScanInfo, selection and detail panels still work but the key tips are closed, and SwitchMode
    /// turns the shield action buttons off for ScanInfo and for Null.
    /// </summary>
    public enum ModeOfMLab {
        Null,
        Normal,
        ScanInfo
    }

    /// <summary>
    /// Sub page currently showing. LeaveMachineLab picks the exit handler from it and then sets it
    /// to Null; SwitchMode always sets it to Transform.
    /// </summary>
    public enum ModuleOfMachineLab {
        Null,
        Transform,
        TalentPool
    }

    public enum TypeOfCurCommand {
        Null,
        Equip,
        Unload,
        Resolve,
        ShieldAction
    }

    /// <summary>
    /// Filter for the inventory list. ShowInventoryEleByEType matches boxes against this value, and
    /// All matches none of them.
    /// </summary>
    public enum UIEquipmentType {
        All,
        Weapon,
        Armor,
        Engine,
        Core
    }
    #endregion
    #region 数据配置结构体
    /// <summary>
    /// Snapshots produced by each equipment's PackageDataForUI. Because these are structs, the
    /// copies stored in the dictionaries below do not change when the equipment later repackages
    /// its data.
    /// </summary>
    public struct WeaponDataForUI {
        public string Name;
        public int Mass;
        public int Dmg;
        public float AtkSpd;
        public float CritChance;
        public float HeatIncr;
        public float HeatTime;
        public float RotateSpeed;
        public string Description;
        public string AbilityDescription;
    }

    public struct ArmorDataForUI {
        public string Name;
        public int Mass;
        public float VoidDamageRate;
        public int MaxSieldValue;
        public int MaxStructValue;
        public int CurrentStructValue;
        public string Description;
        public string AbilityDescription;
        public string AbilityDescriptionUp1;
        public string AbilityDescriptionUp2;
        public string PerPointAbUpDesc;
    }

    public struct EngineDataForUI
    {
        public string Name;
        public int Mass;
        public int CarryWeight;
        public float MaxSpeed;
        public float MinSpeed;
        public string Description;
        public string AbilityDescription;
        public string AbilityDescriptionUp1;
        public string AbilityDescriptionUp2;
        public string PerPointAbUpDesc;
    }

    public struct CoreDataForUI
    {
        public string Name;
        public int Mass;
        public float ElecLimDelta;
        public float ElecRecover;
        public string Description;
        public string AbilityDescription;
    }
    #endregion
    #region 读取配置
    // 缓存数据
    public Dictionary<int, WeaponDataForUI> WeaponUIDataDic = new Dictionary<int, WeaponDataForUI>();

    public Dictionary<int, ArmorDataForUI> ArmorUIDataDic = new Dictionary<int, ArmorDataForUI>();

    public Dictionary<int, EngineDataForUI> EngineUIDataDic = new Dictionary<int, EngineDataForUI>();

    public Dictionary<int, CoreDataForUI> CoreUIDataDic = new Dictionary<int, CoreDataForUI>();

    /// <summary>
    /// Every equipment passed to AddToEDic, keyed by EquipmentID. Entries are removed only by
    /// ResetInventoryToOrigin, so it still holds items that have since been equipped or recycled.
    /// </summary>
    public Dictionary<int, Equipment> AllEverSpawnedEDict = new Dictionary<int, Equipment>();
    #endregion

    #region 库存片段
    /// <summary>
    /// 物品栏左边点位 Y轴
    /// </summary>
    [Tooltip("物品栏左边点位 Y轴")]
    public float InventoryLeftPos_Y = 54f;
    /// <summary>
    /// 物品栏右边点位 Y轴
    /// </summary>
    [Tooltip("物品栏右边点位 Y轴")]
    public float InventoryRightPos_Y = 54f;
    /// <summary>
    /// 装备详细框体Y轴定位
    /// </summary>
    [Tooltip("装备详细框体Y轴固定位置")]
    public float EDetailPanelLocPos_Y = 40f;
    /// <summary>
    /// 当前库存列表
    /// </summary>
    public List<Equipment> StoredEquipmentList = new List<Equipment>();
    /// <summary>
    /// 当前库存列表
    /// </summary>
    public List<int> StoredEIDList = new List<int>();
    /// <summary>
    /// 库存ID-实例化Data
    /// </summary>
    [HideInInspector]
    public Dictionary<int, Equipment> StoredEquipmentDict = new Dictionary<int, Equipment>();

    /// <summary>
    /// 库存栏的滚动速度
    /// </summary>
    protected float InventoryScrollSpd = 10;
    private float newSpd;

    /// <summary>
    /// 悬浮窗口距离其基础点位框体水平距离
    /// </summary>
    [Pixeye.Unity.Foldout("框体位置相关", false)]
    [Tooltip("悬浮窗口距离其基础点位框体水平距离")]
    public float FloatPanelDeltaDis_H = 56f;

    /// <summary>
    /// 当前在object pool中的Slot
    /// </summary>
    protected List<EquipmentSelectBoxUI> AllContainerList = new List<EquipmentSelectBoxUI>();

    /// <summary>
    /// 当前所持有的Slot
    /// </summary>
    public List<EquipmentSelectBoxUI> CurContainerList = new List<EquipmentSelectBoxUI>();

    /// <summary>
    /// 把符合类型的box拿到这里来
    /// </summary>
    [HideInInspector]
    public List<EquipmentSelectBoxUI> PickedESelectBoxList = new List<EquipmentSelectBoxUI>();

    /// <summary>
    /// 装备容器内能容纳的最多空间
    /// </summary>
    [HideInInspector]
    public int MaxContainerListNum = 20;

    /// <summary>
    /// 库存栏单装备框记录表
    /// </summary>
    [HideInInspector]
    public Dictionary<int, EquipmentSelectBoxUI> InventoryEBoxDict = new Dictionary<int, EquipmentSelectBoxUI>();
    /// <summary>
    /// 当前选择要影响的武器细节面板 框框position index
    /// </summary>
    protected int CurEquippedWpDetailBoxIndex = 1;

    #endregion
    #region 已装备片段
    // 将已装备的5个大框框拿到这里来
    [HideInInspector]
    public List<EquippedGearBox> EquippedEBoxList = new List<EquippedGearBox>();
    #endregion


    /// <summary>
    /// 模块退出事件，清除所有事件
    /// </summary>
    public void ClearModuleUIMoveEvent() {
        // Assigning null drops every subscriber at once, which is possible because both events are
        // declared in this class.
        ExitCurModuleUIEvent = null;
        ShowTargetModuleUIEvent = null;
    }
    /// <summary>
    /// 执行模块退出方法
    /// </summary>
    public void ExecuteExitCurModuleUIEvent() {
        // Selection is reset before the exit handlers run, so they see no selected inventory or
        // equipped box and both detail panels hidden.
        UnableAllSelection();
        if (ExitCurModuleUIEvent != null)
        {
            ExitCurModuleUIEvent();
        }
    }
    /// <summary>
    /// 执行模块进入方法
    /// </summary>
    public void ExecuteShowCurModuleUIEvent() {
        if (ShowTargetModuleUIEvent != null) {
            ShowTargetModuleUIEvent();
        }
    }


    #region 启动准备相关
    protected virtual void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    protected virtual void Start () {
        // InitInsideData must come first, because it fills the five equipped-box references that
        // CancelAllEquippedEBoxStayState and later code use.
        InitInsideData();

        InventoryDetailPanel.CleanDetailPanel();
        ClosePayloadChanger();

        EquippedGearDetailPanel.CleanDetailPanel();
        CancelAllEquippedEBoxStayState();

        // Start leaves the screen banned under the UIManager object. CanAct therefore stays false
        // until that same object is passed to ToggleActPermission with true.
        ToggleActPermission(false, UIManager.UIMInstance.gameObject);

        ToggleAllActionButton(false);

        m_CarryWeightBarFrontBar = CarryWeightBar.transform.Find("FrontBar").GetComponent<Image>();
        m_CarryWeightBarText = CarryWeightBar.transform.Find("ContentText").GetComponent<Text>();

        m_ShieldBarFrontBar = ShieldBar.transform.Find("FrontBar").GetComponent<Image>();
        m_StructBarFrontBar = StructBar.transform.Find("FrontBar").GetComponent<Image>();
        m_ElectrictyBarFrontBar = ElectricityBar.transform.Find("FrontBar").GetComponent<Image>();

        if (UpScrollButton)
        {
            // A click steps the list once through ScrollInventoryPanelByBtn. While the button is
            // held, ScrollInventoryPanel runs with the frame's unscaled delta. Both paths use a
            // speed factor of 0.4.
            UpScrollButton.HoldTriggerTime = 0.02f;
            UpScrollButton.OnClickEvent += () => {
                ScrollInventoryPanelByBtn(1, 0.4f);
            };
            UpScrollButton.OnHoldClickEvent += () => {
                ScrollInventoryPanel(1, 0.4f);
            };
        }
        if (DownScrollButton)
        {
            DownScrollButton.HoldTriggerTime = 0.02f;
            DownScrollButton.OnClickEvent += () => {
                ScrollInventoryPanelByBtn(-1, 0.4f);
            };
            DownScrollButton.OnHoldClickEvent += () => {
                ScrollInventoryPanel(-1, 0.4f);
            };
        }
    }

    /// <summary>
    /// 展示具体的机制实验室界面
    /// </summary>
    public void ShowMachineLabInterface() {
        EquippedGearPanel.SetActive(true);
    }

    /// <summary>
    /// 初始化internal数据
    /// </summary>
    public void InitInsideData() {
        // The pool is shared through the game manager. StoreTheEquipment spawns select boxes from
        // it, and RemoveEBoxFromInventory despawns them back into it.
        m_UIPool = MetalMindGameManager.GMInstance.UIPool;

        // EquippedGearBox ( 分 已装甲装置区域 和 已装备武器区域 ), 获取所有的EquippedGearBox
        EquippedEBoxList.Clear();
        // The child order under EquippedEBoxParent is the contract: indexes 0 to 4 become armor,
        // core, engine, weapon 1 and weapon 2. Fewer than five children make the index reads below
        // throw.
        for (int i = 0; i < EquippedEBoxParent.childCount; i++) {
            EquippedEBoxList.Add(EquippedEBoxParent.GetChild(i).GetComponent<EquippedGearBox>()) ;
        }
        
        EquippedArBox = EquippedEBoxList[0];
        EquippedCoreBox = EquippedEBoxList[1];
        EquippedEngBox = EquippedEBoxList[2];
        EquippedWpBox01 = EquippedEBoxList[3];
        EquippedWpBox02 = EquippedEBoxList[4];
        //保存在容器中的Slot
        CurContainerList.Clear();
    }

    /// <summary>
    /// 外部引用初始化
    /// </summary>
    /// <param name="player"></param>
    public void InitOutsideData(Player player) {
        // Passes the player on to the talent pool and scan info managers. It must run before any
        // method here that reads MyPlayer.
        MyPlayer = player;
        TalentPoolManager.InitOutsideData(player);
        ScanInfoManager.InitOutsideData(player);
    }
    #endregion

    #region 界面操作检查功能，限制按键，或UI操作
    /// <summary>
    /// 思路1：真正限制动作不能操作
    /// </summary>
    public void ToggleActPermission(bool toggle, GameObject sourceObj)
    {
        // Lifting removes one entry for sourceObj and does nothing if it has none. Banning always
        // appends, so two bans from the same object need two lifts. Example: Start bans with the
        // UIManager object, and BanActionForSec later adds and removes one entry for this object,
        // so CanAct becomes true only once the UIManager ban is lifted as well.
        if (toggle)
        {
            if (BanActObjList.Contains(sourceObj))
            {
                BanActObjList.Remove(sourceObj);
            }
        }
        else {
            BanActObjList.Add(sourceObj);
        }
        if (BanActObjList.Count == 0)
        {
            CanAct = true;
        }
        else {
            CanAct = false;
        }
    }

    public void ResetCanAct()
    {
        // Clearing the list and then banning again leaves exactly one entry, so CanAct ends up
        // false until the UIManager object lifts its ban.
        BanActObjList.Clear();
        ToggleActPermission(false,UIManager.UIMInstance.gameObject);
    }

    #endregion

    #region 自动调用，初次进入MLab不需要教程调用
    public void OnceEnterLabByMlm(MachineLabMachine mlm) {
        // Binds the lab to this machine, whose position is used for sounds and whose animations
        // carry out equip, unload and shield actions. It also stops the main camera following
        // while the lab is open.
        CurRelativeMLM = mlm;
        MLabMode = ModeOfMLab.Normal;
        WeightBarObj.SetActive(true);
        MetalMindGameManager.GMInstance.MainCamControl.ToggleCamFollow(false, gameObject);
    }
    /// <summary>
    /// 转交ObjectPool管理时array index记录会发生错位， 此函数主要用来处理数据转交后出现错位
    /// </summary>
    public void AssignECurPool() {
        // Asks each stored equipment to re-resolve its pools. Only items still in
        // StoredEquipmentList are affected.
        for (int i = 0; i < StoredEquipmentList.Count; i++)
        {
            StoredEquipmentList[i].AssignCurPools();
        }
    }
    #endregion
    #region 模式切换相关
    /// <summary>
    /// 切换模式
    /// </summary>
    /// <param name="mode"></param>
    public void SwitchMode(ModeOfMLab mode) {
        MLabMode = mode;
        // Whatever module was showing before, every mode leaves the screen on the Transform
        // module.
        switch (mode) {
            case ModeOfMLab.Normal:
                ShieldActManager.ToggleActionButtons(true);
                break;
            case ModeOfMLab.Null:
            case ModeOfMLab.ScanInfo:
                ShieldActManager.ToggleActionButtons(false);
                break;
        }
        CurMachineLabModule = ModuleOfMachineLab.Transform;
    }

    /// <summary>
    /// 进入机器界面后表现相关的调整
    /// </summary>
    public void AfterEnterMLabUIByMachine()
    {
        // During the tutorial the module tag at index 1 is made non-interactive and the tutorial
        // book key tip is shown. Outside the tutorial both are reversed.
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
        {
            TutorialManager.TutorialMngIns.OnEnterMLabMachine();
            KeyActionTipMng.TutorialBookKeyTip.gameObject.SetActive(true);
            ModuleTagManager.TagButtonList[1].ToggleInteractPermit(false);
        }
        else
        {
            ModuleTagManager.TagButtonList[1].ToggleInteractPermit(true);
            KeyActionTipMng.TutorialBookKeyTip.gameObject.SetActive(false);
        }
    }

    #endregion
    #region 按键操作触发功能
    protected void ToggleAllActionButton(bool toggle)
    {
    }
    public void SwitchWeaponDetailKeyFunc()
    {
        // Switching the compared weapon needs the switch tip visible, the Transform module and
        // some selection, and then an inventory selection through CanEquipFlag. It flips between
        // slot 1 and slot 2.
        if (!KeyActionTipMng.SwitchWDetailKeyTip.gameObject.activeInHierarchy ||
            CurMachineLabModule != ModuleOfMachineLab.Transform ||
            (CurSelectedEquippedBox == null && CurSelectedInvenBox == null))
        {
            return;
        }
        if (!CanEquipFlag)
        {
            return;
        }
        if (CurEquippedWpDetailBoxIndex == 1)
        {
            SwitchEquippedDetailByWeaponIndex(2);
        }
        else {
            SwitchEquippedDetailByWeaponIndex(1);
        }
    }
    /// <summary>
    /// 滚动栏维持向上
    /// </summary>
    public void DetailPanelScrollKeepUp()
    {
        if (!CanAct) {
            return;
        }
        // Both detail panels scroll together, and only while something is selected for equip or
        // unload.
        if (CanEquipFlag || CanUnloadFlag)
        {
            InventoryDetailPanel.KeepScrollUp();
            EquippedGearDetailPanel.KeepScrollUp();
        }
    }
    /// <summary>
    /// 滚动栏维持向下
    /// </summary>
    public void DetailPanelScrollKeepDown()
    {
        if (!CanAct)
        {
            return;
        }
        if (CanEquipFlag || CanUnloadFlag)
        {
            InventoryDetailPanel.KeepScrollDown();
            EquippedGearDetailPanel.KeepScrollDown();
        }
    }
    public void ScrollInventoryPanel(int towardIndex)
    {
        ScrollInventoryPanel(towardIndex, 1f);
    }

    public void ScrollInventoryPanel(int towardIndex, float cusSpdParam)
    {
        // Does nothing while the inventory list is hidden. Any direction other than 1 is treated
        // as -1, which scrolls down.
        if (!InventoryScrollRect.gameObject.activeSelf)
        {
            return;
        }
        towardIndex = towardIndex == 1 ? 1 : -1;
        var p = InventoryScrollRect.verticalNormalizedPosition;
        // Dividing by content height keeps the pixel speed tied to screen height rather than list
        // length. Example: with InventoryScrollSpd 10, a 1080-pixel screen, factor 0.4 and content
        // 2160 high, newSpd is 10*1080*0.4/2160 = 2. A 1/60 s frame then moves
        // verticalNormalizedPosition by about 0.033, where 1 is the top.
        newSpd = InventoryScrollSpd * Screen.height * cusSpdParam / InventoryScrollRect.content.rect.height;
        InventoryScrollRect.verticalNormalizedPosition += newSpd * towardIndex * Time.unscaledDeltaTime;
    }

    protected void ScrollInventoryPanelByBtn(int towardIndex, float cusSpdParam)
    {
        if (!InventoryScrollRect.gameObject.activeSelf)
        {
            return;
        }
        towardIndex = towardIndex == 1 ? 1 : -1;
        var p = InventoryScrollRect.verticalNormalizedPosition;
        newSpd = InventoryScrollSpd * Screen.height * cusSpdParam / InventoryScrollRect.content.rect.height;
        // Uses the fixed time step instead of the frame delta, so every click moves the same
        // amount. With newSpd 2 and a 0.02 s fixed step, that is 0.04 of the normalized range.
        InventoryScrollRect.verticalNormalizedPosition += newSpd * towardIndex * Time.fixedDeltaTime;

        // Logs the screen height and content height, then the pixel distance actually moved,
        // measured from p.
        Debug.Log("---屏幕高度 ： "+ Screen.height+" | 当前高度 ： " + InventoryScrollRect.content.rect.height);
        Debug.Log("chagne : " +( (InventoryScrollRect.verticalNormalizedPosition-p) * InventoryScrollRect.content.rect.height) +" | "+newSpd);
    }

    protected void ScrollInventoryPanelByBtn(int towardIndex)
    {
        ScrollInventoryPanelByBtn(towardIndex, 1f);
    }


    /// <summary>
    /// 装备当前物品的快捷键操作
    /// </summary>
    public void EquipKeyFunc() {
        // Quick guards in front of EquipAction. EquipAction repeats the mode, CanAct and selection
        // checks and also requires CanSubPageUIWork.
        if (MLabMode != ModeOfMLab.Normal) {
            return;
        }
        if (!CanAct) {
            return;
        }
        if (!CanEquipFlag) {
            return;
        }
        if (CurSelectInventoryEq == null) {
            return;
        }
        EquipAction();
    }

    /// <summary>
    /// 脱模当前物品的快捷键操作
    /// </summary>
    public void UnloadKeyFunc() {
        if (MLabMode != ModeOfMLab.Normal)
        {
            return;
        }
        if (!CanAct) {
            return;
        }
        if (!CanUnloadFlag)
        {
            return;
        }
        // Needs a focused equipped box. UnloadEquipment then checks CurSelectedEquippedE, the item
        // in that box, rather than the box itself.
        if (CurSelectedEquippedBox == null) {
            return;
        }
        UnloadEquipment();
    }
    /// <summary>
    /// 分解当前物品的快捷键操作
    /// </summary>
    public void HoldKeyToDestroyGear() {
        if (MLabMode != ModeOfMLab.Normal)
        {
            return;
        }
        if (!CanAct) {
            return;
        }
        if (CurSelectInventoryEq == null) {
            return;
        }
        if (!CanDecomposeFlag) {
            return;
        }

        // Progress grows by 1/DecomposeHoldKeyTime per second. With the default 2.5 s it rises by
        // 0.4 per second, so a hold at 60 fps reaches 1 after about 150 frames.
        CurDecomposeProgress += 1/DecomposeHoldKeyTime * Time.deltaTime;
        if (CurDecomposeProgress < 1f)
        {
            InventoryDetailPanel.UpdateDecomposeBarImg(CurDecomposeProgress);
        }
        else {
            // Progress is reset and CanDecomposeFlag cleared before ConfirmToDestroyE, so a key
            // still held on the next frame cannot decompose another item. Only a new inventory
            // selection sets the flag again.
            CurDecomposeProgress = 0f;
            CanDecomposeFlag = false;
            ConfirmToDestroyE();
        }

        // The hold sound is spawned once at the lab machine's position and reused on later frames.
        // It needs CurRelativeMLM, which OnceEnterLabByMlm sets.
        if (DecomposeHoldSFX == null) {
            DecomposeHoldSFX = AudioManager.PlaySoundEffect(DecomposeGearHoldSFXPre, CurRelativeMLM.transform.position);
        }
    }
    /// <summary>
    /// 停止分解当前物品
    /// </summary>
    public void StopHoldingKeyToDestroyGear() {
        // Runs on key release and from OnLostFocusOnInventoryEle, so the next hold always starts
        // from zero with an empty bar.
        CurDecomposeProgress = 0;
        InventoryDetailPanel.UpdateDecomposeBarImg(0f);

        if (DecomposeHoldSFX)
        {
            DecomposeHoldSFX.StopAndDespawnSFX();
            DecomposeHoldSFX = null;
        }
    }

    /// <summary>
    /// 退出机制实验室的快捷操作
    /// </summary>
    public void CompleteKeyFunc() {
        LeaveMachineLab();
    }

    public void TogglePropertyPanel()
    {
        // In the MapScroll UI module the panel toggles only in ScanInfo mode. In every other
        // module it always toggles.
        if (UIManager.UIMInstance.CurUITotalModule == UIManager.TotalModuleOfUI.MapScroll && MLabMode != ModeOfMLab.ScanInfo)
        {
            return;
        }
        ScanInfoManager.TogglePropertyPanel();
    }

    public void ScrollPropertyPanel(int towardIndex)
    {
        ScanInfoManager.ScrollMyPanel(towardIndex);
    }
    #endregion

    #region 库存Function, 部分是可装备装备
    /// <summary>
    /// 把装备放入到容器中，表现框 相关
    /// </summary>
    /// <param name="e"></param>
    public void AddRecycledEquipment(Equipment e,bool needNewMark)
    {
        // Tells the equipment it now belongs to the lab before a box is made for it, then
        // refreshes the list for the current tab.
        e.OnBeCollectedToMachineLab();
        StoreTheEquipment(e, needMark: needNewMark);

        ShowInventoryEleByEType();
    }

    /// <summary>
    /// 添加特殊装备
    /// </summary>
    /// <param name="e"></param>
    public void AddSpecialEquipment(Equipment e) {
        // Registers the item in the data caches but makes no inventory box for it, hides it with
        // BeHidden(3), and keeps it as the origin armor or engine. Items of other types are only
        // registered.
        AddToEDic(e);
        e.BeHidden(3);

        if (e.TypeOfEquipment == Equipment.EquipmentType.Armor)
        {
            OriginSkeletonArmorGo = e.gameObject;
            OriginSkeletonArmor = OriginSkeletonArmorGo.GetComponent<BasicArmor>();
        }
        else if (e.TypeOfEquipment == Equipment.EquipmentType.Engine)
        {
            OriginSkeletonEngineGo = e.gameObject;
            OriginSkeletonEngine = OriginSkeletonEngineGo.GetComponent<BasicEngine>();
        }
    }
    /// <summary>
    /// 初次进入时要获取的所有当前装备数据，以及InventoryList相关初始化
    /// </summary>
    public void GetCurrentAllEData() {
        // Weapons and core are optional, and their boxes are cleared when the slot is empty. Armor
        // and engine are read without a null check, so the player must have both.
        if(MyPlayer.Weapon01)
        {
            AddToEDic(MyPlayer.Weapon01.GetComponent<Equipment>());
            EquippedWpBox01.AssignEquipment(MyPlayer.Weapon01.GetComponent<Equipment>());
        }
        else
        {
            EquippedWpBox01.ClearProperty();
        }
        if (MyPlayer.Weapon02)
        {
            AddToEDic(MyPlayer.Weapon02.GetComponent<Equipment>());
            EquippedWpBox02.AssignEquipment(MyPlayer.Weapon02.GetComponent<Equipment>());
        }
        else
        {
            EquippedWpBox02.ClearProperty();
        }

        AddToEDic(MyPlayer.ArmorMode);
        EquippedArBox.AssignEquipment(MyPlayer.ArmorMode);

        AddToEDic(MyPlayer.EngineMode);
        EquippedEngBox.AssignEquipment(MyPlayer.EngineMode);

        if (MyPlayer.CoreMode)
        {
            AddToEDic(MyPlayer.CoreMode);
            EquippedCoreBox.AssignEquipment(MyPlayer.CoreMode);
        }
        else
        {
            EquippedCoreBox.ClearProperty();
        }
    }
    /// <summary>
    /// 检查容器中是否有多余的空间放置新的装备框
    /// </summary>
    /// <returns></returns>
    public bool CheckIfContainerHasSpace() {
        return true;
    }
    /// <summary>
    /// 把装备放入到容器中，不管是否是刚生成的，都会有装备框放到库存 相关
    /// </summary>
    /// <param name="e"></param>
    protected void StoreTheEquipment(Equipment e, bool needMark)
    {
        // Items with ID 20000 or 30000 get no inventory box and no cache entry from this method.
        if (e.EquipmentID == 20000 || e.EquipmentID == 30000) {
            return;
        }
        EquipmentSelectBoxUI box = m_UIPool.Spawn(ESelectBoxUIPre).GetComponent<EquipmentSelectBoxUI>();
        box.ToggleNewMark(needMark);
        // worldPositionStays is false so the box takes its place in the container layout. Scale
        // and position are reset because a reused pooled box keeps the transform it had under
        // DespawnedEBoxTrans.
        box.transform.SetParent(ContainerParent, false);
        box.transform.localScale = Vector3.one;
        box.transform.localPosition = Vector3.zero;

        // A new weapon marks both weapon slots, since it can go in either one; every other type
        // marks its single slot. The counters let OnSelectEleOfInventory clear a slot's mark only
        // once the last new item of that type has been seen.
        switch (e.TypeOfEquipment) {
            case Equipment.EquipmentType.Armor:
                if (needMark) { 
                    m_NewArmorCount++;
                    EquippedArBox.ToggleNewMark(true);
                }
                break;
            case Equipment.EquipmentType.Engine:
                if (needMark)
                {
                    m_NewEngineCount++;
                    EquippedEngBox.ToggleNewMark(true);
                }
                break;
            case Equipment.EquipmentType.Core:
                if (needMark)
                {
                    m_NewCoreCount++;
                    EquippedCoreBox.ToggleNewMark(true);
                }
                break;
            case Equipment.EquipmentType.Weapon:
                if (needMark)
                {
                    m_NewWeaponCount++;
                    EquippedWpBox01.ToggleNewMark(true);
                    EquippedWpBox02.ToggleNewMark(true);
                }
                break;
        }
        // The item is now tracked in four places that must stay in step: StoredEquipmentList,
        // StoredEIDList, CurContainerList for the box, and InventoryEBoxDict. AddToEDic then adds
        // the dictionary entries. RemoveEBoxFromInventory and RemoveGearFromInventory undo these.
        StoredEquipmentList.Add(e);
        StoredEIDList.Add(e.EquipmentID);
        CurContainerList.Add(box);
        box.InitStoredE(e);

        AddElemToInventoryUIDict(e.EquipmentID, box);
        AddToEDic(e);
    }

    /// <summary>
    /// 删除其中一个Slot, 相关
    /// </summary>
    /// <param name="theBox"></param>
    public void RemoveEBoxFromInventory(EquipmentSelectBoxUI theBox) {

        // Returns early for null and for a box the pool no longer has spawned, so removing the
        // same box twice does nothing the second time.
        if (theBox == null) {
            return;
        }
        if (!m_UIPool.IsSpawned(theBox.transform))
        {
            return;
        }
        RemoveElemFromInventUIDict(theBox.EID);
        theBox.ClearStoredE();
        theBox.ClearAllSelectState();
        // The box is despawned first and then parked under DespawnedEBoxTrans, which takes it out
        // of the container layout.
        m_UIPool.Despawn(theBox.transform);
        theBox.transform.SetParent(DespawnedEBoxTrans, false);
        theBox.transform.localPosition = Vector3.zero;
        CurContainerList.Remove(theBox);
        // Removing any box also empties the inventory detail panel and hides the weight preview,
        // even when another box was the one being shown.
        InventoryDetailPanel.CleanDetailPanel();
        ClosePayloadChanger();
    }


    /// <summary>
    /// 添加装备实例到装备数据库中(为保证关联，每个装备框也包含在其中,防止new object)
    /// </summary>
    /// <param name="e"></param>
    public void AddToEDic(Equipment e) {
        int EID = e.EquipmentID;
        // When an ID is already present, the first registered instance stays in both dictionaries.
        // PackageDataForUI still runs each time, but the cached UI struct is stored only once per
        // ID.
        if (!AllEverSpawnedEDict.ContainsKey(EID)) {
            AllEverSpawnedEDict.Add(EID, e);
        }
        if (!StoredEquipmentDict.ContainsKey(EID))
        {
            StoredEquipmentDict.Add(EID,e);
        }
        e.PackageDataForUI();
        // The component fetched must match TypeOfEquipment. For example, a Weapon-type item
        // without a BasicWeapon component throws here.
        switch (e.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Weapon:
                if (!WeaponUIDataDic.ContainsKey(EID))
                {
                    WeaponUIDataDic.Add(EID, e.GetComponent<Weapon.BasicWeapon>().WDataForUI);
                }
                break;
            case Equipment.EquipmentType.Armor:
                if (!ArmorUIDataDic.ContainsKey(EID))
                {
                    ArmorUIDataDic.Add(EID, e.GetComponent<BasicArmor>().ADataForUI);
                }
                break;
            case Equipment.EquipmentType.Engine:
                if (!EngineUIDataDic.ContainsKey(EID))
                {
                    EngineUIDataDic.Add(EID, e.GetComponent<BasicEngine>().EDataForUI);
                }
                break;
            case Equipment.EquipmentType.Core:
                if (!CoreUIDataDic.ContainsKey(EID))
                {
                    CoreUIDataDic.Add(EID, e.GetComponent<BasicCore>().CDataForUI);
                }
                break;
        }
    }

    /// <summary>
    /// 添加装备实例到装备框数据库中
    /// </summary>
    /// <param name="EID"></param>
    /// <param name="box"></param>
    void AddElemToInventoryUIDict(int EID,EquipmentSelectBoxUI box) {
        if (!InventoryEBoxDict.ContainsKey(EID))
        {
            InventoryEBoxDict.Add(EID, box);
        }
    }
    /// <summary>
    /// 从装备框数据库中移除装备实例
    /// </summary>
    /// <param name="EID"></param>
    void RemoveElemFromInventUIDict(int EID)
    {
        if (InventoryEBoxDict.ContainsKey(EID))
        {
            InventoryEBoxDict.Remove(EID);
        }
    }

    /// <summary>
    /// 根据Tag的类型选择装备需求展示
    /// </summary>
    protected void ShowInventoryEleByEType() {
        //clear list!
        PickedESelectBoxList.Clear();

        // 第一步先选出符合类型的Element,加入展示容器中
        for (int i = 0; i < CurContainerList.Count; i++) {
            // Only boxes that hold equipment whose type equals UIEType are picked. With UIEType
            // All nothing is picked, so every box is hidden.
            if (CurContainerList[i].StoredEquipment!=null && UIEType != UIEquipmentType.All)
            {
                if (CurContainerList[i].EType == UIEType)
                {
                    PickedESelectBoxList.Add(CurContainerList[i]);
                }
            }
        }
        // 第二步拿到当前需要展示的列表后，进行显示
        for (int i = 0; i < CurContainerList.Count; i++)
        {
            if (PickedESelectBoxList.Contains(CurContainerList[i]))
            {
                CurContainerList[i].ActiveBox(true);
            }
            else
            {
                CurContainerList[i].ActiveBox(false);
            }
        }
        // Ordering runs after activation because OrderSort reorders only active boxes.
        OrderSort();
        
        // The scroll position is reset one frame later, after the layout has been rebuilt for the
        // new set of active boxes, so the list opens at its top-left.
        StartCoroutine(DelayAdjustScrollRectView());
    }
    IEnumerator DelayAdjustScrollRectView() {
        yield return null;
        InventoryScrollRect.normalizedPosition = new Vector2(0, 1);
    }

    /// <summary>
    /// 修改UIDate
    /// </summary>
    public void RefreshArmorData() {
        // Only acts when the armor box is the current equipped selection.
        if (CurSelectedEquippedBox != null && 
            CurSelectedEquippedBox.EType == Equipment.EquipmentType.Armor)
        {
            CurSelectedEquippedBox.RefreshArmorData();
            if (CurSelectInventoryEq == null)
            {
                List<float> skeletonValue = new List<float>();
                BasicArmor baEngine = CurSelectedEquippedE.GetComponent<BasicArmor>();
                skeletonValue.Add((float)baEngine.currentStructV / (float)baEngine.OriMaxStructValue);
            }
        }
    }
    #endregion



    #region 库存排序进行 ： 已经装备的放前边，未装备放后边

    protected void OrderSort() {

        // Active boxes that hold equipment come first, ordered by EID ascending, and active empty
        // boxes follow; inactive boxes are not touched. Example: active boxes with EIDs 305, 102
        // and 210 plus one empty box get sort indexes 2, 0 and 1, and the empty box gets 3.
        List<EquipmentSelectBoxUI> BoxListHasEquipment = new List<EquipmentSelectBoxUI>();
        List<EquipmentSelectBoxUI> BoxListNoEquipment = new List<EquipmentSelectBoxUI>();
        for (int i = 0; i < CurContainerList.Count; i++)
        {
            if (CurContainerList[i].IsActived && CurContainerList[i].StoredEquipment)
            {
                BoxListHasEquipment.Add(CurContainerList[i]);
            }
            else if (CurContainerList[i].IsActived && CurContainerList[i].StoredEquipment == null) {
                BoxListNoEquipment.Add(CurContainerList[i]);
            }
        }
        if (BoxListHasEquipment.Count > 0)
        {
            BoxListHasEquipment = BoxListHasEquipment.OrderBy(a => a.EID).ToList();
            for (int i = 0; i < BoxListHasEquipment.Count; i++)
            {
                BoxListHasEquipment[i].ChangeChildSort(i);
            }
        }
        for (int i = 0; i < BoxListNoEquipment.Count; i++)
        {
            BoxListNoEquipment[i].ChangeChildSort(BoxListHasEquipment.Count + i);
        }
    }
    #endregion
    #region 选择装备相关对应的表现
    /// <summary>
    /// 下端装备选择窗口，切换Tag,根据装备类型分类展示
    /// </summary>
    /// <param name="typeIndex"></param>
    public void SelectTagType(int typeIndex)
    {
        // Tag indexes map to types as 1 armor, 2 core, 3 engine and 4 weapon. Any other index
        // keeps the current type and caption but still refreshes the list.
        switch (typeIndex) {
            case 1:
                UIEType = UIEquipmentType.Armor;
                CurRecycleBoxName.text = UITextManager.ArmorBox;
                break;
            case 2:
                UIEType = UIEquipmentType.Core;
                CurRecycleBoxName.text = UITextManager.CoreBox;
                break;
            case 3:
                UIEType = UIEquipmentType.Engine;
                CurRecycleBoxName.text = UITextManager.EngineBox;
                break;
            case 4:
                UIEType = UIEquipmentType.Weapon;
                CurRecycleBoxName.text = UITextManager.WeaponBox;
                break;
        }
        ShowInventoryEleByEType();
    }

    protected void SelectInventoryClass(Equipment.EquipmentType EType)
    {
        // Same mapping as SelectTagType, but keyed by equipment type;
        // ShowInventoryBesideEquippedBox uses it to show the tab that matches the opened slot.
        switch (EType)
        {
            case Equipment.EquipmentType.Armor:
                UIEType = UIEquipmentType.Armor;
                CurRecycleBoxName.text = UITextManager.ArmorBox;
                break;
            case Equipment.EquipmentType.Core:
                UIEType = UIEquipmentType.Core;
                CurRecycleBoxName.text = UITextManager.CoreBox;
                break;
            case Equipment.EquipmentType.Engine:
                UIEType = UIEquipmentType.Engine;
                CurRecycleBoxName.text = UITextManager.EngineBox;
                break;
            case Equipment.EquipmentType.Weapon:
                UIEType = UIEquipmentType.Weapon;
                CurRecycleBoxName.text = UITextManager.WeaponBox;
                break;
        }
        ShowInventoryEleByEType();
    }
    /// <summary>
    /// 修改速度
    /// </summary>
    /// <param name="expectedWeight"></param>
    public static void PayloadChange(float expectedWeight,float expectedMaxPayload) {
        // Shows the segment between the current fill and the expected fill of the carry-weight
        // bar, red when the weight would rise and white when it would fall.
        Instance.WeightChangeImg.gameObject.SetActive(true);

        Image m_CarryWeightBarFrontBar = Instance.CarryWeightBar.transform.Find("FrontBar").GetComponent<Image>();
        RectTransform barRect = m_CarryWeightBarFrontBar.GetComponent<RectTransform>();

        // The rate is expected weight over expected maximum payload, and the end of the preview is
        // capped at the full bar width.
        Instance.m_expectedPayloadRate = expectedWeight / expectedMaxPayload;
        float expectedPos_x = (Instance.m_expectedPayloadRate>1? 1: Instance.m_expectedPayloadRate) * barRect.rect.width;
        float curPos_x = m_CarryWeightBarFrontBar.fillAmount * barRect.rect.width;

        // offsetMax.x counts back from the right edge, which is why the bar width is subtracted.
        // Example: bar width 200 and fill 0.5 put the current end at 100; a rate of 0.8 puts the
        // expected end at 160, giving offsetMin (100,0), offsetMax (-40,0) and a red segment.
        if (expectedPos_x > curPos_x)
        {
            Instance.WeightChangePartRect.offsetMin = new Vector2(curPos_x, 0);
            Instance.WeightChangePartRect.offsetMax = new Vector2(expectedPos_x - barRect.rect.width, 0);
            Instance.WeightChangeImg.GetComponent<Image>().color = Color.red;
        }
        else
        {
            Instance.WeightChangePartRect.offsetMin = new Vector2(expectedPos_x, 0);
            Instance.WeightChangePartRect.offsetMax = new Vector2(curPos_x - barRect.rect.width, 0);
            Instance.WeightChangeImg.GetComponent<Image>().color = Color.white;
        }
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public static void ClosePayloadChanger() {
        Instance.WeightChangeImg.gameObject.SetActive(false);
    }
    #endregion


    #region 卸载等动作后，信息框的操作表现， 已装备框相关
    /// <summary>
    /// 当指针指向于某个库存装备上时
    /// </summary>
    /// <param name="pEnteredBox"></param>
    public void MarkCurPEnterEquipmentInList(EquipmentSelectBoxUI pEnteredBox) {
        m_CurPEnterBoxInInve = pEnteredBox;
    }
    /// <summary>
    /// 当指针离开某件库存装备时
    /// </summary>
    /// <param name="pEnteredBox"></param>
    public void RemoveCurPEnterEquipmentInList(EquipmentSelectBoxUI pEnteredBox) {
        // Clears the hover record only when the pointer leaves the recorded box, so a late exit
        // from an older box does not wipe a newer one.
        if (pEnteredBox == m_CurPEnterBoxInInve) {
            m_CurPEnterBoxInInve = null;
        }
    }

    protected EquipmentSelectBoxUI m_CurPEnterBoxInInve;
    /// <summary>
    /// Equipped box the inventory list was last opened beside. OnSelectEleOfInventory compares a
    /// weapon with slot 1 only when this is the slot 1 box, and with slot 2 otherwise.
    /// </summary>
    private EquippedGearBox m_curSelectedGearBox;
    /// <summary>
    /// Preview values built by OnSelectEleOfInventory; SwitchEquippedDetailByWeaponIndex reuses the
    /// maximum payload when it previews the other weapon slot.
    /// </summary>
    private float m_expectWeight;
    private float m_expectMaxPayload;
    private float m_expectedPayloadRate;

    public void OnSelectEleOfInventory(EquipmentSelectBoxUI selectedEBox) {
        // A box without equipment clears the panel and weight preview and returns before any
        // selection field is set.
        if (!CanAct || !CanSubPageUIWork) {
            return;
        }
        ScanInfoManager.ClosePropertyPanel();
        if (selectedEBox.StoredEquipment == null) {
            InventoryDetailPanel.CleanDetailPanel();
            ClosePayloadChanger();
            CurSelectedEquippedE = null;
            return;
        }

        CurSelectedInvenBox = selectedEBox;
        CurSelectedInvenEID = selectedEBox.EID;
        CurSelectInventoryEq = selectedEBox.StoredEquipment;
        // An inventory selection enables equip, enables decompose unless the ID is protected, and
        // disables unload.
        CanEquipFlag = true;
        CanDecomposeFlag = CheckGearDestroyCondition();
        CanUnloadFlag = false;

        // 打开库存中装备数值详情页面
        InventoryDetailPanel.gameObject.SetActive(true);
        InventoryDetailPanel.ShowEqDetailInfo(CurSelectedInvenEID, selectedEBox.StoredEquipment.TypeOfEquipment);
        InventoryDetailPanel.ShowRecyclePrice(CurSelectedInvenEID);
        switch (MLabMode) {
            case ModeOfMLab.Normal:
                InventoryDetailPanel.SwitchKeyTipToInventoryMode();
                break;
            case ModeOfMLab.ScanInfo:
                InventoryDetailPanel.CloseKeyTipGroup();
                break;
        }

        // 打开已装备装备数值详情界面
        EquippedGearDetailPanel.gameObject.SetActive(true);
        EquippedGearDetailPanel.CloseKeyTipGroup();

        // 如果已装备装备框中有装备的话，显示对比属性
        int curCompareEquipEID = 0;
        // 预期重量计算
        m_expectMaxPayload = MyPlayer.CurMaxCarryWeight;
        // 根据不同部件 影响 已装备部件框的焦点展示状态
        switch (selectedEBox.EType)
        {
            case UIEquipmentType.Weapon:
                KeyActionTipMng.ToggleSwitchWeaponDetailTip(true);
                if (m_curSelectedGearBox == EquippedWpBox01) {
                    curCompareEquipEID = EquippedWpBox01.EID;
                    EquippedWpBox01.ChangeButtonActionState(1, true);
                    CurEquippedWpDetailBoxIndex = 1;

                    // Example: total mass 800, a slot item of 120 and a candidate of 150 give 800
                    // - 120 + 150 = 830. An empty slot subtracts 0.
                    m_expectWeight = MyPlayer.TotalMass
                        - (EquippedWpBox01.RelativeE ? EquippedWpBox01.RelativeE.Mass : 0)
                        + selectedEBox.StoredEquipment.Mass;
                }
                else
                {
                    curCompareEquipEID = EquippedWpBox02.EID;
                    EquippedWpBox02.ChangeButtonActionState(1, true);
                    CurEquippedWpDetailBoxIndex = 2;
                    m_expectWeight = MyPlayer.TotalMass
                        - (EquippedWpBox02.RelativeE ? EquippedWpBox02.RelativeE.Mass : 0) 
                        + selectedEBox.StoredEquipment.Mass;
                }

                EquippedGearDetailPanel.ShowEqDetailInfo(curCompareEquipEID, Equipment.EquipmentType.Weapon);

                EquippedArBox.ChangeButtonActionState(2, false);
                EquippedEngBox.ChangeButtonActionState(2, false);
                EquippedCoreBox.ChangeButtonActionState(2, false);
                // Seeing a new weapon lowers the count; both weapon slots keep their mark while
                // any unseen weapon remains.
                if (selectedEBox.NewItemMark.activeInHierarchy) {
                    m_NewWeaponCount--;
                    selectedEBox.ToggleNewMark(false);
                    EquippedWpBox01.ToggleNewMark(m_NewWeaponCount == 0 ? false : true);
                    EquippedWpBox02.ToggleNewMark(m_NewWeaponCount == 0 ? false : true);
                }

                break;
            case UIEquipmentType.Armor:
                KeyActionTipMng.ToggleSwitchWeaponDetailTip(false);
                EquippedGearDetailPanel.ShowEqDetailInfo(EquippedArBox.EID, Equipment.EquipmentType.Armor);
                EquippedArBox.ChangeButtonActionState(1, true);

                curCompareEquipEID = EquippedArBox.EID;

                // The shield is capped at what the new armor would allow, so realShieldValue ends
                // at zero or below. Example: ShieldValue 10 and expectShield 6 give 6 - 10 = -4,
                // and with PerShieldMass 5 the expected weight drops by 20 on top of the armor
                // swap.
                int expectShield = MyPlayer.CalculateExpectShieldNum(((BasicArmor)selectedEBox.StoredEquipment).OriMaxShieldValue);
                int realShieldValue = MyPlayer.ShieldValue > expectShield ? expectShield : MyPlayer.ShieldValue;
                realShieldValue -= MyPlayer.ShieldValue;
                // Armor and engine slots are read without a null check on RelativeE, so those
                // boxes must hold an item.
                m_expectWeight = MyPlayer.TotalMass
                        - EquippedArBox.RelativeE.Mass
                        + selectedEBox.StoredEquipment.Mass + (realShieldValue * MyPlayer.PerShieldMass);
                if (selectedEBox.NewItemMark.activeInHierarchy)
                {
                    m_NewArmorCount--;
                    selectedEBox.ToggleNewMark(false);
                    EquippedArBox.ToggleNewMark(m_NewArmorCount == 0 ? false : true);
                }
                break;
            case UIEquipmentType.Engine:
                KeyActionTipMng.ToggleSwitchWeaponDetailTip(false);
                EquippedGearDetailPanel.ShowEqDetailInfo(EquippedEngBox.EID, Equipment.EquipmentType.Engine);
                EquippedEngBox.ChangeButtonActionState(1, true);

                curCompareEquipEID = EquippedEngBox.EID;

                m_expectWeight = MyPlayer.TotalMass
                        - EquippedEngBox.RelativeE.Mass
                        + selectedEBox.StoredEquipment.Mass;

                // An engine changes the player's carrying limit, so the preview uses the expected
                // payload computed from the candidate's MaxCarryWeight.
                m_expectMaxPayload = MyPlayer.CalculateExpectPayload((selectedEBox.StoredEquipment as BasicEngine).MaxCarryWeight);

                if (selectedEBox.NewItemMark.activeInHierarchy)
                {
                    m_NewEngineCount--;
                    selectedEBox.ToggleNewMark(false);
                    EquippedEngBox.ToggleNewMark(m_NewEngineCount == 0 ? false : true);
                }
                break;
            case UIEquipmentType.Core:
                KeyActionTipMng.ToggleSwitchWeaponDetailTip(false);
                EquippedGearDetailPanel.ShowEqDetailInfo(EquippedCoreBox.EID, Equipment.EquipmentType.Core);
                EquippedCoreBox.ChangeButtonActionState(1, true);

                curCompareEquipEID = EquippedCoreBox.EID;

                m_expectWeight = MyPlayer.TotalMass
                       - (EquippedCoreBox.RelativeE ? EquippedCoreBox.RelativeE.Mass : 0)
                       + selectedEBox.StoredEquipment.Mass;
                if (selectedEBox.NewItemMark.activeInHierarchy)
                {
                    m_NewCoreCount--;
                    selectedEBox.ToggleNewMark(false);
                    EquippedCoreBox.ToggleNewMark(m_NewCoreCount == 0 ? false : true);
                }
                break;
        }

        // 可以调整 细节框贴近 载体部件框 的表现
        switch (selectedEBox.EType) {
            case UIEquipmentType.Armor:
            case UIEquipmentType.Engine:
            case UIEquipmentType.Core:
                SetDetailPanelPosBesideAnBox(InventoryDetailPanel.transform, selectedEBox.transform,0, EDetailPanelLocPos_Y, FloatPanelDeltaDis_H);
                SetDetailPanelPosBesideAnBox(EquippedGearDetailPanel.transform, InventoryDetailPanel.transform, 0, EDetailPanelLocPos_Y, FloatPanelDeltaDis_H);
                break;
            case UIEquipmentType.Weapon:
                SetDetailPanelPosBesideAnBox(InventoryDetailPanel.transform, selectedEBox.transform, 1, EDetailPanelLocPos_Y, FloatPanelDeltaDis_H);
                SetDetailPanelPosBesideAnBox(EquippedGearDetailPanel.transform, InventoryDetailPanel.transform, 1, EDetailPanelLocPos_Y, FloatPanelDeltaDis_H);
                break;
        }

        // With an equipped item, its recycle price is shown and the candidate's stats are compared
        // against it. With an empty slot, the equipped panel shows an empty entry and every
        // candidate stat is shown as a gain.
        if (curCompareEquipEID != 0)
        {
            EquippedGearDetailPanel.ShowRecyclePrice(curCompareEquipEID);
            InventoryDetailPanel.CompareProperty(curCompareEquipEID, selectedEBox.StoredEquipment.TypeOfEquipment);
        }
        else {
            EquippedGearDetailPanel.ShowEqDetailInfo(0, selectedEBox.StoredEquipment.TypeOfEquipment);
            EquippedGearDetailPanel.ClearRecycleInfor();
            InventoryDetailPanel.ShowAllPositive(selectedEBox.StoredEquipment.TypeOfEquipment);
        }

        CurSelectedEquippedE = null;
        // The weight preview is drawn last, from the values worked out above for the selected
        // type.
        PayloadChange(m_expectWeight, m_expectMaxPayload);
    }
    public void OnLostFocusOnInventoryEle()
    {
        // Resets every inventory selection field and all three action flags, and stops any
        // decompose hold in progress along with its sound.
        InventoryDetailPanel.gameObject.SetActive(false);
        EquippedGearDetailPanel.gameObject.SetActive(false);
        CurSelectedEquippedE = null;
        if (CurSelectedInvenBox) {
            CurSelectedInvenBox.ChangeButtonActionState(1, false);
            CurSelectedInvenBox = null;
        }
        CurSelectedInvenEID = 0;
        CurSelectInventoryEq = null;
        CanUnloadFlag = false;
        CanEquipFlag = false;
        CanDecomposeFlag = false;
        StopHoldingKeyToDestroyGear();
        KeyActionTipMng.ToggleSwitchWeaponDetailTip(false);
    }

    /// <summary>
    /// 展示面板下边可装备武器配件
    /// </summary>
    /// <param name="theBox"></param>
    protected void ShowInventoryBesideEquippedBox(EquippedGearBox theBox) {
        // Remembers the box so a later weapon selection knows which slot to compare, then lays the
        // list out beside it.
        m_curSelectedGearBox = theBox;
        SetInventoryUnderIndieParent();

        InventoryScrollRect.gameObject.SetActive(true);
        switch (theBox.EType) { 
            case Equipment.EquipmentType.Armor:
            case Equipment.EquipmentType.Engine:
            case Equipment.EquipmentType.Core:
                // For armor, engine and core the list goes to the left of the box, with the
                // scrollbar at LeftScrollPos; for weapons it goes to the right, with the scrollbar
                // at RightScrollPos. Each side is nudged 1 unit away from the box.
                SetDetailPanelPosBesideAnBox(InventoryScrollRect.transform, theBox.transform, 1, InventoryLeftPos_Y, 0);
                InventoryScrollRect.transform.localPosition += new Vector3(1,0,0);
                InventoryScrollRect.verticalScrollbar.transform.localPosition = LeftScrollPos.localPosition;
                break;
            case Equipment.EquipmentType.Weapon:
                SetDetailPanelPosBesideAnBox(InventoryScrollRect.transform, theBox.transform, 0,InventoryRightPos_Y ,0);
                InventoryScrollRect.transform.localPosition -= new Vector3(1, 0, 0);
                InventoryScrollRect.verticalScrollbar.transform.localPosition = RightScrollPos.localPosition;
                break;
        }
        // Reparenting keeps the world position just computed, and sibling index 0 draws the list
        // beneath the box's own children.
        InventoryScrollRect.transform.SetParent(theBox.transform);
        InventoryScrollRect.transform.SetSiblingIndex(0);
        SelectInventoryClass(theBox.EType);
    }
    public void SetInventoryUnderIndieParent() {
        // Called before placing the list beside a box, so the position reset in
        // SetDetailPanelPosBesideAnBox is relative to the independent parent and not to the
        // previous box. LeaveMachineLab also calls it.
        InventoryScrollRect.transform.SetParent(InventoryIndieParent);
    }

    /// <summary>
    /// 记录细节UI出现的父节点,用来记录记录细节UI出现的位置相关
    /// </summary>
    public void OnSelectEquippedEBox(EquippedGearBox theBox) {
        ShowInventoryBesideEquippedBox(theBox);
        ScanInfoManager.ClosePropertyPanel();

        CurSelectedEquippedBox = theBox;

        // An equipped selection enables unload only, and a later check turns unload off again for
        // the protected IDs.
        CanUnloadFlag = true;
        CanEquipFlag = false;
        CanDecomposeFlag = false;
        EquippedGearDetailPanel.gameObject.SetActive(true);
        switch (MLabMode)
        {
            case ModeOfMLab.Normal:
                EquippedGearDetailPanel.SwitchKeyTipToEquippedEMode();
                break;
            case ModeOfMLab.ScanInfo:
                EquippedGearDetailPanel.CloseKeyTipGroup();
                break;
        }
        switch (theBox.EType)
        {
            case Equipment.EquipmentType.Armor:
            case Equipment.EquipmentType.Engine:
            case Equipment.EquipmentType.Core:
                SetDetailPanelPosBesideAnBox(EquippedGearDetailPanel.transform, theBox.transform, 0, EDetailPanelLocPos_Y, FloatPanelDeltaDis_H);
                break;
            case Equipment.EquipmentType.Weapon:
                SetDetailPanelPosBesideAnBox(EquippedGearDetailPanel.transform, theBox.transform, 1, EDetailPanelLocPos_Y, FloatPanelDeltaDis_H);
                break;
        }
        if(theBox.EID != 0){
            EquippedGearDetailPanel.ShowEqDetailInfo(theBox.EID, theBox.EType);
            EquippedGearDetailPanel.ShowRecyclePrice(theBox.EID);
        }
        else {
            EquippedGearDetailPanel.ShowEqDetailInfo(0, theBox.EType);
            EquippedGearDetailPanel.ClearRecycleInfor();
        }
        // With the inventory item cleared, EquipKeyFunc and HoldKeyToDestroyGear do nothing while
        // an equipped box is focused.
        CurSelectInventoryEq = null;
        // 检查如果装备框选择可出现详细信息框的情况
        if (theBox.RelativeE != null) {
            CurSelectedEquippedE = theBox.RelativeE;
            // Items with ID 20000 or 30000 cannot be unloaded from here: the key tips are closed
            // and CanUnloadFlag is cleared, and UnloadEquipment rejects them as well.
            if (theBox.EID == 20000 || theBox.EID == 30000)
            {
                EquippedGearDetailPanel.CloseKeyTipGroup();
                CanUnloadFlag = false;
            }
            switch (theBox.EType) {
                case Equipment.EquipmentType.Armor:
                case Equipment.EquipmentType.Engine:
                case Equipment.EquipmentType.Core:
                    KeyActionTipMng.ToggleSwitchWeaponDetailTip(false);
                    break;
                case Equipment.EquipmentType.Weapon:
                    // Records which weapon slot is shown, so SwitchWeaponDetailKeyFunc flips to
                    // the other one.
                    if (CurSelectedEquippedBox == EquippedWpBox01)
                    {
                        CurEquippedWpDetailBoxIndex = 1;
                    }
                    else {
                        CurEquippedWpDetailBoxIndex = 2;
                    }

                    break;
            }

        }
        else {
            CurSelectedEquippedE = null;
        }

        // Any inventory comparison from before is removed, since only the equipped item is being
        // inspected now.
        InventoryDetailPanel.CleanDetailPanel();
        ClosePayloadChanger();
    }

    public void OnLostFocusOnEquippedBox()
    {
        // Clears the inventory selection first, but only when one exists, and then hides the list
        // and the equipped panel.
        if (CurSelectedInvenBox)
        {
            OnLostFocusOnInventoryEle();
        }

        InventoryScrollRect.gameObject.SetActive(false);
        EquippedGearDetailPanel.gameObject.SetActive(false);
        CurSelectedEquippedE = null;
        CanUnloadFlag = false;
        CanEquipFlag = false;
        CanDecomposeFlag = false;
    }


    /// <summary>
    /// 根据基础box初始化位置，有时候处理不同的x,y Pivot值比较麻烦,差值
    /// </summary>
    /// <param name="panelTrans"></param>
    /// <param name="baseBox"></param>
    /// <param name="towardIndex"></param>
    protected void SetDetailPanelPosBesideAnBox(Transform panelTrans,Transform baseBox, int towardIndex, float baseYPos, float offsetX) {
        // 设置详细信息框位置相关
        panelTrans.localPosition = Vector3.zero;
        // The panel is first moved in world space until its x matches the box, and the y offset is
        // then applied in local space.
        float marginDister = baseBox.position.x - panelTrans.position.x;
        panelTrans.position += new Vector3(marginDister, 0, 0);
        panelTrans.localPosition += new Vector3(0, baseYPos, 0);

        // The panel is then shifted by half of each width plus offsetX, to the right for
        // towardIndex 0 and to the left otherwise. Example: box width 100, panel width 300 and
        // offsetX 56 give 50 + 150 + 56 = 256.
        float deltaDister = Mathf.Abs(baseBox.GetComponent<RectTransform>().sizeDelta.x / 2)
            + Mathf.Abs(panelTrans.GetComponent<RectTransform>().sizeDelta.x / 2);
        deltaDister += offsetX;
        Vector3 forwardPos = Vector3.zero;

        if (towardIndex == 0)
        {
            forwardPos += new Vector3(deltaDister, 0, 0);
        }
        else {
            forwardPos -= new Vector3(deltaDister, 0, 0);
        }
        panelTrans.localPosition += forwardPos;
    }
    /// <summary>
    /// 根据具体当前武器槽 更新 切换装备详情面板
    /// </summary>
    /// <param name="weaponIndex"></param>
    protected void SwitchEquippedDetailByWeaponIndex(int weaponIndex)
    {
        // Ignored without input permission or outside the Transform module.
        if (!CanAct)
        {
            return;
        }
        if (CurMachineLabModule != ModuleOfMachineLab.Transform)
        {
            return;
        }
        // Returns only when the panel neither shows a weapon nor is active in the hierarchy;
        // either condition alone lets the switch proceed.
        if (EquippedGearDetailPanel.CurrentEInfoType != Equipment.EquipmentType.Weapon &&
            !EquippedGearDetailPanel.gameObject.activeInHierarchy)
        {
            return;
        }
        // Slot 1 is the default, and any index other than 1 selects slot 2.
        int EID = EquippedWpBox01.EID;
        CurEquippedWpDetailBoxIndex = 1;
        if (weaponIndex != 1)
        {
            EID = EquippedWpBox02.EID;
            CurEquippedWpDetailBoxIndex = 2;
        }
        //以防万一
        if (EID == 0)
        {
            // For an empty slot the preview is simply the current total plus the candidate's mass.
            EquippedGearDetailPanel.ShowEqDetailInfo(0, Equipment.EquipmentType.Weapon);
            EquippedGearDetailPanel.ClearRecycleInfor();
            //set new weight
            PayloadChange(MyPlayer.TotalMass + CurSelectedInvenBox.StoredEquipment.Mass, m_expectMaxPayload);
        }
        else
        {
            EquippedGearDetailPanel.ShowEqDetailInfo(EID, Equipment.EquipmentType.Weapon);
            EquippedGearDetailPanel.ShowRecyclePrice(EID);
            if (CurSelectedInvenBox)
            { 
                // With both an equipped weapon and a candidate, the preview subtracts the sixth
                // field of the game manager's record for EID, parsed as an int, and adds the
                // candidate's mass. The maximum payload from the last selection is reused.
                InventoryDetailPanel.CompareProperty(EID, Equipment.EquipmentType.Weapon);
                //set new weight
                PayloadChange(MyPlayer.TotalMass - int.Parse(MetalMindGameManager.GMInstance.GetEDataByID(EID)[5])
                + CurSelectedInvenBox.StoredEquipment.Mass, m_expectMaxPayload);
            }
        }
        // The equipped selection follows the slot now shown, so a following EquipAction targets
        // that slot.
        if (CurEquippedWpDetailBoxIndex == 1)
        {
            CurSelectedEquippedBox = EquippedWpBox01;
        }
        else {
            CurSelectedEquippedBox = EquippedWpBox02;
        }
    }
    /// <summary>
    ///  检查当前装备id是否可以销毁
    /// </summary>
    /// <returns></returns>
    protected bool CheckGearDestroyCondition() {
        // Returns false for the five listed IDs, which cannot be decomposed. Every other ID, 0
        // included, returns true.
        bool flag = true;
        if ((CurSelectedInvenEID == 10100 || CurSelectedInvenEID == 10101) ||
            CurSelectedInvenEID == 20100 ||
            CurSelectedInvenEID == 30100 ||
            CurSelectedInvenEID == 40100)
            flag = false;
        return flag;
    }
    /// <summary>
    /// 取消所有被激活装备框 滞留的规则,相关
    /// </summary>
    public void CancelAllEquippedEBoxStayState() {
        EquippedWpBox01.ChangeButtonActionState(1, false);
        EquippedWpBox02.ChangeButtonActionState(1, false);
        EquippedArBox.ChangeButtonActionState(1, false);
        EquippedEngBox.ChangeButtonActionState(1, false);
        EquippedCoreBox.ChangeButtonActionState(1, false);
    }
    /// <summary>
    /// 更新"回收匣/匣"的标签显示表现
    /// </summary>
    /// <param name="eType"></param>
    public void UpdateInventoryPage(Equipment.EquipmentType eType)
    {
        // For the four listed types the caption written here is the same one SelectInventoryClass
        // sets.
        string tempTxt = string.Empty;
        switch (eType)
        {
            case Equipment.EquipmentType.Armor:
                tempTxt = UITextManager.ArmorBox;
                break;
            case Equipment.EquipmentType.Core:
                tempTxt = UITextManager.CoreBox;
                break;
            case Equipment.EquipmentType.Engine:
                tempTxt = UITextManager.EngineBox;
                break;
            case Equipment.EquipmentType.Weapon:
                tempTxt = UITextManager.WeaponBox;
                break;
        }
        SelectInventoryClass(eType);
        CurRecycleBoxName.text = tempTxt;
    }
    /// <summary>
    /// 装备操作
    /// </summary>
    public void EquipAction() {
        // Starts an equip from the current inventory selection. In Normal mode only, with input
        // allowed and something selected.
        if (MLabMode != ModeOfMLab.Normal)
        {
            return;
        }
        if (!CanAct || !CanSubPageUIWork)
        {
            return;
        }
        if (CurSelectInventoryEq == null)
        {
            return;
        }
        // Bans input under this object for the whole equip flow; nothing in this method lifts the
        // ban.
        ToggleActPermission(false, gameObject);
        CanUnloadFlag = false;
        CanEquipFlag = false;
        CanDecomposeFlag = false;

        Equipment passedE = CurSelectInventoryEq;
        // The selected box is remembered because the selection is cleared before the equip
        // finishes. OnEquipComplete removes this recorded box from the inventory.
        RecordedSelectedEBox = CurSelectedInvenBox;

        // Armor, engine and core fall back to their only slot when no equipped box is selected.
        // For weapons, SelectedWSort changes only when a weapon box is the current selection.
        switch (passedE.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                if (!CurSelectedEquippedBox)
                {
                    CurSelectedEquippedBox = EquippedArBox;
                }
                break;
            case Equipment.EquipmentType.Engine:
                if (!CurSelectedEquippedBox)
                {
                    CurSelectedEquippedBox = EquippedEngBox;
                }
                break;
            case Equipment.EquipmentType.Weapon:
                if (CurSelectedEquippedBox == EquippedWpBox01)
                {
                    SelectedWSort = 1;
                }
                else if (CurSelectedEquippedBox == EquippedWpBox02)
                {
                    SelectedWSort = 2;
                }
                break;
            case Equipment.EquipmentType.Core:
                if (!CurSelectedEquippedBox)
                {
                    CurSelectedEquippedBox = EquippedCoreBox;
                }
                break;
        }
        // The player checks the mass before equipping, and both detail panels are then hidden.
        MyPlayer.CheckEquipmentMassThenEquip(CurSelectInventoryEq);
        InventoryDetailPanel.gameObject.SetActive(false);
        EquippedGearDetailPanel.gameObject.SetActive(false);
    }

    public void ConfirmToDestroyE()
    { 
        // The effect is given the box's parent, offsets and position so that it covers the box.
        // This must happen before ActuallyDestroyWork despawns the box.
        var tparam = MetalMindGameManager.GMInstance.EffectPool.Spawn(DestroyEffectPre.transform).GetComponent<RectTransform>();
        tparam.SetParent(CurSelectedInvenBox.transform.parent);
        tparam.offsetMin = CurSelectedInvenBox.GetComponent<RectTransform>().offsetMin;
        tparam.offsetMax = CurSelectedInvenBox.GetComponent<RectTransform>().offsetMax;
        tparam.position = CurSelectedInvenBox.GetComponent<RectTransform>().position;
        tparam.localScale = Vector3.one;

        // The completion sound plays at the lab machine's position.
        AudioManager.PlaySoundEffect(DecomposeGearCompSFXPre, CurRelativeMLM.transform.position);
        ActuallyDestroyWork();
    }

    protected void ActuallyDestroyWork() { 
    // Does nothing when no inventory item is selected.
    if (CurSelectInventoryEq == null) {
            return;
        }

        Debug.Log("回收装备   : " + CurSelectInventoryEq.name);

        // Index 0 of the recycle price is paid as SyntheticMetal and index 1 as SecrectData.
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, 
            CurrencyMng.CurrencyMngIns.GetGearRecyclePrice(CurSelectInventoryEq.EquipmentID)[0]);
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData,
            CurrencyMng.CurrencyMngIns.GetGearRecyclePrice(CurSelectInventoryEq.EquipmentID)[1]);

        // The game manager recycles the item, then the box is removed and the stored lists are
        // cleaned. The list is reordered and all selection is cleared after that.
        MetalMindGameManager.GMInstance.RecycleEquipment(CurSelectInventoryEq);
        RemoveEBoxFromInventory(CurSelectedInvenBox);
        RemoveGearFromInventory(CurSelectInventoryEq);
        OrderSort();
        UnableAllSelection();
    }

    public void RemoveGearFromInventory(int EID)
    {
        // Needs both the stored ID and its box. The data entries are removed first, while the box
        // still holds the item, and then the box.
        if (!StoredEIDList.Contains(EID))
        {
            return;
        }
        if (!InventoryEBoxDict.ContainsKey(EID)) {
            return;
        }
        EquipmentSelectBoxUI tempBox = InventoryEBoxDict[EID];
        RemoveGearFromInventory(tempBox.StoredEquipment);
        RemoveEBoxFromInventory(tempBox);
    }
    /// <summary>
    /// 开始装备操作，开始走过程动画
    /// </summary>
    /// <param name="e"></param>
    public void StartActingEquipment(Equipment e, TypeOfCurCommand commandType) {
        // Stores the item and command for OperateTheEquipment, starts the machine animation, and
        // drops focus from both lists.
        m_ConfirmedEToEquip = e;
        CurCommandType = commandType;
        CurRelativeMLM.PlayTransformWorkAnim();
        OnLostFocusOnEquippedBox();
        OnLostFocusOnInventoryEle();
    }
    /// <summary>
    /// 机器完成过程动画之后，执行对应的筛选操作
    /// </summary>
    public void OperateTheEquipment()
    {
        // Runs the stored command on the player; commands other than Equip and Unload do nothing.
        // The pending item is cleared either way.
        switch (CurCommandType) {
            case TypeOfCurCommand.Equip:
                MyPlayer.GetNewEqiupment(m_ConfirmedEToEquip);
                break;
            case TypeOfCurCommand.Unload:
                MyPlayer.UnloadEquipment(m_ConfirmedEToEquip);
                break;
        }
        m_ConfirmedEToEquip = null;
    }
    /// <summary>
    /// 点击按键选择放置在哪一个槽上
    /// </summary>
    /// <param name="index"></param>
    public void SelectWeaponSlot(int index) {
        // Closes the slot choice box and bans input under this object before the player checks the
        // mass.
        UIManager.UIMInstance.ToggleComplexTipBoxUI(WeaponSlotSelectionBox, false);

        ToggleActPermission(false, gameObject);
        switch (index)
        {
            case 1:
                // Refuses only when the container is full and the chosen slot is occupied.
                if (!CheckIfContainerHasSpace() && EquippedWpBox01.RelativeE != null)
                {
                    UIManager.UIMInstance.ShowContainerNoSpaceTip();
                    return;
                }
                SelectedWSort = 1;
                CurSelectedEquippedBox = EquippedWpBox01;
                break;
            case 2:
                if (!CheckIfContainerHasSpace() && EquippedWpBox02.RelativeE != null)
                {
                    UIManager.UIMInstance.ShowContainerNoSpaceTip();
                    return;
                }
                SelectedWSort = 2;
                CurSelectedEquippedBox = EquippedWpBox02;
                break;
        }
        MyPlayer.CheckEquipmentMassThenEquip(CurSelectInventoryEq);
    }
    /// <summary>
    /// 卸载装备操作
    /// </summary>
    private void UnloadEquipment()
    {
        // Starts an unload of the focused equipped item. In Normal mode only, with input and sub
        // pages allowed.
        if (MLabMode != ModeOfMLab.Normal)
        {
            return;
        }
        if (!CanAct || !CanSubPageUIWork)
        {
            return;
        }
        if (CurSelectedEquippedE == null)
        {
            return;
        }
        Equipment passedE = CurSelectedEquippedE;
        // Items with ID 20000 or 30000 are never unloaded.
        if (passedE.EquipmentID == 20000 || passedE.EquipmentID == 30000) {
            return;
        }
        if (!CheckIfContainerHasSpace())
        {
            UIManager.UIMInstance.ShowContainerNoSpaceTip();
            return;
        }
        ToggleActPermission(false, gameObject);
        CanUnloadFlag = false;
        CanEquipFlag = false;
        CanDecomposeFlag = false;

        //override defalut armor
        switch (passedE.TypeOfEquipment)
        {
            // Armor and engine are swapped straight back to the origin parts through the player.
            // Weapon and core go through the machine animation and OperateTheEquipment.
            case Equipment.EquipmentType.Armor:
                MyPlayer.ReplaceArmorWithOrigin();
                break;
            case Equipment.EquipmentType.Engine:
                MyPlayer.ReplaceEngineWithOrigin();
                break;
            case Equipment.EquipmentType.Weapon:
                StartActingEquipment(passedE, TypeOfCurCommand.Unload);
                break;
            case Equipment.EquipmentType.Core:
                StartActingEquipment(passedE, TypeOfCurCommand.Unload);
                break;
        }
        InventoryDetailPanel.gameObject.SetActive(false);
        EquippedGearDetailPanel.gameObject.SetActive(false);
    }
    /// <summary>
    /// 在Player经过检验后装备装备成功后, 进行表现层操作
    /// </summary>
    public void OnEquipComplete(Equipment e, Equipment.TypeOfEquipInstall actType)
    {
        // Ignored unless the game is ongoing.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) {
            return;
        }
        // A normal install removes the recorded inventory box, except for IDs 20000 and 30000,
        // which never had one.
        if (actType == Equipment.TypeOfEquipInstall.Normal)
        {
            if (!(e.EquipmentID == 20000 || e.EquipmentID == 30000))
            {
                RemoveEBoxFromInventory(RecordedSelectedEBox);
            }
        }
        ShowInventoryEleByEType();
        OrderSort();
        // The item goes into the equipped box for its type. For Normal installs the matching
        // inventory tab is then shown.
        switch (e.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                EquippedArBox.AssignEquipment(e);
                if (actType == global::Equipment.TypeOfEquipInstall.Normal)
                    UpdateInventoryPage(Equipment.EquipmentType.Armor);
                break;
            case Equipment.EquipmentType.Engine:
                EquippedEngBox.AssignEquipment(e);
                if (actType == global::Equipment.TypeOfEquipInstall.Normal)
                    UpdateInventoryPage(Equipment.EquipmentType.Engine);
                break;
            case Equipment.EquipmentType.Weapon:
                // The weapon goes into the slot chosen by SelectedWSort; any other value fills
                // neither slot.
                if (SelectedWSort == 1)
                {
                    EquippedWpBox01.AssignEquipment(e);
                }
                else if (SelectedWSort == 2)
                {
                    EquippedWpBox02.AssignEquipment(e);
                }
                // Unlike the other types, the weapon tab is refreshed for every install type.
                UpdateInventoryPage(Equipment.EquipmentType.Weapon);
                break;
            case Equipment.EquipmentType.Core:
                EquippedCoreBox.AssignEquipment(e);
                if (actType == global::Equipment.TypeOfEquipInstall.Normal)
                    UpdateInventoryPage(Equipment.EquipmentType.Core);
                break;
        }
        // Drops the installed item from the stored lists and StoredEquipmentDict. It stays in
        // AllEverSpawnedEDict and the UI data caches.
        RemoveGearFromInventory(e);
        UpdateAllPropertyBar();
        // Input is banned for 0.5 s, and selection is reset before the overweight check.
        StartCoroutine(BanActionForSec(0.5f));
        ScanInfoManager.UpdateInfoAfterEquiping();
        UnableAllSelection();

        // Being over the carrying limit does not undo the install; it only shows the overweight
        // tip.
        if (MyPlayer.TotalMass > MyPlayer.CurMaxCarryWeight) {
            UIManager.UIMInstance.ShowOverWeightTip();
        }

        OnLostFocusOnEquippedBox();
        OnLostFocusOnInventoryEle();
    }
    /// <summary>
    /// 装备卸载动画完成后，进行的更新
    /// </summary>
    /// <param name="e"></param>
    public void OnUnloadComplete(Equipment e, Equipment.TypeOfEquipInstall actType)
    {
        // Unloading clears every selection state and both detail panels before the item goes back
        // into the inventory without a new mark.
        UnenableSelectionWhenChangeRecycleTab();
        InventoryDetailPanel.CleanDetailPanel();
        InventoryDetailPanel.gameObject.SetActive(false);
        ClosePayloadChanger();

        EquippedGearDetailPanel.CleanDetailPanel();
        EquippedGearDetailPanel.gameObject.SetActive(false);
        AddRecycledEquipment(e, false);
        if (actType == Equipment.TypeOfEquipInstall.Normal)
        {
            // Only weapon and core boxes are cleared here. This relies on CurSelectedEquippedBox
            // still pointing at the box that was emptied, which the focus-clearing calls in
            // StartActingEquipment leave set.
            switch (e.TypeOfEquipment)
            {
                case Equipment.EquipmentType.Weapon:
                    CurSelectedEquippedBox.ClearProperty();
                    break;
                case Equipment.EquipmentType.Core:
                    CurSelectedEquippedBox.ClearProperty();
                    if(CurSelectedEquippedBox.RelativeE == null)
                    {
                        CurSelectedEquippedE = null;
                    }
                    break;
            }
        }
        UpdateAllPropertyBar();
        ScanInfoManager.UpdateInfoAfterEquiping();
        OnLostFocusOnEquippedBox();
        OnLostFocusOnInventoryEle();

        // During the weapon, armor-core and engine tutorial phases, each unload lets the tutorial
        // check whether every gear is in place.
        if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial) {
            switch (TutorialManager.TutorialMngIns.TutorialPhase)
            {
                case TutorialManager.PhaseOfTutorial.MLab_W:
                case TutorialManager.PhaseOfTutorial.MLab_AC:
                case TutorialManager.PhaseOfTutorial.MLab_E:
                    TutorialManager.TutorialMngIns.CheckIfEquippedAllGearsWhenInstall();
                    break;
            }
        }
    }

    /// <summary>
    /// 外观操作
    /// </summary>
    public void StartShieldAction() {
        // Bans input, records the shield command and starts the machine's shield animation, then
        // clears selection and both panels.
        ToggleActPermission(false, gameObject);
        CurCommandType = TypeOfCurCommand.ShieldAction;
        CurRelativeMLM.PlayShieldActionAnim();
        UnenableSelectionWhenChangeRecycleTab();
        InventoryDetailPanel.CleanDetailPanel();
        InventoryDetailPanel.gameObject.SetActive(false);
        ClosePayloadChanger();

        EquippedGearDetailPanel.CleanDetailPanel();
        EquippedGearDetailPanel.gameObject.SetActive(false);
    }

    #endregion
    #region 更新相关Manager
    protected void RemoveGearFromInventory(Equipment e) {
        // An item is removed from the lists only when its type's UI cache has its ID, which
        // AddToEDic guarantees for stored items. List.Remove takes out the first match.
        switch (e.TypeOfEquipment) {
            case Equipment.EquipmentType.Armor:
                if (ArmorUIDataDic.ContainsKey(e.EquipmentID)) {
                    StoredEquipmentList.Remove(e);
                    StoredEIDList.Remove(e.EquipmentID);
                }
                break;
            case Equipment.EquipmentType.Core:
                if (CoreUIDataDic.ContainsKey(e.EquipmentID)) {
                    StoredEquipmentList.Remove(e);
                    StoredEIDList.Remove(e.EquipmentID);
                }
                break;
                case Equipment.EquipmentType.Engine:
                if (EngineUIDataDic.ContainsKey(e.EquipmentID)) {
                    StoredEquipmentList.Remove(e);
                    StoredEIDList.Remove(e.EquipmentID);
                }
                break;
            case Equipment.EquipmentType.Weapon:
                if (WeaponUIDataDic.ContainsKey(e.EquipmentID)) {
                    StoredEquipmentList.Remove(e);
                    StoredEIDList.Remove(e.EquipmentID);
                }
                break;
        }
        // StoredEquipmentDict is cleaned whatever the type, so the item is no longer counted as
        // stored.
        if (StoredEquipmentDict.ContainsKey(e.EquipmentID)) {
            StoredEquipmentDict.Remove(e.EquipmentID);
        }
    }

    public void UpdateAllPropertyBar() {
        UpdateCarryWeightBar();
        UpdateShieldBar();
        UpdateStructBar();
        UpdateElectricityBar();
    }

    public void UpdateCarryWeightBar()
    {
        // Recomputes the total mass first so the bar reflects the latest equipment.
        MyPlayer.CalculateTotalMass();
        float maxCarry = MyPlayer.CurMaxCarryWeight;

        float curCarry = MyPlayer.TotalMass;
        // Mass is shown divided by 100 with a t suffix. Example: 350 of 500 reads "3.5t / 5t" and
        // the bar tweens to 0.7 over 0.65 s.
        m_CarryWeightBarText.text = (curCarry / 100f).ToString() + "t / " + (maxCarry / 100f).ToString() + "t";
        float fillScale = curCarry / maxCarry;

        m_CarryWeightBarFrontBar.DOFillAmount(fillScale, 0.65f);
    }


    public void UpdateShieldBar()
    {
        // With no maximum shield the label reads "0/0" and the bar empties, whatever the current
        // value.
        if (MyPlayer.MaxShieldValue != 0) {
            int max = MyPlayer.MaxShieldValue;
            int cur = MyPlayer.ShieldValue;
            ShieldLabel.text = cur.ToString()+ "/"+ max.ToString();
            float fillScale = cur / (float)max;
            m_ShieldBarFrontBar.DOFillAmount(fillScale, 0.65f);
        }
        else
        {
            int max = 0;
            int cur = 0;
            ShieldLabel.text = cur.ToString() + "/" + max.ToString();
            m_ShieldBarFrontBar.DOFillAmount(0, 0.65f);
        }
    }
    public void UpdateStructBar()
    {
        // A maximum of zero or less gives a fill of 0. The caution image tweens to the same fill
        // as the bar.
        int max = MyPlayer.MaxStructValue;
        int cur = MyPlayer.StructValue;
        StructLabel.text = cur.ToString() + "/" + max.ToString();
        float fillScale;
        if (max > 0)
        {
            fillScale = cur / (float)max;
        }
        else {
            fillScale = 0;
        }
        m_StructBarFrontBar.DOFillAmount(fillScale, 0.65f);
        StructCautionImg.DOFillAmount(fillScale, 0.65f);
    }

    public void UpdateElectricityBar()
    {
        // Values are shown with one decimal. Example: 12.34 of 50 reads "12.3/50.0" with a fill of
        // about 0.247.
        float max = MyPlayer.CurElecMaxLim;
        float cur = MyPlayer.ElectricityValue;
        ElectrictyBarValueText.text = cur.ToString("F1") + string.Format("/{0}", max.ToString("F1"));
        float fillScale = cur / max;
        m_ElectrictyBarFrontBar.DOFillAmount(fillScale, 0.65f);
    }

    private Tween m_warnImgSpark;
    public void ShowOverWeightWarning(bool b) {
        // Does nothing without a WarningImage.
        if (WarningImage)
        {
            WarningImage.gameObject.SetActive(b);
            if (b)
            {
                // Starts a single endless yoyo fade between the current alpha and 0.2, one second
                // each way. Showing again while it runs does not start a second tween.
                if (m_warnImgSpark == null)
                {
                    m_warnImgSpark = WarningImage.DOFade(0.2f, 1f);
                    m_warnImgSpark.SetLoops(-1, LoopType.Yoyo);
                }
            }
            else {
                // Hiding kills the tween and drops the reference, so the next show starts a fresh
                // one.
                if (m_warnImgSpark != null) {
                    m_warnImgSpark.Kill();
                    m_warnImgSpark = null;
                    m_tempColor = WarningImage.color;
                    m_tempColor.a = 1f;
                }
            }
        }
        
    }
    #endregion
    #region 功能库
    /// <summary>
    /// 取消所有激活的UI状态
    /// </summary>
    public void UnableAllSelection() {
        // Clears the inventory selection, the highlight on every picked box, the equipped
        // selection and both detail panels. The action flags are left unchanged.
        CurSelectInventoryEq = null;
        CurSelectedInvenEID = 0;
        if (CurSelectedInvenBox) {
            CurSelectedInvenBox.ChangeButtonActionState(1, false);
            CurSelectedInvenBox = null;
        }

        for (int i = 0; i < PickedESelectBoxList.Count; i++) {
            PickedESelectBoxList[i].ChangeButtonActionState(1, false);
        }

        CurSelectedEquippedBox = null;

        UnenableSelectionWhenChangeRecycleTab();
        
        InventoryDetailPanel.CleanDetailPanel();
        InventoryDetailPanel.gameObject.SetActive(false);
        ClosePayloadChanger();

        EquippedGearDetailPanel.CleanDetailPanel();
        EquippedGearDetailPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 当更换储存区装备Tag时，停止被选择状态
    /// </summary>
    public void UnenableSelectionWhenChangeRecycleTab() {
        // The last selected button loses both action states. The five equipped boxes lose state 1
        // only.
        if (LastSelectedEBUI != null)
        {
            LastSelectedEBUI.ChangeButtonActionState(2, false);
            LastSelectedEBUI.ChangeButtonActionState(1, false);
            LastSelectedEBUI = null;
        }
        EquippedArBox.ChangeButtonActionState(1, false);
        EquippedEngBox.ChangeButtonActionState(1, false);
        EquippedCoreBox.ChangeButtonActionState(1, false);
        EquippedWpBox01.ChangeButtonActionState(1, false);
        EquippedWpBox02.ChangeButtonActionState(1, false);
    }

    public void ToggleElecBarVisible(bool toggle)
    {
        ElectricityBar.SetActive(toggle);
    }

    public void LeaveMachineLab()
    {
        // Leaving is refused outside Normal mode or while input is banned.
        if (MLabMode != ModeOfMLab.Normal || !CanAct)
        {
            return;
        }
        KeyActionTipMng.TutorialBookKeyTip.SetActive(false);

        UIManager.UIMInstance.CancleEnterMachineLab();

        TalentPoolManager.ClearPEnterState();

        // 复原 module tag
        foreach (var mBtn in ModuleTagManager.TagButtonList) {
            mBtn.ChangeButtonActionState(1, false);
        }

        ShieldActManager.ClearPEnterState();
        UIManager.SetCurrencyTipPos(true);
        // When overweight, the method returns here and the player stays in the lab. The tutorial
        // tip, module tags, pointer states and currency tip position changed above stay changed.
        if (MyPlayer.TotalMass > MyPlayer.CurMaxCarryWeight)
        {
            UIManager.UIMInstance.ShowOverWeightTip();
            return;
        }
        CancelAllEquippedEBoxStayState();

        ScanInfoManager.ClosePropertyPanel();
        TalentPoolManager.PAbInfoBox.gameObject.SetActive(false);

        // 退出之前要先把当前所有展示UI的状态归零
        ToggleActPermission(false, UIManager.UIMInstance.gameObject);
        // Input is banned under the UIManager object while leaving. Exactly one exit handler is
        // then attached, chosen by the module that was showing.
        ClearModuleUIMoveEvent();
        switch (CurMachineLabModule) {
            case ModuleOfMachineLab.Transform:
                ExitCurModuleUIEvent += UIManager.UIMInstance.TransformModuleOffStage;
                break;
            case ModuleOfMachineLab.TalentPool:
                ExitCurModuleUIEvent += TalentPoolManager.TalentPoolUIOffStage;
                break;
        }
        KeyActionTipMng.CloseAllKeyTip();
        // The leave sequence runs as a coroutine on this component, and the module is set to Null
        // right after it starts.
        StartCoroutine(UIManager.UIMInstance.LeaveMachineLab(CurRelativeMLM));

        CurMachineLabModule = ModuleOfMachineLab.Null;

        // Every equipped box loses both action states.
        for (int i = 0; i< EquippedEBoxList.Count; i++) {
            EquippedEBoxList[i].ChangeButtonActionState(1, false);
            EquippedEBoxList[i].ChangeButtonActionState(2, false);
        }
        


        if (LastSelectedEBUI!=null) {
            LastSelectedEBUI.ChangeButtonActionState(2, false);
            LastSelectedEBUI = null;
        }
        

        ClosePayloadChanger();

        WeightBarObj.SetActive(false);

        InventoryDetailPanel.gameObject.SetActive(false);
        InventoryDetailPanel.CleanDetailPanel();
        EquippedGearDetailPanel.gameObject.SetActive(false);
        EquippedGearDetailPanel.CleanDetailPanel();
        TalentPoolManager.ResetAllUIDisplay();

        OnLostFocusOnEquippedBox();

        SetInventoryUnderIndieParent();

        // Disabling and re-enabling the machine's trigger makes the physics engine report current
        // overlaps with it afresh.
        if (CurRelativeMLM.MainTrigger) {
            CurRelativeMLM.MainTrigger.enabled = false;
            CurRelativeMLM.MainTrigger.enabled = true;
        }

        // Camera following resumes under this object, undoing OnceEnterLabByMlm.
        MetalMindGameManager.GMInstance.MainCamControl.ToggleCamFollow(true, gameObject);
    }


    public void ResetInventoryToOrigin() {
        // Iterates over a copy so the loop is not affected if recycling changes
        // StoredEquipmentList.
        List<Equipment> needToResetE = new List<Equipment>();
        for (int i = 0; i < StoredEquipmentList.Count; i++) {
            needToResetE.Add(StoredEquipmentList[i]);
        }
        for (int i = 0; i < needToResetE.Count; i++) {
            MetalMindGameManager.GMInstance.RecycleEquipment(needToResetE[i]);
        }

        // 重置新物品的几个count计数，清除new标志
        m_NewArmorCount = 0;
        // Every new-item count is zeroed and every slot's new mark is cleared.
        m_NewCoreCount = 0;
        m_NewEngineCount = 0;
        m_NewWeaponCount = 0;
        EquippedArBox.ToggleNewMark(false);
        EquippedCoreBox.ToggleNewMark(false);
        EquippedEngBox.ToggleNewMark(false);
        EquippedWpBox01.ToggleNewMark(false);
        // AllEverSpawnedEDict is emptied at the end of the reset; the stored lists and boxes are
        // not cleared here.
        EquippedWpBox02.ToggleNewMark(false);
        //清除全局装备记录
        AllEverSpawnedEDict.Clear();
    }

    /// <summary>
    /// 锁住动作开关方法
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public IEnumerator BanActionForSec(float time) {
        // Adds one ban entry for this object and stops sub pages. After the wait, one entry is
        // lifted and sub pages work again.
        ToggleActPermission(false, gameObject);
        CanSubPageUIWork = false;
        // WaitForSeconds follows scaled time, so a time scale of 0 keeps the ban in place.
        yield return new WaitForSeconds(time);
        ToggleActPermission(true, gameObject);
        CanSubPageUIWork = true;
    }
    #endregion

    #region 角色及特技表现工作内容

    #region 修改战斗中Player角色属性card展示

    public void UpdateCombatHUDAAbInfor() {
        // Shows the player's active-ability strength and picks the HUD icon for its level. Other
        // levels keep the previous icon.
        PlayerAAbStrengthText.text = MetalMindGameManager.PlayerSc.CurAAbStrength.ToString();
        switch (MetalMindGameManager.PlayerSc.CurAAbLevel) {
            case BasicBEActiveAb.LevelOfAAb.Lv1:
                PlayerAAbStrengthIcon.sprite = IconManager.IconIns.Lv1IconInHUD;
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv2:
                PlayerAAbStrengthIcon.sprite = IconManager.IconIns.Lv2IconInHUD;
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv3:
                PlayerAAbStrengthIcon.sprite = IconManager.IconIns.Lv3IconInHUD;
                break;
            default:
                break;
        }
    }

    #endregion

    #endregion
}
