/*
 * Central lookup for icons and icon prefabs: Inspector fields hold the sprites and prefabs, and
 * static getters map enum values or IDs to them. Equipment, talent and key sprites are fetched
 * with Resources.Load. Awake registers IconIns, loads the GenIcon fallback and then runs
 * AdjustKeyTipMap, so the static getters work only after that Awake. Loaded sprites fall back to
 * GenIcon or NilTip when their path finds nothing, except in GetSpriteByKeyCode, which can return
 * null.
 */
using UnityEngine;
using Pixeye.Unity;

public partial class IconManager : MonoBehaviour
{
    #region//图标类型枚举
    //敌人身上buff的种类
    public enum IconForEnemy
    {
        //攻击力提升
        Atk = 0,
        DmgAvoid,
        Spd,
        AtkSpd,
        CritChance,
        Unstop,
        Invincible,
    }
    #endregion

    #region//地图界面相关枚举
    //房间类型种类
    public enum RoomMapIcon {
        UnderRoomPortal = 0,
        UnderRoomPortalComplete,
        Boss, EndRoom, LootBox, OriginRoom,
        MerchantRoom,
    }
    //地图中 相对位姿标记的种类
    public enum GenPosMark {
        /// <summary>
        /// Each value has a prefab field of the same name, returned by GetIconPre(GenPosMark).
        /// </summary>
        GenPosMarkUI,PortalPosMarkUI,EnemyPosMarkUI
    }
    #endregion

    #region//按键提示
    //按键提示的种类
    public enum TypeOfKeyTip {
        /// <summary>
        /// Each value maps to one sprite field in GetKeySpirte, and those sprites are reloaded by
        /// AdjustKeyTipMap.
        /// </summary>
        InteractTip,
        ArmorSkillTip,
        EngineSkillTip,
        SwitchWeaponTip
    }
    #endregion

    #region//与比较相关
    //上下比较
    public enum TypeOfTriangle {
        /// <summary>
        /// Selects one of the three comparison sprites in GetInforTriangle.
        /// </summary>
        Stronger , Weaker ,Equal
    }
    #endregion

    #region//属性引用
    [Foldout("状态Icon相关", true)]
    [Tooltip("攻击力上升")]
    public GameObject AtkUp;
    [Tooltip("攻击力下降")]
    public GameObject AtkDown;
    [Tooltip("移速上升")]
    public GameObject SpdUp;
    [Tooltip("移速下降")]
    public GameObject SpdDown;
    [Tooltip("伤害减免上升")]
    public GameObject AvoidUp;
    [Tooltip("伤害减免下降")]
    public GameObject AvoidDown;
    [Tooltip("攻速上升")]
    public GameObject AtkSpdUp;
    [Tooltip("攻速下降")]
    public GameObject AtkSpdDown;
    [Tooltip("暴击率上升")]
    public GameObject CritChanceUp;
    [Tooltip("暴击率下降")]
    public GameObject CritChanceDown;
    [Tooltip("不可阻挡")]
    public GameObject UnStop;
    [Foldout("状态Icon相关", false)]
    [Tooltip("无敌")]
    public GameObject Invincible;



    [Foldout("地图Icon相关", true)]
    [Tooltip("Boss房")]
    public GameObject BossRoom;
    [Tooltip("初始房")]
    public GameObject OriginRoom;
    [Tooltip("事件房传送门")]
    public GameObject EventRoom;
    [Tooltip("事件房传送门_完成")]
    public GameObject EventRoomComplete;
    [Tooltip("未打开宝箱")]
    public GameObject LootBox;
    [Tooltip("商店房")]
    public GameObject MerchantRoom;
    [Foldout("地图Icon相关", false)]
    [Tooltip("终点房")]
    public GameObject EndRoom;

    //通用UI指示器
    [Foldout("通用UI指示器相关", true)]
    [Tooltip("")]
    public GameObject GenPosMarkUI;
    [Tooltip("")]
    public GameObject PortalPosMarkUI;
    [Foldout("通用UI指示器相关", false)]
    [Tooltip("")]
    public GameObject EnemyPosMarkUI;


    /// <summary>
    /// Set in Awake; each static method reads fields through it, so none can be called before this
    /// component has woken.
    /// </summary>
    [HideInInspector]
    public static IconManager IconIns;

    //局部引用：用于 缓存（全 用完就释放）资源
    [HideInInspector]
    public static Sprite GenIcon;

    //用于UI 显示的 装备图标
    public Sprite UI_ArmorIcon;
    public Sprite UI_EngineIcon;
    public Sprite UI_CoreIcon;
    public Sprite UI_WeaponIcon;

    //UI图标：技能等级对应的图标指示灯
    [Foldout("UI用技能等级相关", true)]
    [Tooltip("")]
    public Sprite Lv1Icon;
    [Tooltip("")]
    public Sprite Lv2Icon;
    [Foldout("UI用技能等级相关", false)]
    [Tooltip("")]
    public Sprite Lv3Icon;
    //状态栏中 其他信息框 中 等级的指示灯
    [Foldout("状态栏技能等级相关", true)]
    [Tooltip("")]
    public Sprite Lv1IconInHUD;
    [Tooltip("")]
    public Sprite Lv2IconInHUD;
    [Foldout("状态栏技能等级相关", false)]
    [Tooltip("")]
    public Sprite Lv3IconInHUD;


    //物品栏中 表示属性对比的指示灯
    [Tooltip("")]
    public Sprite StrongerTriangle;
    [Tooltip("")]
    public Sprite WeakerTriangle;
    [Tooltip("")]
    public Sprite EqualTriangle;


    //局部引用：用于 缓存交互按键的资源
    private Sprite m_catchedIcon;
    
    /// <summary>
    /// Holds the last sprite from GetSpriteByKeyCode and is overwritten on each call.
    /// </summary>
    private Sprite m_KeySprite;
    //键盘按键图片根目录
    protected string m_KeyTipPreRoot = "IconRes/KeyIcon/KeyboardIcon/";
    //手柄按键图片根目录（暂且不用）
    protected string m_JoyStickTipRoot = "IconRes/KeyIcon/JoyStickIcon/";
    /// <summary>
    /// The instance initializer can read IconRootResURL because static fields are set before any
    /// instance exists, giving "IconRes/KeyIcon/".
    /// </summary>
    private string keySpriteMainPath = IconRootResURL + "KeyIcon/";

    [Foldout("按键提示相关", true)]
    [Tooltip("按键提示图片前缀")]
    public string TipSpritePrefix;
    [Tooltip("按键提示预制体前缀")]
    public string TipObjPrefix;
    //按键提示相关
    [Tooltip("默认交互按键预制体")]
    public GameObject InterKeyObj;
    [Tooltip("默认交互按键")]
    public Sprite InterKeyTip;
    [Tooltip("装甲技能按键")]
    public Sprite ArmorSkillTip;
    [Tooltip("引擎技能按键")]
    public Sprite EngineSkillTip;
    [Tooltip("武器切换按键")]
    public Sprite SWWeaponTip;

    [Foldout("按键提示相关", false)]
    [Tooltip("空按钮提示")]
    public Sprite NilTip;
    #endregion//属性引用

    public static string IconRootResURL = "IconRes/";

    // Awake is called before the first frame update
    void Awake()
    {
        // IconIns is assigned before the loads below, and GenIcon is loaded once here as the
        // fallback for equipment and talent icons.
        IconIns = this;
        //为缓存器分配资源
        GenIcon = Resources.Load<Sprite>("IconRes/EquipIcon/GenIcon");
        // Must run after IconIns is set, since AdjustKeyTipMap reads and writes through IconIns.
        AdjustKeyTipMap();
    }

    /// <summary>
    /// 根据KeyCode 调整几种按键的图标Sprite
    /// </summary>
    public static void AdjustKeyTipMap() {
        string tempPath = IconIns.m_KeyTipPreRoot;
        string postFix = "E";
        // The path is m_KeyTipPreRoot + TipSpritePrefix + key name; with a prefix of P, the
        // interact sprite is IconRes/KeyIcon/KeyboardIcon/PE.
        IconIns.InterKeyTip = Resources.Load<Sprite>(IconIns.m_KeyTipPreRoot + IconIns.TipSpritePrefix + postFix);
        // A Unity object converts to false when null, so a missing resource falls back to NilTip.
        // The Inspector values of these four fields are overwritten, and calling this again after
        // TipSpritePrefix changes reloads all four.
        IconIns.InterKeyTip = IconIns.InterKeyTip ? IconIns.InterKeyTip : IconIns.NilTip;
        postFix = "F";
        IconIns.ArmorSkillTip = Resources.Load<Sprite>(IconIns.m_KeyTipPreRoot + IconIns.TipSpritePrefix + postFix);
        IconIns.ArmorSkillTip = IconIns.ArmorSkillTip ? IconIns.ArmorSkillTip : IconIns.NilTip;
        postFix = "Space";
        IconIns.EngineSkillTip = Resources.Load<Sprite>(IconIns.m_KeyTipPreRoot + IconIns.TipSpritePrefix + postFix);
        IconIns.EngineSkillTip = IconIns.EngineSkillTip ? IconIns.EngineSkillTip : IconIns.NilTip;

        postFix = "R";
        IconIns.SWWeaponTip = Resources.Load<Sprite>(IconIns.m_KeyTipPreRoot + IconIns.TipSpritePrefix + postFix);
        IconIns.SWWeaponTip = IconIns.SWWeaponTip ? IconIns.SWWeaponTip : IconIns.NilTip;
    }
    #region//实现资源调用的方法
    //该方法返回用于 插入地图UI的图标
    public static GameObject GetIconPre(RoomMapIcon targetIcon) {
        //在switch里建立了映射关系 由枚举转换为gameObject
        switch (targetIcon) {
            case RoomMapIcon.Boss:return IconIns.BossRoom;
            // Both portal room values use the EventRoom prefabs.
            case RoomMapIcon.UnderRoomPortal:return IconIns.EventRoom;
            case RoomMapIcon.UnderRoomPortalComplete:return IconIns.EventRoomComplete;
            case RoomMapIcon.EndRoom: return IconIns.EndRoom;
            case RoomMapIcon.LootBox: return IconIns.LootBox;
            case RoomMapIcon.OriginRoom:return IconIns.OriginRoom;
            case RoomMapIcon.MerchantRoom:return IconIns.MerchantRoom;
            default: break;
        }
        // Reached only for values outside the enum, since each member has a case.
        return null;
    }
    /// <summary>
    /// 提供仅限UI显示的
    /// </summary>
    /// <param name="targetMark"></param>
    /// <returns></returns>
    public static GameObject GetIconPre(GenPosMark targetMark) {
        switch (targetMark) {
            case GenPosMark.EnemyPosMarkUI: return IconIns.EnemyPosMarkUI;
            case GenPosMark.PortalPosMarkUI: return IconIns.PortalPosMarkUI;
            case GenPosMark.GenPosMarkUI: return IconIns.GenPosMarkUI;
            default: break;
        }
        // As above, each member has a case, so null comes only from out-of-range values.
        return null;
    }

    //用于更新玩家装备 在主状态栏上的图标
    public static Sprite GetEquipIcon(int EID)
    {
        string equipIconURL = IconRootResURL + "EquipIcon/";
        string[] accessArr = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        // The second character of the record's first field picks the subfolder, and other
        // characters leave the path at the EquipIcon/ root. EID must have a record whose first
        // field has at least two characters, since accessArr is indexed directly.
        switch (accessArr[0][1]){
            case '1':equipIconURL += "Weapon/";break;
            case '2': equipIconURL += "Armor/"; break;
            case '3': equipIconURL += "Engine/"; break;
            case '4': equipIconURL += "Core/"; break;
            default: break;
        }
        // The path ends with the numeric ID, e.g. EquipIcon/Weapon/ followed by EID. The result
        // goes into the shared m_catchedIcon and is replaced by GenIcon when nothing loads.
        IconIns.m_catchedIcon = Resources.Load<Sprite>(equipIconURL + EID);
        IconIns.m_catchedIcon = IconIns.m_catchedIcon ? IconIns.m_catchedIcon : GenIcon;
        return IconIns.m_catchedIcon;
    }
    
    //用于更新玩家装备 在主状态栏上的图标
    public static Sprite GetEquipIcon(Equipment e) {
        string equipIconURL = IconRootResURL + "EquipIcon/";
        // Same lookup as the ID overload, but the folder comes from the Equipment's type, so no
        // data record is needed.
        switch (e.TypeOfEquipment) {
            case Equipment.EquipmentType.Weapon: equipIconURL += "Weapon/"; break;
            case Equipment.EquipmentType.Armor: equipIconURL += "Armor/"; break;
            case Equipment.EquipmentType.Engine: equipIconURL += "Engine/"; break;
            case Equipment.EquipmentType.Core: equipIconURL += "Core/"; break;
            default: break;
        }
        IconIns.m_catchedIcon = Resources.Load<Sprite>(equipIconURL + e.EquipmentID);
        IconIns.m_catchedIcon = IconIns.m_catchedIcon ? IconIns.m_catchedIcon : GenIcon;
        return IconIns.m_catchedIcon;
    }

    public static Sprite GetPAbIcon(int PAbID) {
        string PAbIconURL = IconRootResURL + "ButtonNIcon/Active/UI_PAbIcon_";
        IconIns.m_catchedIcon = Resources.Load<Sprite>(PAbIconURL + PAbID);
        IconIns.m_catchedIcon = IconIns.m_catchedIcon ? IconIns.m_catchedIcon : GenIcon;
        // Logs each fallback so that talent IDs lacking an icon show up in the console.
        if (IconIns.m_catchedIcon == GenIcon) {
            Debug.Log("Use genIcon replace : " + PAbID);
        }
        return IconIns.m_catchedIcon;
    }

    /// <summary>
    /// 将keyCode 转换成图片所需的路径
    /// </summary>
    public Sprite GetSpriteByKeyCode(KeyCode code) {
        string spritePath = keySpriteMainPath + "KeyboardIcon/Keyboard_";
        // Unlisted keys leave the path ending in Keyboard_, and when nothing exists there
        // Resources.Load returns null. Unlike the static getters, this method substitutes no
        // fallback sprite.
        switch (code) {
            case KeyCode.E:spritePath += "E"; break;
            case KeyCode.Escape: spritePath += "Escape"; break;
            case KeyCode.F:spritePath += "F"; break;
            case KeyCode.LeftAlt:spritePath += "LAlt"; break;
            case KeyCode.Mouse0:spritePath += "MouseLeft"; break;
            case KeyCode.Mouse1:spritePath += "MouseRight"; break;
            case KeyCode.R:spritePath += "R"; break;
            case KeyCode.Space:spritePath += "Space"; break;
            case KeyCode.Tab:spritePath += "Tab"; break;
            case KeyCode.X: spritePath += "X"; break;
            default: break;
        }
        m_KeySprite = Resources.Load<Sprite>(spritePath);
        return m_KeySprite;
    }

    /// <summary>
    /// 获得与 对应动作关联的按键图标 
    /// </summary>
    /// <param name="keyTipType"></param>
    /// <returns></returns>
    public static Sprite GetKeySpirte(TypeOfKeyTip keyTipType) {
        // Returns the sprites set by AdjustKeyTipMap; out-of-range values get NilTip.
        switch (keyTipType) {
            case TypeOfKeyTip.InteractTip: return IconIns.InterKeyTip;
            case TypeOfKeyTip.ArmorSkillTip: return IconIns.ArmorSkillTip;
            case TypeOfKeyTip.EngineSkillTip: return IconIns.EngineSkillTip;
            case TypeOfKeyTip.SwitchWeaponTip: return IconIns.SWWeaponTip;
            default:return IconIns.NilTip;
        }
    }

    public static Sprite GetInforTriangle(TypeOfTriangle triangleType) {
        switch (triangleType) {
            case TypeOfTriangle.Equal: return IconIns.EqualTriangle;
            case TypeOfTriangle.Stronger: return IconIns.StrongerTriangle;
            case TypeOfTriangle.Weaker: return IconIns.WeakerTriangle; 
            // Only out-of-range values reach null.
            default :return null;
        }
    }
    #endregion
}
