/*
 * Drives the player-controlled mech: it reads keyboard and mouse input each frame, hands movement
 * to the engine part, and coordinates the armor, engine, optional core and two weapon slots. Setup
 * runs in a fixed order: OnSpawned, then PreInitPropertyData for limits and starting values, then
 * InitAvatar, which links the camera and managers and reads armor and engine stats, so ArmorMode
 * and EngineMode must already be equipped. Shared fields carry most of the state: TotalMass
 * measured against CurMaxCarryWeight sets the move-speed penalty and how many shield points fit,
 * and ElectricityValue is refilled each frame and clamped after every change. Each EffectOn*
 * method rebuilds a Cur value from its Ori base and a global modifier, then clamps it between its
 * bounds. Event-keyed lists of BasicPassiveAbility and LTW entries are filled by paired Add and
 * Remove methods and fired by Trigger, Start and Stop loops, while death, respawn and stage
 * changes reset these pieces in turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using Projectile;
using UnityEngine.UI;
using Pixeye.Unity;

//玩家角色控制类，继承于BasicAvatar
public class Player : AvaWithIndeWeapon
{
    #region HeaderMember



    #endregion HeaderMember
    //***************************************************************************************
    #region PlayerVariables

    //----------------------------------------------------------------------------------------------
    [HideInInspector] public CameraController MyCamera; //玩家使用的摄像机控制器对象

    #region HeadCharacter 类
    //-----------------------------------------对于角色体基本信息--------------------

    [Header("Player相关")]
    [Tooltip("摄像机跟随点位")]
    public Transform CameraPos; //根据角色出生函数所选择的角色进行查找，并赋值给摄像机

    [Tooltip("过热条UI跟随点位")]
    public Transform HeatBarTrans;
    [Tooltip("被动技能装载父节点")]
    public Transform PAbInsParentTrans;
    /// <summary>
    /// Update switches on this every frame: Idle only polls movement input through EngineMode,
    /// while Walk polls input and also calls Move. ActiveAnim, OnStageComplete and
    /// ExitEquipmentActionMode all put it back to Idle.
    /// </summary>
    public enum StateOfPlayerMove {Idle,Walk } //角色移动状态
    /// <summary>
    /// BanAll holds while any object remains in BanActPermitObjList. Under BanAll, Update skips
    /// cursor aiming, weapon swapping and interaction, and LateUpdate skips the right-mouse
    /// actions; the movement polling in Update is not gated by it here.
    /// </summary>
    public enum PlayerTotalActPermit { Free,BanAll}   //角色总行动状态
    public enum StateOfReleaseAAb { None,ReleasingSkill} //平常状态，执行主动技能，正在持续执行某个操作，此时后续操作由相关主动技能内部监控

    #endregion HeadCharacter
    [HideInInspector] public Vector3 MyCursorScreenPos;
    /// <summary>
    /// Refreshed by GetMousePosition from the virtual cursor manager on each frame that is not
    /// BanAll, then passed to CheckDirection to turn the body and weapon toward it.
    /// </summary>
    [HideInInspector] public Vector3 MyCursorWorldPos;
    protected float h, v, m_hvSpeed;    //记录键盘输入
    //Player总重量值,由所有部件的质量共同计算而成
    public int TotalMass;
    /// <summary>
    /// Read from EngineMode.MaxCarryWeight. EffectOnMaxCarryWeight multiplies it by
    /// GlobalMaxCarryWeightRate and clamps the result into
    /// MaxCarryWeightLowerLim..MaxCarryWeightUpperLim to produce CurMaxCarryWeight; for example 800
    /// × 1.25 = 1000, which lies inside 200..10000, so it stays 1000.
    /// </summary>
    [HideInInspector] public int OriMaxCarryWeight; //原始等级最大承载重量
    /// <summary>
    /// Scratch slot for an unclamped payload figure, shared by EffectOnMaxCarryWeight and both
    /// CalculateExpectPayload overloads, so its value only has meaning right after one of them
    /// runs.
    /// </summary>
    protected int tempMaxCarryWeight;
    /// <summary>
    /// The limit that TotalMass is measured against. DelayInitPlayerData copies OriMaxCarryWeight
    /// here without the global rate; EffectOnMaxCarryWeight later applies the rate and the clamp.
    /// </summary>
    [HideInInspector] public int CurMaxCarryWeight; //当前(受各种Buff作用)的最大承载重量
    /// <summary>
    /// Set only in CalculateTotalMass: true when TotalMass is strictly above CurMaxCarryWeight, so
    /// a mass exactly equal to the limit does not count as overweight.
    /// </summary>
    [HideInInspector] public bool IfOverWeight;  //是否超重
    /// <summary>
    /// Cached result of CalculateShieldMass, which is PerShieldMass × ShieldValue.
    /// </summary>
    protected int m_TotalShieldMass;  //根据单位护盾所计算出的总重量
    /// <summary>
    /// A fraction, not a percent, of EngineMode.MaxSpeed removed by load.
    /// CalculateMoveSpeedPunishment sets it to 0 at or below EngineMode.FreeMassThresold; otherwise
    /// it is the rounded load percentage times EngineMode.PercentPunishRate, capped at
    /// EngineMode.ChangeableSpeedRate. UpdatePropertytoPass shows it ×100 with one decimal.
    /// </summary>
    [HideInInspector] public float MoveSpeedPunishRate; //移动速度惩罚比例
    /// <summary>
    /// Added into TotalMass on every CalculateTotalMass pass; changed only through
    /// AddExtraMassFromTalentPool and RemoveExtraMassFromTalentPool.
    /// </summary>
    protected int m_ExtraMassFromTalentPool; //由天赋池在重量修正(我重用阻力减益)时额外添加的重量值
    protected float PanelDPS; //用于直观显示在情报收集面板上的每秒DPS
    /// <summary>
    /// 表示玩家移动状态
    /// </summary>
    public StateOfPlayerMove PlayerMoveState;
    /// <summary>
    /// 释放主动技能强度状态
    /// </summary>
    public StateOfReleaseAAb ReleaseAAbState;
    /// <summary>
    /// 角色总行动状态
    /// </summary>
    public PlayerTotalActPermit PlayerTotalActPermitState;
    /// <summary>
    /// Set by TogglePlayerActionPermitByMap to the opposite of its toggle, together with an
    /// ordinary ban-list change for the same source object.
    /// </summary>
    [HideInInspector] public bool IsBanActByMap; //是否被地图禁行逻辑阻止了

    //******************************机体的可操控信息****************************
    [Header("机体的可操控信息")]
    //当前装备状态
    //1.控制机甲体的各种状态变量
    [HideInInspector] public bool IsDying;    //表示我是否即将死亡。
    //Player与可交互物品有关的对象和参数
    [HideInInspector] public Equipment InteractingE;    //表示Player正在与之交互的装备对象
    /// <summary>
    /// Target of the E key in Update. SetCurInteractObj moves any previous value into
    /// m_LastInteractObj before replacing it, so at most two interactables are remembered at a
    /// time.
    /// </summary>
    [SerializeField]protected InteractiveObj m_CurInteractObj; //表示角色与之交互的物体对象
    /// <summary>
    /// Fallback interactable. RemoveInteractObj and SwitchLNCInteractObj switch a collider off and
    /// on again so that, while the player still overlaps it, its trigger-enter callback fires once
    /// more and it can re-register itself.
    /// </summary>
    [SerializeField]protected InteractiveObj m_LastInteractObj;  //上一个Player当前交互状态判定触发者
    /// <summary>
    /// Read-only view; all writes go through SetCurInteractObj, RemoveInteractObj and
    /// SwitchLNCInteractObj.
    /// </summary>
    [HideInInspector]
    public InteractiveObj CurInteractObj //玩家当前交互状态判定触发者
        {
        get
            {
            return m_CurInteractObj;
            }
        }
    /// <summary>
    /// Parked equip request. CheckEquipmentMassThenEquip and ReplaceArmorWithOrigin store the
    /// pending item here while a shield-unload prompt is shown; UnloadAndEquip equips it and sets
    /// it back to null, and UnloadShield skips UpdateAllPropertyBar while it is non-null.
    /// </summary>
    [HideInInspector] public Equipment EquipmentToBeEquipped; //当主面板请求取消装备时缓存的下一个将要装备的装备
    //2.其它附加信息

    //3.微观组件
    [HideInInspector] public BasicEngine EngineMode; //机甲体本体：引擎
    /// <summary>
    /// The 'EnterLocked' and 'Run' parameters are always set on this animator and m_ArmorAnim as a
    /// pair, by ActiveAnim and the SetIdelAnimator, SetWalkAnimator and SetLockedAnimator methods.
    /// </summary>
    [HideInInspector] public Animator m_EngineAnim; //主引擎动画控制器
    /// <summary>
    /// Receives all damage through Hurt, healing through BeHealed and structure writes;
    /// MaxShieldValue, MaxStructValue and StructValue on the player are copied from it in
    /// DelayInitPlayerData and UpdatePropByArmor.
    /// </summary>
    [HideInInspector] public BasicArmor ArmorMode; //机甲体本体：装甲
    [HideInInspector] public Animator m_ArmorAnim; //装甲动画控制器
    /// <summary>
    /// Optional part: every use of CoreMode in this class is null-checked, and CalculateTotalMass
    /// adds its mass only when it is present.
    /// </summary>
    [HideInInspector] public BasicCore CoreMode; //机甲体本体:核心元件
    /// <summary>
    /// Set by GetMyOriginBodyGear. Its CurMaxShieldV is the shield refill on stage completion and
    /// the ceiling checked by CheckUnloadShieldNumWhenUnloadArmor, and EffectOnMaxShieldV updates
    /// it alongside the equipped armor.
    /// </summary>
    protected BasicArmor MyOriginArmor; //原始装甲原型
    protected BasicEngine MyOriginEngine; //原始引擎原型
    /// <summary>
    /// Flipped by each GuideToAddShield call, so a second call while the first loop is still
    /// running sets it false and ends that loop at its next check.
    /// </summary>
    protected bool IsAddingShield; //是否正在增加护盾(表示引导操作正在进行)

    //****************************电力能量信息*****************************
    [Header("电量能量相关")]
    [HideInInspector] public float ElectricityValue;   //当前电量值
    /// <summary>
    /// Recomputed at the end of CheckCurElecValue as CurElecMaxLim − ElectricityValue; for example
    /// a limit of 25 and a value of 10 give 15. ElectricityValue above is clamped to
    /// 0..CurElecMaxLim by the same method, which each electricity-changing method below calls
    /// afterwards.
    /// </summary>
    [HideInInspector] public float CurLostElecV;   //已损失电量数值
    /// <summary>
    /// The Ori* values are base figures set in PreInitPropertyData. Each EffectOn* method combines
    /// one with its Global modifier into the matching temp* field, clamps it, and stores the result
    /// in the matching Cur* field that the rest of the game reads.
    /// </summary>
    [HideInInspector] public float OriOHSelfDmgRate; //初始触发武器过热减益生命百分比
    [HideInInspector] public float OriActDissHeatRate; //初始主动散热参数
    [HideInInspector] public float OriActDissHeatCD; //初始主动散热CD
    [HideInInspector] public float OriElecMaxLim;   //初始电量上限
    [HideInInspector] public float OriElecRecover;   //初始电力恢复值
    [HideInInspector] public int OriAAbStrength;  //初始主动技能强度值
    [HideInInspector] public float OriAmDmgRate;  //初始所有自动操控构件的伤害乘数
    protected float tempOHSelfDmgRate; //临时过热自我伤害百分比
    protected float tempActDissHeatRate; //临时主动散热参数
    protected float tempActDissHeatCD; //临时主动散射冷却
    protected float tempElectMaxLim; //临时电量上限
    protected float tempElectRecover; //当前电力恢复值
    protected int tempAAbStrength; //临时主动强度文职
    protected float tempAmDmgRate; //临时自动构件伤害乘数
    /// <summary>
    /// Fraction of MaxShieldValue + MaxStructValue taken from the player every OHDmgBreakTime while
    /// the current weapon's HeatState is OverHeat; EffectOnOHSelfDmgRate keeps it within
    /// 0.001..0.03.
    /// </summary>
    [HideInInspector] public float CurOHSelfDmgRate; //当前过热自身万分比
    /// <summary>
    /// Share of the current weapon's MaxHeat removed by one active cooling in
    /// ActiveDissCurWeaponHeat: 0.3 by default, clamped to 0.1..1.
    /// </summary>
    [HideInInspector] public float CurActDissHeatRate; //此时主动散热参数
    /// <summary>
    /// Seconds before active cooling can be used again; CheckRobSysDissHeatCD compares its timer
    /// against this. Defaults to 6 and is clamped to 2..10.
    /// </summary>
    [HideInInspector] public float CurActDissHeatCD; //当前主动散射冷却时间
    /// <summary>
    /// Ceiling that ElectricityValue is clamped to: 25 by default, clamped to 25..500 by
    /// EffectOnElecMaxLim.
    /// </summary>
    [HideInInspector] public float CurElecMaxLim;   //当前电量上限     
    /// <summary>
    /// Electricity regained per second in AutoRecoverElectricity: 0.5 by default, clamped to 0..10.
    /// </summary>
    [HideInInspector] public float CurElecRecover;  //当前电力恢复值
    /// <summary>
    /// Clamped to 0..300 and divided by m_preLvAAbStrength to pick CurAAbLevel. ActionBeforeRespawn
    /// sets it to 0 directly, without recomputing the level.
    /// </summary>
    [HideInInspector] public int CurAAbStrength;  //当前主动技能强度值
    /// <summary>
    /// Clamped to 0.2..10 by EffectOnAmDmgRate; PreInitPropertyData does not reset either of those
    /// two bounds.
    /// </summary>
    [HideInInspector] public float CurAmDmgRate; //当前自动构件伤害系数
    /// <summary>
    /// These Global*DeltaV fields are additive, unlike the Global*Rate multipliers further down:
    /// EffectOnElecMaxLim, EffectOnElecRecover, EffectOnAAbStrength and EffectOnActDissHeatRate add
    /// them to the Ori value before clamping, so 0 means no change.
    /// </summary>
    [HideInInspector] public float GlobalElecMaxLimDeltaV;    //全局电量增量值
    [HideInInspector] public float GlobalElecRecoverDeltaV;   //全局恢复电量增量值
    [HideInInspector] public int GlobalAAbStrengthDeltaV;  //全局主动技能强度增量值
    [HideInInspector] public float GlobalActDissHeatRateDeltaV; //全局主处散热增量值
    [HideInInspector] public float HeatIncreaseLowerLim;  //判定武器过热的最小热量增加值
    /// <summary>
    /// Set to 0 in PreInitPropertyData, so negative deltas can cut recovery to nothing but never
    /// make it drain electricity.
    /// </summary>
    [HideInInspector] public float ElecRecoverLowerLim; //电力恢复最小值
    /// <summary>
    /// Set to 0 in PreInitPropertyData; together with the 300 upper bound, CurAAbStrength / 100
    /// always lands in 0..3 in EffectOnAAbStrength.
    /// </summary>
    [HideInInspector] public int AAbStrengthLowerLim; //主动技能强度最小值为0%

    //****************************武器及配件信息******************************
    //1.武器句柄以及相关操作参数
    [HideInInspector] public Transform EquipmentLocPAbInsGroup; //武器状态归类位置(用来摆放被动技能实例)
    //2.武器优化的全局参数。
    //****************************天赋树时间类操作参数*************************
    [HideInInspector] public float KeepMovingTime;//记录角色连续移动的时间
    [HideInInspector] public float KeepStaticTime; //角色连续静止的时间
    /// <summary>
    /// Adds deltaTime in AutoRecoverElectricity; each time it reaches m_AutoRecoverEPAbBreakTime it
    /// resets to 0 and the two electricity-keyed LTW lists are fired.
    /// </summary>
    protected float m_AutoRecoverEPAbPassedTime; //电量自动恢复已间隔间隔

    /// <summary>
    /// Reset to 0 by ActionBeforeRespawn.
    /// </summary>
    [HideInInspector] public int KilledEnemyCount;  //击败敌人的计数，用以触发某些天赋树
    [HideInInspector] public float KeepNonOverHeatTime; //角色保持非过热状态的时间
    [HideInInspector] public int CurLostHeatValue;//角色当前已损失的热量值(通过CheckPerSec进行检测)
    /// <summary>
    /// Derived in EffectOnAAbStrength from CurAAbStrength and pushed to the armor and engine
    /// through UpdateAAbLvByStrength.
    /// </summary>
    public BasicBEActiveAb.LevelOfAAb CurAAbLevel; //玩家主动技能强度等级
    /// <summary>
    /// Set by ActiveDissCurWeaponHeat. While it is true, CheckRobSysDissHeatCD advances
    /// m_passTimeOfActDissHeatCD and clears the flag once the timer reaches CurActDissHeatCD.
    /// </summary>
    [HideInInspector] public bool ActDissHeatIsCD; //主动散热是否处于CD中
    /// <summary>
    /// Seconds elapsed in the current active-cooling cooldown; reset to 0 when cooling fires and
    /// when the cooldown ends.
    /// </summary>
    protected float m_passTimeOfActDissHeatCD; //经过主动散热CD时间
    #endregion PlayerVariables

    //***************************************************************************************

    //*************************************临时构件******************************************
    protected int OHDmgPerHop; //上一次发动造成的过热自伤伤害
    /// <summary>
    /// Grows only while the current weapon is OverHeat and resets to 0 otherwise, so each fresh
    /// overheat waits a full OHDmgBreakTime before its first self-damage tick.
    /// </summary>
    protected float OHDmgPassedTime; //经过过热自伤时间
    /// <summary>
    /// Loaded from BuffPrefabBase in PreInitPropertyData; while it is null, CheckDebuffWhenOverHeat
    /// returns at once.
    /// </summary>
    protected UnityEngine.GameObject WRotSpdDebuffPreInOH;
    /// <summary>
    /// Non-null only while the debuff spawned by CheckDebuffWhenOverHeat is live, which stops a
    /// second copy being spawned on later checks.
    /// </summary>
    protected Buff m_WRotSpdDebuffInOH;  //过热状态下武器瞄准速度减益
    protected GameObject HurtExtraRateDebuffPreInOH;
    protected Buff m_HurtExtraRateDebuffInOH; //过热增伤减益Prefab
    /// <summary>
    /// True while WeaponAimLaserList has entries: set when one is added and cleared when the list
    /// becomes empty.
    /// </summary>
    protected bool m_AbleWeaponAimLaser;  //是否开启武器瞄准线
    public bool AbleWeaponAimLaser
        {
        get
            {
            return m_AbleWeaponAimLaser;
            }
        }
    //***************************************************************************************

    //---------------------------------------玩家表现情报------------------------------------
    [HideInInspector] public List<string> ForUIPropertyList;

    //------------------关于自动构件操作系列-----------------------------------
    [HideInInspector] public bool IfHasAm; //注意；我代表是否常住有自动构件改造组件(而不是是否装备有自动构件的配套组件)
    /// <summary>
    /// Taken from the game manager in InitAvatar. AssignNewPosition moves its transform onto the
    /// player, and Death calls its OnPlayerDead.
    /// </summary>
    [HideInInspector] public AutomataManager AMManager; //自动构件管理器
    /// <summary>
    /// Set to AMManager.transform in InitAvatar.
    /// </summary>
    [HideInInspector] public Transform AutomataGroupTrans; //自动构件组
    /// <summary>
    /// Set to AMManager.AmSatelliteGroup in InitAvatar.
    /// </summary>
    [HideInInspector] public Transform SatelliteAMParent; //卫星构件编队点
    /// <summary>
    /// Written by CheckAndExeSuperDefend on every hit before damage is judged; when it is true,
    /// both GetHittedJudgement overloads skip Hurt entirely.
    /// </summary>
    [HideInInspector] public bool IfSuccessSDThisHit;//这一次是否成功实施超防御

    //-------- --雷达探测相关参数----------------------------------------
    [Tooltip("")]public RadarDetecter MyRadar;
    /// <summary>
    /// Replaced by OnRadarSearchTarget with the very list object the radar passes in, so it changes
    /// whenever the radar reports.
    /// </summary>
    public List<UnityEngine.GameObject> SearchedTargetList;

    //-------------------------------死亡相关变量---------------------
    [Foldout("通用特效相关", true)]
    [Tooltip("死亡爆炸特效01")] public GameObject DeathEffect01;
    /// <summary>
    /// DeathEffect01 repeats for as long as the dying loop runs; this one is spawned once by
    /// SpawnDeathBoom02, which also ends the red flash.
    /// </summary>
    [Tooltip("死亡爆炸特效02")] public GameObject DeathEffect02;
    /// <summary>
    /// Handle kept so StopDeathBoom01Effect can end the otherwise endless SpawnDeathBoom01 loop.
    /// </summary>
    protected Coroutine DeathBoomEffect01Coro;

    //--------------------------------------特效相关--------------------------------- ---------
    [Tooltip("满电力状态时显示的特效prefab")]
    public GameObject FullElecEffectPre;   //由其它协程控制的对象全部在各自开启函数中进行预载入和缓存，并且在结束后赋值为Null(方便进行是否正在播放？)
    /// <summary>
    /// Non-null while the full-electricity effect is shown. CheckCurElecValue spawns it only when
    /// OnLastFullElecPAbList has entries, and sets it to null right after DisappearSelf.
    /// </summary>
    protected EffectAnimObj m_fullElecEffect;      //满电力状态时显示的特效

    /// <summary>
    /// Spawned by PlayDissHeatEffect and parented to VEffectTrans_Center, so it follows the player.
    /// </summary>
    [Tooltip("通用散热特效")] public GameObject DissHeatEffectPre;

    [Tooltip("武器过热状态时显示的烟火粒子")]
    public List<GameObject> OHSmokeParticleList;  //过热烟火状态表现组
    [Tooltip("")]
    public Transform OHParticleOriginTrans; //过热烟火粒子原本位置
    /// <summary>
    /// Edge flag: lets CheckAndToggleOHParticle attach the smoke once on entering OverHeat and
    /// detach it once on leaving, instead of redoing the work every call.
    /// </summary>
    protected bool m_HasToggleOHParticle; //根据过热状态切换武器过热状态烟火粒子触发状态
    /// <summary>
    /// Smoke objects currently parented to the weapon; emptied after they are returned to
    /// OHParticleOriginTrans.
    /// </summary>
    protected List<GameObject> InUseOHParticleList = new List<GameObject>();//当前过热烟火状态正被使用的粒子

    [Tooltip("武器蓄力完成时的特效")]
    public GameObject WChargeCompleteEffectPre; //武器蓄力完成时的表现

    [Tooltip("一次性治疗特效")]
    public GameObject OnceHealEffectPre;   //治疗触发

    /// <summary>
    /// True while CallForFakeImageObjList has any entry; read each frame by
    /// CheckContinueSpawnFakeImage.
    /// </summary>
    protected bool SpawnFakeImageFlag; //是否开启生成连续残影效果
    /// <summary>
    /// Timer toward the next trail image; primed to the full interval when the trail turns on, so
    /// the first image appears on the next check.
    /// </summary>
    protected float m_fakeImagePassedTime;//残影渐现已间隔时间
    [Tooltip("残影预制体")] public GameObject FakePlayerImagePre;
    /// <summary>
    /// Seconds between trail images. Since at most one spawns per check, a 60 fps game gives a
    /// little under 14.3 per second, the 1 / 0.07 ceiling.
    /// </summary>
    protected float ContinueFakeImageBreakTime = 0.07f; //连续残影间隔时间
    /// <summary>
    /// Requesters of the afterimage trail, held once each; the trail stops only when every
    /// requester has switched it off.
    /// </summary>
    protected List<GameObject> CallForFakeImageObjList = new List<GameObject>();  //调用连续残影效果的对象(可能不止一个)

    [Foldout("通用特效相关",false)]
    [HideInInspector] public int TestPP;

    //-------声音
    [Tooltip("武器变形音效")] public List<GameObject> WeaponTransSoundPreList;
    /// <summary>
    /// The transform sound now playing; PlayWeaponTransformSound stops it before starting a new
    /// one, so two never overlap.
    /// </summary>
    protected SoundEffectObj m_TransSoundEffect;
    [Tooltip("过热音效")] public GameObject OverHeatSoundPre;
    [Tooltip("散热音效")] public GameObject DissHeatSoundPre;

    //-----------------------------------------------------------------------------------------
    public bool SpdUpAfterClear; //是否在清除障碍后触发角色加速

    ////--------------------------动作封禁OBJ安排---------------------------------
    public List<GameObject> BanActPermitObjList = new List<GameObject>(); //请求封禁机甲体行动的对象

    //***************************************************************************************
    #region OtherParamsFuncs
    #region ParamsBasetLine
    [HideInInspector] public int PerShieldMass = 1; //单位护盾重量
    /// <summary>
    /// GuideToAddShield adds (int)(MaxShieldValue × 0.1) shield points per 0.5 s step; with a
    /// MaxShieldValue of 50 that is 5 points per step.
    /// </summary>
    protected float m_ShieldAddingRate = 0.1f; //默认护用盾增加的比率
    /// <summary>
    /// When false, AutoRecoverElectricity still fires its timed LTW lists but adds no electricity.
    /// </summary>
    [HideInInspector] public bool CanRecoverElec = true; //是否可以进行电量恢复(默认能够进行恢复)
    /// <summary>
    /// Multipliers with 1 as neutral. Among those read in this class, GlobalOHSelfDmgRateRate,
    /// GlobalActDissHeatCDRate, GlobalMaxCarryWeightRate, GlobalAmDmgRate and GlobalMaxShieldVRate
    /// multiply an Ori value before clamping.
    /// </summary>
    [HideInInspector] public float GlobalHeatIncreaseRate = 1; //全局热量身增加比率
    [HideInInspector] public float GlobalOverHeatTimeTake = 1; //全局武器过热持续时间倍率
    [HideInInspector] public float GlobalOHSelfDmgRateRate = 1; //全局过热时玩家自伤百分比
    [HideInInspector] public float GlobalActDissHeatCDRate = 1; //全局主动散热CD比例
    [HideInInspector] public float GlobalMaxCarryWeightRate = 1; //全局玩家最大负载重量倍率
    [HideInInspector] public float GlobalWeaponChargeSpdRate = 1;//武器全局蓄力速度倍率
    [HideInInspector] public float GlobalWDmgRate = 1;//全局武器伤害倍率
    [HideInInspector] public float GlobalAmDmgRate = 1;//全局自动构件伤害倍率
    [HideInInspector] public float GlobalMaxShieldVRate = 1; //全局护盾最大护盾倍率
    [HideInInspector] public float GlobalMaxStructVRate = 1; //全局玩家最大结构值倍率

    //***************************玩家相关参数所有Effect类逻辑的上下界****************************
    //热量相关参数的上下界
    [HideInInspector] public float HeatIncreaseUpperLim = 100;
    /// <summary>
    /// The field values of these bounds are mostly overwritten by PreInitPropertyData; see the
    /// assignments there for the values in force.
    /// </summary>
    [HideInInspector] public float ActDissHeatRateUpperLim = 1; //上界为100%
    [HideInInspector] public float ActDissHeatCDUpperLim = 10; //10s装上界
    //电力相关参数上下界
    [HideInInspector] public float ElecMaxLimUpperLim = 300; //上界300
    [HideInInspector] public float ElecRecoverUpperLim = 30;  //上界30
    [HideInInspector] public float OverHeatTimeTakeUpperLim = 15; //过热持续时间上界：15s
    [HideInInspector] public float OHSelfDmgRateUpperLim = 0.03f; //过热时自伤百分比上界：3%
    //重量相关参数上下界
    [HideInInspector] public int MaxCarryWeightUpperLim = 3000; //最大负载重量上界
    [HideInInspector] public int  AAbStrengthUpperLim = 300; //主动技能强度值上界
    [HideInInspector] public float ChargeSpdRateUpperLim = 3f; //蓄力速度比例上界
    /// <summary>
    /// AmDmgRateUpperLim and AmDmgRateLowerLim are not reassigned in PreInitPropertyData, so the
    /// declared 10 and 0.2 stay in force.
    /// </summary>
    [HideInInspector] public float AmDmgRateUpperLim = 10f; //自动构件伤害乘数上界
    //移动速度步长
    //热量相关参数下界
    [HideInInspector] public float ActDissHeatRateLowerLim = 0.1f; //下界为10%
    [HideInInspector] public float ActDissHeatCDLowerLim = 2; //主动散射下界为2s
    //电力相关参数下界
    [HideInInspector] public float ElecMaxLimLowerLim = 25f; //下界为25
    [HideInInspector] public float OverHeatTimeTakeLowerLim = 3; //过热持续时间下界：3s
    [HideInInspector] public float OHSelfDmgRateLowerLim = 0.001f; //过热时自伤百分比下界：0.1%
    //重量相关参数下界
    [HideInInspector] public int MaxCarryWeightLowerLim = 200; //最大负载重量下界
    [HideInInspector] public float ChargeSpdRateLowerLim = 0.1f; //蓄力速度比例下界
    [HideInInspector] public float AmDmgRateLowerLim = 0.2f; //自动构件伤害乘数下界
    //********************************************************************************************
    #endregion ParamsBaseLine

    #region PlayerParamsPAbRelated
    //#																												基础参数相关
    [HideInInspector]
    public List<BasicPassiveAbility> OnKillEnermyPAbList = new List<BasicPassiveAbility>();      //是否杀死敌人
    /// <summary>
    /// Each On* list below is filled by its Add* method, which also registers the entry in
    /// AllTPAbList, and fired by its Trigger*, Start* or Stop* loop. Add* skips entries already
    /// present, so each ability appears once per list.
    /// </summary>
    [HideInInspector]
    public List<BasicPassiveAbility> OnStoreWeaponPAbList = new List<BasicPassiveAbility>();    //武器收纳
    [HideInInspector]
    public List<BasicPassiveAbility> OnOpenWeaponPAbList = new List<BasicPassiveAbility>();     //武器打开
    [HideInInspector]
    public List<BasicPassiveAbility> OnReleaseActSkillPAbList = new List<BasicPassiveAbility>();     //监控主动技能情况
    [HideInInspector]
    public List<BasicPassiveAbility> OnEnterOverHeatPAbList = new List<BasicPassiveAbility>();     //进入武器切换冷却
    [HideInInspector]
    public List<BasicPassiveAbility> OnDissHeatPAbList = new List<BasicPassiveAbility>();     //触发主动散热技能时
    [HideInInspector]
    public List<BasicPassiveAbility> OnFlameDotPerHopPAbList = new List<BasicPassiveAbility>();     //灼烧伤害持续每利次(必须能够持有独立实例)
    [HideInInspector]
    public List<BasicPassiveAbility> OnFlameDotEndPAbList = new List<BasicPassiveAbility>();     //灼烧伤害持续每利次(必须能够持有独立实例)
    [HideInInspector]
    public List<BasicPassiveAbility> OnSummonAmPAbList = new List<BasicPassiveAbility>();   //玩家召唤构件交互
    [HideInInspector]
    public List<BasicPassiveAbility> OnRecycleAmPAbList = new List<BasicPassiveAbility>();   //玩家召唤构件回收交互
    [HideInInspector]
    public List<BasicPassiveAbility> OnAMDealDmgPAbList = new List<BasicPassiveAbility>();     //玩家自动构件实施伤害时
    [HideInInspector]
    public List<BasicPassiveAbility> OnKeepMovingPAbList = new List<BasicPassiveAbility>();     //玩家持续移动
    [HideInInspector]
    public List<BasicPassiveAbility> OnKeepStaticPAbList = new List<BasicPassiveAbility>();     //玩家持续停停止
    /// <summary>
    /// Driven as a trio: StartOnLastOverHeatPAb readies each entry, StopOnLastOverHeatPAb calls
    /// FailurePAb, and TotalFailureLastOHPAb calls TotalFailureAbility.
    /// </summary>
    [HideInInspector]
    public List<BasicPassiveAbility> OnLastOverHeatPAbList = new List<BasicPassiveAbility>();     //玩家持续发射子弹
    /// <summary>
    /// Having any entry here also makes CheckCurElecValue show the full-electricity effect; when
    /// the list is empty the effect is removed even at full electricity.
    /// </summary>
    [HideInInspector]
    public List<BasicPassiveAbility> OnLastFullElecPAbList = new List<BasicPassiveAbility>();     //玩家电力值满电力
    [HideInInspector]
    public List<BasicPassiveAbility> OnWeaponChargePAbList = new List<BasicPassiveAbility>();      //武器蓄力状态
    [HideInInspector]
    public List<BasicPassiveAbility> OnWeaponKeepFirePAbList = new List<BasicPassiveAbility>();   //武器持续开关状态
    //#																											关于特殊条件的Effect
    [HideInInspector]
    public List<BasicPassiveAbility> OnEquipOneWeaponList = new List<BasicPassiveAbility>(); //只装备一个武器时的监听
    [HideInInspector]
    public List<BasicPassiveAbility> OnEnterUnexploredRoomPAbList = new List<BasicPassiveAbility>(); //进入尚未探明的房间时
    //#																											关于长时条件的LTW(LongTimeWorkingPAb)
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByAmNum = new List<LTWPropByCountLayers>();      //基于Am数量统计的相关LTWPAb
    /// <summary>
    /// Fired by TriggerLTWPAbByShieldNum from AddShieldOnce and UnloadShield. Like every LTW list,
    /// its Add and Remove methods do not touch AllTPAbList; each list is simply re-fired as a whole
    /// when its measure changes.
    /// </summary>
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByShieldNum = new List<LTWPropByCountLayers>();      //基于护盾量统计的相关LTWPAb
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByStructV = new List<LTWPropByCountLayers>();      //基于结构值统计的相关LTWPAb
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByKillEnemy = new List<LTWPropByCountLayers>();      //基于击败敌人统计的相关LTWPAb
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByWeaponNum = new List<LTWPropByCountLayers>();  //基于已装备武器数量而实时计算的PAb效果
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByNonOHTime = new List<LTWPropByCountLayers>(); //基于武器散热过程状态而实时计算的PAb效果
    [HideInInspector] 
    public List<LTWPropertyPAb> LTWPAbListInOneWeapon = new List<LTWPropertyPAb>(); //基于单个武器的实时属性计算而触发的PAb效果
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByCurLostHeat = new List<LTWPropByCountLayers>(); //基于当前角色累计散热值而实时计算的PAb效果
    /// <summary>
    /// Fired every 0.5 s by AutoRecoverElectricity and again after each one-off electricity change
    /// (AdjustCurElecV, RecoverElecOnce, CostElectricity).
    /// </summary>
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByCurElecV = new List<LTWPropByCountLayers>(); //基于当前角色电力值而实时计算的PAb效果
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByAAbStrength = new List<LTWPropByCountLayers>(); //基于当前角色主动技能强度而实时计算的PAb效果
    [HideInInspector]
    public List<LTWPropByCountLayers> LTWPAbListByCurLostElecV = new List<LTWPropByCountLayers>(); //基于当前角色损失电力值而实时计算的PAb效果
    //#																											关于冷却CDPAbList
    [HideInInspector]
    public List<BasicPassiveAbility> OnCDPAbList = new List<BasicPassiveAbility>(); //CD状态PAbList
    //#																											关于Effect能够影响的PAbList
    protected float m_AutoRecoverEPAbBreakTime = 0.5f; //电量值自动恢复点检测间隔
    /// <summary>
    /// Strength points per level in EffectOnAAbStrength: 0–99 maps to Lv1, 100–199 to Lv2, and
    /// 200–300 to Lv3.
    /// </summary>
    protected int m_preLvAAbStrength = 100; //玩家当前主动技能强度
    #region WeaponParamsPAbRelated
    #endregion 
    #region PlayerEverySecOrFrameCheckParams
    /// <summary>
    /// False while PreventOHDmgPAbList has any entry; CheckWeaponOHSelfDmg returns at once when it
    /// is false.
    /// </summary>
    [HideInInspector] public bool IfOpenOHSelfDmg = true; //是否开启武器过热自身伤害
    /// <summary>
    /// Seconds between self-damage ticks while the weapon is OverHeat.
    /// </summary>
    protected float OHDmgBreakTime = 0.5f; //过热自伤伤害间隔
    /// <summary>
    /// This default and HurtExtraRateInOH below are overwritten from BuffPrefabBase in
    /// PreInitPropertyData.
    /// </summary>
    protected float WRotSpdDebuffValue = 0.3f; //过热时减益值对应30%武器移速度
    protected float HurtExtraRateInOH = 0.2f; //过热时增伤Debuff对应值
    /// <summary>
    /// Kept in step with IfOpenOHSelfDmg by its Add and Remove methods, which recompute the flag
    /// from the count after each change.
    /// </summary>
    [HideInInspector] public List<BasicPassiveAbility> PreventOHDmgPAbList = new List<BasicPassiveAbility>(); //避免过热时生命伤害的PAb组

    #endregion
    #region PlayerSpecialActionRelateParams
    [HideInInspector] public List<BasicPassiveAbility> PreventOHSlowRotPAbList = new List<BasicPassiveAbility>(); //避免过热时伤害衰减的PAb组
    #endregion
    //#																										抛射物相关参数：
    [HideInInspector] public List<BasicPassiveAbility> ProBouncePAbList = new List<BasicPassiveAbility>();   //弹射技能集
    [HideInInspector] public List<BasicPassiveAbility> ProThroughPAbList = new List<BasicPassiveAbility>();   //穿透技能集
    //#																										武器辅助情报相关参数
    [HideInInspector] public List<BasicPassiveAbility> WeaponAimLaserList = new List<BasicPassiveAbility>(); //武器瞄准线技能
    //#																										地图相关参数
    [HideInInspector] public List<BasicPassiveAbility> MapToggleList = new List<BasicPassiveAbility>(); //大地图
    //#
    //#																										机甲体附属自动构件群系列
    [HideInInspector] public List<Automata> MyAutomataList = new List<Automata>(); //我的自动构件
    /// <summary>
    /// AttendantAmList and SatelliteAmList are subsets of MyAutomataList, sorted by each
    /// automaton's MovementAction.MotionType; FixedPos and Custom automata appear in neither.
    /// </summary>
    [HideInInspector] public List<Automata> AttendantAmList = new List<Automata>(); //从属构件
    [HideInInspector] public List<Automata> SatelliteAmList = new List<Automata>(); //卫星构件
    /// <summary>
    /// Follow actions that must be re-seated with ReAssignOriPos after teleports and re-oriented
    /// with AdjustAsOwnerToward after body flips.
    /// </summary>
    protected List<AutomataAttendantFollowAction> AttdAmMoveActList = new List<AutomataAttendantFollowAction>(); //伴随自动构件跟随模式动作行为
    /// <summary>
    /// Run by TriggerExtraSpecialFunc on the right mouse button, and only while IfHasAm is true.
    /// </summary>
    protected List<BasicAutomataAtkAction> TriAtkAmActList = new List<BasicAutomataAtkAction>();  //被角色主动触发才开始索敌的那一堆那一些自动构件
    //#
    //#																										关于角色生命值小于一定比率时触发的特殊防御技能
    [HideInInspector] public List<SuperDefendHelper> SuperDefendHelperList = new List<SuperDefendHelper>(); //特殊防御辅助器

    #endregion PlayerParamsPAbRelated
    #endregion OtherParamsFuncs
    //********************角色出生，死亡相关函数***************************
    protected override void OnSpawned()
        {
        // Runs after base.OnSpawned, so these values replace whatever the base sets; clearing both
        // death flags lets a respawned player run Death again.
        base.OnSpawned();
        ClassType = TypeOfClass.Player;
        AvaDeathLock = false;
        IsDying = false;
        }
    protected override void OnDespawned()
        {
        base.OnDespawned();
        }
    #region 初始化相关
    /// <summary>
    /// 预初始化返回角色属性值(哪怕能够从BaseData中读出来,也要在singleton区间赋初值)
    /// </summary>
    public override void PreInitPropertyData()
        {
        // Base runs first; the assignments below then replace its defaults and the field
        // initializers above with the player's own limits and starting values.
        base.PreInitPropertyData();
        //=====================================给各种属性进行初始化赋值====================
        //-------------------------------------角色整体基础属性赋值-----------------------
        //移动速度、伤害、攻击力等赋值
        GlobalHeatIncreaseRate = 1f;
        GlobalOverHeatTimeTake = 1f;
        GlobalWeaponChargeSpdRate = 1f;
        GlobalMaxCarryWeightRate = 1f;
        GlobalWDmgRate = 1f;
        GlobalAmDmgRate = 1f;

        MoveSpeedUpperLim = 16f;
        DamageValueUpperLim = 9999;
        AtkSpeedUpperLim = 0.05f;
        HeatIncreaseUpperLim = 100;
        ActDissHeatRateUpperLim = 1f;
        ActDissHeatCDUpperLim = 10f;
        // These replace the field initializers: ElecMaxLimUpperLim 300 becomes 500,
        // ElecRecoverUpperLim 30 becomes 10, MaxCarryWeightUpperLim 3000 becomes 10000, and
        // ChargeSpdRateUpperLim 3 becomes 5 below.
        ElecMaxLimUpperLim = 500;
        ElecRecoverUpperLim = 10;
        OverHeatTimeTakeUpperLim = 15f;
        OHSelfDmgRateUpperLim = 0.03f;
        MaxCarryWeightUpperLim = 10000;
        AAbStrengthUpperLim = 300; //主动技能强度上界300
        ChargeSpdRateUpperLim = 5;

        AtkSpeedLowerLim = 10f;
        HeatIncreaseLowerLim = 1f;
        ActDissHeatRateLowerLim = 0.1f;
        ActDissHeatCDLowerLim = 2f;
        ElecMaxLimLowerLim = 25;
        // With a 0 floor, CurElecRecover can be reduced to no recovery but never turned negative.
        ElecRecoverLowerLim = 0f;
        OverHeatTimeTakeLowerLim = 3;
        OHSelfDmgRateLowerLim = 0.001f;
        MaxCarryWeightLowerLim = 200;
        AAbStrengthLowerLim = 0; //主动技能强度下届0%
        ChargeSpdRateLowerLim = 0.1f;

        // 1.5 shows as "150%" in UpdatePropertytoPass, through ×100 and F0 formatting.
        OriCritDmg = 1.5f;
        CurCritDmg = OriCritDmg;

        // Electricity starts full at 25; at 0.5 per second, an empty bar refills in 25 / 0.5 = 50
        // s.
        OriElecMaxLim = 25f;
        OriElecRecover = 0.5f;
        CurElecMaxLim = OriElecMaxLim;
        CurElecRecover = OriElecRecover;
        ElectricityValue = CurElecMaxLim;

        OriWExchangeSpdRate = 1f;
        tempWExchangeSpdRate = 1f;
        OriAmDmgRate = 1f;//默认所有伤害率为100%
        OriOHSelfDmgRate = 0.01f;
        // One active cooling removes 30% of the weapon's MaxHeat and then needs 6 s of cooldown;
        // both lie inside their clamp ranges of 0.1..1 and 2..10.
        OriActDissHeatRate = 0.3f;
        OriActDissHeatCD = 6f;

        CurWExchangeSpdRate = 1f;
        CurAmDmgRate = OriAmDmgRate;
        CurOHSelfDmgRate = OriOHSelfDmgRate;
        CurActDissHeatRate = OriActDissHeatRate;
        CurActDissHeatCD = OriActDissHeatCD;

        // BuffPrefabBase.Instance must already exist; these four reads replace the field defaults
        // of 0.3 and 0.2.
        WRotSpdDebuffPreInOH = BuffPrefabBase.Instance.WRotSpdDebuffPreInOH;
        WRotSpdDebuffValue = BuffPrefabBase.Instance.OHWRotDebuffValue;
        HurtExtraRateDebuffPreInOH = BuffPrefabBase.Instance.HurtExtraRateDebuffPreInOH;
        HurtExtraRateInOH = BuffPrefabBase.Instance.HurtExtraRateInOH;
        }
    /// <summary>
    /// 初始化玩家属性
    /// </summary>
    public override void InitAvatar()
        {
        base.InitAvatar();
        //赋值角色的摄像机对象
        MyCamera = MetalMindGameManager.GMInstance.MainCamControl;
        MyCamera.AssignFollowTarget(CameraPos);
        //装备句柄赋值
        EquipmentLocPAbInsGroup = transform.Find("EquipmentLocPAbGroup");
        // The remaining steps run in order: ActiveAnim starts but only unlocks the animators after
        // 0.5 s, InitAnimEvent wires animation events, DelayInitPlayerData reads part stats and
        // InitPlayerComponent resets smoke and radar, all before the completion flag is set.
        AMManager = MetalMindGameManager.GMInstance.PlayerAmManager;
        //自动构件群赋值
        AutomataGroupTrans = AMManager.transform;
        //卫星构件编队位置
        SatelliteAMParent = AMManager.AmSatelliteGroup;
        //先激活角色动画，然后再执行相应的默认角色值。。。。。。。。。。。。。。。。
        StartCoroutine(ActiveAnim());
        //各种动作触发事件动画
        InitAnimEvent();
        //玩家角色属性赋值
        DelayInitPlayerData();
        //玩家角色组件初始化
        InitPlayerComponent();

        // Update returns early until this is true, so no input is read while initialization is
        // incomplete.
        CharacterInitCompleted = true;
        //玩家主动散热相关赋值
        UIManager.UIMInstance.WeaponStateBoxMng.PlayerDissHeatCDImg.fillAmount = 0;
		}
    /// <summary>
    /// 从武器、装甲体和引擎中读取初步属性，用以赋值给主角属性
    /// </summary>
    public void DelayInitPlayerData()
        {
        //-----------------------武器、装甲、引擎初始化赋值-----------------------------

        //武器各项属性是默认从属于装备的(注：在机甲车间穿戴后会自动读取机甲体内的属性值)
        //装甲体(确定的值)
        ShieldValue = 0;// 护盾值初始化为0
        // Structure and its limits come straight from the equipped armor; the shield starts at 0,
        // so CalculateShieldMass adds nothing to the mass sum below.
        StructValue = ArmorMode.currentStructV; //将角色结构值置为装甲体的初始化值
        MaxShieldValue = ArmorMode.CurMaxShieldV; //护盾上限初始化
        MaxStructValue = ArmorMode.CurMaxStructV; //装甲体结构值上限初始化
        OriDamageVoidRate = 0; //默认角色无伤害减少
        //这些数值总是变化的(利用全局变量来操作)

        TotalMass = ArmorMode.Mass + EngineMode.Mass + CalculateShieldMass(); //角色总重量的初始量 = 引擎重量+装甲重量
        // This sum counts only the current weapon; CalculateMoveSpeedPunishment at the end
        // recomputes TotalMass through CalculateTotalMass with both weapons, the core and the
        // talent-pool mass whenever armor and engine exist.
        if (CurrentWeapon) { TotalMass += CurrentWeapon.Mass; }//如果有当前武器，则将武器重量加入Player总重量中
        // Copied without GlobalMaxCarryWeightRate or clamping; the next EffectOnMaxCarryWeight
        // call applies both.
        OriMaxCarryWeight = EngineMode.MaxCarryWeight; //将主引擎体的负载重量赋给角色初始负载重量
        CurMaxCarryWeight = OriMaxCarryWeight; //当前负载重量值与初始值相等...
        // Provisional: CalculateMoveSpeedPunishment below rewrites OriMoveSpeed as (1 − penalty) ×
        // EngineMode.MaxSpeed when the load is within the carry limit.
        OriMoveSpeed = EngineMode.MaxSpeed;
        if (CurrentWeapon)
            {
            OriWRotateSpeed = CurrentWeapon.OriRotateSpeed;
            OriCritChance = CurrentWeapon.CurCritChance;
            }
        CalculateMoveSpeedPunishment();
        }
    /// <summary>
    /// 玩家组件初始化
    /// </summary>
    protected void InitPlayerComponent()
        {
        //1.过热烟火状态初始化
        for (int i = 0; i < OHSmokeParticleList.Count; i++)
            {
            // Each smoke object is hidden, reparented to OHParticleOriginTrans and zeroed, so no
            // smoke stays attached to a weapon from an earlier life.
            OHSmokeParticleList[i].SetActive(false);
            OHSmokeParticleList[i].transform.parent = OHParticleOriginTrans;
            OHSmokeParticleList[i].transform.localPosition = Vector3.zero;
			}
        // Cleared here so CheckAndToggleOHParticle starts with no smoke in use.
        InUseOHParticleList.Clear();
        //2.雷达组件初始化
        LayerMask lm = 1 << 12;
        MyRadar.AssignSearchData(lm, 2.0f);
        // From here on, every radar report replaces SearchedTargetList through
        // OnRadarSearchTarget.
        MyRadar.UpdateTargetEvent += OnRadarSearchTarget;
		}
    /// <summary>
    /// 雷达执行回调事件
    /// </summary>
    /// <param name="targetList"></param>
    /// <param name="disList"></param>
    protected void OnRadarSearchTarget( List<GameObject> targetList, List<float> disList)
        {
        // Only the target list is kept; the matching distance list is dropped.
        SearchedTargetList = targetList;
		}

    /// <summary>
    /// 玩家属性赋值——全部从银池中赋值（强制解耦）
    /// </summary>
    public void AssignPlayerCurPools()
    {
        // Each equipped part assigns its own pools, and missing parts are skipped; the player's
        // own effect, gizmo and projectile pools are then taken from the game manager.
        if(Weapon01)
        {
            Weapon01.AssignCurPools();
        }
        if(Weapon02)
        {
            Weapon02.AssignCurPools();
        }
        if (ArmorMode)
        {
            ArmorMode.AssignCurPools();
        }
        if (EngineMode)
        {
            EngineMode.AssignCurPools();
        }
        if (CoreMode)
        {
            CoreMode.AssignCurPools();
        }
        EffectPool = MetalMindGameManager.GMInstance.EffectPool;
        GizmosPool = MetalMindGameManager.GMInstance.GizmosPool;
        ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool; //为玩家角色特有变量赋值
    }
	#endregion 初始化相关
	#region 动画相关
    /// <summary>
    /// 激活角色动画
    /// </summary>
    public IEnumerator ActiveAnim()
    {
        //方向动画激活
        AssignAvaToward(CharaToward);
        // Facing is applied at once, while the animators stay in their locked state for 0.5 s
        // before being released.
        yield return new WaitForSeconds(0.5f);
        m_EngineAnim.SetBool("EnterLocked", false);
        m_ArmorAnim.SetBool("EnterLocked", false);
        //移动动画状态初始化
        PlayerMoveState = StateOfPlayerMove.Idle;
    }
    /// <summary>
    /// 初始化角色动画事件(有很多动画呢)
    /// </summary>
    public void InitAnimEvent()
        {
        // Weapons are optional, but both body parts are used without null checks and each sprite
        // must carry its animation-event component, because the GetComponent result is used
        // directly.
        if (Weapon01)
            {
            Weapon01.MySprite.GetComponent<WeaponAnimEvent>().UpdateWeaponAnimtor();
			}
        if (Weapon02)
            {
            Weapon02.MySprite.GetComponent<WeaponAnimEvent>().UpdateWeaponAnimtor();
			}
		ArmorMode.MySprite.GetComponent<BodyEquipAnimEvent>().InitAnimEvent(ArmorMode);
        EngineMode.MySprite.GetComponent<BodyEquipAnimEvent>().InitAnimEvent(EngineMode);
		}/*注意,这里不再区分已装备或未装备引擎及装甲。玩家的动画最根本的逻辑是不能乱的。*/
        
    //让玩家在非游戏状态下时让玩家摄像机根据当前的Player状态对摄像机位置进行更新
    public void ResetMyCameraPos(Vector3 targetPos)
        {
        // Moves the main camera directly instead of through the follow target; ResetMyCameraPos
        // does not use the player's own position.
        MetalMindGameManager.GMInstance.MainCamControl.ResetCamPos(targetPos);
		}
    //玩家进入机甲车间后需要关闭。播放出生动画时，直接赋值（并且把自己拉到了坐标原点）
    public void SetPlayerAtZeroPos()
    {
        // After jumping to the origin, attendant followers are re-seated at their original offsets
        // so they do not trail in from the old spot.
        transform.position = Vector3.zero; 
        for(int i =0;i<AttdAmMoveActList.Count;i++)
        {
            AttdAmMoveActList[i].ReAssignOriPos();
        }
    }
    #endregion
    #region 角色面向相关
    public override void AssignAvaToward(CharacterToward toward)
        {
        base.AssignAvaToward(toward);
        // Only Right and Left also flip the engine sprite; any other facing value gets just the
        // base handling.
        switch (toward)
            {
            case CharacterToward.Right:
                EngineMode.FlipEngine(BasicEngine.TowardOfEngine.Right);
                break;
            case CharacterToward.Left:
                EngineMode.FlipEngine(BasicEngine.TowardOfEngine.Left);
                break;
			}
		}
	#endregion
	//当游戏开始时或开始游戏区域时进行调用，以获取角色初始化数据
	public void OnStageStart(MetalMindGameManager.PartOfGame gamepart)
        {
        //通知玩家角色实时获取已装备数据...
        MachineLabUI.Instance.GetCurrentAllEData();
    }
    //当该游戏区域完成时进行调用
    public void OnStageComplete(MetalMindGameManager.PartOfGame gamepart)
    {
        /*仅在出生点场景设置碰撞物体和位置信息*/
        HasCollideObs = false;
        switch (gamepart)
        {
            // Each stage case sets the fire-detect area of the current weapon (off at the born
            // place, on in a dungeon) and then resets the UI and permissions for that area.
            case MetalMindGameManager.PartOfGame.AtBornPlace:
                if (CurrentWeapon)
                { CurrentWeapon.CanFireDetectArea.ToggleSelf(false); }
                //显示当前出生区外观，如果已经在出生点区域，刷新出生区域外观
                BornPlaceManager.BornPlaceMIns.ActiveOriginPlace(); //表示玩家进入原始点 方便出生区出生点显示修正...
                //默认回复玩家所有权限
                ClearAllActBan();
                // Clears every action ban, including any still held by other objects, and gives
                // camera permissions back.
                MetalMindGameManager.GMInstance.RecoverCamAllPermission();
                break;
            case MetalMindGameManager.PartOfGame.InDungeon:
                if (CurrentWeapon)
                { CurrentWeapon.CanFireDetectArea.ToggleSelf(true); }
                //关闭机甲车间并显示战斗状态框..
                UIManager.UIMInstance.ShowBattleStateBox(true, true);
                //刷新玩家状态武器框...
                UIManager.UIMInstance.WeaponStateBoxMng.InitWeaponBoxState(CurrentWeaponIndex);
                // Weapon and AAb state boxes are rebuilt for the current weapon slot on entering a
                // dungeon.
                UIManager.UIMInstance.AAbStateBoxMng.InitAbStateBox();
                //默认回复玩家所有权限
                ClearAllActBan();
                MetalMindGameManager.GMInstance.RecoverCamAllPermission();
                break;
            case MetalMindGameManager.PartOfGame.InTutorial:
                // In the tutorial this only removes a ban held by the game manager object; bans
                // from other sources stay, and the state stays BanAll while any remain.
                TogglePlayerActionPermit(true, MetalMindGameManager.GMInstance.gameObject);
                break;
        }
        //所有消息都进行监听和回复
        PlayerMoveState = StateOfPlayerMove.Idle;
        // Runs for every stage part: the player is revived in state, its structure is refilled,
        // and shields are refilled within carry-weight limits.
        AvatarTotalState = TotalStateOfAvatar.Alive;
        IsDying = false;
        //角色身上的各部件回复正常状态
        SetArmorFullStruct();
        // Requests the original armor's full shield; AddShieldOnce trims the request to what carry
        // weight and MaxShieldValue allow.
        AddShieldOnce(MyOriginArmor.CurMaxShieldV);
        //--------------随机器件比例重置---------------------
        CheckSpriteDisplay();
        // Re-clamps electricity and refreshes the full-electricity effect and UI for the new
        // stage.
        CheckCurElecValue();
        for(int i = 0;i<MyAutomataList.Count;i++)
        {
            // Each automaton is snapped back to its original place around the player.
            MyAutomataList[i].ReAssignOriPos();
        }

		BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(true, gameObject);
    }

    protected override void Update()
        {
        // Nothing, including base.Update, runs unless the game state is Ongoing.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) { return; }
        //继承Update()方法
        base.Update();
        // Skipped until InitAvatar has completed, so parts that are still null are never touched.
        if (!CharacterInitCompleted) { return; }
        //可操控对象监听按键事件————只有在有操作权限的情况下，玩家才能够输入自己的操作
        //1.当玩家处于静止状态下的操作监听
        //2.当玩家处于移动状态下的操作监视
        
        #region 1.玩家真实角色控制区域 
        switch (PlayerMoveState)
            {
            // Idle only gathers input; the engine's input check is what can move the state to
            // Walk.
            case StateOfPlayerMove.Idle:
                CheckMoveInput();
                break;
            // Walk gathers input and then moves in the same frame.
            case StateOfPlayerMove.Walk:
                CheckMoveInput();
                Move(); //移动Player角色(包含方向控制，方向控制时包含了武器角度方向控制)，以及更改移动动画
                break;
			}
        #endregion
        //检测玩家主动散热是否在CD过程中
        CheckRobSysDissHeatCD();
        // Both run every Ongoing frame whatever the permission state, so overheat self-damage and
        // electricity recovery continue while actions are banned.
        CheckWeaponOHSelfDmg();
        AutoRecoverElectricity(); //表示为：当玩家在自动恢复模式下。这种模式外表不可见。
        //每时刻更新机甲车间的部分显示刻度
        MachineLabUI.Instance.UpdateStructBar();

        //玩家操作角色逻辑
        if (PlayerTotalActPermitState != PlayerTotalActPermit.BanAll)
        {
            #region 1.玩家处于可操控情况下的武器瞄准准星位置(所有内容都将在角色处于可操控情况下执行 ，因为)
            //武器瞄准准星位置:不论玩家是否可操控，都关注玩家的鼠标方向（如果不关注则下述跟随和方向变换都不要执行）
            GetMousePosition(); //获取我的鼠标位置
            // Aiming follows the cursor only when actions are not banned; under BanAll the facing
            // stays as it was.
            CheckDirection(MyCursorWorldPos);//检测方向
                                             #endregion
                                             #region 照顾角色交互动作光顾位置 ——— 在状态准备转换以及正式转换过程中过都不可操作（角色的动作完成是和玩家在该状态下过渡并且可控的交互动作在同时进行的）
            //武器转换动作
            CheckContinueSpawnFakeImage();
            // R swaps weapons only in FightMode.
            if (MetalMindGameManager.GMInstance.GameActionMode == MetalMindGameManager.ActionModeOfGame.FightMode)
            {
                if (Input.GetKeyDown(KeyCode.R))
                {
                    ExchangeWeapon();
                }
            }
            //Player与场景中可交互的物体交互动作
            if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
            {
                // Checked again here, although the method already returned earlier unless the game
                // state was Ongoing.
                if (Input.GetKeyDown(KeyCode.E))
                {
                    InteractAction();//这一操作会将装备分类放到指定的Content List中...
                }
            }//武器转换相关
             #endregion
        }
        #region 3.武器辅助情报系列
        // Runs whether or not actions are banned, as long as the HUD is on.
        if (BattleInfoShowMng.BIMInstance.IfOpenWeaponRotHUD)
        {
			if (CurrentWeapon)
			{
				// A weapon that can rotate passes its own rotation; a fixed weapon, or no weapon
				// at all, passes only position and aim direction.
				if (CurrentWeapon.CanRotateNaturally)
				{
					BattleInfoShowMng.BIMInstance.UpdateWeaponRotHUDPos(
						WeaponInstallPos.position,
						AimTargetDir,
						CurrentWeapon.transform.rotation);
				}
				else
				{
					BattleInfoShowMng.BIMInstance.UpdateWeaponRotHUDPos(
						WeaponInstallPos.position,
						AimTargetDir);
				}
			}
			else
			{
				BattleInfoShowMng.BIMInstance.UpdateWeaponRotHUDPos(
						WeaponInstallPos.position,
						AimTargetDir);

			}
		}
        #endregion
    }//Update
    #region 4.角色主动技能相关区域（放在LateUpdate方法中，完成角色的主动技能释放）
    protected override void LateUpdate()
    {
        base.LateUpdate();
        // Right-mouse actions run only in FightMode and only while no UI module is open.
        if (MetalMindGameManager.GMInstance.GameActionMode != MetalMindGameManager.ActionModeOfGame.FightMode) {return;}//只有在非机甲车间场景下才能执行下述代码
        if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null) { return; }
		if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing &&
            !IsShutDown && PlayerTotalActPermitState == PlayerTotalActPermit.Free)
        {
            // SpecialKeyAction handles the frame the button goes down; HoldSpecialKeyAction is
            // skipped on that same frame, because GetMouseButton is also true then and both would
            // otherwise fire together.
            SpecialKeyAction();
            if (!Input.GetMouseButtonDown(1)) { HoldSpecialKeyAction(); }
        }
    }

    /// <summary>
    /// 角色主动技能模块（单一触发）
    /// </summary>
    protected virtual  void SpecialKeyAction()
    {
        // Single-press path; the virtual method lets subclasses replace the key handling.
        if (Input.GetMouseButtonDown(1))
        {
            SpecialKeyFunction();
        }
    }
    /// <summary>
    /// 角色主动技能模块（持续触发）
    /// </summary>
    protected virtual  void HoldSpecialKeyAction()
        {
        // Fires on every frame the button stays held, after the first.
        if(Input.GetMouseButton(1))
            {
            HoldSpecialKeyFunction();
            }
		}

    #endregion
    //玩家特定范围内执行武器转换操作(当玩家武器正在过冷时)
    protected override void WhenExchangeOnCD()
        {
        // Only shows the cooldown tip; the swap itself is refused elsewhere.
        UIManager.UIMInstance.WeaponStateBoxMng.ShowCDBanTip();
		}
    #region 5.角色主动技能相关
    //当非持续热键触发时: 触发装甲体内主动散热技能 + 引擎体主动技能
    public virtual  void SpecialKeyFunction()
    {
        //玩家角色发动额外的主动散热技能
        TriggerExtraSpecialFunc();
        // Press and hold run the same pair. The cooldown in ActiveDissCurWeaponHeat stops holding
        // from cooling again before CurActDissHeatCD passes, while TriggerExtraSpecialFunc runs on
        // every held frame.
        ActiveDissCurWeaponHeat();
        }
    /// <summary>
    /// 检测玩家主动技能执行按键(持续效果键)
    /// </summary>
    public virtual void HoldSpecialKeyFunction()
        {
        //玩家角色发动额外的主动散热技能
        TriggerExtraSpecialFunc();
        ActiveDissCurWeaponHeat();
        }

    #endregion 角色主动技能相关
    #region 6.	角色自身行为相关逻辑
    //动作切换为可切换动作 or 非可切换动作
    //可切换动作：玩家在游戏中切换武器、与可交互物体进行交互
    //非可切换动作：玩家驾驶engine移动、持续开火、使用actionSkill、随时检测自身状态(被打败)-》需要注意的残余动作(持续、延续性动作的清除)
    //1.玩家移动
    /// <summary>
    /// 玩家是否能够执行动作的判定开关
    /// </summary>
    public void TogglePlayerActionPermit(bool toggle,GameObject sourceObj)
        {
        // Banning stops movement at once, starts the engine's stop watch and records the
        // requester. The same object can be added twice, and one release then removes only one of
        // its entries.
        if (!toggle)
            {
            StopMoving();
            PlayerTotalActPermitState = PlayerTotalActPermit.BanAll;
            EngineMode.StartCheckIfStoppedMoving(); //启动持续监听动作
            BanActPermitObjList.Add(sourceObj);
            }//只要有一个参数请求开启权限
        else
            {
            // Release removes one entry for this source; the ban lifts only when the list is
            // empty, so every requester must release.
            if(BanActPermitObjList.Contains(sourceObj))
                {
                BanActPermitObjList.Remove(sourceObj);
                }
            if(BanActPermitObjList.Count==0)
                {
                PlayerTotalActPermitState = PlayerTotalActPermit.Free;
				}
            }
		}
    /// <summary>
    /// 切换地图“允许/禁止“移动(当角色拥有禁行地图传送点的PAb时)
    /// </summary>
    public void TogglePlayerActionPermitByMap(bool toggle, GameObject gameObject)
        {
        // Map bans share the ordinary list and are keyed by the passed object, so the map must
        // release with the same object.
        IsBanActByMap = !toggle;
        TogglePlayerActionPermit(toggle, gameObject);
		}
    /// <summary>
    /// 检测玩家行动是否被完全禁止
    /// </summary>
    public void CheckPlayerActPermit( )
        {
        // Rebuilds the state from the list alone, for callers that changed the list or the state
        // by other routes.
        if(BanActPermitObjList.Count==0)
            {
            PlayerTotalActPermitState = PlayerTotalActPermit.Free;
			}
        else
            {
            PlayerTotalActPermitState = PlayerTotalActPermit.BanAll;
			}
        }
    public void ClearAllActBan()
        {
        // Clears every requester at once, so objects that still expect to release later find
        // nothing to remove.
        PlayerTotalActPermitState = PlayerTotalActPermit.Free;
        BanActPermitObjList.Clear();
		}
    //中断角色所有行为:
    //踩到陷阱、长时间眩晕无法还击、玩家被点名灭杀时
    public override  void SuspendAllBehaviour( )
        {
        // Fire is interrupted only on the current weapon; the stored weapon is not touched.
        base.SuspendAllBehaviour();
        //角色行为停止方案
        //截停武器开火与
        if(CurrentWeapon)
            {
            CurrentWeapon.InterruptFire();
            }
        //中断激活性技能
        SuspendAllActiveSkill();
		}
    //触发并停用玩家身上的流程类主动技能(因为它们完全依赖于ActiveAbilityPool,而其它非主动技能则总处于可激活状态)
    public void SuspendAllActiveSkill()
        {
        // Both body parts are assumed present here.
        ArmorMode.SuspendMyActiveAbility();
        EngineMode.SuspendMyActiveAbility();
		}
    public override void BanAllBehaviourByBuff(Buff b)
        {
        // Each ban is keyed by the buff's GameObject, so only the matching RecoverAllBehavByB call
        // can lift it.
        base.BanAllBehaviourByBuff(b);
        ArmorMode.BanSkillReleaseByGo(b.gameObject);
        EngineMode.BanSkillReleaseByGo(b.gameObject);
        }
    public override void RecoverAllBehavByB(Buff b)
        {
        // Recovery lifts skill, move, fire and weapon-rotation holds keyed to the buff's
        // GameObject.
        base.RecoverAllBehavByB(b);
        ArmorMode.RecoverSkillReleaseByGo(b.gameObject);
        EngineMode.RecoverSkillReleaseByGo(b.gameObject);
        RecoverCanMoveByGo(b.gameObject);
        RecoverCanFireByGo(b.gameObject);
        RecoverRotWByGo(b.gameObject);
        }

    //2.定向驱动机体移动(与JoyStick对接)
    #region MoveActRelevant
    /*
     基于键盘操作的机甲体行为豆：
	1.作为一名机甲操作师，我可以操纵机械体移动；
	2.机甲体可以被阻挡、击飞而移动，并因该动作产生移动速度衰减。
	*/
    public override void BanCanMoveByGo(GameObject go)
        {
        base.BanCanMoveByGo(go);
        // The engine stops its own motion at once instead of waiting for its next movement update.
        EngineMode.StopMovingOnBanMove();
        }
    public override void RecoverCanMoveByGo(GameObject go)
        {
        base.RecoverCanMoveByGo(go);
        }
    public override void BanFireByGo(GameObject go)
        {
        // Fire bans go to both weapon slots directly; base.BanFireByGo is not called.
        if (Weapon01)
            {
            Weapon01.BanFireByGo(go);
            }
        if (Weapon02)
            {
            Weapon02.BanFireByGo(go);
            }
        }
    public override void RecoverCanFireByGo(GameObject go)
        {
        if (Weapon01)
            {
            Weapon01.RecoverCanFireByGo(go);
            }
        if (Weapon02)
            {
            Weapon02.RecoverCanFireByGo(go);
            }
        }
    public override void JudgeIsShutDown()
        {
        base.JudgeIsShutDown();
        // The shutdown screen effect follows IsShutDown after the base recomputes it.
        UIManager.ToggleShutdownEffect(IsShutDown);
        }
    public void CheckMoveInput()
    {
        //任何时候都能够检测动作输入，仅当状态条件满足时才执行具体动作
        if (EngineMode)
        {
            //调用Engine类方法获取移动输入值
            EngineMode.CheckMovementInput();
        }
    }
    public override void Move()
    {
        //只有具备具体的移动条件时，才执行具体的移动逻辑操作
        if (EngineMode)
        {
            // Engine presence is checked here, although StopMoving and several other callers use
            // EngineMode without a check.
            EngineMode.Movement();
        }
    }
    public override void StopMoving()
        {
        base.StopMoving();
        // Base stop logic runs first, then the engine halts its own motion.
        EngineMode.PureStopMoving();
		}
    //自动执行移动命令
    public void AutoMove(Vector3 targetPos,float moveTime,CharacterToward toward)
        {
        //在自动移动过程中，姿态视线和武器视线都依靠主动翻转执行
        UIManager.UIMInstance.BattleInfoMng.ToggleWeaponRotHUDByGo(false, gameObject);
        // The player bans itself for the whole tween and hides the weapon HUD; the completion
        // callback releases the same object and shows the HUD again.
        TogglePlayerActionPermit(false, gameObject);
        SetWalkAnimator();
        // The rigidbody tween is linear over moveTime; AssignNewPosition in the callback then
        // snaps the automata manager and followers to the final spot.
        m_rigid.DOMove(targetPos, moveTime).SetEase(Ease.Linear).OnComplete(() => 
        {
        SetIdelAnimator();
        UIManager.UIMInstance.BattleInfoMng.ToggleWeaponRotHUDByGo(true, gameObject);
        TogglePlayerActionPermit(true, gameObject);
        AssignNewPosition(targetPos);
		});
        //开始执行移动逻辑
        switch(toward)
            {
           case CharacterToward.Left:
                // Facing and weapon rotation are set at the start of the tween, since cursor
                // aiming stays off while the ban holds.
                AutoRotWeaponAndToward(CharacterToward.Left);
                EngineMode.FlipEngine(BasicEngine.TowardOfEngine.Left);
                break;
            case CharacterToward.Right:
                AutoRotWeaponAndToward(CharacterToward.Right);
                EngineMode.FlipEngine(BasicEngine.TowardOfEngine.Right);
                break;
        }
    }
    /// <summary>
    /// 强迫移动:(移动过程中依然保持AimDir不变)
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="velocity"></param>
    public override void BeForcedKeepMoving(Vector3 vec,float velocity)
        {
        // Forced movement is ignored while IgnoreForceMovement is set or the avatar is Dead;
        // otherwise the engine carries it.
        if(IgnoreForceMovement) { return; }//角色处于EnterDyingInLogic（）状态时 ,不能接受任何移动处理
        if (AvatarTotalState == TotalStateOfAvatar.Dead) { return; }
        EngineMode.BeForcedToMove(vec, velocity);
        }
        #endregion

    //--------------3.玩家角色受击与治疗交互接口--。】---------------------(虽然是公用接口，但作用于Player的绝大多数功效都是不同的，所以将类写在Player中)

    /// <summary>
    /// 角色受击瞬时计算方法
    /// </summary>
    public override void GetHittedJudgement<T>(T sourceObj,TypeOfDmgOrHeal dmgVType, int damage, Vector3 causeDmgPos)
    {
        //如果角色此时处于主界面
        if(MetalMindGameManager.GMInstance.GamePart==MetalMindGameManager.PartOfGame.AtBornPlace)
        {
            // At the born place every hit is ignored, including super defence and hit-triggered
            // abilities.
            return;
        }
        // Super defence runs first and the on-hit abilities second; Hurt runs only when no helper
        // blocked, IfPassHurtCondition allows the hit and TriggerOnBeHittedPAb returned 0, so any
        // nonzero return absorbs it.
        CheckAndExeSuperDefend(sourceObj);
        int temp = TriggerOnBeHittedPAb(sourceObj, dmgVType, damage);
        if (!IfSuccessSDThisHit && IfPassHurtCondition(sourceObj, dmgVType, damage) && temp == 0)
        {
            Hurt(sourceObj, dmgVType, damage, causeDmgPos, true);
        }
    }
    /// <summary>
    /// 玩家瞬时受击（非触发被动技能)
    /// </summary>
    public override void GetHittedJudgement<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage, Vector3 causeDmgPos, bool ifTriggerPAb)
        {
        // This overload has no born-place check, and it forwards ifTriggerPAb to Hurt instead of
        // always passing true.
        CheckAndExeSuperDefend(sourceObj);
        int temp = TriggerOnBeHittedPAb(sourceObj, dmgVType, damage);
        if (!IfSuccessSDThisHit && IfPassHurtCondition(sourceObj, dmgVType, damage) && temp== 0)
            {
             Hurt(sourceObj, dmgVType, damage, causeDmgPos, ifTriggerPAb);
            }
        }
        //-------------超防御辅助器模块-------------
    public void AddNewSuperDefendHelper(SuperDefendHelper sdh)
        {
        // Add and Remove check membership first, so each helper is held at most once.
        if (!SuperDefendHelperList.Contains(sdh))
            {
            SuperDefendHelperList.Add(sdh);
			}
		}
    public void RemoveSuperDefendHelper(SuperDefendHelper sdh)
        {
        if(SuperDefendHelperList.Contains(sdh))
            {
            SuperDefendHelperList.Remove(sdh);
            }
        }
    /// <summary>
    /// The test uses the type argument T, not the runtime type of sourceObj, so a projectile passed
    /// through a variable of a wider type does not qualify and IfSuccessSDThisHit is set false.
    /// </summary>
    public void CheckAndExeSuperDefend<T>(T sourceObj)
        {
        //只能Projectile.BasicProjectile级别以上的才可以被超防
		if (typeof(T) == typeof(Projectile.BasicProjectile) || typeof(T).IsSubclassOf(typeof(Projectile.BasicProjectile)))
            {
			Projectile.BasicProjectile proj = sourceObj as Projectile.BasicProjectile;
            int temp = 0;
			for (int i = 0; i < SuperDefendHelperList.Count; i++)
			{
				// Helpers are asked in list order and the first that passes handles the
				// projectile; later helpers are not even evaluated for this hit.
				SuperDefendHelperList[i].CheckIfPassCondition();
				if (SuperDefendHelperList[i].IfPassCondThisTime)
				{
					SuperDefendHelperList[i].ExecuteRelativeFunc(proj);
                    temp++;
					break;
				}
			}
            // The flag is rewritten on every hit, so a success applies to this hit only.
            IfSuccessSDThisHit = (temp > 0) ? true : false;
        }
        else
            {
            IfSuccessSDThisHit = false;
			}
		}
    /// <summary>
    /// 角色受击
    /// </summary>
    public override void Hurt<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage, Vector3 causeDmgPos,bool ifTriggerPAb)
        {
        // Base handling runs first; the snapshot below is taken after it but before the armor
        // takes damage.
        base.Hurt(sourceObj,dmgVType,damage,causeDmgPos,ifTriggerPAb);
        //判断本次受击是否时破盾致死
        bool temp = false;
        // Remembers whether any shield was up before this hit, so a total break is reported only
        // on the hit that takes shields from above 0 to 0.
        if (ShieldValue>0)
            {
            temp = true;
            }
        //对于某些受击时具体需要协同考虑的受击效果进行判断
        if (ifTriggerPAb) { CheckHurtRateBySpecificCdt(damage); } else { FinalHurtVThisTime = damage; }
        //角色受击的变色效果
        ColorFlashOnHited();
        //----------------角色收到真实伤害方法---------------
        //1.调用装甲体类方法执行伤害
        ArmorMode.Hurt(sourceObj, dmgVType, FinalHurtVThisTime);
        // Abilities, reactive effects and the shield-break check run only for hits that trigger
        // abilities and leave the player Alive.
        if(ifTriggerPAb && AvatarTotalState ==TotalStateOfAvatar.Alive)
            {
            //3-23更新：不只是敌人和弹道能够触发这个类型的PAb。Whenever，只有这里角色受击
            //TriggerOnDmgSelfAvaLocPab为角色兜底的受击时执行体
            //即：角色受击的PAb实现在表象：角色本身+AvaHurentMeThiSTime+ProHurtMeThisTime;
            //防止不可能的情况————玩家在受击瞬间切换了武器
            if (AvaHurtMeThisTime)
            {
                // The attacking avatar and the projectile each get their own hook with the final
                // damage; either may be null.
                AvaHurtMeThisTime.TriggerOnDmgAvaPAb(this, FinalHurtVThisTime, causeDmgPos);
            }
            if (ProHurtMeThisTime)
            {
                ProHurtMeThisTime.TriggerOnDmgAvaLocPab(this, FinalHurtVThisTime, causeDmgPos);
            }
            //3.玩家角色受击后的当前目前需要通知的几个对象
            //(1).告知自己
            TriggerOnHurtPAb(sourceObj, dmgVType, FinalHurtVThisTime);
            //-------------------------------------更高效率的超防效果------------
            OnGetDamageSpecFunc(sourceObj,dmgVType, FinalHurtVThisTime);
            //判定玩家的护盾是否全破
            if ( temp == true && ShieldValue== 0)
            {
                // For example, shield 5 before the hit and 0 after it fires OnShieldTotallyBroken,
                // while a hit at shield 0 does not.
                OnShieldTotallyBroken();
            }
        }
        }
    /// <summary>
    /// 角色瞬时被治疗
    /// </summary>
    /// <param name="healValue"></param>
    /// <param name="healType"></param>
    public override void BeHealed<T>(T sourceObj, TypeOfDmgOrHeal healType, int value)
        {
        base.BeHealed(sourceObj,healType,value);
        // Healing is applied by the armor, which owns structure and shields.
        ArmorMode.BeHealed(healType, value);
        }
    //装甲修复装满先关...(修复到出生状态。+)
    //判断护盾或装甲是否对受击类型免伤( 这部分逻辑属于装甲体的判定逻辑)
    /// <summary>
    /// 玩家角色结构值装满
    /// </summary>
    public void SetArmorFullStruct()
        {
        ArmorMode.SetArmorFullStruct();
        }
    public override void AdjustCurShieldV(int targetV)
        {
        // Treats targetV as an amount to add through AddShieldOnce, which trims it to the carry
        // weight and to MaxShieldValue.
        AddShieldOnce(targetV);
        }
    public override void AdjustCurStructV(int targetV)
        {
        // Structure is set by the armor to the given value.
        ArmorMode.SetArmorAssignedStruct(targetV);
        }
    public virtual void AdjustCurElecV(float targetV)
        {
        // Values above the cap are cut to CurElecMaxLim; negative values are raised to 0 by
        // CheckCurElecValue, called next.
        if(targetV <=CurElecMaxLim)
            {
            ElectricityValue = targetV;
            }
        else
            {
            ElectricityValue = CurElecMaxLim;
            }
        // After the clamp, both electricity-keyed LTW lists fire so they see the new value.
        CheckCurElecValue();
        TriggerLTWPAbByCurElecV();
        TriggerLTWPAbByCurLostElecV();
        }

    /// <summary>
    /// 玩家角色死亡
    /// </summary>
    public override void Death()
    {
        // Base death logic runs before the guards; the guards stop only the player-specific
        // sequence below from running twice.
        base.Death();
        // AvaDeathLock blocks the sequence entirely; OnSpawned clears it again.
        if (AvaDeathLock) { return; }
        // IsDying makes the rest of the method run once per life; OnSpawned and OnStageComplete
        // clear it.
        if (IsDying) { return; }
        //设置玩家即将死亡的全局变量
        IsDying = true;
        //玩家角色在执行死亡后，需要执行的动作
        EnterDyingInLogic();
        //将角色Sprite的renderPriority调整至最底层，以覆盖其它所有障碍物的SpriteRenderSort，以免影响死亡动画
        UpdateSpriteRenderSort(MyCamera.EnviCurtainTopRenderSort+3);
        //调整特殊渲染层级置于的环境关闭层之上
        MyCamera.OpenEnviCurtainAsPlayerPreDeath();
        //通知玩家角色所有的子自动构件执行死亡
        AMManager.OnPlayerDead();
        //应该放置在实际玩家死亡逻辑执行前（死亡前逻辑执行的次序是有严格要求的）
        MetalMindGameManager.GMInstance.MainCamControl.DealOnPlayerDeath(); //玩家执行死亡时，消除玩家的视力条件
        //打断当前的背景音乐
        AudioManager.AudioMngIns.StopCurBGM(MusicObj.TypeOfMusicStop.FadeGradually);
        //（特别重要的参数）关闭UICamera以免影响红屏等死亡过程效果
        UIManager.UIMInstance.ToggleUICamera(false);
        // Curtain, red flash and explosions start after the UI camera is turned off, so the death
        // visuals are not covered by UI.
        StartCoroutine(SceneCurtainCtrl.CurtainCtrlIns.StartPlayerDeathCurtainShow());
        //开启红屏检测协程（死亡动画效果）
        StartRedFlashOnDeath();
        //开启爆炸效果序列
        DeathBoomEffect01Coro = StartCoroutine(SpawnDeathBoom01());
    }
    /// <summary>
    /// 当玩家执行死亡时进行
    /// </summary>
    public override void EnterDyingInLogic()
    {
        // The room is told of the failure, then the game is paused and the player banned, so no
        // input or room logic continues during the death sequence.
        base.EnterDyingInLogic();
        RelativeDungRoom.OnPlayFailedInTheRoom();
        //玩家死亡，所有开启事件返回关闭状态（防止玩家继续进行操作系列)
        MetalMindGameManager.GMInstance.GameState = MetalMindGameManager.GameTotalState.OnPause;
        // The ban is keyed to the player's own object; ClearAllActBan on the next stage completion
        // removes it.
        TogglePlayerActionPermit(false, gameObject);
        // Each automaton is called back and the list is emptied.
        DespawnAllMyAutomata();
        UIManager.UIMInstance.LMapManager.ToggleMap(false);
        // Closes the map and the machine lab, so no panel stays open over the death screen.
        MachineLabUI.Instance.LeaveMachineLab();
    }
    protected IEnumerator SpawnDeathBoom01()
    {
        while(true)
        {
            // Loops without end, one explosion per pass; only StopDeathBoom01Effect or the object
            // going inactive ends it.
            EffectAnimObj effect = SpawnEffectAtSpecificPos(DeathEffect01, VEffectTrans_Center.position, TypeOfEffectRenderSort.AtTop,false);
            //随机生成一个特效爆炸点
            effect.transform.position += new Vector3(Random.insideUnitCircle.x*1.5f, Random.insideUnitCircle.y*1.5f,0);
            //如果构造对象的命周期不短，可能需要手动进行Order修正
            effect.AssignSpriteRenderSort(MyCamera.EnviCurtainTopRenderSort + 5);
            // Each explosion waits 0.2–0.35 s, and the offset above reads insideUnitCircle twice,
            // so x and y come from two separate random points scaled by 1.5.
            float tempTime = Random.Range(0.2f, 0.35f);
            yield return new WaitForSeconds(tempTime);
        }
    }
    //当玩家复活时，需要停止死亡爆炸，防止显示BUG
    public void StopDeathBoom01Effect()
    {
        if (DeathBoomEffect01Coro!=null)
        {
            // The handle is set to null after stopping, so a second call does nothing.
            StopCoroutine(DeathBoomEffect01Coro);
            DeathBoomEffect01Coro = null;
        }
    }
    public void SpawnDeathBoom02()
    {
        EffectAnimObj effect = SpawnEffectAtSpecificPos(DeathEffect02, VEffectTrans_Center.position, TypeOfEffectRenderSort.AtTop,false);
        effect.AssignSpriteRenderSort(MyCamera.EnviCurtainTopRenderSort + 5); ;
        // The final explosion also ends the red flash started by StartRedFlashOnDeath.
        StopRedFlashOnDeath();
    }
    
    /// <summary>
    /// 复活前需要执行的角色状态重载函数
    /// </summary>
    public void ActionBeforeRespawn( )
    {
        // Heat is cleared on each weapon while they are still equipped; the unequip steps below
        // then remove them.
        if (Weapon01)
        {
            Weapon01.ClearHeatBeforeRespawn();
        }
        if (Weapon02)
        {
            Weapon02.ClearHeatBeforeRespawn();
        }
        //清空角色击杀目标数目
        KilledEnemyCount = 0;
        //----------------------卸载武器和引擎---------------------------------
        TakenAwayAllGears();
        //清除所有角色身上的被动技能
        DespawnAllMyPAb();
        //清空我拥有的所有自动构件
        DespawnAllMyAutomata();

        //清除当前角色身上的所有Buff
        DespawnAllBuff();
        //激活技能强度作用值归0
        CurAAbStrength = 0;
        //回复角色位置
        transform.position = new Vector3(-50, -50, 0);
        // The player is parked at a fixed off-screen point and the weapon HUD is hidden until a
        // stage change brings it back.
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, gameObject);
        //清除角色武器状态UI槽
        BattleInfoShowMng.BIMInstance.WeaponHUD.ClearHUDHeat();
        // Interaction memory is cleared, and the current interactable is told to exit so its own
        // state resets.
        m_LastInteractObj = null;
        if(m_CurInteractObj)
        {
            m_CurInteractObj.ExitInteract();
        }
    }
    /// <summary>
    /// 在受击击退前检测自身的防御技能是否能够将本应该发生的击退作用值消消掉
    /// </summary>
    /// <returns></returns>
    protected override  bool CheckSecCondtOfHitBack()
    {
        //检测第二条件，即当玩家特殊防御技能生效时，所有pre为true的内容验证均失效
        bool flag = true; //之前设计的条件默认为true
        // Returns false, cancelling the hit-back, as soon as any super-defence helper passes;
        // helpers after the first pass are not evaluated.
        int temp = 0;
        for (int i = 0; i < SuperDefendHelperList.Count; i++)
        {
            SuperDefendHelperList[i].CheckIfPassCondition();
            if (SuperDefendHelperList[i].IfPassCondThisTime)
            {
                temp++;
                break;
            }
        }
        // With no helpers at all, the count stays 0 and hit-back is allowed.
        flag = (temp > 0) ? false : true;

        return flag;
    }
    /// <summary>
    /// 玩家死亡IL执行完毕后恢复到最佳默认状态
    /// </summary>
    public void RecoverToBestState(bool ifMaxShield)
        {
        // Weapons leave overheat, structure refills, and the shield refill is optional;
        // electricity is then set to its cap.
        MakeAllWeaponExitOH();
        //玩家装甲体和护盾都回满
        SetArmorFullStruct();
        if(ifMaxShield)
            {
            // Routed through AddShieldOnce, so the refill is still limited by carry weight.
            AdjustCurShieldV(MaxShieldValue);
            }
        //电力值回满
        AdjustCurElecV(CurElecMaxLim);
		}
    #endregion
    //7.角色武器交互相关函数(角色瞄准目标获取、角色武器控制)
    #region A. 武器与角色瞄准方向函数
    public void GetMousePosition()
    {
        // Reads the cursor through VirtualCursorManager, not through Input.mousePosition.
        MyCursorWorldPos = VirtualCursorManager.VCursorMngIns.GetCursorCurrentWorldPos();
    }
    /// <summary>
    /// 修正角色瞄准状态
    /// </summary>
    /// <param name="targetPos"></param>
    public override void CheckDirection(Vector3 targetPos)
    {
        base.CheckDirection(targetPos);
    }
    public   override  void WeaponTransCorrect()
        {
        base.WeaponTransCorrect();
    }
    //角色翻转(Player角色方向变换时对组件Sprite的翻转)(同时加入自动构件翻转变化逻辑)
    public override void ChangeCharaToward()
    {
        base.ChangeCharaToward();
    }
    public override void FlipBodyAction(int typeIndex)       
        {
        // Base flips the body first; typeIndex 1 then mirrors the attendant group on x and 2
        // restores it, and other values leave it unchanged.
        base.FlipBodyAction(typeIndex);
        //调用中，加入自动构件翻转逻辑。。
        switch (typeIndex)
            {
            case 1:
                //更新该组件所有子对象的翻转状态
                AMManager.AttendentAmGroupTrans.localScale = new Vector3(-1, 1, 1);
                break;
            case 2:
                AMManager.AttendentAmGroupTrans.localScale = Vector3.one;
                break;
                }
        // Each attendant follow action re-aims for the new facing after the group flip.
        for(int i =0;i<AttdAmMoveActList.Count;i++)
            {
            AttdAmMoveActList[i].AdjustAsOwnerToward();
            }
        }

    public void CheckSpriteDisplay()
    {
        //根据玩家朝向做出调整
        BodyPartSpriteCorrect(CharaToward);
    }
    //基于某个情况下确定的角色朝向（角色朝纸片）方法,主要用于初始化和玩家死亡机重新生成部件时
    public override void BodyPartSpriteCorrect(CharacterToward toward)
    {
        base.BodyPartSpriteCorrect(toward);
        // Only armor marked CanTurnToward is mirrored by local scale and told about the flip.
        if (ArmorMode.CanTurnToward)
        {
            switch (toward)
            {
                case CharacterToward.Left:
                    ArmorMode.transform.localScale = new Vector3(-1, 1, 1);
                    break;
                case CharacterToward.Right:
                    ArmorMode.transform.localScale = new Vector3(1, 1, 1);
                    break;
            }
            ArmorMode.OnFlipBody(toward);
        }
    }
    /// <summary>
    /// 玩家角色装载当前武器后执行更新层级变化
    /// </summary>
    public override  void UpdateSpriteRenderSort(int orderinlayer)
    {
        // The armor gets the same sorting order as the body so its sprites stay in step.
        base.UpdateSpriteRenderSort(orderinlayer);
        if (ArmorMode)
        {
            ArmorMode.UpdateERenderSort(orderinlayer);
        }
    }

    #endregion
    //==================================伤害判定内容========================================
    //B.角色在被击中的情况下的行为
    /// <summary>
    /// 玩家角色在被击中时颜色瞬间闪烁
    /// </summary>
    public override void ColorFlashOnHited()
        {
        base.ColorFlashOnHited();
        // Armor and engine are flashed without null checks; the weapon only if one is current.
        ArmorMode.ColorFlashOnHited();
        EngineMode.ColorFlashOnHited();
        if (CurrentWeapon)
            {
            CurrentWeapon.ColorFlashOnHited();
			}
        }
    #region 
    /// <summary>
    /// 玩家触碰到物体
    /// </summary>
    /// <param name="other"></param>
    protected override void OnTriggerEnter(Collider collision)
        {
        base.OnTriggerEnter(collision);
        }

    protected override void OnTriggerStay(Collider collision)
        {
        base.OnTriggerStay(collision);
        }
    protected override void OnTriggerExit(Collider collision)
        {
        base.OnTriggerExit(collision);
        }
    #endregion
    //8.角色与可交互物体交互相关函数
    /// <summary>
    /// 确定当前角色正在与哪个可交互的物体进行交互（直接赋值）
    /// </summary>
    /// <param name="obj"></param>
    public void SetCurInteractObj(InteractiveObj obj)
    {
        // The old current object becomes the last one only when it is not null, so a null never
        // wipes out a stored fallback.
        if(m_CurInteractObj)
        {
            m_LastInteractObj = m_CurInteractObj;
        }
        m_CurInteractObj = obj;
    }
    public void RemoveInteractObj(InteractiveObj obj)
    {
        // Forgets obj in whichever slot holds it.
        if(m_CurInteractObj==obj)
        {
            m_CurInteractObj = null;
        }
        else if(m_LastInteractObj==obj)
        {
            m_LastInteractObj = null;
        }
        // If a fallback remains, its collider is toggled so its trigger-enter callback
        // re-registers it as current, and the fallback slot is then cleared.
        if(m_LastInteractObj)
        {
			//强制获取onEnter回调
			m_LastInteractObj.GetComponent<Collider>().enabled = false;
            m_LastInteractObj.GetComponent<Collider>().enabled = true;
            m_LastInteractObj = null;
        }
    }
    //用于特殊情况下的交互动作转移  
    protected void SwitchLNCInteractObj()
    {
        // Swaps current and last so that, after using one interactable, a remembered second one
        // becomes current.
        InteractiveObj lnc = m_CurInteractObj;
        m_CurInteractObj = m_LastInteractObj;
        m_LastInteractObj = lnc;
        // The new current object's MainTrigger is toggled to re-fire its enter callback.
        if(m_CurInteractObj&&m_CurInteractObj.MainTrigger)
        {
			//强制获取onEnter回调
			m_CurInteractObj.MainTrigger.enabled = false;
            m_CurInteractObj.MainTrigger.enabled = true;
        }
    }
    /// <summary>
    /// 玩家的交互动作
    /// </summary>
    public void InteractAction()
        {
        //若Player相关的可交互对象。。。
        if (m_CurInteractObj)
        {
            // The swap happens only when a fallback exists, so a single interactable stays current
            // after use.
            m_CurInteractObj.OnBeInteracted();
            if (m_LastInteractObj)
               {
                SwitchLNCInteractObj();
               }
        }
        }
    //==========================Is_*****判定表视角状态及动画======================::
    #region 动画
    /// <summary>
    /// 玩家身体切换为静止动画模式
    /// </summary>
    public void SetIdelAnimator()
        {
        //Idle动画需要关闭动画机运行动画
        m_ArmorAnim.SetBool("EnterLocked", false);
        // Idle unlocks and stops running on both animators.
        m_EngineAnim.SetBool("EnterLocked", false);
        m_ArmorAnim.SetBool("Run", false);
        m_EngineAnim.SetBool("Run", false);
        }
    /// <summary>
    /// 切换为运动动画
    /// </summary>
    public void SetWalkAnimator()
        {
        // Sets only 'Run'; 'EnterLocked' is left as it was.
        m_ArmorAnim.SetBool("Run", true);
        m_EngineAnim.SetBool("Run", true);
        }

    public void SetLockedAnimator()
        {
        // Locks both animators; ActiveAnim and SetIdelAnimator unlock them.
        m_ArmorAnim.SetBool("EnterLocked", true);
        m_EngineAnim.SetBool("EnterLocked", true);
        }
    #endregion
    //交互模块：
    //1.通过交互获取主动技能(获取装备并穿戴上装备)-》读入装备主动技能Id,根据是主动技能预制体并实例化，赋值给相对应的ArmorMode or EngineMode;
    /// <summary>
    /// 开场的装备穿戴动作 (仅机甲体可用)
    /// </summary>
    /// <param name="e">目标装备</param>
    public void OriginEquiping(GameObject e)
        {
        //装备要求进行持有者逻辑赋值
        Equipment e_Data = e.GetComponent<Equipment>();
        // The owner is set before installation so OnBeEquiped sees it.
        e_Data.GetMyOwner(gameObject);        
        // All three type cases are empty; every type is installed the same way.
        switch(e_Data.TypeOfEquipment)
            {
            case Equipment.EquipmentType.Armor:
                break;
            case Equipment.EquipmentType.Engine:
                break;
            case Equipment.EquipmentType.Weapon:
                break;           
            }
        // ByMechanical marks this as the opening install, unlike the Normal installs done in the
        // lab.
        e_Data.OnBeEquiped(Equipment.TypeOfEquipInstall.ByMechanical);
        }
    /// <summary>
    /// 记录角色的默认装甲体和引擎体原型(并告知其所有者)
    /// </summary>
    public void GetMyOriginBodyGear(BasicArmor a,BasicEngine e)
        {
        MyOriginArmor = a;
        MyOriginEngine = e;
        // Both original parts are told their owner here, before either is ever installed.
        MyOriginArmor.GetMyOwner(gameObject);
        MyOriginEngine.GetMyOwner(gameObject);
        }  
        
    //_________________________再机甲车间执行的操作___通过鉴权条件才能进行合理再装备穿戴行为____________
    /// <summary>
    /// //当玩家进入机甲车间时鉴权的相关操作
    /// </summary>
    public void EnterEquipmentActionMode(GameObject mlm)
    {
        //禁止角色行动与维持Idle动画
        TogglePlayerActionPermit(false, mlm);
        // The ban is keyed to the lab object mlm, so leaving must pass the same object.
        SetIdelAnimator();
        Vector3 vec3 = Vector3.zero;
        // Facing decides the weapon's target angle: 0° for Right and 180° about z for Left,
        // tweened over 1 s when the weapon can rotate.
        switch (CharaToward)
        {
            case CharacterToward.Right:
                vec3 = new Vector3(0, 0, 0);
                break;
            case CharacterToward.Left:
                vec3 = new Vector3(0, 0, 180);
                break;
        }
        if (CurrentWeapon && CurrentWeapon.CanRotateNaturally)
        {
            CurrentWeapon.gameObject.transform.DORotate(vec3, 1f);
        }
        // Aim is forced to Vector3.left and both quadrant fields to 2 whatever the facing, so the
        // lab always starts from the same aim state.
        WeaponAimDir = Vector3.left;
        quadrant_Aim = 2;
        quadrant = 2;

        // Armor and engine are told without null checks; the core and weapons only when present.
        ArmorMode.OnEnterMachineLab();
        EngineMode.OnEnterMachineLab();
        if (Weapon01)
        {
            Weapon01.OnEnterMachineLab();
        }
        if (Weapon02)
        {
            Weapon02.OnEnterMachineLab();
        }
        if(CoreMode)
        { CoreMode.OnEnterMachineLab(); }
        // Shield purchase permission is re-checked on entry, then the battle box is hidden.
        CheckIfCanCustomShield();
        UIManager.UIMInstance.ShowBattleStateBox(false, true);
    }
    /// <summary>
    /// //当玩家离开机甲车间时鉴权的相关操作
    /// </summary>
    public void ExitEquipmentActionMode(GameObject mlm)
    {
        // Animation restarts through the same delayed unlock used at startup.
        StartCoroutine(ActiveAnim());
        SetIdelAnimator();
        PlayerMoveState = StateOfPlayerMove.Idle;
        // Lifts only the ban held by mlm; other bans still keep the state at BanAll.
        TogglePlayerActionPermit(true, mlm);
        UIManager.UIMInstance.ShowBattleStateBox(true, true);

        ArmorMode.OnLeaveMachineLab();
        EngineMode.OnLeaveMachineLab();
        if (CoreMode)
        { CoreMode.OnLeaveMachineLab(); }
        if (Weapon01)
        {
            Weapon01.OnLeaveMachineLab();
        }
        if (Weapon02)
        {
            Weapon02.OnLeaveMachineLab();
        }
        // Electricity is re-clamped, since lab changes may have moved CurElecMaxLim.
        CheckCurElecValue();
    }

    //在机甲车间中进行装备更换的方法
    /// <summary>
    /// //穿戴装备+更新文案UI区域
    /// </summary>
    /// <param name="e"></param>
    public void GetNewEqiupment(Equipment equipment)//直接执行的装备穿戴行为,之前如果已经穿戴了对应的装备，则先对现有装备执行卸下操作
    {
        Equipment e = equipment;
        // Owner is set before any unload or install.
        e.GetMyOwner(gameObject);
        switch (e.TypeOfEquipment)
            {
            case Equipment.EquipmentType.Armor:
                // An occupied slot is unloaded first, which also subtracts its mass from
                // TotalMass.
                if (ArmorMode!=null)
                {
                    UnloadEquipment(ArmorMode);
                }
                e.OnBeEquiped(Equipment.TypeOfEquipInstall.Normal);
                break;
            case Equipment.EquipmentType.Engine:
                if (EngineMode!=null)
                {
                    UnloadEquipment(EngineMode);
                }
                e.OnBeEquiped(Equipment.TypeOfEquipInstall.Normal);
                break;
            case Equipment.EquipmentType.Weapon:
                // The lab's selected slot decides which weapon is replaced; any value other than 1
                // or 2 leaves the new weapon uninstalled.
                switch (MachineLabUI.Instance.SelectedWSort)
                {
                    case 1:
                        if(Weapon01!=null)
                        {
                            UnloadEquipment(Weapon01.GetComponent<Equipment>());
                        }
                        e.OnBeEquiped(Equipment.TypeOfEquipInstall.Normal);
                        break;
                    case 2:
                        if(Weapon02!=null)
                        {
                            UnloadEquipment(Weapon02.GetComponent<Equipment>());
                        }
                        e.OnBeEquiped(Equipment.TypeOfEquipInstall.Normal);
                        break;
                }
                break;
            // Core replacement follows the same unload-then-install order.
            case Equipment.EquipmentType.Core:
                if (CoreMode!=null)
                    {
                    UnloadEquipment(CoreMode);
                    }
                e.OnBeEquiped(Equipment.TypeOfEquipInstall.Normal);
                    break;
            }

        //重点：更改了玩家装备状态后需要更新玩家Sprite尺寸和角色UIList
        //视觉点：视角轮换
        CheckSpriteDisplay();
        // After any change, mass and speed penalty are recomputed, UI and animation events are
        // refreshed, and shield purchase permission is re-checked.
        CalculateMoveSpeedPunishment();
        //更新全部UI描述
        UIManager.UIMInstance.UpdatePropertyScan();
        //各部分内容动画更改
        InitAnimEvent();
        //鉴权装备魔改功能
        CheckIfCanCustomShield();
    }

    /// <summary>
    /// 指派玩家当前武器(1->2：2只是备用武器)
    /// </summary>
    public void AssignCurrentWeapon(int index)
    {
        // Slot 1 or 2 becomes current and the other, when present, is stored and kept as
        // UnuseWeapon; any other index changes nothing.
        switch(index)
        {
            case 1:   //原始——>武器1现役，并启用随机瞄准
                CurrentWeapon = Weapon01;
                CurrentWeaponIndex = 1;
                // With no second weapon, UnuseWeapon is cleared so a stale reference does not
                // remain.
                if(Weapon02!=null)
                {
                    Weapon02.BeStored();
                    UnuseWeapon = Weapon02;
                }
                else
                {
                    UnuseWeapon = null;
                }
                break;
            case 2:
                CurrentWeapon = Weapon02;
                CurrentWeaponIndex = 2;
                if(Weapon01!=null)
                {
                    Weapon01.BeStored();
                    UnuseWeapon = Weapon01;
                }
                else
                {
                    UnuseWeapon = null;
                }
                break;

        }
    }
    /// <summary>
    /// 直接统一武器
    /// </summary>
    /// <param name="sortIndex"></param>
    public void DirectSwitchWeaponBySortIndex(int sortIndex)
        {
		}
    protected override void WhenExchangeWeapon()
        {
        base.WhenExchangeWeapon();
        // After the base swap, the weapon box shown is chosen from CurrentWeaponIndex, and only
        // when the other slot holds a weapon.
        switch(CurrentWeaponIndex)
            {
            case 1:
                if (Weapon02)
                    {
                    UIManager.UIMInstance.WeaponStateBoxMng.SwitchWeaponBox(2);
                    }
                break;
            case 2:
                if (Weapon01)
                    {
                    UIManager.UIMInstance.WeaponStateBoxMng.SwitchWeaponBox(1);
                    }
                break;
            }
        }
    //本方法需要在机甲车间鉴权之后触发，并完美衔接编号9中指定武器的架构中——————因为必须要进行装备后才能进行卸载行为...
    /// <summary>
    /// 玩家卸载装备并更新属性
    /// </summary>
    /// <param name="e"></param>
    public void UnloadEquipment(Equipment e)
    {
        // The mass is taken off directly instead of by a full recount, so TotalMass stays right
        // only if this part's mass was counted in it.
        TotalMass -= e.Mass; //省去了很多逻辑计算，直接赋值
        e.OnBeUnloaded(Equipment.TypeOfEquipInstall.Normal);
        CheckIfCanCustomShield();
    }

    //当不同武器放入相同武器状态下，需要将原本武器的参数恢复到初始化状态中(除了更换相关的参数有所不同——设所有武器都以武器不同位后的某个武器的属性为标准则有如下情况)
    //1.同武器组合的武器更换时
    //2.独立性武器状态下放入其它同级武器时
    //3.武器回收时
    //4.所有武器回收时
    /// <summary> 
    /// 从玩家身上直接收回装备
    /// </summary>
    public void TakenAwayEquipment(Equipment e)
        {
        // Null is ignored, so callers can pass empty slots.
        if (e == null) { return; }
        ///不可直接被回收的装备
        if(e.EquipmentID == 20000||e.EquipmentID==30000) { return; }
        // Two fixed equipment IDs return before this point, so this method never unloads or
        // recycles them.
        TotalMass -= e.Mass; //省去了很多逻辑计算，直接赋值
        switch (e.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                e.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                // Removing armor installs the skeleton armor from the lab in its place; removing
                // the engine does the same with the skeleton engine.
                Equipment originArmor = MachineLabUI.Instance.OriginSkeletonArmorGo.GetComponent<Equipment>();
                originArmor.GetMyOwner(gameObject);
                originArmor.OnBeEquiped(Equipment.TypeOfEquipInstall.ByMechanical);
                break;
            case Equipment.EquipmentType.Engine:               
                e.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                Equipment originEngin = MachineLabUI.Instance.OriginSkeletonEngineGo.GetComponent<Equipment>();
                originEngin.GetMyOwner(gameObject);
                originEngin.OnBeEquiped(Equipment.TypeOfEquipInstall.ByMechanical);
                break;
            // A core has no replacement part; the lab's core box is simply cleared.
            case Equipment.EquipmentType.Core:
                e.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                MachineLabUI.Instance.EquippedCoreBox.ClearProperty();
                break;
                
            case Equipment.EquipmentType.Weapon:
                //独立武器状态下我发起了武器收回请求
                if (Weapon01 && e == Weapon01)
                    {
                    MachineLabUI.Instance.EquippedWpBox01.ClearProperty();
                    }
                else
                    {
                    // Any weapon other than Weapon01 clears the second slot's box.
                    MachineLabUI.Instance.EquippedWpBox02.ClearProperty();
                    } //独立性武器下放置武器后的属性矫正
               // The weapon box is refreshed before the weapon is unloaded.
               UIManager.UIMInstance.WeaponStateBoxMng.InitWeaponBoxState(CurrentWeaponIndex);
                e.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                break;
                
        }
        // Recycled after unloading, then the display, weapon rotation, speed penalty, UI and
        // animation events are refreshed.
        MetalMindGameManager.GMInstance.RecycleEquipment(e);
        CheckSpriteDisplay();
        CorrectWeaponRotation();
        CalculateMoveSpeedPunishment();
        //更新全部UI描述
        UIManager.UIMInstance.UpdatePropertyScan();
        //动画更改
        InitAnimEvent();
        //鉴权装备魔改功能
        CheckIfCanCustomShield();
    }

    public void TakenAwayAllGears( )
        {
		// Armor goes first and the engine last; each is swapped for its skeleton part by
		// TakenAwayEquipment.
		TakenAwayEquipment(ArmorMode);
		if (CoreMode) { TakenAwayEquipment(CoreMode); }
        if (Weapon01) { TakenAwayEquipment(Weapon01); }
        if (Weapon02) { TakenAwayEquipment(Weapon02); }
        TakenAwayEquipment(EngineMode);
		}
	//_______________________在角色状态发生变化时对Player参数进行的更新函数，基本都以装备类型来鉴定_________________
	/// <summary>
	/// 统一急剧原型化护甲（更新基础属性）
	/// </summary>
	/// <param name="targetType"></param>
	public void UpdatePropByArmor(BasicArmor ar)
        {
        // Maximums and structure come from the armor; the current shield value is not changed
        // here.
        MaxShieldValue = ar.CurMaxShieldV;
        MaxStructValue = ar.CurMaxStructV;
        StructValue = ar.currentStructV;
        ShieldDmgVoidRate = ar.MyShieldDmgVoidRate;
        }
    public void UpdatePropByEngine(BasicEngine en)
        {
        // Speed and carry weight come from the engine, and the carry limit is then rebuilt with
        // the global rate and clamp.
        OriMoveSpeed = en.MaxSpeed;
        CurMoveSpeed = en.CurMoveSpeed;
        OriMaxCarryWeight = en.MaxCarryWeight;
        EffectOnMaxCarryWeight();
        }
    /// <summary>
    /// 身上更改武器后需要调配玩家角色的瞄准线、武器密集度、角色瞄准速率
    /// </summary>
    /// <param name="weapon"></param>
    public void UpdatePropByWeapon(Weapon.BasicWeapon we)
        {
        // Base rotation speed comes from the weapon, and the current rotation speed is then
        // rebuilt.
        OriWRotateSpeed = we.OriRotateSpeed;
        EffectOnWRotSpeed();
        }
    public void UpdatePropByCore(BasicCore core)
        {

        }
    /// <summary>
    /// 计算护盾总质量 = 当前护盾值 * 单位护盾质量
    /// </summary>
    /// <returns></returns>
    public int CalculateShieldMass()
    {
        // For example 20 shield points × PerShieldMass 1 = 20 mass.
        m_TotalShieldMass = PerShieldMass * ShieldValue;
        return m_TotalShieldMass;
    }

    /// <summary>
    /// 修正角色总重量
    /// </summary>
    public void CalculateTotalMass()
    {
        // Nothing is recomputed until both armor and engine exist, so TotalMass keeps its old
        // value during partial setups.
        if (ArmorMode == null || EngineMode == null)
        {
            return;
        }
        // The mass sum is armor + shields + engine, then each present weapon and the core, then
        // the talent-pool extra.
        int temp = ArmorMode.Mass + CalculateShieldMass() + EngineMode.Mass;
        if (Weapon01 != null)
        {
            temp += Weapon01.Mass;
        }
        if (Weapon02 != null)
        {
            temp += Weapon02.Mass;
        }
        if(CoreMode!=null)
        {
            temp += CoreMode.Mass;
        }
        temp += m_ExtraMassFromTalentPool;
        TotalMass = temp;
        // Equal to the limit counts as not overweight.
        IfOverWeight = TotalMass <= CurMaxCarryWeight ? false : true;
    }
    public int CalcuTempTotalMass(int changedShieldNum)
        {
        // Refreshes TotalMass before adding the change, so callers get a current projection; the
        // change may be negative to test removing shields.
        CalculateTotalMass();
        int temp = TotalMass + changedShieldNum * PerShieldMass;
        return temp;
        }
    /// <summary>
    /// 修正角色移速折损值(主界面和出生区域区分显示修改)
    /// </summary>
    public void CalculateMoveSpeedPunishment()
    {
        // Without armor and engine the method exits with no change, just like CalculateTotalMass.
        if (ArmorMode == null || EngineMode == null)
        {
            return;
        }
        CalculateTotalMass();
        // While overweight, only the warning is shown; the penalty and move speed keep their
        // previous values.
        if (TotalMass <= CurMaxCarryWeight)
        {
            MachineLabUI.Instance.ShowOverWeightWarning(false);
            // Cast to float so the ratio is fractional; 600 of 1000 gives 0.6.
            float temp = (float)TotalMass / CurMaxCarryWeight;
            if (TotalMass > EngineMode.FreeMassThresold)
            {
                // Rounded load percentage × engine rate: 0.6 becomes 60, and with
                // PercentPunishRate 0.005 the penalty is 0.3 unless ChangeableSpeedRate is lower.
                MoveSpeedPunishRate = Mathf.RoundToInt(temp * 100)
                    * EngineMode.PercentPunishRate;
                if (MoveSpeedPunishRate > EngineMode.ChangeableSpeedRate)
                {
                    MoveSpeedPunishRate = EngineMode.ChangeableSpeedRate;
                }
            }
            else
            {
                MoveSpeedPunishRate = 0;
            }
            //发生范围改变时判定移速减益值
            OriMoveSpeed = (1 - MoveSpeedPunishRate) * EngineMode.MaxSpeed;
            // The engine then pulls the new base speed into its current speed.
            EngineMode.UpdateMoveSpeed();
            UIManager.UIMInstance.UpdatePropertyScan();
        }
        else
        {
            MachineLabUI.Instance.ShowOverWeightWarning(true);
        }
    }

    /// <summary>
    /// 根据装备计算重量，选择卸下护盾或直接装载
    /// </summary>
    /// <param name="eq"></param>
    public void CheckEquipmentMassThenEquip(Equipment eq)//调用的各种Effect类内部接口统一目的基于：预计装备后ShieldValue是否会超过合理质量…)
        {
        Equipment e = eq;
        // Both start at −1 and are overwritten right away with the current mass and carry limit,
        // which the switch may then replace with projected values.
        int totalM = -1;
        int payLoad = -1;
        CalculateTotalMass();
        totalM = TotalMass;
        payLoad = CurMaxCarryWeight;
        // Shield points that must go no matter what because the new armor's cap is lower; 0 for
        // every non-armor type.
        int autoKillNum = 0;
        switch (e.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                // The new armor's shield cap after GlobalMaxShieldVRate and clamping; shields
                // above it must be dropped.
                int expectShieldNum = CalculateExpectShieldNum(
                                        eq.GetComponent<BasicArmor>().OriMaxShieldValue);
                if(ShieldValue>expectShieldNum)
                    {
                    // For example, 30 shield points against a new cap of 20 gives 10 points to
                    // drop; both branches then project mass with the armor swapped.
                    autoKillNum = ShieldValue - expectShieldNum;
                    totalM = TotalMass - ArmorMode.Mass + e.Mass;
                    }
                else
                    {
                    totalM = TotalMass - ArmorMode.Mass + e.Mass;
                    }
                break;
            case Equipment.EquipmentType.Engine:
                BasicEngine tarEngine = eq.GetComponent<BasicEngine>();
                // The projected mass swaps the engine, and the limit becomes the new engine's
                // carry weight after the rate and clamp.
                totalM = TotalMass - EngineMode.Mass + e.Mass;
                payLoad = CalculateExpectPayload(tarEngine.MaxCarryWeight);
                break;
            case Equipment.EquipmentType.Weapon:
                // Weapon mass is projected for the slot chosen in the lab; an empty slot just adds
                // the new mass.
                switch(MachineLabUI.Instance.SelectedWSort)
                    {
                    case 1:
                        if (Weapon01 == null)
                        {
                            totalM = TotalMass + e.Mass;
                        }
                        else
                        {
                            totalM = TotalMass - Weapon01.Mass + e.Mass;
                        }
                        break;
                    case 2:
                        if (Weapon02 == null)
                        {
                            totalM = TotalMass + e.Mass;
                        }
                        else
                        {
                            totalM = TotalMass - Weapon02.Mass + e.Mass;
                        }
                        break;
                    }
                break;
            case Equipment.EquipmentType.Core:
                // A missing core adds the new mass; an existing one is swapped.
                if(CoreMode == null)
                    {
                    totalM = TotalMass + e.Mass;
                    }
                else
                    {
                    totalM = TotalMass - CoreMode.Mass + e.Mass;
                    }
                break;
            }
        //----------------对总量进行评估---------------
        if (totalM > payLoad)
        {
            //超重了则需要卸载本体或者卸载护盾
            //卸载护盾---所需要卸载的质量-》所需卸载的重量 / 单位护盾重量 = 所卸载护盾量
            int unloadShield = (totalM-payLoad ) / PerShieldMass;
            // If shields can cover the excess, the lab prompts to unload and the item is parked;
            // otherwise the change is refused with a tip.
            if (unloadShield<=ShieldValue)
            {
                //向用户发起卸载或拒绝的提示
                    //对卸载数据进行汇总
                if(unloadShield<autoKillNum)
                {
                    // Takes the larger of the weight-driven and cap-driven counts, so both limits
                    // are met.
                    unloadShield = autoKillNum;
                }
                MachineLabUI.Instance.ShieldActManager.AutoUnloadShieldTipWhenChangeE(unloadShield);
                // Parked until UnloadAndEquip runs after the player confirms.
                EquipmentToBeEquipped = eq;
            }
            else //如果超重并且卸载shield依然达不到为处理卸载负重，则直接请求执行取消操作
            {
                //向用户发起取消更改的提示
                UIManager.UIMInstance.ShowCantEquipTip();
            }
        }
        else
        {
            // Even within the weight limit, new armor with a lower shield cap still needs shields
            // dropped first.
            if(e.TypeOfEquipment == Equipment.EquipmentType.Armor)
                {
                int expectShieldNum = CalculateExpectShieldNum(
                            eq.GetComponent<BasicArmor>().OriMaxShieldValue);
                // Only the excess over the new cap is unloaded; at or below it the armor is
                // equipped directly.
                if (ShieldValue > expectShieldNum)
                    {
                    //卸载相应数目的护盾
                    int unloadShield = ShieldValue - expectShieldNum;
                    MachineLabUI.Instance.ShieldActManager.AutoUnloadShieldTipWhenChangeE(unloadShield);
                    EquipmentToBeEquipped = eq;
                    }
                else
                    {
                    //直接执行装备更改操作
                    MachineLabUI.Instance.StartActingEquipment(eq, MachineLabUI.TypeOfCurCommand.Equip);
                    }
                }
            else
                {
                // Non-armor items within the limit are equipped at once.
                MachineLabUI.Instance.StartActingEquipment(eq, MachineLabUI.TypeOfCurCommand.Equip);
                }
            //不需要卸载其他任何装备加入新的装备
        }
    }

    /// <summary>
    /// 在卸载机甲体时检测单位护盾是否会超过最大承载盾量，如果会，则直接返回计算后的卸载护盾数
    /// </summary>
    public int CheckUnloadShieldNumWhenUnloadArmor ()
        {
        int temp = 0;
        // Shields above the original armor's cap are the amount to drop; 0 when at or under it.
        if (ShieldValue > MyOriginArmor.CurMaxShieldV)
            {
            temp = ShieldValue - MyOriginArmor.CurMaxShieldV;
            }
        return temp;
        }
    /// <summary>
    /// 使用初始装甲体替换现在的装甲体
    /// </summary>
    public void ReplaceArmorWithOrigin ()
        {
        //给MachineUIListen提示，需要截停参数后卸载那么多护盾，然后再装备新装备...
        EquipmentToBeEquipped = MachineLabUI.Instance.OriginSkeletonArmor;
        // Every shield point is unloaded, not just the excess, before the skeleton armor goes on.
        MachineLabUI.Instance.ShieldActManager.UnloadAllShieldWhenUnloadArmor(ShieldValue);
        }
    /// <summary>
    /// 使用初始引擎体替换掉现在的引擎体
    /// </summary>
    public void ReplaceEngineWithOrigin ()
        {
        // The skeleton engine is equipped at once, without a mass check or prompt.
        EquipmentToBeEquipped = MachineLabUI.Instance.OriginSkeletonEngine;
        MachineLabUI.Instance.StartActingEquipment(EquipmentToBeEquipped, MachineLabUI.TypeOfCurCommand.Equip);
        }

    /// <summary>
    /// 引导性操作加满盾量(提示需要装载到最大单位盾量...)
    /// </summary>
    public IEnumerator GuideToAddShield()
        {
        // With no shield capacity, nothing is added and only the speed penalty is recomputed.
        if (MaxShieldValue > 0)
        {
            // A call while a fill is running turns the flag off, so the running loop stops and
            // this call skips its own loop.
            IsAddingShield = (!IsAddingShield);
            // Starts at the current mass; each pass replaces it with the mass after one more step.
            int expectWeight = TotalMass;//建议重量
            while (IsAddingShield)
            {
                // Projected mass after one step; for example TotalMass 900, MaxShieldValue 50 and
                // PerShieldMass 1 give 900 + 5 = 905.
                expectWeight = TotalMass + (int)(MaxShieldValue * m_ShieldAddingRate) * PerShieldMass;
                if (expectWeight <= CurMaxCarryWeight)
                {
                    // A full step is added only if it stays within MaxShieldValue; otherwise the
                    // last partial step tops up to the max and the loop ends.
                    if (ShieldValue + (int)(MaxShieldValue * m_ShieldAddingRate) <= MaxShieldValue)
                    {
                        ShieldValue += (int)(MaxShieldValue * m_ShieldAddingRate);
                        TotalMass += (int)(MaxShieldValue * m_ShieldAddingRate) * PerShieldMass;
                        UIManager.UIMInstance.UpdatePropertyScan();
                        MachineLabUI.Instance.UpdateAllPropertyBar();
                    }
                    else
                    {
                        // For example, shield 48 of 50 adds 2 and stops.
                        int lastShieldV = MaxShieldValue - ShieldValue;
                        ShieldValue += lastShieldV;
                        TotalMass += lastShieldV * PerShieldMass;
                        UIManager.UIMInstance.UpdatePropertyScan();
                        MachineLabUI.Instance.UpdateAllPropertyBar();
                        IsAddingShield = false;
                    }
                }
                else//加到超出载重时
                {
                    // When the next step would overload, as many points as still fit are added,
                    // capped at MaxShieldValue, and the loop ends.
                    if (ShieldValue < MaxShieldValue && TotalMass < CurMaxCarryWeight)
                    {
                        // Integer division: 7 spare mass with PerShieldMass 2 adds 3 points.
                        int lastShieldNum = ((CurMaxCarryWeight - TotalMass) / PerShieldMass);
                        if (ShieldValue + lastShieldNum > MaxShieldValue)
                        {
                            lastShieldNum = MaxShieldValue - ShieldValue;
                        }
                        ShieldValue += lastShieldNum;
                        TotalMass += lastShieldNum * PerShieldMass;
                        UIManager.UIMInstance.UpdatePropertyScan();
                        MachineLabUI.Instance.UpdateAllPropertyBar();
                    }
                    IsAddingShield = false;
                }
                // One step every 0.5 s, so a fill from empty at 10% per step takes about 5 s.
                yield return new WaitForSeconds(0.5f);
            }
        }
        // The speed penalty is recomputed once after the loop, not after each step.
        CalculateMoveSpeedPunishment();
    }
    /// <summary>
    /// 直接加满盾量AddShieldToMax
    /// </summary>
    public int AddShieldOnce(int shieldNum)
        {
        // The requested count is cut first by carry weight and then by shield capacity; the count
        // actually added is returned.
        int finalShieldCount =shieldNum;
        int future = CalcuTempTotalMass(shieldNum);
        // Projects the mass with all requested points added.
        if(future>CurMaxCarryWeight)
            {
            int extra =future - CurMaxCarryWeight;
            // Removes enough points to cover the overage, rounded up so the result fits: 5 over
            // with PerShieldMass 2 removes 3; never below 0.
            finalShieldCount = Mathf.Max(0, shieldNum - Mathf.CeilToInt((float)extra / PerShieldMass));
            }
        else
            {
            finalShieldCount = shieldNum;
            }
        //加盾不能超过最大容量上限
        if (ShieldValue + finalShieldCount > MaxShieldValue)
            {
            // Capacity cap applied after the weight cap: shield 45 of 50 allows at most 5.
            finalShieldCount = MaxShieldValue - ShieldValue;
            }
        //受重影响，玩家仅部分加护盾
        ShieldValue += finalShieldCount;
        // After the change, mass, speed penalty, HP ratio, UI, purchase permission and
        // shield-keyed LTW lists are all refreshed.
        CalculateTotalMass();
        CalculateMoveSpeedPunishment();
        CalculateHPRate();
        UIManager.UIMInstance.UpdatePropertyScan();
        MachineLabUI.Instance.UpdateAllPropertyBar();
        CheckIfCanCustomShield();
        TriggerLTWPAbByShieldNum();
        // Callers can compare this with the request to see how many points were refused.
        return finalShieldCount;
        }

    //根据生命值比例，判定是否需要在界外Updata储存区域生命值简标中提醒警告状态
    public override  void CalculateHPRate()
        {
        base.CalculateHPRate();
        // At 30% or less of max structure both warnings turn on; for example 30 of 100 shows them.
        if(StructValue*1.0f/MaxStructValue<=0.3f)
            {
            UIManager.UIMInstance.LowStructCautionEffect.gameObject.SetActive(true);
            MachineLabUI.Instance.StructCautionImg.gameObject.SetActive(true);
            }
        else
            {
            // Above 30%, both are hidden only if the battle warning is active.
            if(UIManager.UIMInstance.LowStructCautionEffect.gameObject.activeInHierarchy)
                {
                UIManager.UIMInstance.LowStructCautionEffect.gameObject.SetActive(false);
                MachineLabUI.Instance.StructCautionImg.gameObject.SetActive(false);
                }
            }
        }
    //判定指定护盾数目计算护盾增长数值的外部接口
    public int CalculateAddToMaxShieldNum(int expectMaxShield)
    {
        // Starts from the free shield capacity; an expectMaxShield of −1 means no extra cap.
        int testNum = MaxShieldValue - ShieldValue;
        if (expectMaxShield != -1)
        {
            testNum = testNum >= expectMaxShield ? expectMaxShield : testNum;
        }
        // Projected mass with testNum points; if it is over the limit, whole points covering the
        // excess are removed.
        int temp1 = CalcuTempTotalMass(testNum);
        if (temp1 > CurMaxCarryWeight)
        {
            // Integer division: an excess of 5 with PerShieldMass 2 removes 2 points.
            int subNum = (temp1 - CurMaxCarryWeight) / PerShieldMass;
            testNum -= subNum;
        }
        return testNum;
    }
    public int CalculateAddToMaxShieldNum()
    {
        // The parameterless overload uses −1, so only capacity and weight limit the result.
        return CalculateAddToMaxShieldNum(-1);
    }
    public void AddShieldToMaxOnce()
        {
        // Fills as much as capacity and weight allow, with AddShieldOnce applying its own checks
        // as well.
        AddShieldOnce(CalculateAddToMaxShieldNum());
        }

    /// <summary>
    /// 替换护盾
    /// </summary>
    public void UnloadAndEquip(int num)
        {
        // The parked item is equipped after the unload, then cleared; it must have been set first.
        UnloadShield(num);
        MachineLabUI.Instance.StartActingEquipment(EquipmentToBeEquipped,MachineLabUI.TypeOfCurCommand.Equip);
        EquipmentToBeEquipped = null;
		}
    /// <summary>
    ///Player[Ctr].UnloadShield 卸载护盾（统一用这一个函数方法）
    /// </summary>
    public void UnloadShield(int num)
    {
        // The value floors at 0 when more is removed than exists.
        if (ShieldValue - num >= 0)
        {
            ShieldValue -= num;
        }
        else
        {
            ShieldValue = 0;
        }
        // Mass, speed penalty and shield-keyed LTW lists follow the new value.
        CalculateTotalMass();
        CalculateMoveSpeedPunishment();
        TriggerLTWPAbByShieldNum();
        UIManager.UIMInstance.UpdatePropertyScan();
        // The property bar is skipped while an equip is pending, since UnloadAndEquip and the
        // equip that follows refresh state again.
        if (EquipmentToBeEquipped == null)
        {
            MachineLabUI.Instance.UpdateAllPropertyBar();
        }
        //鉴权SM数目是否足够购买一个护盾
        CheckIfCanCustomShield();
    }
    public void CheckIfCanCustomShield()
    {
        //根据具体情况判断护盾是否允许被拆卸
        //所需SM小于目前持有SM 并且 玩家当前护盾量为 0
        if (ShieldValue == 0 &&
            UIManager.UIMInstance.ShieldActPanel.GetComponent<ShieldActionManager>().Param_SMToShield > CurrencyMng.CurrencyMngIns.SynMetalNum) //如果是正数，让余额减去SM购买价，判断余额是否为负
        {
            // Shield actions are disabled only when no shield is held and the shield price exceeds
            // the currency; otherwise they stay enabled so held shields can still be unloaded.
            MachineLabUI.Instance.ShieldActManager.ToggleActionPermission(false);
        }
        else
        {
            MachineLabUI.Instance.ShieldActManager.ToggleActionPermission(true);
        }
    }

    //____________________________当武器进行穿戴与卸载时_____武器切换状态相关判定
    public void CheckIfNeedExchangeWeapon()
    {
        //如果在cw1仅有一个武器时，且当前武器为Weapon02，则需要切换到Weapon01
        if (Weapon01 && Weapon02 == null)
        {
            // With only Weapon01 left but slot 2 current, the only weapon is brought out.
            if (CurrentWeaponIndex == 2)
            {
                CheckToOpenTheOnlyWeapon();
            }
        }
        else if (Weapon01 == null && Weapon02 && CurrentWeaponIndex == 1)
        {
            // The mirror case: only Weapon02 exists and slot 1 is current.
            CheckToOpenTheOnlyWeapon();
        }
    }
    public override void UpdateAtkPropertyByEffect()
        {
        base.UpdateAtkPropertyByEffect();
        // Uses CurrentWeapon without a null check, so a weapon must be current whenever attack
        // properties are updated.
        UpdateNewWRotSpd(CurrentWeapon.OriRotateSpeed);
        }
    /// <summary>
    /// 根据天赋池增加额外质量值(减益重量)
    /// </summary>
    /// <param name="massValue"></param>
    public void AddExtraMassFromTalentPool(int massValue)
        {
        // The extra is stored first; CalculateTotalMass then recounts TotalMass from parts plus
        // the stored extra whenever armor and engine exist.
        m_ExtraMassFromTalentPool += massValue;
        TotalMass += m_ExtraMassFromTalentPool;
        CalculateTotalMass();
        CalculateMoveSpeedPunishment();
        MachineLabUI.Instance.UpdateAllPropertyBar();
        }
    public void RemoveExtraMassFromTalentPool(int massValue)
        {
        // The removal is the mirror of the add; mass and speed penalty are then recomputed from
        // the stored extra.
        m_ExtraMassFromTalentPool -= massValue;
        TotalMass -= m_ExtraMassFromTalentPool;
        CalculateTotalMass();
        CalculateMoveSpeedPunishment();
        MachineLabUI.Instance.UpdateAllPropertyBar();
        }
    /// <summary>
    /// 事前鉴权最大载重
    /// </summary>
    /// <param name="expectCarryWeight"></param>
    /// <returns></returns>
    public int CalculateExpectPayload(int expectCarryWeight)
        {
        // For example 800 × 1.5 = 1200, inside 200..10000, so 1200 is returned; 100 × 1 would
        // return the floor of 200.
        tempMaxCarryWeight = (int)(expectCarryWeight * GlobalMaxCarryWeightRate);
        if (tempMaxCarryWeight > MaxCarryWeightUpperLim) { expectCarryWeight = MaxCarryWeightUpperLim; }
        else if (tempMaxCarryWeight < MaxCarryWeightLowerLim) { expectCarryWeight = MaxCarryWeightLowerLim; }
        else { expectCarryWeight = tempMaxCarryWeight; }
        return expectCarryWeight;
        }
    /// <summary>
    /// Turns the new and previous buff values into multipliers, divides the old one out and applies
    /// the new one to the rate-scaled base, then clamps.
    /// </summary>
    public int CalculateExpectPayload(PropertyBuff payloadBuff,float effectValue, float lastEffectValue)
        {
        switch (payloadBuff.BuffTotalType)
            {
            case Buff.TotalTypeOfBuff.PropertyBuff:
                //+1的过程实际上就是“百分比计算+Buff函数两个过程同时压缩在”
                if (payloadBuff.ValueType == PropertyBuff.TypeOfValue.Positive)
                {//effectValue原本代表mass减小百分比， lastMass是上一次减小的百分比
                    // Positive buff: 0.2 becomes ×1.2. With previous 0.1 (×1.1) and base 1000, the
                    // result is round(1000 / 1.1 × 1.2) = 1091.
                    effectValue += 1;
                    lastEffectValue += 1;
                }
                else
                {
                    // Reducing direction: 0.2 becomes ×0.8; the 0.01 floor keeps the divisor
                    // positive when the value is 1 or more.
                    effectValue = 1 - effectValue;
                    effectValue = effectValue > 0 ? effectValue : 0.01f;

                    lastEffectValue = 1 - lastEffectValue;
                    lastEffectValue = lastEffectValue > 0 ? lastEffectValue : 0.01f;
                }
                break;
            case Buff.TotalTypeOfBuff.PropertyDebuff:
                //+1的过程实际上就是“百分比计算+Buff函数两个过程同时压缩在”
                if (payloadBuff.ValueType == PropertyBuff.TypeOfValue.Positive)
                {
                    effectValue = 1 - effectValue;
                    effectValue = effectValue > 0 ? effectValue : 0.01f;
                    lastEffectValue = 1 - lastEffectValue;
                    lastEffectValue = lastEffectValue > 0 ? lastEffectValue : 0.01f;
                }
                else
                {
                    // A debuff of negative type increases the limit, mirroring the positive buff
                    // case.
                    effectValue += 1;
                    lastEffectValue += 1;
                }
                break;
        }
        // Rounded to the nearest int, then clamped to the carry-weight bounds.
        tempMaxCarryWeight = Mathf.RoundToInt(OriMaxCarryWeight * GlobalMaxCarryWeightRate/lastEffectValue * effectValue);
        if (tempMaxCarryWeight > MaxCarryWeightUpperLim)
        { tempMaxCarryWeight = MaxCarryWeightUpperLim; }
        else if (tempMaxCarryWeight < MaxCarryWeightLowerLim)
        { tempMaxCarryWeight = MaxCarryWeightLowerLim; }
        return tempMaxCarryWeight;
        }
    /// <summary>
    /// 启动前鉴权最大护盾值
    /// </summary>
    /// <param name="expectOriginShieldNum"></param>
    /// <returns></returns>
    public int CalculateExpectShieldNum(int expectOriginShieldNum)
    {
        // Scales by GlobalMaxShieldVRate, truncates, then clamps to the current armor's shield
        // bounds; ArmorMode must exist.
        int temp = (int)(expectOriginShieldNum * GlobalMaxShieldVRate);
        if (temp > ArmorMode.MaxShieldVUpperLim) { expectOriginShieldNum = ArmorMode.MaxShieldVUpperLim; }
        else if (temp < ArmorMode.MaxShieldVLowerLim) { expectOriginShieldNum = ArmorMode.MaxShieldVLowerLim; }
        else { expectOriginShieldNum = temp; }
        return expectOriginShieldNum;
    }
    //回复角色到最初初始状态（方便过后的Player得到赋值）//什么武器等不需要记录。这些武器的方法从另外的角度的得到了Effect类属性的再次赋值...
    public void RecoverEquipmentToOrigin()
        {
        //---------------------------卸载并更新相关参数---------------------
        if (Weapon01) { TakenAwayEquipment(Weapon01); }
        if (Weapon02) { TakenAwayEquipment(Weapon02); }
        if(CoreMode) { TakenAwayEquipment(CoreMode); }
        // Weapons and core go first, then armor and engine, each swapped for its skeleton part
        // where one exists.
        TakenAwayEquipment(ArmorMode);
        TakenAwayEquipment(EngineMode);
        }

    //3.同时刻相关参数修正：
    public override  void EffectOnMoveSpeed()
    {
        // Move speed is recomputed by the engine from the player's stats.
        EngineMode.UpdateMoveSpeed();
    }
    public  override   void EffectOnPerHitDamage()
    {
        // Per-hit damage and attack speed are recomputed only on the current weapon; the stored
        // weapon updates when it becomes current.
        if (CurrentWeapon)
        {
            CurrentWeapon.UpdatePerHitDamage();
        }
    }
    public  override   void EffectOnAtkSpeed()
    {
        if (CurrentWeapon)
        {
            CurrentWeapon.UpdateAtkSpeed();
        }
    }
    public override  void EffectOnCritDmg()
    {
        base.EffectOnCritDmg();
    }
    public  override   void EffectOnCritChance()
    {
        base.EffectOnCritChance();
    }

    public override  void EffectOnAccuracy()
    {
        base.EffectOnAccuracy();
    }
    public  override   void EffectOnDmgVoidRate()
    {
        // Damage reduction is recomputed by the armor.
        ArmorMode.UpdateDmgVoidRate();
    }
    public void EffectOnHeatIncrease()
    {
        if (CurrentWeapon)
        {
            CurrentWeapon.UpdateHeatIncrease();
        }
    }
    //从当前武器激活直到过热总持续时间（不包括Buff效果）
    public void EffectOnOverHeatTimeTake()
    {
        if (CurrentWeapon)
        {
            CurrentWeapon.UpdateOverHeatTimeTake();
        }
    }
    /// <summary>
    /// 当情况过热时，角色自身的热量伤害比率
    /// </summary>
    public   void EffectOnOHSelfDmgRate()
    {
        // Multiplicative: 0.01 × 4 = 0.04, clamped down to 0.03; 0.01 × 0.05 = 0.0005, raised to
        // 0.001.
        tempOHSelfDmgRate = OriOHSelfDmgRate * GlobalOHSelfDmgRateRate;
        if(tempOHSelfDmgRate>OHSelfDmgRateUpperLim)
        {
            CurOHSelfDmgRate = OHSelfDmgRateUpperLim;
        }
        else if(tempOHSelfDmgRate<OHSelfDmgRateLowerLim)
        {
            CurOHSelfDmgRate = OHSelfDmgRateLowerLim;
        }
        else
        {
            CurOHSelfDmgRate = tempOHSelfDmgRate;
        }
    }
    /// <summary>
    /// 主动散热技能的掌管器
    /// </summary>
    public void EffectOnActDissHeatRate()
    {
        // Additive: 0.3 + 0.8 = 1.1, clamped to 1, so one cooling clears all heat.
        tempActDissHeatRate = OriActDissHeatRate + GlobalActDissHeatRateDeltaV;
        if (tempActDissHeatRate > ActDissHeatRateUpperLim)
        {
            CurActDissHeatRate = ActDissHeatRateUpperLim;
        }
        else if (tempActDissHeatRate < ActDissHeatRateLowerLim)
        {
            CurActDissHeatRate = ActDissHeatRateLowerLim;
        }
        else
        {
            CurActDissHeatRate = tempActDissHeatRate;
        }
    }
    /// <summary>
    /// 主动散射CD管理器
    /// </summary>
    public void EffectOnActDissHeatCD()
    {
        // Multiplicative: 6 × 0.25 = 1.5, raised to the 2 s floor.
        tempActDissHeatCD = OriActDissHeatCD * GlobalActDissHeatCDRate;
        if (tempActDissHeatCD > ActDissHeatCDUpperLim)
        {
            CurActDissHeatCD = ActDissHeatCDUpperLim;
        }
        else if (tempActDissHeatCD < ActDissHeatCDLowerLim)
        {
            CurActDissHeatCD = ActDissHeatCDLowerLim;
        }
        else
        {
            CurActDissHeatCD = tempActDissHeatCD;
        }
    }

    /// <summary>
    /// 当前电量恢复最大级限管理
    /// </summary>
    public void EffectOnElecMaxLim()
    {
        // Additive: 25 + 10 = 35, within 25..500; 25 − 5 = 20 is raised to 25.
        tempElectMaxLim = OriElecMaxLim + GlobalElecMaxLimDeltaV;
        if (tempElectMaxLim > ElecMaxLimUpperLim)
        {
            CurElecMaxLim = ElecMaxLimUpperLim;
        }
        else if (tempElectMaxLim < ElecMaxLimLowerLim)
        {
            CurElecMaxLim = ElecMaxLimLowerLim;
        }
        else
        {
            CurElecMaxLim = tempElectMaxLim;
        }
    }
    /// <summary>
    /// 当前电量恢复效率值管理器
    /// </summary>
    public void EffectOnElecRecover()
    {
        // Additive: 0.5 − 1 = −0.5 is raised to 0; 0.5 + 20 = 20.5 is cut to 10.
        tempElectRecover = OriElecRecover + GlobalElecRecoverDeltaV;
        if (tempElectRecover > ElecRecoverUpperLim)
        {
            CurElecRecover = ElecRecoverUpperLim;
        }
        else if (tempElectRecover < ElecRecoverLowerLim)
        {
            CurElecRecover = ElecRecoverLowerLim;
        }
        else
        {
            CurElecRecover = tempElectRecover;
        }
    }
    /// <summary>
    /// 当前激活技能强度值管理器
    /// </summary>
    public void EffectOnAAbStrength()
    {
        // Additive strength clamped to 0..300; for example 100 + 250 = 350 becomes 300.
        tempAAbStrength = OriAAbStrength + GlobalAAbStrengthDeltaV;
        if (tempAAbStrength > AAbStrengthUpperLim)
        {
            CurAAbStrength = AAbStrengthUpperLim;
        }
        else if (tempAAbStrength < AAbStrengthLowerLim)
        {
            CurAAbStrength = AAbStrengthLowerLim;
        }
        else
        {
            CurAAbStrength = tempAAbStrength;
        }
        //根据情况刷新角色当前主动技能强度等级
        switch (CurAAbStrength / m_preLvAAbStrength)
        {
            // Integer division by 100: 99 gives 0 for Lv1, 150 gives 1 for Lv2, and 250 or 300
            // give 2 or 3, both Lv3.
            case 0:
                CurAAbLevel = BasicBEActiveAb.LevelOfAAb.Lv1;
                break;
            case 1:
                CurAAbLevel = BasicBEActiveAb.LevelOfAAb.Lv2;
                break;
            case 2:
                CurAAbLevel = BasicBEActiveAb.LevelOfAAb.Lv3;
                break;
            case 3:
                CurAAbLevel = BasicBEActiveAb.LevelOfAAb.Lv3;
                break;
        }
         
        //对目前装备了的所有装备的主动技能强度刷新
        ArmorMode.UpdateAAbLvByStrength(CurAAbLevel);
        // The new level is pushed to both body parts, then the strength-keyed LTW lists fire.
        EngineMode.UpdateAAbLvByStrength(CurAAbLevel);
        TriggerLTWPAbByAAbStrength();
        //对于某些UI进行一定的刷新操作以反应这些操作后果
        if(MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.activeInHierarchy)
        {
            // Skill colours refresh only while the equipped detail panel is open, and the
            // inventory panel only while both are open.
            MachineLabUI.Instance.EquippedGearDetailPanel.UpdateSkillColor();
            if(MachineLabUI.Instance.InventoryDetailPanel.gameObject.activeInHierarchy)
            {
                MachineLabUI.Instance.InventoryDetailPanel.UpdateSkillColor();
            }
        }
        if (MachineLabUI.Instance.ScanInfoManager.IsPropertyPanelOpen)
        {
            MachineLabUI.Instance.ScanInfoManager.UpdatePropTotalScanBox();
        }
        // The combat HUD AAb info is refreshed every time.
        MachineLabUI.Instance.UpdateCombatHUDAAbInfor();
    }
    public void EffectOnMaxCarryWeight()
    {
        // Rounded to the nearest int, then clamped; 1000 × 0.55 = 550, within 200..10000.
        tempMaxCarryWeight = Mathf.RoundToInt(OriMaxCarryWeight * GlobalMaxCarryWeightRate);
        if (tempMaxCarryWeight > MaxCarryWeightUpperLim)
        { CurMaxCarryWeight = MaxCarryWeightUpperLim; }
        else if (tempMaxCarryWeight < MaxCarryWeightLowerLim)
        { CurMaxCarryWeight = MaxCarryWeightLowerLim; }
        else { CurMaxCarryWeight = tempMaxCarryWeight; }
        //属性栏需要重新计算属重，避免因文本没更新造成显示错误
        CalculateTotalMass();
        // Mass is recounted first so IfOverWeight matches the new limit before the bars are
        // redrawn.
        MachineLabUI.Instance.UpdateAllPropertyBar();
    }
    public void EffectOnChargeTime()
        {
        if(CurrentWeapon!=null)
            {
            CurrentWeapon.UpdateChargeTime();
            }

        }
    /// <summary>
    /// 玩家角色自动管控构件伤害系数
    /// </summary>
    public void EffectOnAmDmgRate()
    {
        // Multiplicative: 1 × 12 = 12 is cut to 10; 1 × 0.1 = 0.1 is raised to 0.2.
        tempAmDmgRate = OriAmDmgRate * GlobalAmDmgRate;
        if (tempAmDmgRate > AmDmgRateUpperLim)
        {
            CurAmDmgRate = AmDmgRateUpperLim;
        }
        else if (tempAmDmgRate < AmDmgRateLowerLim)
        {
            CurAmDmgRate = AmDmgRateLowerLim;
        }
        else
        {
            CurAmDmgRate = tempAmDmgRate;
        }
        //该系数只影响该构装体的伤害能力
    }
    /// <summary>
    /// 玩家最大护盾值控制器
    /// </summary>
    public void EffectOnMaxShieldV()
        {
        // The original armor is updated too, so stage-completion refills use its current cap.
        ArmorMode.UpdateMaxShieldV();
        MyOriginArmor.UpdateMaxShieldV();
        }
    public void EffectOnMaxStructV()
        {
        // Only the equipped armor's structure maximum is updated.
        ArmorMode.UpdateMaxStructV();
        }
    //4.保持在for循环中依次执行相关参数的值更改
    //所有自动构件参数相关函数：
    public void AddAmToMyAutomata(Automata am)
        {
        // Duplicates are skipped, and IfHasAm is recomputed from the count afterwards.
        if (!MyAutomataList.Contains(am))
            {
            MyAutomataList.Add(am);
            }
        IfHasAm = MyAutomataList.Count> 0 ? true : false;
        // An automaton without a MovementAction is kept only in the master list.
        if (am.MovementAction)
            {
            switch (am.MovementAction.MotionType)
                {
                // Attendants and satellites join their sub-lists; FixedPos and Custom join none.
                case BasicAutomataMoveAction.TypeOfMotion.Attendant:
                    AddToAttdAmList(am);
                    break;
                case BasicAutomataMoveAction.TypeOfMotion.Satellite:
                    AddToSatelliteAmList(am);
                    break;
                case BasicAutomataMoveAction.TypeOfMotion.FixedPos:
                    break;
                case BasicAutomataMoveAction.TypeOfMotion.Custom:
                    break;
                }
            }
        }
    public void RemoveAmFromMyAutomata(Automata am)
        {
        // Removal mirrors the add, taking the automaton out of its sub-list by motion type.
        if (MyAutomataList.Contains(am))
            {
            MyAutomataList.Remove(am);
            }
        IfHasAm = MyAutomataList.Count > 0 ? true : false;
        if (am.MovementAction)
            {
            switch (am.MovementAction.MotionType)
                {
                case BasicAutomataMoveAction.TypeOfMotion.Attendant:
                    RemoveFromAttdAmList(am);
                    break;
                case BasicAutomataMoveAction.TypeOfMotion.Satellite:
                    RemoveSatelliteAmList(am);
                    break;
                case BasicAutomataMoveAction.TypeOfMotion.FixedPos:
                    break;
                case BasicAutomataMoveAction.TypeOfMotion.Custom:
                    break;
                }
            }
        }
    public void AddToAttdAmList(Automata am)
        {
        // These sub-list helpers skip duplicates on add and absent items on remove.
        if (!AttendantAmList.Contains(am))
            {
            AttendantAmList.Add(am);
            }
        }
    public void RemoveFromAttdAmList(Automata am)
        {
        if (AttendantAmList.Contains(am))
            {
            AttendantAmList.Remove(am);
            }
        }
    public void AddToSatelliteAmList(Automata am)
        {
        if (!SatelliteAmList.Contains(am))
            {
            SatelliteAmList.Add(am);
            }
        }
    public void RemoveSatelliteAmList(Automata am)
        {
        if (SatelliteAmList.Contains(am))
            {
            SatelliteAmList.Remove(am);
            }
        }
    public void AddToFilpAutomata(AutomataAttendantFollowAction aafa)
        {
        // Follow actions listed here are re-seated on teleports and re-oriented on body flips.
        if (!AttdAmMoveActList.Contains(aafa))
            {
            AttdAmMoveActList.Add(aafa);
            }
        }
    public void RemoveFilpAutomata(AutomataAttendantFollowAction aafa)
        {
        if (AttdAmMoveActList.Contains(aafa))
            {
            AttdAmMoveActList.Remove(aafa);
            }
        }
    public void AddToRelAtkAmList(BasicAutomataAtkAction baaa)
        {
        // Automata listed here begin attacking when TriggerExtraSpecialFunc runs.
        if (!TriAtkAmActList.Contains(baaa))
            {
            TriAtkAmActList.Add(baaa);
            }
        }
    public void RemoveFromAtkAmList(BasicAutomataAtkAction baaa)
        {
        if (TriAtkAmActList.Contains(baaa))
            {
            TriAtkAmActList.Remove(baaa);
            }
        }
   /// <summary>
   /// 当热键按下时，开启所有能量球的Expose状态(当是没有备用弹药角色决定，当角色身上只有一个纯潜行监视者时（没有角色决定）
   /// </summary>
    /// //注：所有角色与构件交互过程的共享类逻辑，全部写在角色控制类中。。。(不写在Manager里哦)
    public virtual void TriggerExtraSpecialFunc()
        {
        // Runs only while the game is Ongoing and in FightMode.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
            {return;}
        if (MetalMindGameManager.GMInstance.GameActionMode != MetalMindGameManager.ActionModeOfGame.FightMode)
            {return;}
        // Each triggered attack action executes once per call; a held button calls this every
        // frame.
        if (IfHasAm)
            {
            //索结构体  得到所有独立性自动构件的技能主动界面
            for (int i = 0; i < TriAtkAmActList.Count; i++)
                {
                TriAtkAmActList[i].OnExecute();
                }
            }
        //同时执行武器额外的Fire操作
        ArmorMode.TriggerIndePartFireFunc();
        // Armor and engine run their independent-part fire without null checks.
        EngineMode.TriggerIndePartFireFunc();
        }
    //死亡/角色进入新的房间时，需要先通过相关行为序列，再执行构建本身的操作。
    /// <summary>
    /// 当角色进入新的房间时，所有渗透构件技能进入休眠状态
    /// </summary>
    public void AmActionOnOwnerEnterNewRoom()
        {
		for (int i = 0; i < MyAutomataList.Count; i++)
		{
			// Each automaton reacts to the room change through its own method.
			MyAutomataList[i].OnOwnerEnterNewRoom();
		}
	}
    public void DespawnAllMyAutomata()
        {
		// Each automaton is called back to its pool, and the list is emptied after the loop;
		// IfHasAm is not recomputed here.
		for (int i = 0; i < MyAutomataList.Count; i++)
            {
            //直接将所有的Automata组件归还Pool,并执行我的相关函数
            MyAutomataList[i].AMCalledBack();           
            }
        MyAutomataList.Clear();
        }
    //____________________________对于发热量不同的性能调配__时期能量状态直接对武器的升温速度产生影响___(建议：能量值低时功率被制约，会自动进行热量过冷散热)__________________________

    #region PAbRelatedFuncSeries
    #region  STActionSkillAbout玩家角色与之相关的事件触发类方法
    /// <summary>
    /// 激活主动散热技能
    /// </summary>
    public void ActiveDissCurWeaponHeat()
        {
        //玩家没有武器，并且处于武器CD时，触发没有效果声音...
        if (CurrentWeapon == null)
            {
            // Active cooling is refused, with a tip, when there is no weapon, during cooldown,
            // when the weapon is not in its Normal heat state, or when it holds no heat.
            ShowDisableTip();
            return;
            }
        if(ActDissHeatIsCD)
            {
            ShowDisableTip();
            return;
            }
        //当前武器不可用时没有效果
        if(CurrentWeapon.HeatState!=Weapon.BasicWeapon.StateOfHeat.Normal)
            {
            ShowDisableTip();
            return;
            }
        //当前武器热量为0时
        if(CurrentWeapon.CurHeatValue==0)
            {
            ShowDisableTip();
            return;
            }
        //武器主动散热，并触发散热CD,开启武器主动散热特效
        CurrentWeapon.DissHeatOnce(CurActDissHeatRate*CurrentWeapon.MaxHeat,true);
        UIManager.UIMInstance.WeaponStateBoxMng.PlayerDissHeatCDImg.enabled = true;
        // The cooldown starts from 0, and the fill image is enabled so CheckRobSysDissHeatCD can
        // draw it.
        ActDissHeatIsCD = true;
        m_passTimeOfActDissHeatCD = 0;
        }
    /// <summary>
    /// 没有效果时逻辑处理
    /// </summary>
    private void ShowDisableTip()
        {
        // The refusal animation is restarted only when it is not already enabled, so quick
        // repeated presses do not restart it each time.
        if(!UIManager.UIMInstance.WeaponStateBoxMng.ActiveCoolDisableAnim.enabled)
            {
            UIManager.UIMInstance.WeaponStateBoxMng.ActiveCoolDisableAnim.enabled = true;
            UIManager.UIMInstance.WeaponStateBoxMng.ActiveCoolDisableAnim.Rebind();
			}
        }

    //持续监测主动散热CD
    protected virtual void CheckRobSysDissHeatCD()
        {
        // During cooldown, the timer advances and the fill shows progress; for example 3 s of a 6
        // s cooldown draws 0.5.
        if (ActDissHeatIsCD)
            {
            //监测CD计时
            m_passTimeOfActDissHeatCD += Time.deltaTime;
            //当CD开启时隐藏自定义索敌功能
            UIManager.UIMInstance.WeaponStateBoxMng.ToggleActiveCool(false);
            //刷新武器栏反应CD数值
            UIManager.UIMInstance.WeaponStateBoxMng.PlayerDissHeatCDImg.fillAmount = m_passTimeOfActDissHeatCD / CurActDissHeatCD;
            // At the end of the cooldown, the timer resets, the fill hides and the completion tip
            // plays once.
            if (m_passTimeOfActDissHeatCD >= CurActDissHeatCD)
                {
                //让武器CD时间倒计时归0
                ActDissHeatIsCD = false;
                m_passTimeOfActDissHeatCD = 0;
                //显示武器可行事件状态并刷新
                UIManager.UIMInstance.WeaponStateBoxMng.PlayerDissHeatCDImg.enabled = false;
                UIManager.UIMInstance.WeaponStateBoxMng.ActiveCoolCompleteTip.enabled = true;
                UIManager.UIMInstance.WeaponStateBoxMng.ActiveCoolCompleteTip.Rebind();
                }
            }
        else
            {
            //当CD结束时并且当前武器热量大于0并且不处于过热下才启动主动散热按键
            if (CurrentWeapon)
                {
                // Outside cooldown, the cooling button shows only when the weapon has heat and is
                // not OverHeat.
                if (CurrentWeapon.CurHeatValue > 0 &&
                    CurrentWeapon.HeatState != Weapon.BasicWeapon.StateOfHeat.OverHeat)
                    {
                    UIManager.UIMInstance.WeaponStateBoxMng.ToggleActiveCool(true);
                    }
                else
                    {
                    UIManager.UIMInstance.WeaponStateBoxMng.ToggleActiveCool(false);
                    }
                }
            }
        }
    /// <summary>
    /// 增添过热免伤PAb组
    /// </summary>
    /// <param name="pab"></param>
    public void AddNewElementToPreventOHDmg(BasicPassiveAbility pab)
        {
        if (!PreventOHDmgPAbList.Contains(pab))
            {
            PreventOHDmgPAbList.Add(pab);
            }
        // Any entry in the list turns self-damage off; it comes back on only when the list is
        // empty.
        IfOpenOHSelfDmg = PreventOHDmgPAbList.Count>0?false:true;
        }
    public void RemoveElementOfPreventOHDmg(BasicPassiveAbility pab)
        {
        if(PreventOHDmgPAbList.Contains(pab))
            {
            PreventOHDmgPAbList.Remove(pab);
            }
        IfOpenOHSelfDmg = PreventOHDmgPAbList.Count > 0 ? false : true;
		}
    /// <summary>
    ///  过热时对玩家自身造成伤害
    /// </summary>
    private void CheckWeaponOHSelfDmg()
    {
        //没有武器时或相关被动技能开启时，不进行检测.//.
        if (!IfOpenOHSelfDmg||CurrentWeapon==null) { return; }
        // Self-damage ticks only while the current weapon is OverHeat; the timer resets as soon as
        // it is not.
        if (CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat)
        {
            OHDmgPassedTime += Time.deltaTime;
            if (OHDmgPassedTime >= OHDmgBreakTime)
            {
                OHDmgPassedTime = 0;
                // Rounded up: 0.01 × (40 + 100) = 1.4 gives 2 damage per tick.
                OHDmgPerHop = Mathf.CeilToInt(CurOHSelfDmgRate*(MaxShieldValue + MaxStructValue));
                //判断该条件下角色是不是即将死亡
                if (ArmorMode.CheckDmgCauseDeathThisTime(TypeOfDmgOrHeal.Normal, OHDmgPerHop) == false)
                {
                    // The tick is skipped when the armor reports it would kill; otherwise it goes
                    // through the full hit path with the player as source, so super defence never
                    // applies.
                    GetHittedJudgement(this, TypeOfDmgOrHeal.Normal, OHDmgPerHop, transform.position);
                }
            }
        }
        else
        {
            OHDmgPassedTime = 0;
        }
    }
    /// <summary>
    /// 角色在武器过热时触发debuf效果
    /// </summary>
    public void CheckDebuffWhenOverHeat()
        {
        // Needs a current weapon, since HeatState is read without a check.
        if(WRotSpdDebuffPreInOH==null) { return; }
        if (CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat)
            {
            if(m_WRotSpdDebuffInOH==null)
                {
                // Spawned once per overheat and kept until the weapon leaves OverHeat.
                m_WRotSpdDebuffInOH = SpawnAndAssignBuff(WRotSpdDebuffPreInOH, this, WRotSpdDebuffValue);
                CheckBuffAndAdd(m_WRotSpdDebuffInOH);
				}          
            }
        else
            {
            if(m_WRotSpdDebuffInOH)
                {
                // Ended with a natural ending and forgotten, so the next overheat spawns a fresh
                // one.
                RemoveBuffByIns(m_WRotSpdDebuffInOH, Buff.TypeOfEnding.NaturalEnding);
                m_WRotSpdDebuffInOH = null;
                }
            }
        }
    /// <summary>
    /// 根据武器过热状态检测状态下烟火粒子
    /// </summary>
    public void CheckAndToggleOHParticle()
        {
        if (!CurrentWeapon) { return; }
        // Does nothing without smoke objects or without effect points on the weapon.
        if (OHSmokeParticleList.Count == 0 || CurrentWeapon.OHEffectPointList.Count == 0) { return; }
        if (CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat)
            {
            // Attaches only on the first call after entering OverHeat.
            if (!m_HasToggleOHParticle)
                {
                m_HasToggleOHParticle = true;
                //这句话必须再前面，才能满足过热烟火只释放单粒子的需求
                InUseOHParticleList.Clear();
                OHSmokeParticleList[0].SetActive(true);
                // Only smoke object 0 and effect point 0 are used, with the local transform reset
                // to match the point.
                OHSmokeParticleList[0].transform.parent = CurrentWeapon.OHEffectPointList[0];
                OHSmokeParticleList[0].transform.localPosition = Vector3.zero;
                OHSmokeParticleList[0].transform.localRotation = Quaternion.identity;
                OHSmokeParticleList[0].transform.localScale = Vector3.one;
                InUseOHParticleList.Add(OHSmokeParticleList[0]);
                }
            }
        else
            {
            if (m_HasToggleOHParticle)
                {
                // On leaving OverHeat, each object in use is hidden, returned to
                // OHParticleOriginTrans and reset.
                m_HasToggleOHParticle = false;
                for (int i = 0; i < InUseOHParticleList.Count; i++)
                    {
                    InUseOHParticleList[i].SetActive(false);
                    InUseOHParticleList[i].transform.parent = OHParticleOriginTrans;
                    InUseOHParticleList[i].transform.localPosition = Vector3.zero;
                    InUseOHParticleList[i].transform.localRotation = Quaternion.identity;
                    InUseOHParticleList[i].transform.localScale = Vector3.one;
                    }
                // Emptied so the next overheat starts clean.
                InUseOHParticleList.Clear();//方便下次装备调用Prefab进行赋值
                }
            }
        }

    /// <summary>
    /// 当玩家穿脱装备而切换武器时如果某个武器在过热中则执行第一时间解除过热状态
    /// </summary>
    public void MakeAllWeaponExitOH( )
        {
        // Both slots leave overheat, whichever one is current.
        if (Weapon01)
            {
            Weapon01.ExitOHState();
			}
        if (Weapon02)
            {
            Weapon02.ExitOHState();
            }
		}

    /// <summary>
    /// 角色执行电量的逐渐恢复行为
    /// </summary>
    public   void AutoRecoverElectricity()
    {
        // Recovery and the timed LTW checks run only while the game is Ongoing.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing) { return; }
        //电量值逻辑计数类-->用于取代所有节点定时监测机制并应用不同的干扰型PAbList
        m_AutoRecoverEPAbPassedTime += Time.deltaTime;
        // The LTW lists fire every 0.5 s even when recovery is off or the bar is full.
        if (m_AutoRecoverEPAbPassedTime >= m_AutoRecoverEPAbBreakTime)
            {
            m_AutoRecoverEPAbPassedTime = 0;
            TriggerLTWPAbByCurElecV();
            TriggerLTWPAbByCurLostElecV();
            }
        // Recovery stops while CanRecoverElec is false or the bar is full.
        if (!CanRecoverElec) { return; }//当发生某些改变电量值恢复上限暂时无法恢复前置条件时，停止监测恢复
        if (ElectricityValue >= CurElecMaxLim)
        { return; }
        //若电力当前值小于电力恢复上限，则需要进行电量值的恢复
        ElectricityValue += CurElecRecover* Time.deltaTime;
        // Per frame: 0.5 per second × 0.016 s adds 0.008, then the value is clamped and effects
        // refresh.
        CheckCurElecValue();
    }
    /// <summary>
    /// 单次电量充值
    /// </summary>
    /// <param name="value"></param>
    public void RecoverElecOnce(float value)
        {
        // Values past the cap are cut to CurElecMaxLim.
        if (ElectricityValue + value <= CurElecMaxLim)
            {
            ElectricityValue += value;
            }
        else
            {
            ElectricityValue = CurElecMaxLim;
            }
        CheckCurElecValue();
        // Both electricity-keyed LTW lists fire after every one-off change.
        TriggerLTWPAbByCurElecV();
        TriggerLTWPAbByCurLostElecV();
        }
    //当与电量能量状态实时监测时停留在1s为宜
    public void CheckCurElecValue()
    {
        // At or above the cap, the value is clamped, the full effect is shown only when
        // full-electricity abilities exist, and those abilities are readied.
        if (ElectricityValue >= CurElecMaxLim)
        {
            ElectricityValue = CurElecMaxLim;
            //当电量满时触发的效果。。
            if (OnLastFullElecPAbList.Count > 0)
                {
                if (!m_fullElecEffect)
                    {
                    // Spawned once at the bottom sort layer, parented to VEffectTrans_Center, and
                    // kept under the player's render order.
                    m_fullElecEffect = SpawnEffectAtSpecificPos(FullElecEffectPre, VEffectTrans_Center.position,
                        TypeOfEffectRenderSort.AtBottom, false);
                    m_fullElecEffect.transform.parent = VEffectTrans_Center;
                    m_fullElecEffect.transform.localPosition = Vector3.zero;
                    m_fullElecEffect.SyncRenderSortWithAnObj(this, EffectAnimObj.TypeOfSyncWithObjSort.UnderTarget);
                    }
                }
            else
                {
                // With no full-electricity abilities, any effect left over is removed.
                if (m_fullElecEffect != null)
                    {
                    m_fullElecEffect.DisappearSelf();
                    m_fullElecEffect = null;
                    }
                }
            // Called on every check while full, not only on the change into full.
            StartOnLastFullElecPAb(); //监听满电量状态
        }
        else if (ElectricityValue >= 0f)
            {
            if (m_fullElecEffect)
                {
                m_fullElecEffect.DisappearSelf();
                m_fullElecEffect = null;
			    }
            // Below full, the effect is removed and the abilities fail on every check.
            StopOnFullElecPAb(); //监听当电力值不是满电力状态时
            }
        else
        {
            // Negative values become 0.
            ElectricityValue = 0f;
        }
        // For example, a cap of 25 and a value of 20 give 5 lost.
        CurLostElecV = CurElecMaxLim - ElectricityValue;
        //至于主动技能状态材组件，死亡时无需检测
        if(ArmorMode.MyActiveAbility&&!ArmorMode.MyActiveAbility.IfHasEnoughElec)
        {
            // A body part whose AAb lacked electricity re-checks its conditions after the change.
            ArmorMode.CheckAAbExeCondition();
        }
        if(EngineMode.MyActiveAbility&&!EngineMode.MyActiveAbility.IfHasEnoughElec)
        {
            EngineMode.CheckAAbExeCondition();
        }
        //刷新改装面板电量条
        MachineLabUI.Instance.UpdateElectricityBar();
        // Both the lab bar and the AAb state box refresh on every check.
        UIManager.UIMInstance.AAbStateBoxMng.UpdateAAbStateBox();
    }
    /// <summary>
    /// 扣除部分电量（由某些主动技能消耗）
    /// </summary>
    public void CostElectricity(float value)
    {
        // Cost floors at 0 when it exceeds the available electricity.
        if(ElectricityValue>=value)
        {
            ElectricityValue -= value;
        }
        else
        {
            ElectricityValue = 0f;
        }
        CheckCurElecValue();
        TriggerLTWPAbByCurElecV();
        TriggerLTWPAbByCurLostElecV();
    }

    #endregion //STAction
    #region  Four ppassive skill
    /// <summary>
    /// Each Add* method here skips duplicates and registers the ability in AllTPAbList as well.
    /// </summary>
    public void AddOnKillEnermyPAb(BasicPassiveAbility PAb)
        {
        if (!OnKillEnermyPAbList.Contains(PAb))
            {
            OnKillEnermyPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnReleaseActSkillPAb(BasicPassiveAbility PAb)
        {
        if(!OnReleaseActSkillPAbList.Contains(PAb))
            {
            OnReleaseActSkillPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    /// <summary>
    /// Start and finish of a weapon exchange use OnStoreWeaponPAbList and OnOpenWeaponPAbList.
    /// </summary>
    public void AddOnStartExchWPAb(BasicPassiveAbility PAb)
        {
        if (!OnStoreWeaponPAbList.Contains(PAb))
            {
            OnStoreWeaponPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnFinishExchWPAb(BasicPassiveAbility PAb)
        {
        if(!OnOpenWeaponPAbList.Contains(PAb) )
            {
            OnOpenWeaponPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnEnterOverHeatPAb(BasicPassiveAbility PAb)
        {
        if(!OnEnterOverHeatPAbList.Contains(PAb))
            {
            OnEnterOverHeatPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnLastOverHeatPAb(BasicPassiveAbility PAb)
        {
        if(!OnLastOverHeatPAbList.Contains(PAb))
            {
            OnLastOverHeatPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnLastFullElecPAb(BasicPassiveAbility PAb)
        {
        if(!OnLastFullElecPAbList.Contains(PAb))
            {
            OnLastFullElecPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnWeaponChargePAb(BasicPassiveAbility PAb)
        {
        if(!OnWeaponChargePAbList.Contains(PAb))
            {
            OnWeaponChargePAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnMoveForSecsPAb(BasicPassiveAbility PAb)
        {
        if(!OnKeepMovingPAbList.Contains(PAb))
            {
            OnKeepMovingPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnStayForSecsPAb(BasicPassiveAbility PAb)
        {
        if(!OnKeepStaticPAbList.Contains(PAb))
            {
            OnKeepStaticPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnEquipOneWeapon(BasicPassiveAbility PAb)
        {
        if(!OnEquipOneWeaponList.Contains(PAb))
            {
            OnEquipOneWeaponList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnEnterUnexploredRoom(BasicPassiveAbility PAb)
        {
        if(!OnEnterUnexploredRoomPAbList.Contains(PAb))
            {
            OnEnterUnexploredRoomPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnDissHeat(BasicPassiveAbility PAb)
        {
        if(!OnDissHeatPAbList.Contains(PAb))
            {
            OnDissHeatPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnWeaponKeepFiring(BasicPassiveAbility PAb)
        {
        if(!OnWeaponKeepFirePAbList.Contains(PAb))
            {
            OnWeaponKeepFirePAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnFlameDotPerHopPAb(BasicPassiveAbility PAb)
        {
        if(!OnFlameDotPerHopPAbList.Contains(PAb))
            {
            OnFlameDotPerHopPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnFlameDotEndPAb(BasicPassiveAbility PAb)
        {
        if(!OnFlameDotEndPAbList.Contains(PAb))
            {
            OnFlameDotEndPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnSummonAM(BasicPassiveAbility PAb)
        {
        if(!OnSummonAmPAbList.Contains(PAb))
            {
            OnSummonAmPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnRecycleSummonAm(BasicPassiveAbility PAb)
        {
        if(!OnRecycleAmPAbList.Contains(PAb))
            {
            OnRecycleAmPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    public void AddOnAmDealDmgPAb(BasicPassiveAbility PAb)
        {
        if(!OnAMDealDmgPAbList.Contains(PAb))
            {
            OnAMDealDmgPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
            }
        }
    /// <summary>
    /// Each Remove* method takes the ability out of AllTPAbList only when it was in the list.
    /// </summary>
    public void RemoveOnKillEnermyPAb(BasicPassiveAbility PAb)
    {
        if (OnKillEnermyPAbList.Contains(PAb))
        {
            OnKillEnermyPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }
    public void RemoveOnReleaseActSkillPAb(BasicPassiveAbility PAb)
        {
        if(OnReleaseActSkillPAbList.Contains(PAb))
            {
            OnReleaseActSkillPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnStartExchWPAb(BasicPassiveAbility PAb)
        {
        if(OnStoreWeaponPAbList.Contains(PAb))
            {
            OnStoreWeaponPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnFinishExchWPAb(BasicPassiveAbility PAb)
        {
        if(OnOpenWeaponPAbList.Contains(PAb))
            {
            OnOpenWeaponPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnEnterOverHeatPAb(BasicPassiveAbility PAb)
        {
        if(OnEnterOverHeatPAbList.Contains(PAb))
            {
            OnEnterOverHeatPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnLastOverHeatPAb(BasicPassiveAbility PAb)
        {
        if(OnLastOverHeatPAbList.Contains(PAb))
            {
            OnLastOverHeatPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnLastFullElecPAb(BasicPassiveAbility PAb)
        {
        if(OnLastFullElecPAbList.Contains(PAb))
            {
            OnLastFullElecPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnWeaponChargePAb(BasicPassiveAbility PAb)
        {
        if(OnWeaponChargePAbList.Contains(PAb))
            {
            OnWeaponChargePAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnMoveForSecsPAb(BasicPassiveAbility PAb)
        {
        if(OnKeepMovingPAbList.Contains(PAb) )
            {
            OnKeepMovingPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnStayForSecsPAb(BasicPassiveAbility PAb)
        {
        if(OnKeepStaticPAbList.Contains(PAb))
            {
            OnKeepStaticPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnEquipOneWeapon(BasicPassiveAbility PAb)
        {
        if(OnEquipOneWeaponList.Contains(PAb))
            {
            OnEquipOneWeaponList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnEnterUnexploredRoom(BasicPassiveAbility PAb)
        {
        if(OnEnterUnexploredRoomPAbList.Contains(PAb))
            {
            OnEnterUnexploredRoomPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnWeaponKeepFiring(BasicPassiveAbility PAb)
        {
        if(OnWeaponKeepFirePAbList.Contains(PAb))
            {
            OnWeaponKeepFirePAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnDissHeat(BasicPassiveAbility PAb)
        {
        if(OnDissHeatPAbList.Contains(PAb))
            {
            OnDissHeatPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnFlameDotPerHopPAb(BasicPassiveAbility PAb)
        {
        if(OnFlameDotPerHopPAbList.Contains(PAb))
            {
            OnFlameDotPerHopPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnFlameDotEndPAb(BasicPassiveAbility PAb)
        {
        if(OnFlameDotEndPAbList.Contains(PAb))
            {
            OnFlameDotEndPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnSummonAM(BasicPassiveAbility PAb)
        {
        if(OnSummonAmPAbList.Contains(PAb))
            {
            OnSummonAmPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnRecycleAM(BasicPassiveAbility PAb)
        {
        if(OnRecycleAmPAbList.Contains(PAb) )
            {
            OnRecycleAmPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    public void RemoveOnAmDealDmgPAb(BasicPassiveAbility PAb)
        {
        if(OnAMDealDmgPAbList.Contains(PAb))
            {
            OnAMDealDmgPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
            }
        }
    //Trigger action of passive skill
    public   void TriggerOnKillPAb(BasicAvatar enermyBeKilled)
    {
        // Every entry receives the killed avatar before it is readied.
        for(int i =0;i<OnKillEnermyPAbList.Count;i++)
        {
            OnKillEnermyPAbList[i].GetParaByKillOtherTrigger(enermyBeKilled);
            OnKillEnermyPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// Every entry receives the body equipment and the electricity cost before it is readied.
    /// </summary>
    public   void TriggerOnReleaseSkillPAb(BodyEquipment be,float elecCost)
    {
        for(int i =0;i<OnReleaseActSkillPAbList.Count;i++)
        {
            OnReleaseActSkillPAbList[i].GetParaByBodyEquipTrigger(be,elecCost);
            OnReleaseActSkillPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// The weapon involved is passed to every entry, for the store event and the open event alike.
    /// </summary>
    public void TriggerOnStoreWeaponPAb(Weapon.BasicWeapon targetWeapon)
    {
        for (int i = 0; i < OnStoreWeaponPAbList.Count; i++)
        {
            OnStoreWeaponPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnStoreWeaponPAbList[i].PAbReadyToWork();
        }
    }
    public void TriggerOnOpenWeaponPAb(Weapon.BasicWeapon targetWeapon)
    {
        for (int i = 0; i < OnOpenWeaponPAbList.Count; i++)
        {
            OnOpenWeaponPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnOpenWeaponPAbList[i].PAbReadyToWork();
        }
    }
    public void TriggerOnEnterOverHeatPAb(Weapon.BasicWeapon targetWeapon)
    {
        for (int i = 0; i < OnEnterOverHeatPAbList.Count; i++)
        {
            OnEnterOverHeatPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnEnterOverHeatPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// Entries are readied with no extra data.
    /// </summary>
    public void TriggerOnEnterUnexpRoomPAb()
        {
        for (int i = 0; i < OnEnterUnexploredRoomPAbList.Count; i++)
            {
            OnEnterUnexploredRoomPAbList[i].PAbReadyToWork();
            }
        }
    public void TriggerOnDissHeat()
        {
        for (int i = 0; i < OnDissHeatPAbList.Count; i++)
            {
            OnDissHeatPAbList[i].PAbReadyToWork();
            }
        }
    /// <summary>
    ///只装备一个武器的情况下
    ///1.放弃一个武器的情况下
    ///2.独立性武器模式下放置武器后
    /// </summary>
    public void TriggerOnEquipOneWeapon()
        {
        // Exactly one filled slot readies the abilities; zero or two slots make them fail.
        if ((Weapon01 != null && Weapon02 == null)||(Weapon01==null&&Weapon02!=null))
            {
            TriggerOnOnEquipOneWeapon();
            }
        else
            {
            TriggerOffOnEquipOneWeapon();
            }
        }
    /// <summary>
    /// Each entry receives the burning enemy before it is readied.
    /// </summary>
    public void TriggerOnFlameDotPerHop(Enemy theEnemyInDot)
        {
        for (int i = 0; i < OnFlameDotPerHopPAbList.Count; i++)
            {
            OnFlameDotPerHopPAbList[i].GetParaByPlayersFlameDot(theEnemyInDot);
            OnFlameDotPerHopPAbList[i].PAbReadyToWork();
            }
        }
    public void TriggerOnFlameDotEnd(Enemy theEnemyInDot)
        {
        for(int i =0;i<OnFlameDotEndPAbList.Count;i++)
            {
            OnFlameDotEndPAbList[i].GetParaByPlayersFlameDot(theEnemyInDot);
            OnFlameDotEndPAbList[i].PAbReadyToWork();
            }
        }
    protected void TriggerOnOnEquipOneWeapon() 
        {
        for (int i = 0; i < OnEquipOneWeaponList.Count; i++)
            {
            OnEquipOneWeaponList[i].PAbReadyToWork();
            }
        }
    protected void TriggerOffOnEquipOneWeapon()
        {
        for (int i = 0; i < OnEquipOneWeaponList.Count; i++)
            {
            OnEquipOneWeaponList[i].FailurePAb();
            }
        }
    public void TriggerOnSummonAM(Automata am)
        {
        for (int i = 0; i < OnSummonAmPAbList.Count; i++)
            {
            OnSummonAmPAbList[i].PAbReadyToWork();
            //提出构建本身的相关参数
            OnSummonAmPAbList[i].GetParaByRelativeAutomata(am);
            }
        }
    public void TriggerOnRecycleAM(Automata am)
        {
        for (int i = 0; i < OnRecycleAmPAbList.Count; i++)
            {
            OnRecycleAmPAbList[i].PAbReadyToWork();
            OnRecycleAmPAbList[i].GetParaByRelativeAutomata(am);
            }
        }
    public void TriggerOnAmDealDmgPAb(Automata am,BasicAvatar targetAva,
        int causedDmg,Vector3 pos)
        {
		// Each entry receives the automaton and the target, damage and position before it is
		// readied.
		for (int i = 0; i < OnAMDealDmgPAbList.Count; i++)
		{
            OnAMDealDmgPAbList[i].GetParaByRelativeAutomata(am);
            OnAMDealDmgPAbList[i].GetParaByDmgOtherTrigger(targetAva, causedDmg, pos);
            OnAMDealDmgPAbList[i].PAbReadyToWork();
		}
	}
    //武器过热值达到上限时触发的被动效果

    public void StartOnLastOverHeatPAb(Weapon.BasicWeapon targetWeapon)
    {
        // Every entry receives the overheated weapon before it is readied.
        for (int i = 0; i < OnLastOverHeatPAbList.Count; i++)
        {
            OnLastOverHeatPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnLastOverHeatPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// FailurePAb on each entry; TotalFailureLastOHPAb below calls TotalFailureAbility instead.
    /// </summary>
    public void StopOnLastOverHeatPAb()
    {
        for (int i = 0; i < OnLastOverHeatPAbList.Count; i++)
        {
            OnLastOverHeatPAbList[i].FailurePAb();
        }
    }
    public void TotalFailureLastOHPAb()
        {
        for(int i =0;i<OnLastOverHeatPAbList.Count;i++)
            {
            OnLastOverHeatPAbList[i].TotalFailureAbility();
			}
        }

    //电量满电时触发的被动效果

    public void StartOnLastFullElecPAb()
    {
        // Each Start/Stop pair readies or fails every entry with no extra data.
        for (int i = 0; i < OnLastFullElecPAbList.Count; i++)
        {
            OnLastFullElecPAbList[i].PAbReadyToWork();
        }
    }
    public void StopOnFullElecPAb()
    {
        for (int i = 0; i < OnLastFullElecPAbList.Count; i++)
        {
            OnLastFullElecPAbList[i].FailurePAb();
        }
    }
    public void TotalFailureOnFullElecPAb()
        {
        for (int i = 0; i < OnLastFullElecPAbList.Count; i++)
            {
            OnLastFullElecPAbList[i].TotalFailureAbility();
            }
        }
    //武器蓄力时触发的效果 
    public void StartOnWeaponChargePAb()
    {
        // Weapon charge, keep-fire, keep-moving and keep-static use the same Start, Stop and
        // TotalFailure pattern.
        for (int i = 0; i < OnWeaponChargePAbList.Count; i++)
        {
            OnWeaponChargePAbList[i].PAbReadyToWork();
        }
    }
    public void StopOnWeaponChargePAb()
    {
        for (int i = 0; i < OnWeaponChargePAbList.Count; i++)
        {
            OnWeaponChargePAbList[i].FailurePAb();
        }
    }
    public void TotalFailureOnWChargePAb()
        {
        for(int i =0;i<OnWeaponChargePAbList.Count;i++)
            {
            OnWeaponChargePAbList[i].TotalFailureAbility();
            }
        }
    //玩家持续攻击时触发的效果
    public void StartOnWeaponKeepFirePAb()
    {
        for (int i = 0; i < OnWeaponKeepFirePAbList.Count; i++)
        {
            OnWeaponKeepFirePAbList[i].PAbReadyToWork();
        }
    }
    public void StopWeaponKeepFirePAb()
    {
        for (int i = 0; i < OnWeaponKeepFirePAbList.Count; i++)
        {
            OnWeaponKeepFirePAbList[i].FailurePAb();
        }
    }
    public void TotalFailureOnKeepFirePAb()
        {
        for (int i = 0; i < OnWeaponKeepFirePAbList.Count; i++)
            {
            OnWeaponKeepFirePAbList[i].TotalFailureAbility();
            }
        }
    //玩家持续移动时触发的效果
    public void StartOnKeepMovingPAb()
    {
        for (int i = 0; i < OnKeepMovingPAbList.Count; i++)
        {
            OnKeepMovingPAbList[i].PAbReadyToWork();
        }
    }
    public void StopOnKeepMovingPAb()
    {
        for (int i = 0; i < OnKeepMovingPAbList.Count; i++)
        {
            OnKeepMovingPAbList[i].FailurePAb();
        }
    }
    public void TotalFailureOnKeepMovingPAb()
        {
        for(int i =0;i<OnKeepMovingPAbList.Count;i++)
            {
            OnKeepMovingPAbList[i].TotalFailureAbility();
            }
        }
    //玩家持续静止时触发的效果
    public void StartOnKeepStaticPAb()
    {
        for (int i = 0; i < OnKeepStaticPAbList.Count; i++)
        {
            OnKeepStaticPAbList[i].PAbReadyToWork();
        }
    }
    public void StopOnKeepStaticPAb()
    {
        for (int i = 0; i < OnKeepStaticPAbList.Count; i++)
        {
            OnKeepStaticPAbList[i].FailurePAb();
        }
    }
    public void TotalFailureOnKeepStaticPAb()
        {
        for(int i =0;i<OnKeepStaticPAbList.Count;i++)
            {
            OnKeepStaticPAbList[i].TotalFailureAbility();
            }
        }
    //_______________长期条件导致的PAb————自动识别相关参数调整集群——————————————————————————————————————————————————————————
    #region LongTimeWorkingPAb
    #region AddPAb
    //添加长期改变属性的条件
    public void AddToLTWPAbByAmNum(LTWPropByCountLayers pab)
    {
        // LTW Add methods only skip duplicates; they never touch AllTPAbList.
        if (!LTWPAbListByAmNum.Contains(pab))
        {
            LTWPAbListByAmNum.Add(pab);
        }
    }
    public void AddToLTWPAbByShieldNum(LTWPropByCountLayers pab)
    {
        if (!LTWPAbListByShieldNum.Contains(pab))
        {
            LTWPAbListByShieldNum.Add(pab);
        }
    }
    public void AddToLTWPAbByStructV(LTWPropByCountLayers pab)
    {
        if (!LTWPAbListByStructV.Contains(pab))
        {
            LTWPAbListByStructV.Add(pab);
        }
    }
    public void AddToLTWPAbByKillEnemy(LTWPropByCountLayers pab)
    {
        if (!LTWPAbListByKillEnemy.Contains(pab))
        {
            LTWPAbListByKillEnemy.Add(pab);
        }
    }
    public void AddToLTWPAbByWeaponNum(LTWPropByCountLayers pab)
    {
        if (!LTWPAbListByWeaponNum.Contains(pab))
        {
            LTWPAbListByWeaponNum.Add(pab);
        }
    }
    public void AddToLTWPAbInOneWeapon(LTWPropertyPAb pab)
    {
        if (!LTWPAbListInOneWeapon.Contains(pab))
        {
            LTWPAbListInOneWeapon.Add(pab);
        }
    }
    public void AddToLTWPAbByNonOHTime(LTWPropByCountLayers pab)
        {
        if(!LTWPAbListByNonOHTime.Contains(pab))
            {
            LTWPAbListByNonOHTime.Add(pab);
            }
        }
    public void AddToLTWPAbByCurLostHeat(LTWPropByCountLayers pab)
        {
        if(!LTWPAbListByCurLostHeat.Contains(pab))
            {
            LTWPAbListByCurLostHeat.Add(pab);
            }
        }
    public void AddToLTWPAbByCurElecV(LTWPropByCountLayers pab)
        {
        if(!LTWPAbListByCurElecV.Contains(pab))
            {
            LTWPAbListByCurElecV.Add(pab);
            }
        }
    public void AddToLTWPAbByAAbStrength(LTWPropByCountLayers pab)
        {
        if(!LTWPAbListByAAbStrength.Contains(pab))
            {
            LTWPAbListByAAbStrength.Add(pab);
            }
        }
    public void AddToLTWPAbByCurLostElecV(LTWPropByCountLayers pab)
        {
        if(!LTWPAbListByCurLostElecV.Contains(pab))
            {
            LTWPAbListByCurLostElecV.Add(pab);
            }
        }
    //移除PAb免的精神影响
    public void RemoveLTWPAbByAmNum(LTWPropByCountLayers pab)
    {
        // LTW Remove methods only remove when the entry is present.
        if (LTWPAbListByAmNum.Contains(pab))
        {
            LTWPAbListByAmNum.Remove(pab);
        }
    }
    public void RemoveLTWPAbByShieldNum(LTWPropByCountLayers pab)
    {
        if (LTWPAbListByShieldNum.Contains(pab))
        {
            LTWPAbListByShieldNum.Remove(pab);
        }
    }
    public void RemoveLTWPAbByStructV(LTWPropByCountLayers pab)
    {
        if (LTWPAbListByStructV.Contains(pab))
        {
            LTWPAbListByStructV.Remove(pab);
        }
    }
    public void RemoveLTWPAbByKillEnemy(LTWPropByCountLayers pab)
    {
        if (LTWPAbListByKillEnemy.Contains(pab))
        {
            LTWPAbListByKillEnemy.Remove(pab);
        }
    }
    public void RemoveLTWPAbByWeaponNum(LTWPropByCountLayers pab)
    {
        if (LTWPAbListByWeaponNum.Contains(pab))
        {
            LTWPAbListByWeaponNum.Remove(pab);
        }
    }
    public void RemoveLTWPAbInOneWeapon(LTWPropertyPAb pab)
    {
        if (LTWPAbListInOneWeapon.Contains(pab))
        {
            LTWPAbListInOneWeapon.Remove(pab);
        }
    }
    public void RemoveLTWPAbByNonOHTime(LTWPropByCountLayers pab)
        {
        if(LTWPAbListByNonOHTime.Contains(pab))
            {
            LTWPAbListByNonOHTime.Remove(pab);
            }
        }
    public void RemoveLTWPAbByCurLostHeat(LTWPropByCountLayers pab)
        {
        if(LTWPAbListByCurLostHeat.Contains(pab))
            {
            LTWPAbListByCurLostHeat.Remove(pab);
            }
        }
    public void RemoveLTWPAbByCurElecV(LTWPropByCountLayers pab)
        {
        if(LTWPAbListByCurElecV.Contains(pab))
            {
            LTWPAbListByCurElecV.Remove(pab);
            }
        }
    public void RemoveLTWPAbByAAbStrength(LTWPropByCountLayers pab)
        {
        if(LTWPAbListByAAbStrength.Contains(pab))
            {
            LTWPAbListByAAbStrength.Remove(pab);
            }
        }
    public void RemoveLTWPAbByCurLostElecV(LTWPropByCountLayers pab)
        {
        if(LTWPAbListByCurLostElecV.Contains(pab))
            {
            LTWPAbListByCurLostElecV.Remove(pab);
            }
        }
	#endregion 
	#region Trigger执行PAb予以其执行
	public void TriggerLTWPAbByAmNum()
    {
        // Each LTW trigger readies every entry in its list; the entries work out the new value
        // themselves.
        for (int i = 0; i < LTWPAbListByAmNum.Count; i++)
        {
            LTWPAbListByAmNum[i].PAbReadyToWork();
        }
    }
    public void TriggerLTWPAbByShieldNum()
    {
        for (int i = 0; i < LTWPAbListByShieldNum.Count; i++)
        {
            LTWPAbListByShieldNum[i].PAbReadyToWork();
        }
    }
    public void TriggerLTWPAbByStructV()
    {
        for (int i = 0; i < LTWPAbListByStructV.Count; i++)
        {
            LTWPAbListByStructV[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// The passed avatar is not forwarded to the entries.
    /// </summary>
    public void TriggerLTWPAbByKillEnemy(BasicAvatar ba)
    {
        for (int i = 0; i < LTWPAbListByKillEnemy.Count; i++)
        {
            LTWPAbListByKillEnemy[i].PAbReadyToWork();
        }
    }
    public void TriggerLTWPAbByWeaponNum()
    {
        for (int i = 0; i < LTWPAbListByWeaponNum.Count; i++)
        {
            LTWPAbListByWeaponNum[i].PAbReadyToWork();
        }
    }
    public void TriggerLTWPAbByNonOHTime()
    {
        for (int i = 0; i < LTWPAbListByNonOHTime.Count; i++)
        {
            LTWPAbListByNonOHTime[i].PAbReadyToWork();
        }
    }
    public void TriggerLTWPAbByCurLostHeat()
        {
        for(int i =0;i<LTWPAbListByCurLostHeat.Count;i++)
            {
            LTWPAbListByCurLostHeat[i].PAbReadyToWork();
            }
        }
    public void TriggerLTWPAbByCurElecV()
        {
        for (int i = 0; i < LTWPAbListByCurElecV.Count; i++)
            {
            LTWPAbListByCurElecV[i].PAbReadyToWork();
            }
        }
    public void TriggerLTWPAbByAAbStrength()
        {
        for(int i =0;i<LTWPAbListByAAbStrength.Count;i++)
            {
            LTWPAbListByAAbStrength[i].PAbReadyToWork();
            }
        }
    public void TriggerLTWPAbByCurLostElecV()
        {
        for(int i =0;i<LTWPAbListByCurLostElecV.Count;i++)
            {
            LTWPAbListByCurLostElecV[i].PAbReadyToWork();
            }
        }
    #endregion
    #endregion
    #region  Effect fucs about projectiles
        #region AddPAb
    /// <summary>
    /// 增添传播弹头类，穿透弹头类PAb进监视容器
    /// </summary>
    /// <param name="pab"></param>
    public void AddNewPAbForProBounce(BasicPassiveAbility pab)
            {
            // Projectile, aim-laser and map ability adds skip duplicates and register the ability
            // in AllTPAbList.
            if(!ProBouncePAbList.Contains(pab))
                {
                ProBouncePAbList.Add(pab);
                AllTPAbList.Add(pab);
                }
            }
    public void AddNewPAbForProThrough(BasicPassiveAbility pab)
            {
            if (!ProThroughPAbList.Contains(pab))
                {
                ProThroughPAbList.Add(pab);
                AllTPAbList.Add(pab);
                }
            }
    public void AddNewPAbForWeaponAimLaser(BasicPassiveAbility pab)
        {
        if(!WeaponAimLaserList.Contains(pab))
            {
            WeaponAimLaserList.Add(pab);
            AllTPAbList.Add(pab);
            // The laser turns on with the first added entry.
            m_AbleWeaponAimLaser = true;
            }
        }
        #endregion
        #region RemovePAb
    public void RemovePAbForProBounce(BasicPassiveAbility pab)
        {
        if(ProBouncePAbList.Contains(pab))
            {
            ProBouncePAbList.Remove(pab);
            AllTPAbList.Remove(pab);
            }
        }
    public void RemovePAbForProThrough( BasicPassiveAbility pab)
        {
        if (ProThroughPAbList.Contains(pab))
            {
            ProThroughPAbList.Remove(pab);
            AllTPAbList.Remove(pab);
            }
        }
    public void RemovePAbForWeaponAimLaser(BasicPassiveAbility pab)
        {
        if(WeaponAimLaserList.Contains(pab))
            {
            WeaponAimLaserList.Remove(pab);
            }
        // The laser turns off only when no entries remain.
        if(WeaponAimLaserList.Count == 0)
            {
            m_AbleWeaponAimLaser = false;
            }
        }
        #endregion
    //大地图相关参数：——（世界大地图map:WM）
    public void AddPAbForMapToggle(BasicPassiveAbility pab)
        {
        if(!MapToggleList.Contains(pab) )
            {
            MapToggleList.Add(pab);
            AllTPAbList.Add(pab);
            }
        }
    public void RemovePAbFroMapToggle(BasicPassiveAbility pab)
        {
        if(MapToggleList.Contains(pab))
            {
            MapToggleList.Remove(pab);
            AllTPAbList.Remove(pab);
            }
        }
    #endregion
    #endregion
    #endregion
    #region 移动相关渲染与自动构件行为

    public void MoveOutRenderSort()
        {
        // Rendering goes behind at order −30, and the shadow and weapon HUD are hidden.
        ToggleRenderSort(false);
        UpdateSpriteRenderSort(-30);
        ShadowSprite.gameObject.SetActive(false);
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, gameObject);
        }
    public void MoveInRenderSort()
        {
        // Rendering comes back at order 5 with shadow and HUD restored; the order is the reverse
        // of MoveOutRenderSort.
        UpdateSpriteRenderSort(5);
        ToggleRenderSort(true);
        ShadowSprite.gameObject.SetActive(true);
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(true, gameObject);
        }
    public void SpawnNormalFakeImageOnce(byte originAlpha,float lastTime,bool ifFade)
        {
        // Each image comes from the pool at the current position; DespawnFakeImage returns it.
        Transform temp = GpCompPool.Spawn(FakePlayerImagePre);
        temp.position = transform.position;
        temp.GetComponent<FakePlayerImage>().AssignNormalProp(originAlpha,lastTime, ifFade);
        }
    public void SpawnColorFakeImageOnce(Color imageColor,byte originAlpha, float lastTime, bool ifFade)
        {
        Transform temp = GpCompPool.Spawn(FakePlayerImagePre);
        temp.position = transform.position;
        // Same as the normal version but tinted with imageColor.
        temp.GetComponent<FakePlayerImage>().AssignPureColorProp(imageColor,originAlpha,lastTime, ifFade);
        }
    protected void CheckContinueSpawnFakeImage()
        {
        // While the flag is on, one plain image spawns per 0.07 s.
        if(SpawnFakeImageFlag)
            {
            m_fakeImagePassedTime += Time.deltaTime;
            if(m_fakeImagePassedTime>=ContinueFakeImageBreakTime)
                {
                m_fakeImagePassedTime = 0;
                Transform temp = GpCompPool.Spawn(FakePlayerImagePre);
                temp.position = transform.position;
                }
            }
        }
    public void ToggleSpawnFakeImageFlag(GameObject obj,bool toggle)
        {
        // Adding or removing a requester is idempotent; the flag is then set from the count.
        if(toggle)
            {
            if(!CallForFakeImageObjList.Contains(obj))
                {
                CallForFakeImageObjList.Add(obj);
                }
            } 
        else
            {
            if(CallForFakeImageObjList.Contains(obj))
                {
                CallForFakeImageObjList.Remove(obj);
                }


            }
        if (CallForFakeImageObjList.Count > 0)
            {
            SpawnFakeImageFlag = true;
            // Primed to the full interval, so the first image spawns on the next check.
            m_fakeImagePassedTime = ContinueFakeImageBreakTime;
            }
        else
            {
            SpawnFakeImageFlag = false;
            }
        }
    public void DespawnFakeImage(Transform trans)
        {
        // Trail images go back to the same pool they came from.
        GpCompPool.Despawn(trans);
        }
    #endregion
    #region 换色效果和相机ScreenImage联控
    //需要和环境场景的红色自然灾害进行同步而开启的红色警报
    public void PlayDissHeatEffect()
        {
        // The effect is parented to the centre point so it moves with the player.
        EffectAnimObj ss = SpawnEffectAtSpecificPos(DissHeatEffectPre, VEffectTrans_Center.position,TypeOfEffectRenderSort.CoverOwner,true);
        ss.transform.parent = VEffectTrans_Center;
        }
    /// <summary>
    /// 玩家死亡前开启shut down
    /// </summary>
    public void StartRedFlashOnDeath()
        {
        // A fixed flash colour is applied to armor, engine and the current weapon until
        // StopRedFlashOnDeath.
        Color32 targetColor = new Color32(0XFE, 0X00, 0X1B, 0XFF);
        ArmorMode.StartPureColorKeepFlash(targetColor);
        EngineMode.StartPureColorKeepFlash(targetColor);
        if(CurrentWeapon)
            {
            CurrentWeapon.StartPureColorKeepFlash(targetColor);
            }
        }
    /// <summary>
    /// 玩家死亡结束后关闭红色闪烁
    /// </summary>
    public void StopRedFlashOnDeath()
        {
        // Stops the flash on the same parts; a weapon swapped in between is not covered.
        ArmorMode.StopPureColorKeepFlash();
        EngineMode.StopPureColorKeepFlash();
        if(CurrentWeapon)
            {
            CurrentWeapon.StopPureColorKeepFlash();
            }
        }
    public override void EnableShutDownVisionEffect()
        {
        base.EnableShutDownVisionEffect();
        // Armor, engine and both weapon slots flash together, without checks on armor or engine.
        ArmorMode.ToggleShutdownFlash(true);
        EngineMode.ToggleShutdownFlash(true);
        if(Weapon01)
            {
            Weapon01.ToggleShutdownFlash(true);
            }
        if(Weapon02)
            {
            Weapon02.ToggleShutdownFlash(true);
            }
        }
    public override void DisableShutDownVisionEffect()
        {
        base.DisableShutDownVisionEffect();
        ArmorMode.ToggleShutdownFlash(false);
        EngineMode.ToggleShutdownFlash(false);
        if(Weapon01)
            {
            Weapon01.ToggleShutdownFlash(false);
            }
        if(Weapon02)
            {
            Weapon02.ToggleShutdownFlash(false);
            }
        }
    public override void EnableUnstoppableVisionEffect()
        {
        // The unstoppable flash covers the same parts as the shutdown flash.
        base.EnableUnstoppableVisionEffect();
        ArmorMode.ToggleUnstoppableFlash(true);
        EngineMode.ToggleUnstoppableFlash(true);
        if (Weapon01)
            {
            Weapon01.ToggleUnstoppableFlash(true);
            }
        if (Weapon02)
            {
            Weapon02.ToggleUnstoppableFlash(true);
            }
        }

    public override void DisableUnstoppableVisionEffect()
        {
        base.DisableUnstoppableVisionEffect();
        ArmorMode.ToggleUnstoppableFlash(false);
        EngineMode.ToggleUnstoppableFlash(false);
        if (Weapon01)
            {
            Weapon01.ToggleUnstoppableFlash(false);
            }
        if (Weapon02)
            {
            Weapon02.ToggleUnstoppableFlash(false);
            }
        }
    #endregion
    ///<summary>
    ///角色渐现渐隐改造
    /// </summary>
    public event OnHideCompleteDelegate OnHideCompleteEvent;
    /// <summary>
    /// Each handler runs once: TriggerOnHideCompleteEvent and TriggerOnShowCompleteEvent null the
    /// event after invoking it.
    /// </summary>
    public delegate void OnHideCompleteDelegate( );
    public event OnShowCompleteDelegate OnShowCompleteEvent;
    public delegate void OnShowCompleteDelegate( );

    public override  void HideCharacter()
        {
        // Hides armor, engine and the current weapon; the stored weapon is not touched.
        base.HideCharacter();
        if(ArmorMode)
            {
            ArmorMode.HideEquip( );
            }
        if(EngineMode)
            {
            EngineMode.HideEquip();
            }
        if (CurrentWeapon)
            {
            CurrentWeapon.HideEquip();
			}
        }
    public override void ShowCharacter()
        {
        base.ShowCharacter();
        if(ArmorMode)
            {
            ArmorMode.ShowEquip();
            }
        if(EngineMode)
            {
            EngineMode.ShowEquip();
            }
        if (CurrentWeapon)
            {
            CurrentWeapon.ShowEquip();
            }
        }
    public override void HideCharacter(float time)
        {
        // Timed version: each part fades over the given seconds.
        base.HideCharacter(time);
        if(ArmorMode)
            {
            ArmorMode.HideEquip(time);
            }
        if(EngineMode)
            {
            EngineMode.HideEquip(time);
            }
        if (CurrentWeapon)
            {
            CurrentWeapon.HideEquip(time);
            }
        }
    public override void ShowCharacter(float time)
        {
        base.ShowCharacter(time);
        if(ArmorMode)
            {
            ArmorMode.ShowEquip(time);
            }
        if(EngineMode)
            {
            EngineMode.ShowEquip(time);
            }
        if (CurrentWeapon)
            {
            CurrentWeapon.ShowEquip(time);
            }
        }
    public void TriggerOnHideCompleteEvent()
        {
        // Subscribers are cleared after firing, so each must re-subscribe for the next hide.
        if(OnHideCompleteEvent!=null)
            {
            OnHideCompleteEvent();
            OnHideCompleteEvent = null;
            }
        }
    public void TriggerOnShowCompleteEvent()
        {
        if( OnShowCompleteEvent!= null)
            {
            OnShowCompleteEvent();
            OnShowCompleteEvent = null;
            }
        }
    #region 角色一些特征音效
	public void PlayWeaponTransformSound()
        {
        // Any sound still playing is stopped first.
        StopWeaponTransformSound();
        // Integer Random.Range excludes the upper bound, so any index of the list can be picked;
        // the list must not be empty.
        int count = Random.Range(0, WeaponTransSoundPreList.Count);
        m_TransSoundEffect = AudioManager.PlaySoundEffect(WeaponTransSoundPreList[count], transform.position);
        }
    public void StopWeaponTransformSound()
        {
        if(m_TransSoundEffect)
            {
            // Stopped, despawned and forgotten, so a second call does nothing.
            m_TransSoundEffect.StopAndDespawnSFX();
            m_TransSoundEffect = null;
            }
        }
    public void PlayOverHeatSound()
        {
        // Fire-and-forget: no handle is kept, so these sounds cannot be stopped early.
        AudioManager.PlaySoundEffect(OverHeatSoundPre, transform.position);
        }
    public void PlayDissHeatSound()
        {
        AudioManager.PlaySoundEffect(DissHeatSoundPre, transform.position);
        }
    #endregion 角色一些特征音效
    //rewrite：pos，toward(具备动作前保护逻辑)
    public override void TransToRoom(DungeonRoom room)
        {
        base.TransToRoom(room);
        // Rooms not yet explored get the enter notice; explored rooms get only the base transfer.
        if(!room.HasBeenExplored)
            {
            room.OnPlayerEnterRoom();
            }
        }
    public override void AssignNewPosition(Vector3 pos)
        {
        base.AssignNewPosition(pos);
        // The automata manager moves with the player, and each attendant re-seats at its original
        // offset.
        AMManager.transform.position = transform.position;
        for(int i =0;i<AttdAmMoveActList.Count;i++)
            {
            AttdAmMoveActList[i].ReAssignOriPos();
            }
        }

    //更新场景多场景UI框参数
    public List<string> UpdatePropertytoPass()
        {
        // Both branches add 14 entries in the same order, so positions line up whether or not a
        // weapon is equipped.
        List<string> temp = new List<string>();
        temp.Add(EngineMode.CurMoveSpeed.ToString("F2"));
        // Ratios are shown as percents: 0.25 becomes "25.0%".
        temp.Add((ArmorMode.CurDmgVoidRate*100).ToString("F1")+"%");
        if (CurrentWeapon)
            {
            temp.Add(CurrentWeapon.CurDamage.ToString());
            temp.Add(CurrentWeapon.CurAtkSpeed.ToString());
            temp.Add((CurrentWeapon.CurCritChance * 100).ToString("F1") + "%");
            // F0 formatting: a CurCritDmg of 1.5 shows as "150%".
            temp.Add((CurCritDmg * 100).ToString("F0") + "%");
            temp.Add(CurrentWeapon.CurHeatIncrease.ToString());
            temp.Add(CurrentWeapon.CurOverHeatTime.ToString());
            temp.Add(CurWRotateSpeed.ToString());
            }
        else
            {
            // Without a weapon, weapon-only stats show "--", but crit chance and crit damage use
            // the player's own values.
            temp.Add("--");
            temp.Add("--");
            temp.Add((CurCritChance * 100).ToString("F1") + "%");
            temp.Add((CurCritDmg * 100).ToString("F0") + "%");
            temp.Add("--");
            temp.Add("--");
            temp.Add("--");
            }
        temp.Add(CurElecRecover.ToString());
        temp.Add(CurAAbStrength.ToString());
        // The speed penalty is shown the same way: 0.3 becomes "30.0%".
        temp.Add((MoveSpeedPunishRate*100).ToString("F1")+"%");
        temp.Add((CurActDissHeatRate*100).ToString("F1")+"%");
        temp.Add(CurActDissHeatCD.ToString());
        return temp;
        }
    }
