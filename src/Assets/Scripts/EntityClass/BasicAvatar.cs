/*
 * Base Unity component for characters of class Player, Enemy or Automata: it holds health, shield
 * and attack stats, the buffs on the character, its registered passive abilities, and movement and
 * knockback physics. Stats follow one pattern: an Ori value is combined with a Global rate or
 * delta, and the EffectOn methods clamp the result into the matching Cur field using limits that
 * PreInitPropertyData resets. A hit runs GetHittedJudgement, then the on-be-hitted passives, then
 * IfPassHurtCondition, then Hurt; Hurt records the source through GetHurtSourceObj, and later
 * damage-rate checks and kill credit read that record. Buffs are spawned from a pool by
 * SpawnAndAssignBuff, filtered and stacked by CheckBuffAndAdd, and expired each Update by
 * BuffTimer; a knockback runs as a coroutine whose tweened speed Update pushes into the rigidbody.
 * Per-source GameObject lists decide CanMove and CanFlipBody, and time windows cap how often a
 * character can be stunned or knocked back in a row.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using Pixeye.Unity;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Members used here but not declared here, such as BaseSprite, BasePoint, ShadowSprite,
/// IfHasShadow and the OnSpawned/OnDespawned hooks, come from BasicObj or its bases; the Unity
/// messages Update, FixedUpdate and LateUpdate are declared virtual here so subclasses extend them
/// by override.
/// </summary>
public class BasicAvatar : BasicObj
{

    public enum BtTaskResult
    {
        None,
        Running,
        Success,
        Failure,
    }

    public enum TypeOfClass
    {
        Player,
        Enemy,
        Automata

    }
    [Tooltip("该ava属于的Class")]
    public TypeOfClass ClassType;
    public enum CampType
    {
        Neutral,  //中立阵营  只可被击中  其它两个阵营可被击中
        
        Player,   //玩家阵营,玩家只能与该阵营交互    玩家可以使用呼号
        
        Enemy     //敌方阵营  敌方阵营名义上的中立实际算作    敌方只能被玩家的呼号吸引,不能吸引其它敌方
    }

    [Tooltip("该ava当前归属的阵营")]
    public CampType CurrentCamp;                //该实体当前归属阵营   


    /// <summary>
    /// Set to Spawned by OnSpawned and to Despawned by OnDespawned; the attack, damage-other and
    /// projectile-hit passive triggers do nothing unless it reads Spawned, so a pooled character
    /// can't fire those passives.
    /// </summary>
    [HideInInspector]
    public StateOfSpawn SpawnState;            //判断该个体是否为游戏中的个体,是否已经被刷出
    public enum StateOfSpawn
    {
        Despawned,
        Spawned
    }
    /// <summary>
    /// Gate for all per-frame logic: Update and FixedUpdate return at once while it is false.
    /// Nothing in this class sets it, so buff timers, control-immunity counters and forced movement
    /// stay frozen until it is set to true from outside this class.
    /// </summary>
    [HideInInspector]
    public bool CharacterInitCompleted;         //复位判定器

    //当前结构值
    public int StructValue;                 
    //当前护盾值
    public int ShieldValue;
    //最大结构值
    public int MaxStructValue;
    //最大护盾值
    public int MaxShieldValue;
    //计算护盾的绝对值伤害
    protected int m_LostShieldVThisTime;
    //计算结构受到的绝对值伤害
    protected int m_LostStrcutVThisTime;
    //该角色目前综合面板(hp)百分比
    public float EntireHPRate;
    //combat判断属性
    public enum TotalStateOfAvatar
    {
        Alive,  //生存
        Dead   //死亡                     
    }
    /// <summary>
    /// Alive is set on spawn and Dead only by EnterDyingInLogic. While Dead, IfPassHurtCondition
    /// rejects every hit, CheckBuffAndAdd recycles every new buff, Death and
    /// StopBeingForcedMoveOnce return early, and GetHittedJudgement shows no ineffective-hit tip.
    /// </summary>
    public TotalStateOfAvatar AvatarTotalState;               //判断是否时死亡状态                     

    [TooltipAttribute("尺寸大小")]
    public SizeOfAvatar AvatarSize;           //尺寸大小
    public enum SizeOfAvatar
    {
        Small,
        Middle,
        Large
    }

    /// <summary>
    /// Fetched in OriginalInitAvatar; every rigidbody velocity or position change in this class
    /// goes through it, so InitAvatar must run before movement, knockback or teleport calls.
    /// </summary>
    [HideInInspector]
    public Rigidbody m_rigid;                    //刚体

    /// <summary>
    /// Running sum of the velocities passed to PlusRigidVelocity; the capped sum, not the single
    /// call's argument, becomes the rigidbody velocity.
    /// </summary>
    protected Vector3 curAccumulatedRigiSpd;            //本帧休累加刚体速度

    /// <summary>
    /// Distance already moved by BeForcedKeepMoving in the current frame; LateUpdate zeroes it, so
    /// the speed cap in BeForcedKeepMoving applies across all forced-move calls made within one
    /// frame.
    /// </summary>
    protected float accumRigForceMoveDisInAFrame;       //本帧累加的被击飞距离

    [TooltipAttribute("刚体碰撞体,需要为球型或胶囊")]
    public GameObject RigiCollider;            //刚体碰撞体
    [HideInInspector]
    public CapsuleCollider MyRigiColl;
    [TooltipAttribute("自身逻辑碰撞体")]
    public GameObject LogicCollider;           //自身逻辑碰撞体
    [HideInInspector]
    public Collider MyLogicColl;

    
    //模块数值
    [HideInInspector]
    public float ShieldDmgVoidRate;          //护盾受伤减免率
    [HideInInspector]
    public float OriMoveSpeed;               //初始移动速度
    [HideInInspector]
    public float OriDamageVoidRate;          //初始非护盾伤害免疫比率
    [HideInInspector]
    public int OriPerHitDamage;              //初始攻击力
    [HideInInspector]
    public float OriProSpd;                  //初始弹丸速度
    [HideInInspector]
    public float OriProLifeTime;             //初始弹丸存活时间 
    [HideInInspector]
    public float OriAtkSpeed;                //初始攻速 
    [HideInInspector]
    public float OriCritChance;              //初始暴击几率
    [HideInInspector]
    public float OriCritDmg;                 //初始暴击伤害
    [HideInInspector]
    public float OriAtkAccuracy;             //初始攻击偏移角度
    [HideInInspector]
    public float OriHitBackForceV;           //初始击退力大小
    [HideInInspector]
    public float OriHitBackTime;             //初始击飞时间

    /// <summary>
    /// Starting values copied back into HitBackStage2V and HitBackStage2Time when a knockback
    /// coroutine finishes, because DoCurveSpdDisplace lowers those two for a weak or very short
    /// knockback.
    /// </summary>
    protected float OriginHitBackStage2Vel=3f;   //最初始击飞阶段二的速度  

    protected float OriginHitBackStage2Time=0.2f;     //最初始阶段二的时间

    //当前实时数据
    [HideInInspector]
    public float CurMoveSpeed;               
    public float CurDamageVoidRate;
    public int CurPerHitDamage;
    [HideInInspector]
    public float CurProSpd;
    [HideInInspector]
    public float CurProLifeTime;
    [HideInInspector]
    public float CurAtkSpeed;
    [HideInInspector]
    public float CurCritChance;
    [HideInInspector]
    public float CurCritDmg;
    [HideInInspector]
    public float CurAtkAccuracy;

    /// <summary>
    /// Multiplier written to the Animator's AtkStateSpeed parameter by EffectOnAtkSpeed; it equals
    /// GlobalAttackSpeedRate unless the attack interval was clamped, in which case it is
    /// OriAtkSpeed divided by the clamped interval.
    /// </summary>
    [HideInInspector]
    public float ActualAtkSpeedRate;        //实际攻击速度比

    [HideInInspector]
    public float CurHitBackForceV;
    [HideInInspector]
    public float CurHitBackTime;
    

    //计算用临时常量
    protected float tempMoveSpeed;
    /// <summary>
    /// Unclamped intermediates of the EffectOn methods: each of those methods writes its temp value
    /// first and then clamps it into the matching Cur field.
    /// </summary>
    protected float tempDmgVoidRate;
    protected int tempPerHitDamage;
    protected float tempProSpd;
    protected float tempAtkSpeed;
    protected float tempCritChance;
    protected float tempCritDmg;
    protected float tempAccuracy;
    protected float tempHitForceV;
    protected float tempHitTime;
    protected float m_TempShutdownTime;
    protected float tempFlameDotDmgRate;
    protected float tempDmgRateToDotObj;
    protected float tempDmgRateToShutDownObj;
    protected float tempShutDownTimeRate;

    //该avatar的所有赋予特性
    [HideInInspector]            //Avatar自身当前的正面特性 
    public List<Buff> PropertyBuffList = new List<Buff>();
    [HideInInspector]           //Avatar自身当前的负面特性
    public List<Buff> PropertyDebuffList = new List<Buff>();
    /// <summary>
    /// AddBuff appends a buff to one of the six lists PropertyBuffList, PropertyDebuffList,
    /// HotBuffList, DotDebuffList, BehavLimitDebuffList or SpecialStateBuffList according to
    /// BuffTotalType, and RemoveBuffByIns uses the same split; Update runs BuffTimer over all six
    /// every frame.
    /// </summary>
    [HideInInspector]
    public List<Buff> HotBuffList = new List<Buff>();
    [HideInInspector]
    public List<Buff> DotDebuffList = new List<Buff>();
    [HideInInspector]
    public List<Buff> BehavLimitDebuffList = new List<Buff>();
    [HideInInspector]
    public List<Buff> SpecialStateBuffList = new List<Buff>();
    [HideInInspector]
    public List<Buff> BuffPropertyEffectbuffList = new List<Buff>();        //该Role身上当前被赋予的所有状态

    [HideInInspector]
    public PathologicalGames.SpawnPool BuffPool;
    [HideInInspector]
    public Transform MyBuffGroupParent;
    /// <summary>
    /// Shared scratch slot overwritten by every SpawnAndAssignBuff overload; keep the returned
    /// reference instead of reading this field later, since the next spawn replaces it.
    /// </summary>
    [HideInInspector]
    public Buff TempSapwnedBuff;
    /// <summary>
    /// CheckBuffAndAdd sets it to null before routing, then AddBuff or CheckBuffSuperposition sets
    /// it to the instance that ended up on the character: the new buff when it is added, or the
    /// existing buff it was stacked onto or refreshed. The MakeMe methods return it.
    /// </summary>
    [HideInInspector]
    public Buff AddedBuffThisTime;

    /// <summary>
    /// Buff prefabs taken from BuffPrefabBase.Instance in OriginalInitAvatar; the hit-back prefab
    /// backs GetHitBackDebuff, and the invincible, unstoppable and ignore-force-move prefabs back
    /// the MakeMe and BecameByMech helpers.
    /// </summary>
    [HideInInspector]
    public GameObject GeneralInvincibleBuffPre;       //预设的无敌状态
    [HideInInspector]
    public GameObject GeneralBehavLimBuffPre;         //预设的行为状态
    [HideInInspector]
    public GameObject GeneralUnstoppableBuffPre;      //速度不可调整状态
    protected GameObject GeneralIgnoreFMBuffPre;      //忽视强制位移状态

    //上下限进行赋值
    [HideInInspector]
    public float MoveSpeedUpperLim=12f;
    /// <summary>
    /// Clamp bounds read by the EffectOn methods. PreInitPropertyData reassigns many of them, so
    /// once it has run its values, not these initializers, are in force; this damage cap and the
    /// four rate caps at the end of the group keep their initializers.
    /// </summary>
    [HideInInspector]
    public int DamageValueUpperLim=500;
    /// <summary>
    /// Attack speed is stored as an interval between attacks, so this upper limit is the shortest
    /// allowed interval; EffectOnAtkSpeed raises any shorter interval to it.
    /// </summary>
    [HideInInspector]
    public float AtkSpeedUpperLim=0.05f;
    [HideInInspector]
    public float DmgVoidRateUpperLim=0.75f;
    [HideInInspector]
    public float CritChanceUpperLim=1f;
    [HideInInspector]
    public float CritDmgUpperLim=10f;
    [HideInInspector]
    public float AccuracyUpperLim=30f;
    [HideInInspector]
    public float ProSpdUpperLim=200f;
    [HideInInspector]
    public float HitForceUpperLim=1200f;
    [HideInInspector]
    public float HitTimeUpperLim=2.5f;
    [HideInInspector]
    public float FlameDotDmgRateUpperLim=10f;
    [HideInInspector]
    public float DmgRateToDotObjUpperLim=10f;
    [HideInInspector]
    public float DmgRateToSDObjUpperLim=10f;          //击晕物体时伤害倍率上限
    [HideInInspector]
    public float ShutDownTimeRateUpperLim=1.5f;                //击晕时间倍率上限

    //上下限进行赋值
    [HideInInspector]
    public float MoveSpeedLowerLim=1.5f;
    [HideInInspector]
    public int DamageValueLowerLim=1;
    /// <summary>
    /// Longest allowed attack interval; EffectOnAtkSpeed lowers any longer interval to it.
    /// </summary>
    [HideInInspector]
    public float AtkSpeedLowerLim=2.5f;
    /// <summary>
    /// A negative damage void rate amplifies damage: CheckIfCauseDeathByAHurt scales a hit by 1
    /// minus the rate, so at -0.75 a 100 hit counts as 175.
    /// </summary>
    [HideInInspector]
    public float DmgVoidRateLowerLim=-0.75f;
    [HideInInspector]
    public float CritDmgLowerLim=1f;
    [HideInInspector]
    public float HitForceLowerLim=400f;
    [HideInInspector]
    public float HitTimeLowerLim=0.2f;
    [HideInInspector]
    public float FlameDotDmgRateLowerLim=1f;
    [HideInInspector]
    public float DmgRateToDotObjLowerLim=1f;
    [HideInInspector]
    public float DmgRateToSDObjLowerLim=1f;
    [HideInInspector]
    public float ShutDownTimeRateLowerLim=0.1f;

    //全局特性数据，会与Avatar基础特性数据叠加计算
    [HideInInspector]               //增益类修正值
    public float GlobalMoveSpeedRate;
    /// <summary>
    /// PreInitPropertyData starts the multipliers at 1 and the additive deltas at 0, so with no
    /// modifiers applied most Cur stats equal their Ori value after clamping.
    /// </summary>
    [HideInInspector]
    public float GlobalDamageRate;          //备注：此处被限定为倍率类影响（倍率==1时被动正好作用）
    [HideInInspector]
    public float GlobalProSpdRate;        //备注：此处被限定为倍率类影响
    public float GlobalAttackSpeedRate;   //备注：此处被限定为倍率类影响
    [HideInInspector]
    public float GlobalAccuracyRate;      //备注：此处被限定为倍率类影响  (以上四个特性值被限定为倍率类影响)
    [HideInInspector]
    public float GlobalHitForceRate;     //备注：此处被限定为倍率类影响
    [HideInInspector]
    public float GlobalHitTimeRate;        //备注：此处被限定为倍率类影响
    [HideInInspector]
    public float GlobalPassiveAbCDRate;

    /// <summary>
    /// Delta values are added to their Ori stat rather than multiplied: EffectOnDmgVoidRate,
    /// EffectOnCritChance and EffectOnCritDmg sum them.
    /// </summary>
    [HideInInspector]
    public float GlobalDmgVoidDeltaValue;
    [HideInInspector]
    public float GlobalCritChanceDeltaValue;
    [HideInInspector]
    public float GlobalCritDmgDeltaValue;

    /// <summary>
    /// These rates scale the flame, damage-over-time and stun figures in the EffectOn methods near
    /// the end of the class; GlobalDmgRateToShutDownObj is the one among them that
    /// EffectOnDmgRateToSDObj adds to its Ori value instead of multiplying.
    /// </summary>
    [HideInInspector]         //备注：修正值类影响
    public float GlobalFalmeDotDmgRate;
    [HideInInspector]
    public float GlobalDmgRateToDotObj;
    [HideInInspector]
    public float GlobalDmgRateToShutDownObj;
    [HideInInspector]
    public float GlobalShutDownTimeRate;


    //模块数值改变的临界值设定
    [HideInInspector]
    public float CritChanceLowerLim;
    [HideInInspector]
    public float AccuracyLowerLim;
    [HideInInspector]
    public float ProSpdLowerLim;

    //该Avatar的所有被动技能的集合列表
    public List<BasicPassiveAbility> AllTPAbList=new List<BasicPassiveAbility>();                    //指令控制器：该avatar身上的所有被动模块列表
    /// <summary>
    /// Each AddOn method puts a passive into its trigger list and into AllTPAbList only if the
    /// trigger list doesn't already hold it, so a passive registered under two triggers appears
    /// twice in AllTPAbList, and each matching Remove method drops one of those entries.
    /// </summary>
    [HideInInspector]
    public List<BasicPassiveAbility> OnEquipedPAbList=new List<BasicPassiveAbility>();               //OnEquiped型被动技能列表
    [HideInInspector]
    public List<BasicPassiveAbility> OnAtkPAbList=new List<BasicPassiveAbility>();                   //装备后且每次进行攻击前触发的被动技能列表
    [HideInInspector]
    public List<BasicPassiveAbility> OnBeHittedPAbList=new List<BasicPassiveAbility>();              //被打击前被触发的被动技能列表
    [HideInInspector]
    public List<BasicPassiveAbility> OnDmgAvaPAbList=new List<BasicPassiveAbility>();                //装备后(对ava伤害后)触发的被动技能列表
    [HideInInspector]
    public List<BasicPassiveAbility> OnProHitAvaPAbList=new List<BasicPassiveAbility>();             //弹丸击中触发Avatar被动列表
    [HideInInspector]
    public List<BasicPassiveAbility> OnProHitAandOList=new List<BasicPassiveAbility>();              //弹丸击中触发且现身的触发列表
    [HideInInspector]
    public List<BasicPassiveAbility> OnHurtPAbList=new List<BasicPassiveAbility>();                  //受伤时触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnShieldHurtPAbList=new List<BasicPassiveAbility>();            //护盾受伤时触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnStructHurtPAbList=new List<BasicPassiveAbility>();            //结构受伤时触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnHittedBackPAbList=new List<BasicPassiveAbility>();            //被击飞时触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnTakeDeadlyDmgPAbList=new List<BasicPassiveAbility>();         //受到致命伤时触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnDeathPAbList=new List<BasicPassiveAbility>();                 //死亡 (死亡前)触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnProRecyclePAbList=new List<BasicPassiveAbility>();            //self弹丸丢弃时触发
    [HideInInspector]
    public List<BasicPassiveAbility> OnEnterShutDownPAbList=new List<BasicPassiveAbility>();         //进入击晕状态时触发

    [HideInInspector]
    public List<BasicPassiveAbility> AllLTWPAbList=new List<BasicPassiveAbility>();                  //该Ava附带的所有LTW技能
    //保存该avatar的所有状态的list
    [HideInInspector] //无敌状态列表
    public List<SpecialStateBuff> MyInvincibleBuffList = new List<SpecialStateBuff>();
    [HideInInspector] //不可调整速度状态列表
    public List<SpecialStateBuff> MyUnstoppableBuffList = new List<SpecialStateBuff>();
    [HideInInspector] //忽视强制位移状态
    public List<SpecialStateBuff> MyIgnoreFMBuffList = new List<SpecialStateBuff>();

    //该Avatar的随时被limit行为限制的控制相关设定
    [Foldout("行为限制相关设定", true)]
    [TooltipAttribute("是否有连续控制免疫检测")]
    public bool IfCheckBehavLimImmune;          //是否需要连续控制检测(例如击晕敌人,被击飞)

    /// <summary>
    /// Invincible and UnStoppable both block knockbacks and timed behaviour-limit buffs; Invincible
    /// also makes IfPassHurtCondition reject every hit.
    /// </summary>
    [Foldout("行为限制相关设定", false)]
    [HideInInspector]
    public bool Invincible;                     //是否处于无敌状态
    [HideInInspector]
    public bool UnStoppable;                    //是否处于不可调整速度状态
    /// <summary>
    /// When true, BeForcedKeepMoving returns without moving; StartHitBackForceMove does not read
    /// this flag.
    /// </summary>
    [HideInInspector]
    public bool IgnoreForceMovement;            //是否忽视强制位移

    //击晕免疫所需变量
    protected float m_ImmuneShutDownTime = 6f;              //防连续控制免疫时间
    /// <summary>
    /// Stun immunity: CheckShutDownImmune counts timed behaviour-limit buffs that land within
    /// m_TimeForCheckContinueShutDown of the previous one, and the first one past
    /// m_MaxContiShutDownTimes in a row sets IfImmuneShutDownNow, which ImmuneShutDownTimer clears
    /// after m_ImmuneShutDownTime seconds. With the values here, a fourth stun within 2 seconds of
    /// the last is refused, and timed stuns stay refused for 6 seconds.
    /// </summary>
    [HideInInspector]
    public bool IfImmuneShutDownNow;                      //是否免疫击晕
    protected float m_CurImmuneShutDownTime;                //当前免疫时间lastImmu
    /// <summary>
    /// Starts true, so the first stun after spawning takes the counting branch of
    /// CheckShutDownImmune from a count of 0; CheckContinueShutDownTimer sets it false once a
    /// window lapses, after which the next stun restarts the count at 1.
    /// </summary>
    protected bool m_InContinueShutDownCheck = true;         //是否处于连续控制时间
    protected bool m_ContiShutDownCheckFlag;                //是否进行连续控制检测
    protected float m_TimeForCheckContinueShutDown = 2f;   //遇到第一次限制的检测时间
    protected float m_PassedTimeSinceLastShutDown;          //自上次击晕开始的检测时间
    protected int m_MaxContiShutDownTimes=3;                //连续击晕允许最大次数
    protected float m_ContinueCurShutDownTimes;             //当前累积连续击晕次数

    //击退防连续控制免疫信息
    [HideInInspector]
    public bool IfImmuneHitBackNow;
    /// <summary>
    /// Same scheme for knockbacks: up to 4 knockbacks, each within 1.8 seconds of the last, pass;
    /// the fifth sets IfImmuneHitBackNow, and StartHitBackForceMove then ignores knockbacks for 2
    /// seconds.
    /// </summary>
    protected float m_ImmuneHitBackTime = 2f;              //防连续控制免疫时间
    protected float m_CurImmuneHitBackTime;                //当前免疫时间
    protected bool m_InContinueHitBackCheck = true;        //是否处于连续控制时间
    protected bool m_ContiHitBackCheckFlag;
    protected float m_TimeForCheckContinueHitBack = 1.8f;  //遇到第一次限制的检测时间
    protected float m_PassedTimeSinceLastHitBack;
    protected int m_MaxContiHitBackTimes = 4;
    protected float m_ContinueCurHitBackTimes;             //当前累积连续击退次数

    //受攻击后的限制
    [HideInInspector]
    public List<Buff> ShutDownBuffList = new List<Buff>();                //被晕眩时,记录使自身陷入晕眩的buff的list
    /// <summary>
    /// Derived by JudgeCanMove from MoveConditionByGO; Move does nothing while it is false.
    /// </summary>
    public bool CanMove=true;                                 // 是否可以移动  (进入击晕状态)
    [HideInInspector]
    public bool MoveConditionByGO=true;              //当前通过其它GO改变的条件变量
    /// <summary>
    /// BanCanMoveByGo adds each source GameObject without a duplicate check, and RecoverCanMoveByGo
    /// removes one occurrence per call, so a source banned twice must be recovered twice before
    /// movement returns.
    /// </summary>
    public List<GameObject> LimitMovingGOList = new List<GameObject>();         //限制移动源物件集合
    protected float ForceKeepMovingVelocity = 8f;               //受击飞时受迫移动的速度
    protected float HitBackStage2V = 3f;                //击退二阶段击退速度
    protected float HitBackStage2Time = 0.2f;           //击退二阶段击退时间
    /// <summary>
    /// True from the start of a knockback until AfterHitBackFinished runs, either at the end of the
    /// coroutine or from StopBeingForcedMoveOnce.
    /// </summary>
    [HideInInspector]
    public bool IsBeingHittedBack;                   //是否正被击退
    /// <summary>
    /// Holds NormalLv2Limit behaviour-limit buffs added by ShutDownByBuff; unlike ShutDownBuffList,
    /// it has no effect on IsShutDown.
    /// </summary>
    [HideInInspector]
    public List<Buff> Lv2HitBackDebuffList = new List<Buff>();           //击飞限制层增益
    /// <summary>
    /// JudgeCanFire sets it true only when both CanFireByTerrain and CanFireByOutsideGo are true.
    /// </summary>
    [HideInInspector]
    public bool CanFire=true;                //是否可发射PAbPro
    [HideInInspector]
    public bool CanFireByTerrain=true;        //配合自身碰撞体与地形碰撞体禁止发射所需变量
    [HideInInspector]
    public bool CanFireByOutsideGo=true;      //除碰撞体以外的其它障碍发射控制
    [HideInInspector]
    public List<GameObject> LimitFireGOList = new List<GameObject>();      //所有限制开火的GO列表
    /// <summary>
    /// Derived from CanFlipBodyByGo by JudgeCanFlipBody; FlipBodyAction ignores requests while it
    /// is false.
    /// </summary>
    [HideInInspector]
    public bool CanFlipBody=true;                //可否进行转身动作
    [HideInInspector]
    public bool CanFlipBodyByGo=true;
    [HideInInspector]
    public List<GameObject> LimitFlipBodyGoList = new List<GameObject>();


    ///强制位移==》击飞或随机ava移动产生的位移影响
    protected Coroutine m_ForceMoveCoro;
    /// <summary>
    /// Behaviour-limit buff applied for the current knockback; it is kept so that the end of the
    /// coroutine or StopBeingForcedMoveOnce can remove exactly that instance.
    /// </summary>
    protected Buff m_behavLimBuffByForceMove;
    protected bool BeingForcedMoveFlag;
    protected Vector3 ForceKeepMoveingVec;       //强制持续移动向量
    /// <summary>
    /// Two DOTween tweens of ForceKeepMovingVelocity: stage 1 eases it down to HitBackStage2V over
    /// the knockback time, and stage 2 eases it to zero over HitBackStage2Time.
    /// </summary>
    protected Tweener ForceMoveTwStage1;
    protected Tweener ForceMoveTwStage2;  
    protected Coroutine m_DashMoveCoro;
    protected Buff m_BehavLimBuffByDash;
    /// <summary>
    /// Removed and cleared whenever a forced move ends or is stopped, together with the knockback's
    /// behaviour-limit buff.
    /// </summary>
    protected Buff m_UnStoppableBuffByDash;

    //附带物件
    protected List<BasicGizmos> AttachedGizmosList = new List<BasicGizmos>();
    /// <summary>
    /// Gizmos and effect objects parented under AttachedStuffTrans by the GetAttachToSelf methods;
    /// DealAttachedStuffOnDeath detaches every entry in both lists.
    /// </summary>
    protected List<EffectAnimObj> AttachedEffecObjList = new List<EffectAnimObj>();

    //击晕相关
    [HideInInspector]
    public bool IsShutDown;                           //是否正处于击晕状态
    [HideInInspector]
    public bool AvaDeathLock;                         //Ava死亡锁定(直到其它脚本解除锁定前,该Ava都无法执行death())

    #region Player 受伤或恢复相关
    public enum ClassOfHurtHealSource          //伤害触发源类型枚举
    {
        Null,
        AvaDirHurt,
        AvaDirHeal,
        ProDirHurt,
        ProDirHeal,
        BuffDirHurt,
        BuffDirHeal,
        TrapDirHurt=9,
        TrapDirHeal=10
    }
    /// <summary>
    /// Written by GetHurtSourceObj and GetHealSourceObj to tell later code which of the HurtMe or
    /// HealMe references describes the latest hit or heal.
    /// </summary>
    [HideInInspector]
    public ClassOfHurtHealSource HurtHealSourceClassThisTime;   //当前伤害/治疗源类别

    /// <summary>
    /// Attacker avatar of the latest hit, also filled for projectiles, buffs and ability actions
    /// owned by an avatar; CheckHurtRateBySpecificCdt reads its damage rates, and
    /// TotalTriggerKillerOnKillPAb gives it kill credit.
    /// </summary>
    [HideInInspector]
    public BasicAvatar AvaHurtMeThisTime;
    [HideInInspector]                                  //受伤时Player,来自Ava
    public Projectile.BasicProjectile ProHurtMeThisTime;        //受伤时Player,来自Projectile
    [HideInInspector]                                                   
    public Buff BuffHurtMeThisTime;                    //受伤时Player,来自Buff
    [HideInInspector]
    public BasicTrap TrapHurtMeThisTime;               //受伤时Player,来自Trap

    [HideInInspector]
    public BasicAvatar AvaHealMeThisTime;
    [HideInInspector]              //治疗Player,来自ava
    public Projectile.BasicProjectile ProHealMeThisTime;  //治疗Player,来自projectile
    [HideInInspector]                 //治疗Player,来自buff
    public Buff BuffHealMeThisTime;
    #endregion

    #region 该Avatar可使用的指令方法定义
    /// <summary>
    /// Never written in this class; Move multiplies it by CurMoveSpeed, so a vector longer or
    /// shorter than 1 also scales the speed.
    /// </summary>
    protected Vector3 m_MoveVec;                                                     //移动方向

    public enum CharacterToward
    {
        Null,
        Up,
        Down,
        Left,
        Right,
        Turning
    }
    /// <summary>
    /// This class only sets Left and Right, through FlipBodyAction and the Right default in
    /// OriginalInitAvatar; SpawnEffectAtSpecificPos reads it to mirror effects.
    /// </summary>
    public CharacterToward CharaToward;                                     //方向
    #endregion

    public StructOfBody BodyStruct;
    public enum StructOfBody
    {
        WithIndieWeapon,
        Whole
    }

    protected Animator AvatarAnim;
    protected SpriteCustomRender BaseSpriteCR;


    [HideInInspector]
    public SpawnPool ProPool;                       //pro池
    [HideInInspector]
    public SpawnPool EffectPool;                    //effect池
    [HideInInspector]
    public SpawnPool GpCompPool;                   //几何体池
    [HideInInspector]
    public SpawnPool GizmosPool;
    [HideInInspector]
    public SpawnPool AudioPool;                     //音频池

    [HideInInspector]
    public bool IgnoreAllPro;                       //是否无视所有弹丸

    
    [TooltipAttribute("特效位置点:顶部")]
    public Transform VEffectTrans_Top;               //视觉特效附属位置--顶部
    [TooltipAttribute("特效位置点:中心")]
    public Transform VEffectTrans_Center;             //视觉特效附属位置--中心
    [TooltipAttribute("特效位置点:底部")]
    public Transform VEffectTrans_Bottom;             //视觉特效附属位置--底部

    [HideInInspector]
    public bool IsInvisible;                     //是否处于隐形状态  已被使用
    [TooltipAttribute("被临时依附的物件组位置")]
    public Transform AttachedStuffTrans;            //依附（如明火/紫晶等）物件组位置,物体依附时放置在该父物体下防止出现缩放问题

    /// <summary>
    /// Damage after CheckHurtRateBySpecificCdt applied the attacker's rates for targets under a
    /// damage-over-time buff or stunned.
    /// </summary>
    [HideInInspector]
    public int FinalHurtVThisTime;             //当前受到有效伤害值

    /// <summary>
    /// Speed cap shared by AssignRigiVelocity, PlusRigidVelocity and the per-frame check in
    /// BeForcedKeepMoving.
    /// </summary>
    protected float RigidVelocityUpperLim = 45f;      //刚体速度上限

    [HideInInspector]
    public float OriFlameDotDmgRate = 1f;
    [HideInInspector]
    public float OriDmgRateToDotObj = 1f;
    [HideInInspector]
    public float OriDmgRateToShutDownObj = 1f;
    [HideInInspector]
    public float OriShutDownTimeRate = 1f;
    [HideInInspector]
    public float CurFlameDotDmgRate = 1f;
    [HideInInspector]
    public float CurDmgRateToDotObj = 1f;
    [HideInInspector]
    public float CurDmgRateToShutDownObj = 1f;
    [HideInInspector]
    public float CurShutDownTimeRate = 1f;


    public delegate void OnDespawnRemoveRelationHandle(BasicAvatar ba);
    /// <summary>
    /// Invoked once in OnDespawned with this avatar and then set to null, so subscribers must
    /// subscribe again after each spawn.
    /// </summary>
    public event OnDespawnRemoveRelationHandle OnDespawnRR;     //回收时去除关联

    /// <summary>
    /// Runs when the pool spawns this object: marks it Spawned and Alive, then reassigns the pool
    /// references from the game manager.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();

        SpawnState = StateOfSpawn.Spawned;
        AvatarTotalState = TotalStateOfAvatar.Alive;

        AssignCurPools();
    }

    /// <summary>
    /// Runs when the object returns to the pool. Only the two property lists are cleared here; the
    /// other buff lists are emptied by DespawnAllBuff when Death runs.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();

        SpawnState = StateOfSpawn.Despawned;

        PropertyBuffList.Clear();
        PropertyDebuffList.Clear();

        if (OnDespawnRR != null)
        {
            OnDespawnRR(this);
            OnDespawnRR = null;
        }

    }

    //指定各类池的方法
    public virtual void AssignCurPools()
    {
        // All pools come from the MetalMindGameManager singleton; ProPool is set to the enemy
        // projectile pool here, and the method is virtual so a subclass can assign a different
        // pool.
        BuffPool = MetalMindGameManager.GMInstance.BuffPool;

        ProPool = MetalMindGameManager.GMInstance.EnermyProjectilePool;

        EffectPool = MetalMindGameManager.GMInstance.EffectPool;

        GizmosPool = MetalMindGameManager.GMInstance.GizmosPool;

        AudioPool= MetalMindGameManager.GMInstance.AudioPool;

        GpCompPool = MetalMindGameManager.GMInstance.GPComponentPool;

    }
    
    public virtual void AssignAvaToward(CharacterToward toward)
    {

    }

    protected override void Start()
    {
        base.Start();
    }

    protected virtual void FixedUpdate()
    {
        // The base class does no physics work beyond this initialization gate.
        if (CharacterInitCompleted == false)
        {
            return;
        }
    }

    protected virtual void Update()
    {
        if (CharacterInitCompleted == false)
        {
            return;
        }

        //检查被赋予的buff的计时
        BuffTimer(PropertyBuffList);
        BuffTimer(PropertyDebuffList);
        BuffTimer(HotBuffList);
        BuffTimer(DotDebuffList);
        BuffTimer(BehavLimitDebuffList);
        BuffTimer(SpecialStateBuffList);


        //判断受击后击飞继续计时
        CheckContinueHitBackTimer();
        // Each frame the window timers run before the immunity timers; both use Time.deltaTime, so
        // they follow Unity's time scale.
        ImmuneHitBackTimer();

        //判断击晕后连续控制是否继续计时
        CheckContinueShutDownTimer();
        ImmuneShutDownTimer();

        // While a knockback coroutine runs, the current tweened speed is pushed into the rigidbody
        // every frame; the coroutine itself only changes the speed value.
        if(BeingForcedMoveFlag==true)
        {
           ForcedToMoveByCurveRigSpd();
        }
       
    }

    protected virtual void LateUpdate()
    {
        // Resets the forced-move distance so the next frame's BeForcedKeepMoving calls start from
        // zero.
        accumRigForceMoveDisInAFrame = 0f;
    }

    #region 初始化,属性相关方法

    //最先执行的基础数据初始化
    //在foundationinit中被执行  在init之前
    public virtual void PreInitPropertyData()                   //属性数据初始化
    {
        // Multipliers become 1 and deltas 0, so for example OriMoveSpeed 6 yields CurMoveSpeed 6
        // in EffectOnMoveSpeed until a modifier changes the rate.
        GlobalMoveSpeedRate = 1;

        GlobalDamageRate = 1;
        GlobalAttackSpeedRate = 1;
        GlobalAccuracyRate = 1;
        GlobalProSpdRate = 1;
        GlobalHitForceRate = 1;
        GlobalHitTimeRate = 1;
        GlobalPassiveAbCDRate = 1;

        GlobalDmgVoidDeltaValue = 0;
        GlobalCritChanceDeltaValue = 0;
        GlobalCritDmgDeltaValue = 0;

        GlobalDmgRateToDotObj = 1;
        GlobalFalmeDotDmgRate = 1;
        GlobalShutDownTimeRate = 1;

        //上下限
        MoveSpeedUpperLim = 12f;
        AtkSpeedUpperLim = 0.05f;
        DmgVoidRateUpperLim = 0.75f;
        CritChanceUpperLim = 1f;
        CritDmgUpperLim = 10f;
        AccuracyUpperLim = 30f;
        ProSpdUpperLim = 200f;
        // The knockback force bound is set here to 25, with a lower bound of 1, so
        // EffectOnHitForce clamps OriHitBackForceV × GlobalHitForceRate into 1–25.
        HitForceUpperLim = 25f;
        HitTimeUpperLim = 2f;

        MoveSpeedLowerLim = 1.5f;
        DamageValueLowerLim = 1;
        AtkSpeedLowerLim = 2.5f;
        DmgVoidRateLowerLim = -0.75f;
        CritChanceLowerLim = 0;
        CritDmgLowerLim = 1f;
        AccuracyLowerLim = 0;
        ProSpdLowerLim = 0;

        HitForceLowerLim = 1;
        HitTimeLowerLim = 0.1f ;

        OriDmgRateToDotObj = 1f;
        CurDmgRateToDotObj = 1f;

        OriFlameDotDmgRate = 1f;
        CurFlameDotDmgRate = 1f;

        OriDmgRateToShutDownObj = 1f;
        CurDmgRateToShutDownObj = 1f;

        CurShutDownTimeRate = 1f;
    }

    public virtual void InitAvatar()
    {
        // Public entry point; an override can still reach the shared setup through
        // OriginalInitAvatar.
        OriginalInitAvatar();
    }

    protected virtual void OriginalInitAvatar()
    {
        // Order matters: EffectOnAtkSpeed needs the Animator, all movement needs the rigidbody,
        // and the child transforms are found by the exact names BuffGroup and AbilityInstGroup,
        // giving null if a child by that name is absent.
        AvatarAnim = BaseSprite.GetComponent<Animator>();
        if (ClassType == TypeOfClass.Enemy)
        {
            // Only Enemy-class avatars look up SpriteCustomRender; BaseSpriteCR stays null for the
            // other classes.
            BaseSpriteCR = BaseSprite.GetComponent<SpriteCustomRender>();
        }
        m_rigid = GetComponent<Rigidbody>();


        //默认Avatar生成的朝向为右
        CharaToward = CharacterToward.Right;
        MyBuffGroupParent = transform.Find("BuffGroup");

        GlobalPAbInstGroup = transform.Find("AbilityInstGroup");

        InitSelfCollDetecter();

        // BasePoint must carry an AvaSelfCollDetecter; unlike LogicCollider, it has no null guard.
        BasePoint.GetComponent<AvaSelfCollDetecter>().InitData(this);

        //无敌Buff的前制品  
        GeneralInvincibleBuffPre = BuffPrefabBase.Instance.InvincibleBuffPre;
        //受击行为限制Buff前制品
        GeneralBehavLimBuffPre = BuffPrefabBase.Instance.HitBackBehavLimBuffPre;
        //行动不可修改速度Buff的前制品
        GeneralUnstoppableBuffPre = BuffPrefabBase.Instance.UnStoppableBuffPre;
        //不受强制位移影响Buff的前制品
        GeneralIgnoreFMBuffPre = BuffPrefabBase.Instance.IgnoreForceMoveBuffPre;
        
        InitAvatarData();
    }

    public virtual void InitAvatarData()
    {
        IsFallingIntoCliff = false;
        IsInvisible = false;
    }

    protected virtual void InitSelfCollDetecter()
    {
        // Avatars without a logic collider skip the detector setup; ToggleSelfCollider has the
        // same guard.
        if (LogicCollider == null)
        {
            return;
        }
        LogicCollider.GetComponent<AvaSelfCollDetecter>().InitData(this);

    }

    public void ResetBasePointPosition(Vector3 pos)    //重置base点位置
    {
        // BasePoint is a Unity object, so the implicit bool check also treats a destroyed
        // transform as absent.
        if (!BasePoint)
        {
            return;
        }
        BasePoint.position = pos;
    }
    #endregion

    #region 基本方法定义区域
    public virtual void Move()
    {
        // A blocked avatar keeps its current rigidbody velocity here; BanCanMoveByGo does the
        // stopping, because it calls StopMoving before adding the ban.
        if (CanMove == false)
        {
            return;
        }

        AssignRigiVelocity(m_MoveVec * CurMoveSpeed);
    }

    public virtual void StopMoving()
    {
        // An ordinary stop leaves a knockback in progress untouched; while BeingForcedMoveFlag is
        // set, only StopBeingForcedMoveOnce or the end of the coroutine zero the velocity.
        if (!BeingForcedMoveFlag)
        {
            AssignRigiVelocity(Vector3.zero);
        }

    }

    public virtual void AssignRigiVelocity(Vector3 velocity)
    {
        // Scales the whole vector rather than each component, so the direction is kept: (60, 80,
        // 0) has magnitude 100 and becomes (27, 36, 0) under the 45 cap.
        float vecLength = velocity.magnitude;

        float ratio = 1;

        if (vecLength > RigidVelocityUpperLim)
        {
            ratio = RigidVelocityUpperLim / vecLength;
        }
        
        m_rigid.velocity = velocity * ratio;


    }

    public virtual void PlusRigidVelocity(Vector3 velocity)
    {
        // The push is added to the running sum before capping, so repeated pushes build up until
        // the sum reaches RigidVelocityUpperLim.
        curAccumulatedRigiSpd += velocity;

        float vecLength = curAccumulatedRigiSpd.magnitude;

        float ratio = 1;

        if (vecLength > RigidVelocityUpperLim)
        {
            ratio = RigidVelocityUpperLim / vecLength;
        }

        Vector3 finalResult = curAccumulatedRigiSpd * ratio;

        m_rigid.velocity = finalResult;
    }

    //暂停所有行动逻辑
    public virtual void SuspendAllBehaviour()
    {
        //将剩余路程置0
        //将攻击部分设定刷新判断,如果有攻击则终止
        //用BeShutDown后续判断是否再次可以授予任务
        //当进入击晕时,所有行为部分终止,然后通过resume取消任意情况下都可执行的行为(比如攻击),然后通过updatecant...取消行走行为
        StopMoving();
    }

    //对行为进行限制  被buff限制

    public virtual void ShutDownByBuff(BehavLimitDebuff b)
    {
        // Sorts the buff by sub-class, so only ShutDownDebuff entries count toward IsShutDown; the
        // same buff is never listed twice. Every sub-class still stops the avatar and bans moving
        // and firing, keyed on the buff's GameObject.
        switch (b.Lv2BehavLimSubClass)
        {
            case BehavLimitDebuff.SubClassOfLv2BehavLim.NormalLv2Limit:
                if (Lv2HitBackDebuffList.Contains(b) == false)
                {
                    Lv2HitBackDebuffList.Add(b);
                }
                break;
            case BehavLimitDebuff.SubClassOfLv2BehavLim.ShutDownDebuff:
                if (ShutDownBuffList.Contains(b) == false)
                {
                    ShutDownBuffList.Add(b);
                }
                break;
        }

        JudgeIsShutDown();
        SuspendAllBehaviour();
        BanAllBehaviourByBuff(b);
    }


    //由buff移除导致的行为限制恢复所调用的方法
    public virtual void RecoverShutDownByBuff(BehavLimitDebuff b)
    {
        // Undoes ShutDownByBuff's list entry and recomputes IsShutDown; the base
        // RecoverAllBehavByB is empty, so this base method does not lift the movement ban keyed on
        // the buff's GameObject.
        switch (b.Lv2BehavLimSubClass)
        {
            case BehavLimitDebuff.SubClassOfLv2BehavLim.NormalLv2Limit:
                if (Lv2HitBackDebuffList.Contains(b) == true)
                {
                    Lv2HitBackDebuffList.Remove(b);
                }
                break;
            case BehavLimitDebuff.SubClassOfLv2BehavLim.ShutDownDebuff:
                if (ShutDownBuffList.Contains(b) == true)
                {
                    ShutDownBuffList.Remove(b);
                }
                break;
        }

        JudgeIsShutDown();
        RecoverAllBehavByB(b);

    }

    //在软、数据上禁止除原地待机外的一切行为

    public virtual void BanAllBehaviourByBuff(Buff b)
    {
        //停止移动
        BanCanMoveByGo(b.gameObject);
        //禁止攻击
        BanFireByGo(b.gameObject);
    }

    public virtual void RecoverAllBehavByB(Buff b)
    {

    }

    public virtual void BanCanMoveByGo(GameObject go)
    {
        // Stops first, so the avatar halts at once instead of waiting for the next Move call to
        // see CanMove.
        StopMoving();
        LimitMovingGOList.Add(go);
        MoveConditionByGO = false;
        JudgeCanMove();
    }
    public virtual void RecoverCanMoveByGo(GameObject go)
    {
        // Recovering from a source that was never banned changes nothing; movement returns only
        // when no source remains in the list.
        if(LimitMovingGOList.Contains(go))
        {
            LimitMovingGOList.Remove(go);
        }

        if(LimitMovingGOList.Count==0)
        {
            MoveConditionByGO = true;
        }
        JudgeCanMove();
    }

    public virtual void BanFireByGo(GameObject go)
    {

    }

    public virtual void RecoverCanFireByGo(GameObject go)
    {

    }

    public virtual void BanCanBeForcedMoveByBuff(Buff b)
    {

    }

    public virtual void RecoverCanBeMovedByBuff(Buff b)
    {

    }

    public virtual void BanCanFlipBodyByGo(GameObject go)
    {
        // Flip bans follow the same rule as movement bans: no duplicate check on add, and one
        // occurrence removed per recover call.
        LimitFlipBodyGoList.Add(go);
        CanFlipBodyByGo = false;
        JudgeCanFlipBody();
    }

    public virtual void RecoverFlipBodyByGo(GameObject go)
    {
        if (LimitFlipBodyGoList.Contains(go))
        {
            LimitFlipBodyGoList.Remove(go);
        }

        if (LimitFlipBodyGoList.Count == 0)
        {
            CanFlipBodyByGo = true;
        }
        JudgeCanFlipBody();
    }

    //更新角色是否处于击晕状态
    public virtual void JudgeIsShutDown()
    {
        // IsShutDown depends only on ShutDownBuffList, not on Lv2HitBackDebuffList.
        if (ShutDownBuffList.Count == 0)
        {
            IsShutDown = false;
        }
        else
        {
            IsShutDown = true;
        }
    }
    //更新角色是否可正常移动
    public virtual void JudgeCanMove()
    {
        if (MoveConditionByGO == true)
        {
            CanMove = true;
        }
        else { CanMove = false; }
    }

    public virtual void JudgeCanFire()
    {
        if (CanFireByTerrain == true && CanFireByOutsideGo == true)
        {
            CanFire = true;
        }
        else { CanFire = false; }
    }

    public virtual void JudgeCanFlipBody()
    {
        if (CanFlipBodyByGo==true)
        {
            CanFlipBody = true;
        }
        else { CanFlipBody = false; }

    }

    #endregion

    #region 附带物件相关的方法
    public void GetGizmosAttachToSelf(BasicGizmos giz)
    {
        // Attaching the same gizmo again reparents it without adding a second list entry.
        giz.transform.parent = AttachedStuffTrans;

        if (AttachedGizmosList.Contains(giz) == false)
        {
            AttachedGizmosList.Add(giz);
        }
    }

    public void RemoveAttachedGiz(BasicGizmos giz)
    {
        // The gizmo is unparented even when it was not in the list.
        giz.transform.parent = null;

        if (AttachedGizmosList.Contains(giz) == true)
        {
            AttachedGizmosList.Remove(giz);
        }
    }

    public void GetEffectObjAttachToSelf(EffectAnimObj effect)
    {
        effect.transform.parent = AttachedStuffTrans;

        if (AttachedEffecObjList.Contains(effect) == false)
        {
            AttachedEffecObjList.Add(effect);
        }
    }

    public void RemoveAttachedEffectObj(EffectAnimObj effect)
    {
        effect.transform.parent = null;

        if (AttachedEffecObjList.Contains(effect) == true)
        {
            AttachedEffecObjList.Remove(effect);
        }
    }

    public void DealAttachedStuffOnDeath()
    {
        // Each attached object gets DetachFromTargetAva before both lists are cleared, so the dead
        // avatar keeps no attachment records.
        for (int i = 0; i < AttachedGizmosList.Count; i++)
        {
            AttachedGizmosList[i].DetachFromTargetAva();
        }

        for (int i = 0; i < AttachedEffecObjList.Count; i++)
        {
            AttachedEffecObjList[i].DetachFromTargetAva();
        }

        AttachedGizmosList.Clear();
        AttachedEffecObjList.Clear();

    }

    public virtual Vector3 GetPointOnSelfByRandom(Vector3 vec, float disRate)
    {
        // No randomness happens here despite the name: the direction comes from vec, and the
        // result is an offset of length radius × disRate along it. With radius 0.5 and disRate 0.8
        // the offset is 0.4 long, and a zero vec gives a zero offset. RigiCollider must carry a
        // CapsuleCollider.
        float rad = RigiCollider.GetComponent<CapsuleCollider>().radius;
        Vector3 resultVec = vec.normalized * (rad) * disRate;

        return resultVec;
    }

    #endregion

    #region 卡槽使用的方法定义

    public virtual void TriggerNormalAttack()
    {

    }

    public virtual void AdjustCurShieldV(int targetV)
    {

    }

    public virtual void AdjustCurStructV(int targetV)
    {

    }

    public virtual void LogOutHurtInfo(int dmgV)
    {

        string sourceInfo = "--";
        string finalForceInfo = "--";

        switch (HurtHealSourceClassThisTime)
        {
            case ClassOfHurtHealSource.AvaDirHurt:
                sourceInfo = AvaHurtMeThisTime.name;
                finalForceInfo = sourceInfo;
                break;
            case ClassOfHurtHealSource.ProDirHurt:
                sourceInfo = ProHurtMeThisTime.name;
                if(ProHurtMeThisTime.OwnerType==Projectile.BasicProjectile.TypeOfOwner.Trap)
                {
                    finalForceInfo = ProHurtMeThisTime.RelativeTrap.name;
                 
                }
                else
                {
                    finalForceInfo = ProHurtMeThisTime.RelativeAvatar.name;
                }
                break;
            case ClassOfHurtHealSource.BuffDirHurt:
                sourceInfo = BuffHurtMeThisTime.name;
                if(BuffHurtMeThisTime.OwnerClass==Buff.ClassOfOwner.Avatar)
                {
                    if(BuffHurtMeThisTime.MyAvatarOwner)
                    {
                        finalForceInfo = BuffHurtMeThisTime.MyAvatarOwner.name;
                    }
                  
                }
                else if (BuffHurtMeThisTime.OwnerClass == Buff.ClassOfOwner.Trap)
                {
                    if(BuffHurtMeThisTime.MyTrapOwner)
                    {
                        finalForceInfo = BuffHurtMeThisTime.MyTrapOwner.name;
                    }
                   
                }
                break;
            case ClassOfHurtHealSource.TrapDirHurt:
                sourceInfo = TrapHurtMeThisTime.name;
                finalForceInfo = sourceInfo;
                break;
            default:
                break;
        }
    }



    public virtual void GetHittedJudgement<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage, Vector3 causeDmgPos)
    {
        // Passives on OnBeHittedPAbList run first and return how many ended with ConditionOfWork
        // true; any non-zero count blocks the hurt, so one working on-be-hitted passive cancels
        // the hit.
        int totalState = TriggerOnBeHittedPAb<T>(sourceObj, dmgVType, damage);

        if (IfPassHurtCondition<T>(sourceObj, dmgVType, damage) && totalState == 0)
        {
            Hurt<T>(sourceObj, dmgVType, damage, causeDmgPos, true);
        }
        else if (ClassType == TypeOfClass.Enemy && AvatarTotalState != TotalStateOfAvatar.Dead)
        {
            //表示受伤无效
            BattleInfoShowMng.BIMInstance.ShowBattleInfoText(BattleInfoShowMng.TypeOfDmgInfo.String, UITextManager.BattleTip_UneffectAtk, transform.position, true, false);
        }
    }

    public virtual void GetHittedJudgement<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage, Vector3 causeDmgPos,bool ifTriggerPAb)
    {
        // Same as the four-argument overload, except that when ifTriggerPAb is false no
        // on-be-hitted passive runs, totalState stays 0, and Hurt also receives false.
        int totalState = 0;

        if(ifTriggerPAb)
        {
            totalState = TriggerOnBeHittedPAb<T>(sourceObj, dmgVType, damage);
        }

        if (IfPassHurtCondition<T>(sourceObj, dmgVType, damage) && totalState == 0)
        {
            Hurt<T>(sourceObj, dmgVType, damage, causeDmgPos,ifTriggerPAb);
        }
        else if (ClassType == TypeOfClass.Enemy && AvatarTotalState != TotalStateOfAvatar.Dead)
        {
            //表示受伤无效
            BattleInfoShowMng.BIMInstance.ShowBattleInfoText(BattleInfoShowMng.TypeOfDmgInfo.String, UITextManager.BattleTip_UneffectAtk, transform.position, true, false);
        }
    }

    public virtual bool IfPassHurtCondition<T>(T sourceObj,TypeOfDmgOrHeal dmgVType,int damage)           //判断是否可以正常接受该次受伤
    {
        // The base rule rejects only invincible or dead avatars.
        if (Invincible == true || AvatarTotalState == TotalStateOfAvatar.Dead)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public virtual void CustomFuncIfNotAcceptHurt<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage)  //当伤害非有效伤害(被击中无效时)执行的方法
    {

    }

    public void GetHurtSourceObj<T>(T sourceObj, Vector3 hittedPos)                   //在Ava受到伤害时执行,确定sourceobj源类型,用于后续判定
    {
        //判断是ava还是其它子弹发射
        //获取伤害计算的相关数据
        AvaHurtMeThisTime = null;
        // All four references are cleared first, so a reference left from an earlier hit can't be
        // mistaken for this hit's source.
        ProHurtMeThisTime = null;
        BuffHurtMeThisTime = null;
        TrapHurtMeThisTime = null;


        // The branch is chosen from the type argument T, not from sourceObj's runtime type, so a
        // projectile passed through a variable typed as object ends in the final Null branch.
        if(typeof(T)==typeof(BasicAvatar) || typeof(T).IsSubclassOf(typeof(BasicAvatar)))
        {
         
            AvaHurtMeThisTime = sourceObj as BasicAvatar;
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.AvaDirHurt;

        }
        else if (typeof(T) == typeof(Projectile.BasicProjectile) || typeof(T).IsSubclassOf(typeof(Projectile.BasicProjectile)))
        {
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.ProDirHurt;
            ProHurtMeThisTime = sourceObj as Projectile.BasicProjectile;

            // Each listed owner type other than Trap credits the projectile's RelativeAvatar; trap
            // projectiles credit RelativeTrap and leave AvaHurtMeThisTime null.
            switch (ProHurtMeThisTime.OwnerType)
            {
                case Projectile.BasicProjectile.TypeOfOwner.Weapon:
                 
                    AvaHurtMeThisTime = ProHurtMeThisTime.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.Trap:
                    TrapHurtMeThisTime = ProHurtMeThisTime.RelativeTrap;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.BodyEquipment:
                  
                    AvaHurtMeThisTime = ProHurtMeThisTime.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.Avatar:
                    AvaHurtMeThisTime = ProHurtMeThisTime.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.PAbAct:
                    
                    AvaHurtMeThisTime = ProHurtMeThisTime.RelativeAvatar;
                    break;
            }

        }
        else if(typeof(T)==typeof(Buff)|| typeof(T).IsSubclassOf(typeof(Buff)))
        {
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.BuffDirHurt;
            BuffHurtMeThisTime = sourceObj as Buff;
            // A buff credits its avatar or trap owner; any other owner class leaves both
            // references null.
            switch (BuffHurtMeThisTime.OwnerClass)
            {
                case Buff.ClassOfOwner.Avatar:
                    AvaHurtMeThisTime = BuffHurtMeThisTime.MyAvatarOwner;
                    break;
                case Buff.ClassOfOwner.Trap:
                    TrapHurtMeThisTime = BuffHurtMeThisTime.MyTrapOwner;
                    break;
            }
        }

        //PAbAction直接是受击来源时
        else if(typeof(T)==typeof(BasicAbAction) || typeof(T).IsSubclassOf(typeof(BasicAbAction)))
        {
            // An action with both an avatar owner and a RelativeTrap ends up as TrapDirHurt,
            // because the trap check runs second.
            var temAct = sourceObj as BasicAbAction;
            if(temAct.MyAvaOwner)
            {
                AvaHurtMeThisTime = temAct.MyAvaOwner;
                HurtHealSourceClassThisTime = ClassOfHurtHealSource.AvaDirHurt;
            }

            if(temAct.RelativeTrap)
            {
                TrapHurtMeThisTime = temAct.RelativeTrap;
                HurtHealSourceClassThisTime = ClassOfHurtHealSource.TrapDirHurt;
            }
    
        }
        else
        {

            Debug.Log("none of them all " + typeof(T).IsSubclassOf(typeof(Projectile.BasicProjectile)) + " | "+ typeof(T));
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.Null;

        }
    }

    public void GetHealSourceObj<T>(T sourceObj)                    //在Ava接受治疗时执行,确定sourceObj源类型,用于后续判定
    {
        // Mirrors GetHurtSourceObj for heals, but trap-owned projectiles and buffs set no healer
        // reference.
        if (typeof(T) == typeof(BasicAvatar) || typeof(T).IsSubclassOf(typeof(BasicAvatar)))
        {
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.AvaDirHeal;
            AvaHealMeThisTime = sourceObj as BasicAvatar;
        }
        else if (typeof(T) == typeof(Projectile.BasicProjectile) || typeof(T).IsSubclassOf(typeof(Projectile.BasicProjectile)))
        {
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.ProDirHeal;
            ProHealMeThisTime = sourceObj as Projectile.BasicProjectile;
            switch (ProHealMeThisTime.OwnerType)
            {
                case Projectile.BasicProjectile.TypeOfOwner.Weapon:
                    AvaHealMeThisTime = ProHealMeThisTime.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.Trap:

                    break;
                case Projectile.BasicProjectile.TypeOfOwner.BodyEquipment:
                   
                    AvaHealMeThisTime = ProHealMeThisTime.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.Avatar:
                    AvaHealMeThisTime = ProHealMeThisTime.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.PAbAct:
                   
                    AvaHealMeThisTime = ProHealMeThisTime.RelativeAvatar;
                    break;
            }
            

        }
        else if (typeof(T) == typeof(Buff) || typeof(T).IsSubclassOf(typeof(Buff)))
        {
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.BuffDirHeal;
            BuffHealMeThisTime = sourceObj as Buff;
            switch (BuffHealMeThisTime.OwnerClass)
            {
                case Buff.ClassOfOwner.Avatar:
                    AvaHealMeThisTime = BuffHealMeThisTime.MyAvatarOwner;
                    break;
                case Buff.ClassOfOwner.Trap:
                    
                    break;
            }
        }
        else if (typeof(T) == typeof(BasicAbAction) || typeof(T).IsSubclassOf(typeof(BasicAbAction)))
        {
            var temAct = sourceObj as BasicAbAction;
            if (temAct.MyAvaOwner)
            {
                AvaHealMeThisTime = temAct.MyAvaOwner;
                HurtHealSourceClassThisTime = ClassOfHurtHealSource.AvaDirHeal;
            }
        }
        else
        {
            HurtHealSourceClassThisTime = ClassOfHurtHealSource.Null;
        }
    }



    //受伤 模版方法
    //备注:原来用于检测优先级最高（但最不稳定）的攻击buff实例
    //现在暂时留出空间,后续持续使用
    public virtual void Hurt<T>(T sourceObj,TypeOfDmgOrHeal dmgVType,int damage,Vector3 causeDmgPos, bool ifTriggerPAb)
    {
        // The base Hurt only records the source and changes no health values.
        GetHurtSourceObj<T>(sourceObj,causeDmgPos);
    }

   //受到单纯护盾伤害时
   //触发受护盾单独受伤PAb
    public virtual void NormalShieldHurt(int damageV)
    {
       
    }

    public virtual void PureShieldHurt(int damageV)
    {

    }

    public virtual void StructHurt(int damageV)
    {
        
    }

    protected virtual void OnGetDamageSpecFunc<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage)
    {

    }

    //当护盾受伤为0时逻辑
    protected virtual void OnShieldTotallyBroken()
    {

    }

    public virtual bool CheckIfCauseDeathByAHurt(TypeOfDmgOrHeal dmgVType,int dmgV)
    {
        bool result = false;
        // Predicts whether a hit is lethal without changing any state. For Normal damage: 100 with
        // CurDamageVoidRate 0.2 gives 80, and ShieldDmgVoidRate 0.5 turns that into 40 against a
        // 30 shield; 10 spills past the shield, so a structure of 10 or less returns true. A hit
        // that exactly empties the shield is not lethal.
        int realDmgV = Mathf.RoundToInt(dmgV * (1 - CurDamageVoidRate));

        // While a shield is up, OnlyStruct skips the shield reduction and OnlyShield is never
        // lethal; with no shield, every type is tested directly against StructValue.
        if (ShieldValue > 0)
        {
            switch (dmgVType)
            {
                case TypeOfDmgOrHeal.Normal:
                    realDmgV = Mathf.RoundToInt(realDmgV * (1 - ShieldDmgVoidRate));
                    if (ShieldValue - realDmgV < 0)
                    {
                        int leftHealth = realDmgV - ShieldValue;
                        if ((StructValue - leftHealth) <= 0)
                        {
                            result = true;
                        }
                    }
                    break;
                case TypeOfDmgOrHeal.OnlyStruct:
                    if ((StructValue - realDmgV) <= 0)
                    {
                        result = true;
                    }
                    break;
            }

        }
        else                         //当结构伤害占比等于零时,退出
        {
            if ((StructValue - realDmgV) <= 0)
            {
                result = true;
            }
        }

        return result;
    }

    //模版方法

    public virtual void BeHealed<T>(T sourceObj,TypeOfDmgOrHeal healType, int value)
    {
        // The base only records the healing source.
        GetHealSourceObj<T>(sourceObj);
    }
    public virtual void RecoverShield(int value)
    {
    }
    public virtual void RecoverStruct(int value)
    {      
    }

    public virtual void OnGetShieldVFromZero()
    {

    }
    #endregion
    //在 GetAForceMove 执行击飞效果
    //公用虚函数
    #region 受击退相关的方法

    public virtual void CheckHurtRateBySpecificCdt(int oriDmg)
    {
        //判定受到伤害时的伤害应有倍率:
        //1.当自身被晕眩时,调用被击物体对其伤害的extraDmgRateOnShutDownObj
        //2.当受到dot伤害时,乘以 伤害提高倍率*被击物体对自己造成的触发isFlame所用参数的effRate
        //3.进入燃烧时,调用被击物体对其伤害的extraDmgRateOnFlameDot*伤害提高倍率
        //4.若uniqueDmg,调用被击物体对其造成的extraRate,若为puredot,乘以isFlame的effrate
        //5.所受到的非持续伤害

        if(AvaHurtMeThisTime)
        {
            // The rates multiply: with both a damage-over-time buff and a stun on the target,
            // attacker rates of 1.5 and 2 turn a 10-damage hit into 30. GetHurtSourceObj must have
            // run for this hit, because this reads the attacker it recorded.
            float tempRate = 1; 
            if (DotDebuffList.Count > 0)  //2
            {
                tempRate *= AvaHurtMeThisTime.CurDmgRateToDotObj;  //End，不进行修改
            }

            if (ShutDownBuffList.Count > 0)  //1
            {
                tempRate *= AvaHurtMeThisTime.CurDmgRateToShutDownObj;  //End
            }

            FinalHurtVThisTime = Mathf.RoundToInt(oriDmg * tempRate);
        }
        else
        {
            // Without an attacker avatar, as with a trap projectile, the damage passes through
            // unchanged.
            FinalHurtVThisTime = oriDmg;
        }
       
    }

    public virtual void CalculateHPRate()
    {
        // Combined shield and structure fraction, e.g. (30 + 70) / (50 + 100) ≈ 0.67; the float
        // division gives NaN or infinity instead of throwing when both maxima are zero.
        EntireHPRate = (float)(ShieldValue + StructValue) / (float)(MaxShieldValue + MaxStructValue);
    }

    public virtual void AssignNewPosition(Vector3 pos)
    {
        // Moves the rigidbody instead of the transform and discards the z coordinate of pos.
        m_rigid.position = new Vector3(pos.x, pos.y, 0);
    }

    #endregion

    #region 强制位移相关的方法
    public virtual void BeForcedKeepMoving(Vector3 vec,float velocity)
    {
        if(IgnoreForceMovement==true)
        {
            return;
        }
        //击飞或强制位置移动用移动方法
        //检测下一帧的移动是否超过可接受速度范围
        float moveDis = (vec * velocity * Time.fixedDeltaTime).magnitude;
        // Adds this step to the distance already moved this frame and converts the total back to a
        // speed. A unit vec with velocity 20 and fixedDeltaTime 0.02 gives 0.4 units, i.e. 20 per
        // second, which is under the 45 cap, so the move applies. A move that would exceed the cap
        // is dropped entirely, not shortened.
        float curTotalDisInAFrame = accumRigForceMoveDisInAFrame + moveDis;

        float nextSpeed = curTotalDisInAFrame / Time.fixedDeltaTime;

        if(nextSpeed<=RigidVelocityUpperLim)    //若不超过上限速度,则移动生效
        {
            m_rigid.position += vec * velocity * Time.fixedDeltaTime;
            accumRigForceMoveDisInAFrame += curTotalDisInAFrame;
        }
      
    }

    /// <summary>
    /// Knockback entry point. Invincible or unstoppable avatars ignore it; otherwise the hit-back
    /// counter updates before the immunity check, so the knockback that crosses the limit is itself
    /// ignored. A knockback that passes cancels any running one, applies a behaviour-limit buff,
    /// and starts DoCurveSpdDisplace.
    /// </summary>
    public virtual void StartHitBackForceMove<T>(T sourceObj, Vector3 vec, float velocity, float time, BehavLimitDebuff.TypeOfBehavLimit LimLevel)
    {
        //在一切运动开始前判断是否进入受击免疫阶段,或ava是否有无敌等阻碍使用击退效果所需passForceFlag为true的状态Buff,若满足则停止
        //连续击飞检测, 检查次数，不可超过既定的该角色在一定时间内被击退次数最大值
        if (Invincible == true || UnStoppable==true)
        {
            return;
        }
        CheckHitBackImmnue();

        if (IfImmuneHitBackNow == true)
        {
            return;
        }

        //是否会被打断

        if(CheckSecCondtOfHitBack()==false)
        {
            return;
        }

        //行动刷新,终止所有行为然后进行击退
        StopBeingForcedMoveOnce();

        //赋予被击飞buff
        GetHitBackDebuff(sourceObj, LimLevel);

        IsBeingHittedBack = true;
        m_ForceMoveCoro = StartCoroutine(DoCurveSpdDisplace(vec, velocity, time));
    }
    /// <summary>
    /// Per-knockback condition for subclasses; the base returns true.
    /// </summary>
    protected virtual bool CheckSecCondtOfHitBack()        //检查每种击飞二次判定条件
    {
        return true;
    }
    protected virtual void GetHitBackDebuff<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit LimLevel)
    {
        // The instance is stored even if CheckBuffAndAdd recycles it; RemoveBuffByIns later
        // ignores an instance that is no longer spawned.
        var temBuff=SpawnAndAssignBuff(GeneralBehavLimBuffPre, sourceObj, LimLevel);
        CheckBuffAndAdd(temBuff);
        m_behavLimBuffByForceMove = temBuff;
    }

    //公用虚函数
    protected virtual void ForcedToMoveByCurveRigSpd()
    {
        //击飞专用，曲线Moving速度运算
        AssignRigiVelocity(ForceKeepMoveingVec * ForceKeepMovingVelocity);
    }
    //公用虚函数
    public virtual IEnumerator DoCurveSpdDisplace(Vector3 vec, float velocity, float time)
    {
        // Timeline: stage 1 eases the speed from velocity down to HitBackStage2V over time
        // seconds; stage 2 eases it to 0 over HitBackStage2Time; then the velocity is zeroed, the
        // knockback buffs are removed, and the stage-2 values are reset. In between, Update
        // applies the current speed every frame.
        BeingForcedMoveFlag = true;
        //强制持续方向向量
        ForceKeepMoveingVec = vec;
        //强制持续速度
        ForceKeepMovingVelocity = velocity;
        //若施加击飞速度过小 则将击飞第二阶段减速强度减为该速度
        if (ForceKeepMovingVelocity < HitBackStage2V)
        {
            // Keeps stage 1 from speeding up: a knockback at speed 2 starts stage 2 at 2 instead
            // of 3, so stage 1 is flat.
            HitBackStage2V = ForceKeepMovingVelocity;
        }

        //若施加击飞时间小于0.1秒 则缩小击飞减速阶段
        if (time < 0.1f)
        {
            // A knockback shorter than 0.1 s gets no stage 2, so the avatar stops right after
            // stage 1.
            HitBackStage2Time = 0f;
        }
        ForceMoveTwStage1 = DOTween.To(() => ForceKeepMovingVelocity, x => ForceKeepMovingVelocity = x, HitBackStage2V, time).SetEase(Ease.InSine);

        yield return new WaitForSeconds(time);

        ForceMoveTwStage2 = DOTween.To(() => ForceKeepMovingVelocity, x => ForceKeepMovingVelocity = x, 0, HitBackStage2Time).SetEase(Ease.InSine);
        yield return new WaitForSeconds(HitBackStage2Time);
        AssignRigiVelocity(Vector3.zero);
        BeingForcedMoveFlag = false;

        //完成击飞时将击飞击飞第二阶段减速强度赋值设为原始值
        HitBackStage2V = OriginHitBackStage2Vel;
        HitBackStage2Time = OriginHitBackStage2Time;

        if (m_behavLimBuffByForceMove)
        {
            RemoveBuffByIns(m_behavLimBuffByForceMove, Buff.TypeOfEnding.BeSuspended);
            m_behavLimBuffByForceMove = null;
        }

        if (m_UnStoppableBuffByDash)
        {
            RemoveBuffByIns(m_UnStoppableBuffByDash, Buff.TypeOfEnding.BeSuspended);
            m_UnStoppableBuffByDash = null;
        }

        // The handle is cleared so that a later StopBeingForcedMoveOnce does not try to stop a
        // finished coroutine.
        m_ForceMoveCoro = null;
        AfterHitBackFinished();
    }

    protected virtual void AfterHitBackFinished()
    {
        // Runs both when the coroutine ends normally and when StopBeingForcedMoveOnce cuts it
        // short.
        IsBeingHittedBack = false;
    }

    public virtual void StopBeingForcedMoveOnce()
    {
        // A dead avatar keeps its current motion and buffs; otherwise every piece of forced-move
        // state is reset, so a new knockback starts from rest.
        if (AvatarTotalState == TotalStateOfAvatar.Dead)
        {
            return;
        }

        AssignRigiVelocity(Vector3.zero);
        StopMoving();
        // The tweens are paused and the coroutine that would start stage 2 is stopped, so
        // ForceKeepMovingVelocity stops changing.
        ForceMoveTwStage1.Pause();
        ForceMoveTwStage2.Pause();
        BeingForcedMoveFlag = false;
        if (m_ForceMoveCoro != null)
        {
            StopCoroutine(m_ForceMoveCoro);
            m_ForceMoveCoro = null;
        }

        if (m_behavLimBuffByForceMove)
        {
            RemoveBuffByIns(m_behavLimBuffByForceMove, Buff.TypeOfEnding.BeSuspended);
            m_behavLimBuffByForceMove = null;
        }

        if (m_UnStoppableBuffByDash)
        {
            RemoveBuffByIns(m_UnStoppableBuffByDash, Buff.TypeOfEnding.BeSuspended);
            m_UnStoppableBuffByDash = null;
        }

        AfterHitBackFinished();
    }

    //检查是否当被击飞时可被击飞,并且每次被击飞将计数自增1,超过该时间段范围自动重置
    protected void CheckHitBackImmnue()
    {
        // Without IfCheckBehavLimImmune the avatar is never immune and no counting happens.
        if (IfCheckBehavLimImmune == false)
        {
            IfImmuneHitBackNow = false;
            return;
        }

        if (IfImmuneHitBackNow == true)
        {
            return;
        }

        // Trace with the limit of 4: knockbacks 1 to 4, each within 1.8 s of the one before, raise
        // the count to 4; the fifth makes the avatar immune, resets the count to 0, and stops the
        // window timer.
        if (m_InContinueHitBackCheck)
        {
            if (m_ContinueCurHitBackTimes + 1 <= m_MaxContiHitBackTimes)
            {
                m_ContinueCurHitBackTimes += 1;
                m_ContiHitBackCheckFlag = true;
                m_PassedTimeSinceLastHitBack = 0;
            }
            else
            {
                IfImmuneHitBackNow = true;
                m_ContinueCurHitBackTimes = 0;
                m_ContiHitBackCheckFlag = false;
                m_PassedTimeSinceLastHitBack = 0;
            }
        }
        else //当第一次受到击晕时,进行设定
        {
            // After a window has lapsed, the next knockback opens a new window at count 1.
            m_ContinueCurHitBackTimes = 1;

            m_ContiHitBackCheckFlag = true;
            m_PassedTimeSinceLastHitBack = 0;
        }
    }

    protected void CheckContinueHitBackTimer()      //控制连续击晕时间
    {
        // Each counted knockback resets the elapsed time to 0, so the window is measured from the
        // latest knockback, not the first.
        if (m_ContiHitBackCheckFlag)
        {
            m_PassedTimeSinceLastHitBack += Time.deltaTime;

            if (m_PassedTimeSinceLastHitBack < m_TimeForCheckContinueHitBack)
            {
                m_InContinueHitBackCheck = true;
            }
            else
            {
                m_InContinueHitBackCheck = false;
                m_ContiHitBackCheckFlag = false;
                m_PassedTimeSinceLastHitBack = 0;
            }
        }
    }

    protected void ImmuneHitBackTimer()            //控制防该击飞连续控制免疫时间
    {
        // Immunity lasts m_ImmuneHitBackTime seconds of scaled time; the next knockback after that
        // starts counting again.
        if (IfImmuneHitBackNow == true)
        {
            m_CurImmuneHitBackTime += Time.deltaTime;

            if (m_CurImmuneHitBackTime >= m_ImmuneHitBackTime)
            {
                IfImmuneHitBackNow = false;
                m_CurImmuneHitBackTime = 0;
            }
        }
    }

    #endregion
    //视觉特效相关的方法
    #region Avatar获得或取消特殊状态相关的方法 :无敌,不可控制速度
    //使Ava变成unStoppable
    public Buff MakeMeUnstoppable()
    {
        // Spawns a special-state buff with this avatar as its source and returns AddedBuffThisTime
        // as CheckBuffAndAdd left it, instead of the spawned local.
        var temBuff = SpawnAndAssignBuff(GeneralUnstoppableBuffPre, this, SpecialStateBuff.TypeOfSpecialState.UnStoppable);
        CheckBuffAndAdd(temBuff);
        return AddedBuffThisTime;
    }

    //使Ava进入无敌状态
    //在UnStoppable方法指令卡中调用
    public Buff MakeMeInvincible()
    {
        var temBuff = SpawnAndAssignBuff(GeneralInvincibleBuffPre, this, SpecialStateBuff.TypeOfSpecialState.Invincible);
        CheckBuffAndAdd(temBuff);
        return AddedBuffThisTime;
    }

    public Buff MakeMeIgnoreForeceMove()
    {
        var temBuff = SpawnAndAssignBuff(GeneralIgnoreFMBuffPre, this, SpecialStateBuff.TypeOfSpecialState.IgnoreForceMove);
        CheckBuffAndAdd(temBuff);
        return AddedBuffThisTime;
    }
    #endregion
    #region 坠落相关的方法

    public virtual void FallIntoCliff(float fallTime, float fallSpd)
    {

    }

    #endregion
    #region Avatar自身Selfcollider相关的方法
    public virtual void ToggleSelfCollider(bool b)
    {
        if (LogicCollider == null)
        {
            return;
        }
        LogicCollider.SetActive(b);
    }

    #endregion
    #region Avatar死亡修整相关的方法
    public virtual void EnterDyingInLogic()
    {
        // Death returns early once the state is Dead, so Death's cleanup runs only if Death is
        // called before this.
        AvatarTotalState = TotalStateOfAvatar.Dead;
    }

    //死亡时整体操作 Combat约束实体死亡方法
    public virtual void Death()
    {
        // AvaDeathLock and an already-dead state both make this a no-op. Kill credit runs before
        // attached objects, related actions and buffs are cleaned up, while the hurt-source
        // references from the killing hit are still set.
        if (AvaDeathLock == true)
        {
            return;
        }

        if (AvatarTotalState == TotalStateOfAvatar.Dead)
        {
            return;
        }

        StopMoving();
        SuspendAllBehaviour();
        TotalTriggerKillerOnKillPAb();
        DealAttachedStuffOnDeath();
        FailAllActKeepRelateWithMe();
        DespawnAllBuff();
    }

    public virtual void TotalTriggerKillerOnKillPAb()
    {

        // Credit goes to the last recorded attacker avatar: a Player gets its on-kill and LTW
        // passives and a higher kill count, an Automata passes the kill to its RelativePlayer, and
        // an Enemy attacker gets nothing.
        if (AvaHurtMeThisTime)
        {
            switch (AvaHurtMeThisTime.ClassType)
            {
                case TypeOfClass.Player:
                    var temPlayer = AvaHurtMeThisTime.GetComponent<Player>();
                    //触发敌人死亡时kill触发的被动技能
                    temPlayer.TriggerOnKillPAb(this);     //call on kill enemy passive ability
                    temPlayer.KilledEnemyCount += 1;
                    temPlayer.TriggerLTWPAbByKillEnemy(this);

                    // For a projectile kill, the local on-kill passives of the firing weapon and
                    // of the body equipment also run; owner types other than Weapon,
                    // BodyEquipment, PAbAct and Avatar throw an exception carrying this avatar's
                    // name.
                    if (ProHurtMeThisTime)
                    {
                        if (ProHurtMeThisTime.RelativeWeapon)
                        {
                            ProHurtMeThisTime.RelativeWeapon.TriggerOnKillEnemyLocPAb(this);   //call on kill enemy weapon local passive ability
                        }
                        if (ProHurtMeThisTime.RelativeBodyEq)
                        {
                            ProHurtMeThisTime.RelativeBodyEq.TriggerOnKillEnemyLocPAb(this);          //call on kill enemy armour local passive ability
                        }

                        switch (ProHurtMeThisTime.OwnerType)
                        {
                            case Projectile.BasicProjectile.TypeOfOwner.Weapon:

                                break;
                            case Projectile.BasicProjectile.TypeOfOwner.BodyEquipment:

                                break;
                            case Projectile.BasicProjectile.TypeOfOwner.PAbAct:
                                break;
                            case Projectile.BasicProjectile.TypeOfOwner.Avatar:
                                break;
                            default:
                                //玩家除上述类型攻击手段外的其它攻击手段还未制作
                                throw new System.Exception("ProKill, killed by Other condition " + name);
                        }
                    }
                    break;
                case TypeOfClass.Automata:
                    var temAutomata = AvaHurtMeThisTime as Automata;
                    if (temAutomata.RelativePlayer)
                    {
                        temAutomata.RelativePlayer.TriggerOnKillPAb(this);
                    }

                    break;

            }
        }

    }

    #endregion
    #region Avatar朝向相关的方法
    public virtual void CheckDirection(Vector3 targetPos)
    {

    }


    public virtual void CheckAimDir()             //判断朝向
    {
        
    }

    public  virtual void WeaponTransCorrect()
    {

    }


    public virtual void ChangeCharaToward()
    {
        
    }

    public virtual void FlipBodyAction(int typeIndex)
    {
        // typeIndex 1 faces left and 2 faces right; any other value changes nothing.
        if(CanFlipBody==false)
        {
            return;
        }
        switch (typeIndex)
        {
            case 1:
                CharaToward = CharacterToward.Left;
                BodyPartSpriteCorrect(CharaToward);
                break;
            case 2:
                CharaToward= CharacterToward.Right;
                BodyPartSpriteCorrect(CharaToward);
                break;
        }

    }

    public virtual void BodyPartSpriteCorrect(CharacterToward toward)
    {

    }

    #endregion
    #region Avatar所使用的spriterenderer子物件的层级相关的方法
    //公用虚方法
    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        base.UpdateSpriteRenderSort(orderinlayer);
    }

    //公用虚方法
    protected virtual void OnTriggerEnter(Collider other)
    {

    }
    //公用虚方法
    protected virtual void OnTriggerStay(Collider other)
    {

    }
    //公用虚方法
    protected virtual void OnTriggerExit(Collider other)
    {
        
    }
    //公用虚方法
    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Only the first contact's normal is kept.
        HasCollideObs = true;
        OnColliNormal = collision.contacts[0].normal;       //得到碰撞面的单位法向量
    }
    //公用虚方法
    protected virtual void OnCollisionStay(Collision collision)
    {
        HasCollideObs = true;
        OnColliNormal = collision.contacts[0].normal;       
    }
    //公用虚方法
    protected virtual void OnCollisionExit(Collision collision)
    {
        HasCollideObs = false;                     //脱离时会让角色无法移动,需要在之后进行修正         
    }



    /// <summary>
    /// Clears the obstacle flag 0.05 s later; if contact continues, OnCollisionStay sets it again
    /// on the next physics step.
    /// </summary>
    public IEnumerator DelayTurnOffObstacleFlag()
    {
        yield return new WaitForSeconds(0.05f);
        HasCollideObs = false;
    }
    #endregion
    #region 描述自身目前所获得的增益/负面品质的方法  公用

    /// <summary>
    /// Set by the collision callbacks and cleared on exit or by DelayTurnOffObstacleFlag;
    /// OnColliNormal holds the latest first-contact normal.
    /// </summary>
    [HideInInspector]               //配合被限制行为,抵消移动目标点座标连续增加的bug
    //触碰障碍物的障碍物判定器
    public bool HasCollideObs;                             //是否有障碍碰撞存在
    [HideInInspector]
    public Vector3 OnColliNormal;                   //碰撞轴法向量
    [HideInInspector]
    public bool IsFallingIntoCliff;                 //是否正坠落

    //buff动画部分连接,获取对应的buff图标描述,并由角色管理显示

    #region 施加不同的buff时,buffs集合列表自顶向下的操作逻辑
    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, float effectValue)
    {
        // Every overload follows one pattern: spawn from BuffPool, record the prefab with
        // GetSourceBuffPrefab so CheckBuffSuperposition can match instances of the same prefab,
        // then pass the parameters to ChangeBuffProperty. None of them attach the buff;
        // CheckBuffAndAdd does that.
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<Buff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);
     
        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, effectValue);
        return TempSapwnedBuff;
    }
    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, float effectValue, float durationTime)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<Buff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, effectValue, durationTime);
        return TempSapwnedBuff;
    }
    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, float effectValue, float durationTime, int superposMaxLayers)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<Buff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, effectValue, durationTime, superposMaxLayers);
        return TempSapwnedBuff;
    }

    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, float valuePerHop, float breakTime, float durationTime)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<Buff>();
        // This overload and the next need the prefab to carry a DurationBuff; otherwise temBuff is
        // null and the ChangeBuffProperty call throws.
        DurationBuff temBuff = TempSapwnedBuff as DurationBuff;
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        temBuff.ChangeBuffProperty<T>(sourceObj, valuePerHop, breakTime, durationTime);
        return TempSapwnedBuff;
    }
    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, float valuePerHot, float breakTime, float durationTime, int superposMaxLayers)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<Buff>();
        DurationBuff temBuff = TempSapwnedBuff as DurationBuff;
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);
        
        temBuff.ChangeBuffProperty<T>(sourceObj, valuePerHot, breakTime, durationTime, superposMaxLayers);
        return TempSapwnedBuff;
    }
    //Role特供
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, BehavLimitDebuff.TypeOfBehavLimit BehavLimType)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<Buff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, BehavLimType);
        return TempSapwnedBuff;
    }
    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, BehavLimitDebuff.TypeOfBehavLimit BehavLimType, float durationTime)
    {
        // Here and in the SpecialStateBuff overloads the component is fetched by its subclass
        // type, so the prefab must carry that component.
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<BehavLimitDebuff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, BehavLimType, durationTime);
        return TempSapwnedBuff;
    }

    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, SpecialStateBuff.TypeOfSpecialState ssType)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<SpecialStateBuff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, ssType);
        return TempSapwnedBuff;

    }
    //公用
    public virtual Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, SpecialStateBuff.TypeOfSpecialState ssType,float durationTime)
    {
        TempSapwnedBuff = BuffPool.Spawn(thebuff).GetComponent<SpecialStateBuff>();
        TempSapwnedBuff.GetSourceBuffPrefab(thebuff);

        TempSapwnedBuff.ChangeBuffProperty<T>(sourceObj, ssType, durationTime);
        return TempSapwnedBuff;

    }
    //公用
    public virtual void CheckBuffAndAdd(Buff thebuff)
    {
        // Three cases recycle the buff without adding it: a dead target, a sleeping enemy, and a
        // buff whose CheckTargetAvaIfRightType refuses this avatar.
        if(AvatarTotalState==TotalStateOfAvatar.Dead)
        {
            thebuff.RecycleTheBuff();
            return;
        }

        if (ClassType == TypeOfClass.Enemy)
        {
            // Enemy-class avatars must carry an Enemy component for this check.
            var tempEnemy = GetComponent<Enemy>();
            if(tempEnemy.BehavAvaWorkState== BehavAvatar.WorkStateOfBehavAva.Sleep)
            {
                thebuff.RecycleTheBuff();
                return;
            }
        }
      

        if (thebuff.CheckTargetAvaIfRightType(this) == false)
        {
            thebuff.RecycleTheBuff();
            return;
        }

       AddedBuffThisTime = null;


        List<Buff> listToCheck = new List<Buff>();
        switch (thebuff.BuffTotalType)
        {
            case Buff.TotalTypeOfBuff.PropertyBuff:
                listToCheck = PropertyBuffList;
                break;
            case Buff.TotalTypeOfBuff.PropertyDebuff:
                listToCheck = PropertyDebuffList;
                break;

            case Buff.TotalTypeOfBuff.HotBuff:
                listToCheck = HotBuffList;
                break;
            case Buff.TotalTypeOfBuff.DotDebuff:
                listToCheck = DotDebuffList;
                break;
            case Buff.TotalTypeOfBuff.BehavLimit:
                listToCheck = BehavLimitDebuffList;
                break;
            case Buff.TotalTypeOfBuff.SpecialState:
                listToCheck = SpecialStateBuffList;
                break;
        }

        // Property, hot and damage-over-time buffs go through stacking, and hot and
        // damage-over-time buffs also re-check the avatar-controlled damage-over-time visual.
        // Special states are added directly.
        switch (thebuff.BuffTotalType)                        //检查叠加情况然后添加对应Buff进入对应的buffList
        {
            case Buff.TotalTypeOfBuff.PropertyBuff:
                CheckBuffSuperposition(thebuff, listToCheck);
                break;
            case Buff.TotalTypeOfBuff.PropertyDebuff:
                CheckBuffSuperposition(thebuff, listToCheck);
                break;
            case Buff.TotalTypeOfBuff.HotBuff:
                CheckBuffSuperposition(thebuff, listToCheck);
                CheckDotDeBuffVEWork();
                break;
            case Buff.TotalTypeOfBuff.DotDebuff:
                CheckBuffSuperposition(thebuff, listToCheck);
                CheckDotDeBuffVEWork();
                break;
            case Buff.TotalTypeOfBuff.BehavLimit:
                // Timed behaviour limits are refused during invincibility or unstoppability and
                // otherwise counted by CheckShutDownImmune, where the buff that crosses the stun
                // limit is the first one refused. Untimed limits skip both checks.
                if (thebuff.DurationType == Buff.TypeOfDuration.ByTime)
                {
                    if (Invincible == true || UnStoppable == true)
                    {
                        thebuff.RecycleTheBuff();
                        return;
                    }
                    else
                    {
                        CheckShutDownImmune();
                        if (IfImmuneShutDownNow == false)
                        {
                            AddBuff(thebuff);
                        }
                        else
                        {
                            thebuff.RecycleTheBuff();
                        }

                    }
                }
                else
                {
                    AddBuff(thebuff);
                }
                // Runs after every behaviour-limit outcome except the invincible or unstoppable
                // rejection, which returns first.
                CheckShutDownDebuffVisionEffectWork();
                break;
            case Buff.TotalTypeOfBuff.SpecialState:
                AddBuff(thebuff);
                break;
        }
    }
    //公用
    protected void CheckBuffSuperposition(Buff toBeCheckedBuff, List<Buff> targetBuffList)
    {
        // tempCount counts entries from other prefabs up to the first match; the new buff is added
        // only when every entry came from another prefab, i.e. tempCount reached the list length.
        int tempCount = 0;
        int listCount = targetBuffList.Count;
        bool IfFullCheck = true;   //检查是否需要检查剩余元素
        // Buffs that don't ask for a superposition check are added as separate instances.
        if (toBeCheckedBuff.IfNeedCheckSuperpos == true)
        {
            for (int i = 0; i < targetBuffList.Count; i++)
            {
                if (IfFullCheck == true)
                {
                    Buff curBuff = targetBuffList[i];
                    // Matching is by source prefab, so two buffs from the same prefab merge
                    // regardless of which avatar applied them.
                    if (curBuff.SourceBuffPrefab != toBeCheckedBuff.SourceBuffPrefab)
                    {
                        tempCount += 1;
                    }
                    else
                    {
                        IfFullCheck = false;
                        // On a stackable match the existing buff gains addSuposCount layers (1, or
                        // the action's SuperposLayersPerTime), capped by the new buff's maximum,
                        // and the new instance is recycled.
                        if (curBuff.CanSuperposition == true) //叠加
                        {
                            int RefreshCurSupos = curBuff.CurSuperposTimes;
                            int addSuposCount = 1;
                            int maxSuposCount = toBeCheckedBuff.SuperpositionMaxTimes;

                            if(toBeCheckedBuff.MyBuffAbAct)
                            {
                                addSuposCount = toBeCheckedBuff.MyBuffAbAct.SuperposLayersPerTime;
                            }
                            switch (toBeCheckedBuff.BuffTotalType)
                            {
                                case Buff.TotalTypeOfBuff.PropertyBuff:
                                    curBuff.SuperpositionByLayers(RefreshCurSupos, addSuposCount, maxSuposCount);
                                    toBeCheckedBuff.RecycleTheBuff();
                                    break;

                                case Buff.TotalTypeOfBuff.PropertyDebuff:
                                    curBuff.SuperpositionByLayers(RefreshCurSupos, addSuposCount, maxSuposCount);
                                    toBeCheckedBuff.RecycleTheBuff();
                                    break;

                                case Buff.TotalTypeOfBuff.HotBuff:
                                    curBuff.SuperpositionByLayers(RefreshCurSupos, addSuposCount, maxSuposCount);
                                    toBeCheckedBuff.RecycleTheBuff();
                                    break;
                                case Buff.TotalTypeOfBuff.DotDebuff:
                                    curBuff.SuperpositionByLayers(RefreshCurSupos, addSuposCount, maxSuposCount);
                                    toBeCheckedBuff.RecycleTheBuff();
                                    break;
                            }

                            AddedBuffThisTime = curBuff;

                            if (ClassType == TypeOfClass.Player)
                            {
                                MachineLabUI.Instance.ScanInfoManager.UpdatePropTotalScanBox();
                            }

                        }
                        else //刷新
                        {
                            //更新scale大小UI
                            curBuff.RefreshBuff();
                            // On a non-stackable match the existing buff is refreshed, and the new
                            // instance goes straight back to the pool through Despawn instead of
                            // RecycleTheBuff.
                            BuffPool.Despawn(toBeCheckedBuff.transform);
                            AddedBuffThisTime = curBuff;
                        }
                    }
                }
            }

            if (tempCount == listCount)
            {
                AddBuff(toBeCheckedBuff);
            }
        }
        else
        {
            AddBuff(toBeCheckedBuff);
        }
    }
    //公用
    public void BuffTimer(List<Buff> bList)
    {
        // Only started, timed buffs are checked; a buff is removed once Time.time reaches its
        // FinishTime, through RemoveBuffByIns so that its ending runs.
        if (bList.Count > 0)
        {
            for (int i = 0; i < bList.Count; i++)
            {
                if (bList[i].DurationType == Buff.TypeOfDuration.ByTime)
                {
                    if (bList[i].HasStarted == true)
                    {
                        if (Time.time >= bList[i].FinishTime)
                        {
                            RemoveBuffByIns(bList[i], Buff.TypeOfEnding.NaturalEnding);
                         
                        }
                    }
                }
            }
        }
    }
    //公用
    public virtual void AddBuff(Buff theBuff)
    {
        // Order: InitBuff binds the owner, the buff enters its list, StartTheBuff runs, then a
        // stackable buff gets its first layers from 0, e.g. 2 layers when its action adds 2 per
        // time. The player's property scan UI is refreshed last.
        theBuff.InitBuff(this);
        switch (theBuff.BuffTotalType)
        {
            case Buff.TotalTypeOfBuff.PropertyBuff:
                PropertyBuffList.Add(theBuff);
                break;

            case Buff.TotalTypeOfBuff.PropertyDebuff:
                PropertyDebuffList.Add(theBuff);
                break;

            case Buff.TotalTypeOfBuff.DotDebuff:
                DotDebuffList.Add(theBuff);
                break;
            case Buff.TotalTypeOfBuff.HotBuff:
                HotBuffList.Add(theBuff);
                break;

            case Buff.TotalTypeOfBuff.BehavLimit:
                BehavLimitDebuffList.Add(theBuff);
                break;

            case Buff.TotalTypeOfBuff.SpecialState:
                SpecialStateBuffList.Add(theBuff);
                break;
        }

        theBuff.StartTheBuff();

        if (theBuff.CanSuperposition == true)                  //触发叠加buff时运用
        {
            int addSuposCount = 1;
            int maxSuposCount = theBuff.SuperpositionMaxTimes;

            if(theBuff.MyBuffAbAct)
            {
                addSuposCount = theBuff.MyBuffAbAct.SuperposLayersPerTime;
            }
            theBuff.SuperpositionByLayers(oriLayerCount: 0, layersToBeSuperpos: addSuposCount, newMaxSupLayers: maxSuposCount);
        }

        AddedBuffThisTime = theBuff;

        

        if (ClassType == TypeOfClass.Player)
        {

            UIManager.UIMInstance.UpdatePropertyScan();
        }
    }
    //公用
    //通过传入 瞬时性恢复 的Buff实例 移除该Buff实例
    public virtual void RemoveBuffByIns(Buff theBuff, Buff.TypeOfEnding endingType)
    {
        // A null or already-unspawned buff is ignored, so a second removal of the same buff does
        // nothing.
        if(theBuff==null)
        {
            return;
        }
       
        if(theBuff.SpawnState==Buff.StateOfSpawn.NotSpawned)
        {
            return;
        }

        // The buff's work is ended before it is recycled and dropped from its list; removing a
        // DotDebuff or BehavLimit buff re-checks the matching visual effect.
        theBuff.EndTheBuffWork(endingType);
       
        
            theBuff.RecycleTheBuff();
        

        switch (theBuff.BuffTotalType)
        {
            case Buff.TotalTypeOfBuff.PropertyBuff:
                PropertyBuffList.Remove(theBuff);
                break;

            case Buff.TotalTypeOfBuff.PropertyDebuff:
                PropertyDebuffList.Remove(theBuff);
                break;

            case Buff.TotalTypeOfBuff.DotDebuff:
                DotDebuffList.Remove(theBuff);
                CheckDotDeBuffVEWork();
                break;

            case Buff.TotalTypeOfBuff.HotBuff:
                HotBuffList.Remove(theBuff);
                break;

            case Buff.TotalTypeOfBuff.BehavLimit:
                BehavLimitDebuffList.Remove(theBuff);
                CheckShutDownDebuffVisionEffectWork();
                break;

            case Buff.TotalTypeOfBuff.SpecialState:
                SpecialStateBuffList.Remove(theBuff);
                break;
        }
        theBuff = null;

        if (ClassType == TypeOfClass.Player)
        {
            UIManager.UIMInstance.UpdatePropertyScan();
        }         
    }



    #region 对击晕状态的免疫判定

    protected virtual void CheckShutDownImmune()
    {
        // Same scheme as CheckHitBackImmnue with a stun limit of 3: three timed stuns, each within
        // 2 s of the last, are counted, and the fourth sets immunity and resets the count.
        if (IfCheckBehavLimImmune == false)
        {
            IfImmuneShutDownNow = false;
            return;
        }

        if (IfImmuneShutDownNow == true)
        {
            return;
        }

        if (m_InContinueShutDownCheck)
        {
            if (m_ContinueCurShutDownTimes + 1 <= m_MaxContiShutDownTimes)
            {
                m_ContinueCurShutDownTimes += 1;
                m_ContiShutDownCheckFlag = true;
                m_PassedTimeSinceLastShutDown = 0;
            }
            else
            {
                IfImmuneShutDownNow = true;
                m_ContinueCurShutDownTimes = 0;
                m_ContiShutDownCheckFlag = false;
                m_PassedTimeSinceLastShutDown = 0;
            }
        }
        else //当第一次受到击晕时,进行设定
        {
            m_ContinueCurShutDownTimes = 1;

            m_ContiShutDownCheckFlag = true;
            m_PassedTimeSinceLastShutDown = 0;
        }
    }

    protected void CheckContinueShutDownTimer()      //控制连续击晕时间
    {
        if (m_ContiShutDownCheckFlag)
        {
            m_PassedTimeSinceLastShutDown += Time.deltaTime;

            if (m_PassedTimeSinceLastShutDown < m_TimeForCheckContinueShutDown)
            {
                m_InContinueShutDownCheck = true;
            }
            else
            {
                m_InContinueShutDownCheck = false;
                m_ContiShutDownCheckFlag = false;
                m_PassedTimeSinceLastShutDown = 0;
            }
        }
    }

    protected void ImmuneShutDownTimer()            //控制防该击晕连续控制免疫时间
    {
        if (IfImmuneShutDownNow == true)
        {
            // Immunity lasts m_ImmuneShutDownTime (6) seconds of scaled time.
            m_CurImmuneShutDownTime += Time.deltaTime;

            if (m_CurImmuneShutDownTime >= m_ImmuneShutDownTime)
            {
                IfImmuneShutDownNow = false;
                m_CurImmuneShutDownTime = 0;
            }
        }
    }

    #endregion
    
    //近期新加
    public virtual Buff BecameInvincibleByMech()           //获得无敌状态
    {
        // Unlike MakeMeInvincible, this returns the spawned instance itself.
        var tempBuff = SpawnAndAssignBuff(GeneralInvincibleBuffPre, this, SpecialStateBuff.TypeOfSpecialState.Invincible);
        CheckBuffAndAdd(tempBuff);
        return tempBuff;
    }

    //近期新加
    public virtual Buff BecameUnstoppableByMech()         //获得取消移动限制的状态
    {
        var tempBuff = SpawnAndAssignBuff(GeneralUnstoppableBuffPre, this, SpecialStateBuff.TypeOfSpecialState.UnStoppable);
        CheckBuffAndAdd(tempBuff);
        return tempBuff;
    }

    #region 若当前Buff/Debuff产生的效果更新时,修改对应部分

    //应该区分每贴BUFF对他所受到影响的归属
    //DurationBuff类:更改移速,更改弹丸速度
    //Debuff类:更改受伤比率
    //EffectBuff类:更改移速
    //SpecialStateBuff类:更改是否能攻击

    //当Duration   1.为property削弱  
    //             2.对角色属性进行修改  ->Avatar方法
    //当固定持续 Debuff型或 Effect型时   3.固伤更改  ->Bulletbase 已有

    //====移动速度部分===//
    //更新每帧的移动速度
    public virtual void EffectOnMoveSpeed()
    {
        // Clamp pattern shared by the EffectOn methods: combine the Ori value with its global
        // modifier, cap it at the upper limit, and floor it at the lower. With OriMoveSpeed 6, a
        // rate of 2.5 gives 15, capped to 12; a rate of 0.2 gives 1.2, raised to 1.5.
        tempMoveSpeed = OriMoveSpeed * GlobalMoveSpeedRate;
        if (tempMoveSpeed > MoveSpeedUpperLim)
        {
            CurMoveSpeed = MoveSpeedUpperLim;
        }
        else if (tempMoveSpeed <= MoveSpeedUpperLim && tempMoveSpeed >= MoveSpeedLowerLim)
        {
            CurMoveSpeed = tempMoveSpeed;
        }
        else
        {
            CurMoveSpeed = MoveSpeedLowerLim;
        }
    }
    //====伤害免疫率部分===
    public virtual void EffectOnDmgVoidRate()
    {
        // Additive: OriDamageVoidRate 0.3 plus a delta of 0.6 gives 0.9, capped at 0.75.
        tempDmgVoidRate = OriDamageVoidRate + GlobalDmgVoidDeltaValue;
        if (tempDmgVoidRate > DmgVoidRateUpperLim)
        {
            CurDamageVoidRate = DmgVoidRateUpperLim;
        }
        else if (tempDmgVoidRate <= DmgVoidRateUpperLim && tempDmgVoidRate >= DmgVoidRateLowerLim)
        {
            CurDamageVoidRate = tempDmgVoidRate;
        }
        else
        {
            CurDamageVoidRate = DmgVoidRateLowerLim;
        }
    }
    //=====单次攻击伤害======
    public virtual void EffectOnPerHitDamage()
    {
        // Rounded before clamping with Mathf.RoundToInt, which rounds halves to even, so 7 × 1.5 =
        // 10.5 becomes 10; the result is kept within 1 to 500.
        tempPerHitDamage = Mathf.RoundToInt(OriPerHitDamage * GlobalDamageRate);
        if (tempPerHitDamage > DamageValueUpperLim)
        {
            CurPerHitDamage = DamageValueUpperLim;
        }
        else if (tempPerHitDamage <= DamageValueUpperLim && tempPerHitDamage >= DamageValueLowerLim)
        {
            CurPerHitDamage = tempPerHitDamage;
        }
        else
        {
            CurPerHitDamage = DamageValueLowerLim;
        }
    }

    //=====子弹速度=====
    public virtual void EffectOnProSpeed()
    {
        tempProSpd = OriProSpd * GlobalProSpdRate;
        if (tempProSpd > ProSpdUpperLim)
        {
            CurProSpd = ProSpdUpperLim;
        }
        else if (tempProSpd <= ProSpdUpperLim && tempProSpd >= ProSpdLowerLim)
        {
            CurProSpd = tempProSpd;
        }
        else
        {
            CurProSpd = ProSpdLowerLim;
        }
    }
    //....攻击速度=====
    public virtual void EffectOnAtkSpeed()
    {
        // Dividing the interval by the rate makes a higher rate attack faster. OriAtkSpeed 0.5 at
        // rate 2 gives 0.25 and an animation rate of 2; at rate 20 the 0.025 is raised to 0.05 and
        // the animation rate becomes 0.5 / 0.05 = 10. A rate of 0 gives infinity and falls to the
        // 2.5 limit. AvatarAnim must already be set by OriginalInitAvatar.
        tempAtkSpeed = OriAtkSpeed / GlobalAttackSpeedRate;
        if (tempAtkSpeed < AtkSpeedUpperLim)
        {
            ActualAtkSpeedRate = OriAtkSpeed / AtkSpeedUpperLim;
            CurAtkSpeed = AtkSpeedUpperLim;
        }
        else if (tempAtkSpeed >= AtkSpeedUpperLim && tempAtkSpeed <= AtkSpeedLowerLim)
        {
            ActualAtkSpeedRate = GlobalAttackSpeedRate;
            CurAtkSpeed = tempAtkSpeed;
        }
        else
        {
            ActualAtkSpeedRate = OriAtkSpeed / AtkSpeedLowerLim;
            CurAtkSpeed = AtkSpeedLowerLim;
        }


        //攻击动画速度缩放相关
        AvatarAnim.SetFloat("AtkStateSpeed", ActualAtkSpeedRate);
    }

    //=====暴击几率=====
    public virtual void EffectOnCritChance()
    {
        // Additive; kept between CritChanceLowerLim (0 after PreInitPropertyData) and 1.
        tempCritChance = OriCritChance + GlobalCritChanceDeltaValue;
        if (tempCritChance > CritChanceUpperLim)
        {
            CurCritChance = CritChanceUpperLim;
        }
        else if (tempCritChance <= CritChanceUpperLim && tempCritChance >= CritChanceLowerLim)
        {
            CurCritChance = tempCritChance;
        }
        else
        {
            CurCritChance = CritChanceLowerLim;
        }
    }

    //=====暴击伤害=====
    public virtual void EffectOnCritDmg()
    {
        // Additive; after clamping the crit multiplier stays between 1 and 10.
        tempCritDmg = OriCritDmg + GlobalCritDmgDeltaValue;
        if (tempCritDmg > CritDmgUpperLim)
        {
            CurCritDmg = CritDmgUpperLim;
        }
        else if (tempCritDmg <= CritDmgUpperLim && tempCritDmg >= CritDmgLowerLim)
        {
            CurCritDmg = tempCritDmg;
        }
        else
        {
            CurCritDmg = CritDmgLowerLim;
        }
    }

    //=====射击偏移=====
    public virtual void EffectOnAccuracy()
    {
        // Multiplicative offset angle; a lower GlobalAccuracyRate gives a smaller value, clamped
        // to 0–30.
        tempAccuracy = OriAtkAccuracy * GlobalAccuracyRate;
        if (tempAccuracy > AccuracyUpperLim)
        {
            CurAtkAccuracy = AccuracyUpperLim;
        }
        else if (tempAccuracy <= AccuracyUpperLim && tempAccuracy >= AccuracyLowerLim)
        {
            CurAtkAccuracy = tempAccuracy;
        }
        else
        {
            CurAtkAccuracy = AccuracyLowerLim;
        }
    }

    //=====击退力 works
    public virtual void EffectOnHitForce()
    {
        // With the bounds from PreInitPropertyData, the force ends in 1–25, and the knockback time
        // in EffectOnHitTime ends in 0.1–2.
        tempHitForceV = OriHitBackForceV * GlobalHitForceRate;
        if (tempHitForceV > HitForceUpperLim)
        {
            CurHitBackForceV = HitForceUpperLim;
        }
        else if (tempHitForceV <= HitForceUpperLim && tempHitForceV >= HitForceLowerLim)
        {
            CurHitBackForceV = tempHitForceV;
        }
        else
        {
            CurHitBackForceV = HitForceLowerLim;
        }
    }

    //=====击退时间 works
    public virtual void EffectOnHitTime()
    {
        tempHitTime = OriHitBackTime * GlobalHitTimeRate;
        if (tempHitTime > HitTimeUpperLim)
        {
            CurHitBackTime = HitTimeUpperLim;
        }
        else if (tempHitTime <= HitTimeUpperLim && tempHitTime >= HitTimeLowerLim)
        {
            CurHitBackTime = tempHitTime;
        }
        else
        {
            CurHitBackTime = HitTimeLowerLim;
        }
    }

    #region 对点燃时,有关数据的影响方法

    public virtual void EffectOnFlameDotDmgRate()
    {
        // Multiplicative and kept within 1 to 10, so with Ori at 1 a global rate below 1 cannot
        // push flame damage under its base.
        tempFlameDotDmgRate = OriFlameDotDmgRate * GlobalFalmeDotDmgRate;

        if(tempFlameDotDmgRate> FlameDotDmgRateUpperLim)
        {
            CurFlameDotDmgRate = FlameDotDmgRateUpperLim;
        }
        else if(tempFlameDotDmgRate<FlameDotDmgRateLowerLim)
        {
            CurFlameDotDmgRate = FlameDotDmgRateLowerLim;
        }
        else
        {
            CurFlameDotDmgRate = tempFlameDotDmgRate;
        }
    }

    public virtual void EffectOnDmgRateToDotObj()
    {

        // Same 1–10 bounds; CheckHurtRateBySpecificCdt reads the clamped rate from the attacker
        // when the target has a damage-over-time buff.
        tempDmgRateToDotObj = OriDmgRateToDotObj * GlobalDmgRateToDotObj;

        if (tempDmgRateToDotObj > DmgRateToDotObjUpperLim)
        {
            CurDmgRateToDotObj = DmgRateToDotObjUpperLim;
        }
        else if (tempDmgRateToDotObj < DmgRateToDotObjLowerLim)
        {
            CurDmgRateToDotObj = DmgRateToDotObjLowerLim;
        }
        else
        {
            CurDmgRateToDotObj = tempDmgRateToDotObj;
        }
    }

    #endregion 
    public virtual void EffectOnDmgRateToSDObj()
    {
        // Additive, unlike the other rate methods: Ori 1 plus a global 0.5 gives 1.5.
        // CheckHurtRateBySpecificCdt reads the result when the target is stunned.
        tempDmgRateToShutDownObj = OriDmgRateToShutDownObj + GlobalDmgRateToShutDownObj;

        if (tempDmgRateToShutDownObj > DmgRateToSDObjUpperLim)
        {
            CurDmgRateToShutDownObj = DmgRateToSDObjUpperLim;
        }
        else if (tempDmgRateToShutDownObj < DmgRateToSDObjLowerLim)
        {
            CurDmgRateToShutDownObj = DmgRateToSDObjLowerLim;
        }
        else
        {
            CurDmgRateToShutDownObj = tempDmgRateToShutDownObj;
        }
    }

    public virtual void EffectOnShutDownTimeRate()
    {
        // Multiplicative, clamped to 0.1–1.5.
        tempShutDownTimeRate = OriShutDownTimeRate * GlobalShutDownTimeRate;

        if(tempShutDownTimeRate> ShutDownTimeRateUpperLim)
        {
            CurShutDownTimeRate = ShutDownTimeRateUpperLim;
        }
        else if(tempShutDownTimeRate<ShutDownTimeRateLowerLim)
        {
            CurShutDownTimeRate = ShutDownTimeRateLowerLim;
        }
        else
        {
            CurShutDownTimeRate = tempShutDownTimeRate;
        }
    }

    #endregion

    //增加对某个buffList的buff移除的方法
    //在delayeventmanager的移除方法的attachedMethod委托添加对角色执行特定buff的方法
    //当buff销毁时启动释放buff到对应池里的任务,并将buff移除该角色对应的list
    //最后更新该角色目前的状态特性...
    protected void DespawnAllBuff()
    {
        // Every buff in the six lists is ended and recycled directly rather than through
        // RemoveBuffByIns, and each list is cleared only after its loop, so indices stay valid
        // during iteration.
        for(int i=0;i<PropertyBuffList.Count;i++)
        {
            PropertyBuffList[i].EndTheBuffWork(Buff.TypeOfEnding.NaturalEnding);
            PropertyBuffList[i].RecycleTheBuff();
        }
        for(int i=0;i<PropertyDebuffList.Count;i++)
        {
            PropertyDebuffList[i].EndTheBuffWork(Buff.TypeOfEnding.NaturalEnding);
            PropertyDebuffList[i].RecycleTheBuff();
        }

        PropertyBuffList.Clear();
        PropertyDebuffList.Clear();

        for (int i = 0; i < HotBuffList.Count; i++)
        {
            HotBuffList[i].EndTheBuffWork(Buff.TypeOfEnding.NaturalEnding);
            HotBuffList[i].RecycleTheBuff();
        }

        for (int i = 0; i < DotDebuffList.Count; i++)
        {
            DotDebuffList[i].EndTheBuffWork(Buff.TypeOfEnding.NaturalEnding);
            DotDebuffList[i].RecycleTheBuff();
        }

        HotBuffList.Clear();
        DotDebuffList.Clear();

        for (int i = 0; i < BehavLimitDebuffList.Count; i++)
        {
            BehavLimitDebuffList[i].EndTheBuffWork(Buff.TypeOfEnding.NaturalEnding);
            BehavLimitDebuffList[i].RecycleTheBuff();
        }

        for (int i = 0; i < SpecialStateBuffList.Count; i++)
        {
            SpecialStateBuffList[i].EndTheBuffWork(Buff.TypeOfEnding.NaturalEnding);
            SpecialStateBuffList[i].RecycleTheBuff();
        }

        BehavLimitDebuffList.Clear();
        SpecialStateBuffList.Clear();

        // The invincible and unstoppable lists are cleared as well, and then the stun visual is
        // re-checked.
        MyInvincibleBuffList.Clear();
        MyUnstoppableBuffList.Clear();

        CheckShutDownDebuffVisionEffectWork();
    }
    #endregion

    //近期新加
    #region 当装备列表被装备或移除时对Avatar进行的攻击部分更新

    public virtual void UpdateAtkPropertyByEffect()
    {
        // Recomputes the attack-side stats; projectile lifetime is copied without clamping, and
        // attack speed is not recomputed here.
        EffectOnPerHitDamage();
        EffectOnProSpeed();
        CurProLifeTime = OriProLifeTime;
        EffectOnCritChance();
        EffectOnCritDmg();
        EffectOnAccuracy();

        EffectOnHitForce();
        EffectOnHitTime();
    }
    #endregion
    //近期新修改
    #region 当装备列表被装备或移除时对Ava所有属性造成的影响更新
    public virtual void UpdateAllPropertyByEffect()
    {

    }
    #endregion
    //视觉特效buff功能---------------------------------
    #region 更改视觉特效部分
    protected virtual void CheckDotDeBuffVEWork()   //判定视觉效果显示
    {
        // Turns on the visual of the first damage-over-time buff whose visual is controlled by the
        // avatar; nothing is switched off here.
        int visionSwitchCount = 0;
        Buff tempDotBuff=null;
        for (int i = 0; i < DotDebuffList.Count; i++)
        {
            tempDotBuff = DotDebuffList[i];
            if (DotDebuffList[i].VisionEffectWay == Buff.WayOfVisionEffect.ControlByAvatar)
            {
                visionSwitchCount += 1;
                break;
            }

        }
        if (visionSwitchCount > 0)
        {
            tempDotBuff.ToggleMyVisionEffect(true);
        }
    }

    protected virtual void CheckShutDownDebuffVisionEffectWork()
    {
        // Scans ShutDownBuffList, whose entries must carry a ShutDownBuff component; the first
        // timed Lv2 avatar-controlled entry shows its visual and enables the avatar's stun effect,
        // and if none qualifies the stun effect is disabled.
        int visionSwitchCount = 0;
        ShutDownBuff tempShutDownBuff = null;

        for(int i=0;i<ShutDownBuffList.Count;i++)
        {
            tempShutDownBuff = ShutDownBuffList[i].GetComponent<ShutDownBuff>();
            if(tempShutDownBuff.BehavLimitType== BehavLimitDebuff.TypeOfBehavLimit.Lv2
                && tempShutDownBuff.VisionEffectWay == Buff.WayOfVisionEffect.ControlByAvatar
                && tempShutDownBuff.DurationType==Buff.TypeOfDuration.ByTime)
            {
                visionSwitchCount += 1;
                break;
            }
        }
                
        if (visionSwitchCount > 0)
        {
            tempShutDownBuff.ToggleMyVisionEffect(true);
            EnableShutDownVisionEffect();
        }
        else
        {
            DisableShutDownVisionEffect();
        }
    }

    //公共虚方法
    protected virtual void CheckUnstoppableVisionEffectWork()
    {
        // Shows the first unstoppable buff's visual while any remains in the list.
        if (MyUnstoppableBuffList.Count > 0)
        {
            MyUnstoppableBuffList[0].ToggleMyVisionEffect(true);
            EnableUnstoppableVisionEffect();
        }
        else
        {
            DisableUnstoppableVisionEffect();
        }
    }
    //公共虚方法
    public virtual void ColorFlashOnHited()
    {
        
    }
    //公共虚方法
    public virtual void CancleColorFlashOnHited()
    {
       
    }
    //公共虚方法
    public virtual void EnableShutDownVisionEffect()
    {

    }
    //公共虚方法
    public virtual void DisableShutDownVisionEffect()
    {

    }
    //公共虚方法
    public virtual void EnableUnstoppableVisionEffect()
    {

    }
    //公共虚方法
    public virtual void DisableUnstoppableVisionEffect()
    {

    }


    #endregion

    #region 生成特殊视觉效果部分

    //生成特殊视觉效果,一次性,已经被替换为gizmos方式  
    //在对象为胶囊体,圆柱体时以胶囊体的方式唤出效果
    //1.重置rotation   2.根据移动方向设置 3.调比例,抽象出来，单个物件放的时候覆写,作为虚方法
    //公共方法
    public virtual EffectAnimObj SpawnEffectAtSpecificPos(GameObject effectPrefab, Vector3 targetPos, TypeOfEffectRenderSort effectSortType,bool ifFlipByToward=false)
    {
        // A null prefab returns null before anything is spawned.
        if (effectPrefab == null)
        {
            return null;
        }

        Transform tranform= EffectPool.Spawn(effectPrefab);
        tranform.position= targetPos;
        // Sort order comes from the game manager's top or ground layer, or from the owner's order
        // plus or minus LayersNumPerUnit; with a body order of 1200 and 10 layers per unit,
        // CoverOwner gives 1210 and BeCovered 1190. The 500 stays only for an enum value with no
        // case.
        int tempValue = 500;
        switch (effectSortType)
        {
            case TypeOfEffectRenderSort.AtTop:
                tempValue = MetalMindGameManager.GMInstance.TopRenderSortLayer;
                break;
            case TypeOfEffectRenderSort.AtBottom:
                tempValue = MetalMindGameManager.GMInstance.GroundGizmosRenderSort;
                break;
            case TypeOfEffectRenderSort.CoverOwner:
                tempValue = BaseSprite.sortingOrder + MetalMindGameManager.GMInstance.LayersNumPerUnit;
                break;
            case TypeOfEffectRenderSort.BeCovered:
                tempValue = BaseSprite.sortingOrder - MetalMindGameManager.GMInstance.LayersNumPerUnit;
                break;
        }

        var temEffectAnimObj = tranform.GetComponent<EffectAnimObj>();
        temEffectAnimObj.AssignSpriteRenderSort(tempValue);
        temEffectAnimObj.AssignParticleRenderSort(tempValue);

        // Right passes 1 and Left passes 2 to FlipOnXAxis; Up, Down, Turning and Null leave the
        // effect unflipped.
        if(ifFlipByToward)
        {
            switch(CharaToward)
            {
                case CharacterToward.Right:
                    temEffectAnimObj.FlipOnXAxis(1);
                    break;
                case CharacterToward.Left:
                    temEffectAnimObj.FlipOnXAxis(2);
                    break;
            }
        }

        return temEffectAnimObj;
    }

    public virtual BasicGizmos SpawnGizmosAtSpecifiPos(GameObject gizObj, Vector3 targetPos, TypeOfEffectRenderSort renderSortType,bool ifNeedFilp)
    {
        // Uses the same sort-order rules as effects; any PiecesGizmos gets m_BounceTimeOnGround
        // set to 1 on each spawn.
        Transform tranform = GizmosPool.Spawn(gizObj);
        tranform.position = targetPos;

        int tempValue = 500;
        switch (renderSortType)
        {
            case TypeOfEffectRenderSort.AtTop:
                tempValue = MetalMindGameManager.GMInstance.TopRenderSortLayer;
                break;
            case TypeOfEffectRenderSort.AtBottom:
                tempValue = MetalMindGameManager.GMInstance.GroundGizmosRenderSort;
                break;
            case TypeOfEffectRenderSort.CoverOwner:
                tempValue = BaseSprite.sortingOrder + MetalMindGameManager.GMInstance.LayersNumPerUnit;
                break;
            case TypeOfEffectRenderSort.BeCovered:
                tempValue = BaseSprite.sortingOrder - MetalMindGameManager.GMInstance.LayersNumPerUnit;
                break;
        }

        var tempGiz = tranform.GetComponent<BasicGizmos>();
        tempGiz.ChangeSortOrder(tempValue);
        var temPieceGiz = tempGiz as PiecesGizmos;
        if (temPieceGiz != null) temPieceGiz.m_BounceTimeOnGround = 1;

        return tempGiz;
    }

    #endregion

    #region 视觉隐形部分

    protected virtual void ToggleAvatarShadow(bool toggle)
    {
        // Both flags come from the base class; an unset shadow sprite is skipped.
        if (IfHasShadow == true)
        {
            if (ShadowSprite == true)
            {
                ShadowSprite.gameObject.SetActive(toggle);
            }
        }
    }

    public virtual void HideCharacter()
    {
        // Only IsInvisible and the shadow change here; the body sprite is not touched.
        IsInvisible = true;
        ToggleAvatarShadow(false);
    }

    public virtual void ShowCharacter()
    {
        IsInvisible = false;
        ToggleAvatarShadow(true);
    }

    public virtual void HideCharacter(float time)
    {

        IsInvisible = true;
        ToggleAvatarShadow(false);
    }

    public virtual void ShowCharacter(float time)
    {

        IsInvisible = false;
        ToggleAvatarShadow(true);
    }

    #endregion

    #endregion
    //近期新加
    #region 描述与图标相关的方法
    public virtual void CheckIcon(IconManager.IconForEnemy iconType, float actionIndex)
    {

    }

    public virtual void CheckIcon(IconManager.IconForEnemy iconType, float actionIndex, bool needCheckTargetUIElement)
    {

    }

    public virtual void CheckIcon(IconManager.IconForPlayer iconType, float actionIndex)
    {

    }


    #endregion


    protected SpawnPool m_AbilityPool;

    /// <summary>
    /// Found by name as the AbilityInstGroup child in OriginalInitAvatar.
    /// </summary>
    [HideInInspector]                                                         //该avatar的PAbAct的附属物件所生成的归属位置
    public Transform GlobalPAbInstGroup;                              //所有PAb集合部件所实例化后存放的父层级组件


    #region Avatar持有技能模组的操作函数

    #region Avatar持有技能模块的装备和移除指令操作

    //这里记录本ava可装备的所有PAb被动技能,会受到ability的装备移除操作影响
    #region pAb战斗部分

    #region Avatar持有模块装备移除操作部分

    //向AllTPAbList集合添加被动技能(装备,把该PAb添加进本角色及所属角色队伍的被动技能总集合列表)

    public virtual void AddOnEquipedPAb(BasicPassiveAbility PAb)
    {
        // The duplicate check covers only this trigger list; AllTPAbList gets an entry for each
        // trigger list the passive joins.
        if (OnEquipedPAbList.Contains(PAb) == false)
        {
            OnEquipedPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnAtkPAb(BasicPassiveAbility PAb)
    {
        if (OnAtkPAbList.Contains(PAb) == false)
        {
            OnAtkPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnBeHittedPAb(BasicPassiveAbility PAb)
    {
        if (OnBeHittedPAbList.Contains(PAb) == false)
        {
            OnBeHittedPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnDmgAvaPAb(BasicPassiveAbility PAb)
    {
        if (OnDmgAvaPAbList.Contains(PAb) == false)
        {
            OnDmgAvaPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnProHitAvaPAb(BasicPassiveAbility PAb)
    {
        if (OnProHitAvaPAbList.Contains(PAb) == false)
        {
            OnProHitAvaPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnProHitAandO(BasicPassiveAbility PAb)
    {
        if (OnProHitAandOList.Contains(PAb) == false)
        {
            OnProHitAandOList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnHurtPAb(BasicPassiveAbility PAb)
    {
        if (OnHurtPAbList.Contains(PAb) == false)
        {
            OnHurtPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnShieldHurtPAb(BasicPassiveAbility PAb)
    {
        if (OnShieldHurtPAbList.Contains(PAb) == false)
        {
            OnShieldHurtPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnStructHurtPAb(BasicPassiveAbility PAb)
    {
        if (OnStructHurtPAbList.Contains(PAb) == false)
        {
            OnStructHurtPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnHittedBackPAb(BasicPassiveAbility PAb)
    {
        if (OnHittedBackPAbList.Contains(PAb) == false)
        {
            OnHittedBackPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnTakeDeadlyDmgPAb(BasicPassiveAbility PAb)
    {
        if (OnTakeDeadlyDmgPAbList.Contains(PAb) == false)
        {
            OnTakeDeadlyDmgPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnDeathPAb(BasicPassiveAbility PAb)
    {
        if (OnDeathPAbList.Contains(PAb) == false)
        {
            OnDeathPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public virtual void AddOnProRecycle(BasicPassiveAbility PAb)
    {
        if (OnProRecyclePAbList.Contains(PAb) == false)
        {
            OnProRecyclePAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    public void AddOnEnterShutDownPAb(BasicPassiveAbility PAb)
    {
        if(OnEnterShutDownPAbList.Contains(PAb)==false)
        {
            OnEnterShutDownPAbList.Add(PAb);
            AllTPAbList.Add(PAb);
        }
    }

    //从AllTPAbList集合移除被动技能（移除,把该PAb去除出本角色及所属角色队伍的被动技能总集合列表）

    public virtual void RemoveOnEquipedPAb(BasicPassiveAbility PAb)
    {
        if (OnEquipedPAbList.Contains(PAb) == true)
        {
            OnEquipedPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnAtkPAb(BasicPassiveAbility PAb)
    {
        if (OnAtkPAbList.Contains(PAb) == true)
        {
            OnAtkPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnBeHittedPAb(BasicPassiveAbility PAb)
    {
        if (OnBeHittedPAbList.Contains(PAb) == true)
        {
            OnBeHittedPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnDmgAvaPAb(BasicPassiveAbility PAb)
    {
        if (OnDmgAvaPAbList.Contains(PAb) == true)
        {
            OnDmgAvaPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnProHitAvaPAb(BasicPassiveAbility PAb)
    {
        if (OnProHitAvaPAbList.Contains(PAb) == true)
        {
            OnProHitAvaPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnProHitAandO(BasicPassiveAbility PAb)
    {
        if (OnProHitAandOList.Contains(PAb) == true)
        {
            OnProHitAandOList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnHurtPAb(BasicPassiveAbility PAb)
    {
        if (OnHurtPAbList.Contains(PAb) == true)
        {
            OnHurtPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnShieldHurtPAb(BasicPassiveAbility PAb)
    {
        if (OnShieldHurtPAbList.Contains(PAb) == true)
        {
            OnShieldHurtPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnStructHurtPAb(BasicPassiveAbility PAb)
    {
        if (OnStructHurtPAbList.Contains(PAb) == true)
        {
            OnStructHurtPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnHittedBackPAb(BasicPassiveAbility PAb)
    {
        if (OnHittedBackPAbList.Contains(PAb) == true)
        {
            OnHittedBackPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnTakeDeadlyDmgPAb(BasicPassiveAbility PAb)
    {
        if (OnTakeDeadlyDmgPAbList.Contains(PAb) == true)
        {
            OnTakeDeadlyDmgPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnDeathPAb(BasicPassiveAbility PAb)
    {
        if (OnDeathPAbList.Contains(PAb) == true)
        {
            OnDeathPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public virtual void RemoveOnProRecycle(BasicPassiveAbility PAb)
    {
        if (OnProRecyclePAbList.Contains(PAb) == true)
        {
            OnProRecyclePAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    public void RemoveOnEnterShutDownPAb(BasicPassiveAbility PAb)
    {
        if (OnEnterShutDownPAbList.Contains(PAb) == true)
        {
            OnEnterShutDownPAbList.Remove(PAb);
            AllTPAbList.Remove(PAb);
        }
    }

    #endregion
    
    //将该Avatar身上的所有PAb失效并与其分离
    public virtual void DespawnAllMyPAb()
    {
        // Works on snapshot copies so the loops are unaffected if TotalFailureAbility or
        // DetachFromOwner changes the live lists; both live lists are cleared at the end.
        List<BasicPassiveAbility> tempTPA = new List<BasicPassiveAbility>();
        List<BasicPassiveAbility> tempLTW = new List<BasicPassiveAbility>();

        for(int i=0;i< AllTPAbList.Count;i++)
        {
            tempTPA.Add(AllTPAbList[i]);
        }

        for(int i=0;i< AllLTWPAbList.Count;i++)
        {
            tempLTW.Add(AllLTWPAbList[i]);
        }

        for(int i=0;i<tempTPA.Count;i++)
        {
            tempTPA[i].TotalFailureAbility();
            tempTPA[i].DetachFromOwner();
        }

        for(int i=0;i<tempLTW.Count;i++)
        {
            tempLTW[i].TotalFailureAbility();
            tempLTW[i].DetachFromOwner();
        }

        AllTPAbList.Clear();
        AllLTWPAbList.Clear();
    }
    //执行对应被动PAbAct功能指令(需要进行指令触发)
    #region ATK,OnBeHitted,DmgAva,ProHitAva,Hurt,HurtedBack,TotalDying

    public bool CheckIfWillCausePAbCircleTrigger(BasicAbAction action)
    {
        // Returns true when a held passive listens for the trigger type this action will cause and
        // does not report that type as new for the action's own passive. An action causing Null or
        // OnEquiped returns false at once, and so does an empty list.
        bool result = false;

        for (int i = 0; i < AllTPAbList.Count; i++)
        {
            //如果该Act会触发新的循环触发类型的技能,将ConditionOfWork置为否
            if (action.TriggerTypeActWillDirectCause != BasicPassiveAbility.TypeOfTriggerAction.Null
                && action.TriggerTypeActWillDirectCause != BasicPassiveAbility.TypeOfTriggerAction.OnEquiped) //二次额外
            {
                if (AllTPAbList[i].TriggerActionType == action.TriggerTypeActWillDirectCause)    //首次   持有技能会循环触发对应类型的单位
                {
                    if (AllTPAbList[i].CheckIsNewCauseTriggerType(action.RelativePAb.TriggerActionType))
                    {
                        continue;
                    }
                    else
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    continue;
                }
            }
            else
            {
                break;
            }
        }

        return result;
    }

    //向触发源(弹丸列表)的每个弹丸发送与该PAb绑定的,施加于Ava的指令....
    //需要判断条件,能不能作用于弹丸
    //triggerFunc method                  攻击触发
    public virtual void TriggerOnAtkPAb(List<Projectile.BasicProjectile> launchedProList)
    {
        // Skipped for despawned avatars; each passive first receives the launched projectiles and
        // is then asked to work.
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnAtkPAbList.Count; i++)
        {
            OnAtkPAbList[i].GetParaByOwnerAtkTrigger(launchedProList);
            OnAtkPAbList[i].PAbReadyToWork();
        }
    }

    //受击时技能触发   action被触发后再进行实施最下层的PAbAction1

    public virtual int TriggerOnBeHittedPAb<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage)
    {
        // GetHittedJudgement uses this count of passives left with ConditionOfWork true to cancel
        // a hit.
        int result = 0;
        for (int i = 0; i < OnBeHittedPAbList.Count; i++)
        {
            OnBeHittedPAbList[i].GetParaByBeHittedTrigger(sourceObj, dmgVType, damage);

            OnBeHittedPAbList[i].PAbReadyToWork();

            if (OnBeHittedPAbList[i].ConditionOfWork == true)
            {
                result += 1;
            }
        }

        return result;
    }

    //打击敌人

    public virtual void TriggerOnDmgAvaPAb(BasicAvatar hittedAva,int causedDmgV, Vector3 hitPos)
    {
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }

        // Damage an avatar deals to itself doesn't trigger these passives.
        if(hittedAva==this)
        {
            return;
        }

        for (int i = 0; i < OnDmgAvaPAbList.Count; i++)
        {
            OnDmgAvaPAbList[i].GetParaByDmgOtherTrigger(hittedAva,causedDmgV,hitPos);
            OnDmgAvaPAbList[i].PAbReadyToWork();
        }
    }

    public virtual void TriggerOnProHitAvaPAb(BasicAvatar hittedAva,Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }

        // A projectile opts out of hit passives through IfTriggerProHitPAb.
        if(thePro.IfTriggerProHitPAb==false)
        {
            return;
        }

        for (int i = 0; i < OnProHitAvaPAbList.Count; i++)
        {
            OnProHitAvaPAbList[i].GetParaByProHitAva(hittedAva,thePro,hitPos);
            OnProHitAvaPAbList[i].PAbReadyToWork();
        }
    }

    public virtual void TriggerOnProHitAandOPAb(BasicAvatar hittedAva,Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        if (SpawnState != StateOfSpawn.Spawned)
        {
            return;
        }

        if (thePro.IfTriggerProHitPAb == false)
        {
            return;
        }

        for (int i = 0; i < OnProHitAandOList.Count; i++)
        {
            OnProHitAandOList[i].GetParaByProHitAva(hittedAva,thePro,hitPos);
            OnProHitAandOList[i].PAbReadyToWork();
        }
    }

    public virtual void TriggerOnHurtPAb<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage)
    {
        // Unlike the attack and hit triggers, the hurt triggers have no spawn check.
        for (int i = 0; i < OnHurtPAbList.Count; i++)
        {
            OnHurtPAbList[i].GetParaByBeHittedTrigger(sourceObj, dmgVType, damage);
            OnHurtPAbList[i].PAbReadyToWork();
        }
    }

    public virtual void TriggerOnShieldHurtPAb<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage)
    {
        for (int i = 0; i < OnShieldHurtPAbList.Count; i++)
        {
            OnShieldHurtPAbList[i].GetParaByBeHittedTrigger(sourceObj, dmgVType, damage);
            OnShieldHurtPAbList[i].PAbReadyToWork();
        }
    }
    //结构受损
    public virtual void TriggerStructHurtPAb<T>(T sourceObj, TypeOfDmgOrHeal dmgVType, int damage)
    {
        for (int i = 0; i < OnStructHurtPAbList.Count; i++)
        {
            OnStructHurtPAbList[i].GetParaByBeHittedTrigger(sourceObj, dmgVType, damage);
            OnStructHurtPAbList[i].PAbReadyToWork();
        }
    }

    public virtual void TriggerOnHittedBackPAb()
    {
        for (int i = 0; i < OnHittedBackPAbList.Count; i++)
        {
            OnHittedBackPAbList[i].PAbReadyToWork();
        }
    }

    //1.为anticheat进行限制,主生存触发被动
    //2.存在非PAbAct导致死亡(buff致死)
    public virtual bool TriggerOnTakeDeadlyDmgPAb()
    {
        // Scans in list order and fires at most one passive: the first whose ConditionOfWork and
        // MainAction.ConditionOfExe both pass after being checked. Reaching a passive whose main
        // action is already Running ends the scan with false, even if later passives could work.
        bool result = false;
        BasicPassiveAbility remTemAb=null;
        for (int i = 0; i < OnTakeDeadlyDmgPAbList.Count; i++)
        {
           
            if(OnTakeDeadlyDmgPAbList[i].MainAction.AbActionState==BasicAbAction.StateOfAbAction.Running)
            {
                break;
            }
            OnTakeDeadlyDmgPAbList[i].CheckConditionOfWork();

            OnTakeDeadlyDmgPAbList[i].MainAction.CheckExeCondition();

            if(OnTakeDeadlyDmgPAbList[i].ConditionOfWork==true 
                && OnTakeDeadlyDmgPAbList[i].MainAction.ConditionOfExe==true )
            {
                result = true;
                remTemAb = OnTakeDeadlyDmgPAbList[i];
                break;
            }

        }

        if(result==true)
        {
            if(remTemAb)
            {
                remTemAb.PAbReadyToWork();
            }
           
        }

        return result;
    }

    public virtual void TriggerOnDeathPAb()
    {
        for (int i = 0; i < OnDeathPAbList.Count; i++)
        {
            OnDeathPAbList[i].PAbReadyToWork();
        }
    }

    public virtual void TriggerEnterShutDownPAb()
    {
        for (int i = 0; i < OnEnterShutDownPAbList.Count; i++)
        {
            OnEnterShutDownPAbList[i].PAbReadyToWork();
        }
    }

    #endregion

    #endregion

    #endregion

    #endregion

    #region 指定ava的攻击或辅助特定指令.在ava下添加附带技能指令发射器

    /// <summary>
    /// Filled by AddAKeepRelateActToMe and drained on death through FailAllActKeepRelateWithMe.
    /// </summary>
    [HideInInspector]
    public List<BasicAbAction> ActListKeepRelateWithMe = new List<BasicAbAction>();     //依附于该ava的action的列表(做成清除动作时所使用的方法)

    /// <summary>
    /// Duplicates are ignored, so each action appears once and FailAllActKeepRelateWithMe fails it
    /// once.
    /// </summary>
    public void AddAKeepRelateActToMe(BasicAbAction act)
    {
        if(ActListKeepRelateWithMe.Contains(act)==false)
        {
            ActListKeepRelateWithMe.Add(act);
        }
    }

    public void RemoveAKeepRelateActFromMe(BasicAbAction act)
    {
        if(ActListKeepRelateWithMe.Contains(act)==true)
        {
            ActListKeepRelateWithMe.Remove(act);
        }
    }

    public void FailAllActKeepRelateWithMe()
    {
        // Always fails the first entry and steps i back, relying on FailureAction to take the
        // action out of the list; possibleExcTimes caps the calls at the starting count, so the
        // loop ends even if an action stays in the list.
        int possibleExcTimes = 0;
        int possibleTotalTimes = ActListKeepRelateWithMe.Count;

        for(int i=0;i<ActListKeepRelateWithMe.Count;i++)
        {
            if(ActListKeepRelateWithMe.Count>0)
            {
                if(possibleExcTimes<possibleTotalTimes)
                {
                    ActListKeepRelateWithMe[0].FailureAction();
                    i--;
                    possibleExcTimes += 1;

                }
                else
                {
                    break;
                }
            }

        }
    }
    #endregion

    //近期新增
    #region 传送物体并矫正至房间中点
    public virtual void TransToRoom(DungeonRoom room)
    {
        // A null room only logs; otherwise the avatar moves to the room's MyTPM position, and
        // AssignNewPosition drops the z coordinate.
        if(!room)
        {
            Debug.Log("room is null");
            return;
        }
        AssignNewPosition(room.MyTPM.transform.position);
    }
    #endregion

    /// <summary>
    /// In CheckIfCauseDeathByAHurt, Normal damage is reduced by the shield rate and spills into
    /// structure, OnlyStruct ignores the shield, and OnlyShield is lethal only when no shield is
    /// left.
    /// </summary>
    public enum TypeOfDmgOrHeal
    {
        Normal,
        OnlyShield,
        OnlyStruct
    }

    /// <summary>
    /// Selects the sort order used by SpawnEffectAtSpecificPos and SpawnGizmosAtSpecifiPos.
    /// </summary>
    public enum TypeOfEffectRenderSort
    {
        AtTop,
        AtBottom,
        CoverOwner,
        BeCovered
    }
}
