/*
 * Runs one pooled enemy avatar that a behavior tree drives, building on BasicAvatar. It prepares
 * its parts when spawned, turns its body and optional independent weapon toward a target, applies
 * damage to the shield and then to the structure, and returns itself to the enemy pool after
 * death. Activation goes through ActiveComponent (nav agent, radar, colliders) and then
 * GetReadyToWork. GetReadyToWork enables the BehaviorTree but holds its main part for 0.1 s
 * through a ban list keyed by GameObject: any caller can block the main part by adding itself and
 * must remove itself again to lift the block. Aiming keeps two vectors: TargetAimVec jumps
 * straight to the target, while CurAimVec turns toward it at CurAimRotateSpd, and quadrant tests
 * on each vector set the locked-area flags and trigger body flips. A knockback is scaled down by
 * the resist rate and opens the Cliff nav area while the push lasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Pixeye.Unity;
using DG.Tweening;
using PathologicalGames;
using BehaviorDesigner.Runtime;
using Projectile;


/// <summary>
/// Most HideInInspector public fields below hold runtime state that this class and outside callers
/// (tree tasks, radar, animation events) share, rather than values set by designers.
/// </summary>
public class BehavAvatar : BasicAvatar
{
    /// <summary>
    /// BehavAvatar的工作状态，作为一种控制入口控制着敌人的逻辑
    /// </summary>
    public enum WorkStateOfBehavAva
    {
        /// <summary>
        /// Update returns right after base.Update in this state, so the animator state is not
        /// cached.
        /// </summary>
        Inactive,           //非活跃，一直死亡状态的个体
        /// <summary>
        /// StopWorking assigns Sleep. Update does not stop on Sleep, so the animator state is still
        /// cached every frame.
        /// </summary>
        Sleep,              //进入睡眠状态
        /// <summary>
        /// Assigned by GetReadyToWork. ForceToGetAvaAsTarget only acts while the avatar is in this
        /// state.
        /// </summary>
        NormalWork,         //在思考的正常工作状态（AI逻辑单元思考）
    };

    /// <summary> 
    /// PartB和PartT是否能渲染重叠的设计
    /// 实际上说的就是武器和身体谁在前谁在后
    /// 渲染重叠的直接设置武器的渲染排序在前或者在后，
    /// 也可以通过这个枚举改代码自动切换
    /// </summary>
    public enum TypeOfBodyRenderSort { Null, BodyBehindWeapon, WeaponBehindBody, Auto  };
    /// <summary>
    /// Read by UpdateSpriteRenderSort. BodyBehindWeapon puts the weapon one order above the body
    /// and WeaponBehindBody one below. Auto goes below when facing left and above when facing
    /// right. Null matches no case and leaves the weapon order untouched.
    /// </summary>
    [Tooltip("武器和身体之间的渲染关系")]
    public TypeOfBodyRenderSort BodyRenderSortType;

    /// <summary>创建PoolManager对象，用于Despawn自己</summary>
    protected PathologicalGames.SpawnPool MySpawnPool = null;

    /// <summary>影响人物控制类的各种状态值</summary>
    [Foldout("BehavAvatar基础相关", true)]
    [Header("BehavAvatar")]
    public WorkStateOfBehavAva BehavAvaWorkState;

    /// <summary>战斗信息显示管理器</summary>
    protected BattleInfoShowMng MyBattleInfoMng;

    /// <summary>
    ///  血条相关
    /// </summary>
    [Tooltip("血条位置")]
    public Transform HPBarPos=null;                                   //血条位置
    /// <summary>
    /// Cleared in OnDespawned. Callers here test it before updating bars, but the three-argument
    /// CheckIcon uses it directly and expects it to be set.
    /// </summary>
    [HideInInspector]
    public EnemyHPBar MyHPBar = null;
    [HideInInspector]
    public EnemyPosTip MyPosTip;

    #region 武器相关

    /// <summary>
    /// Root that is mirrored by negating its local X scale in BodyPartSpriteCorrect. InitAvatar
    /// expects a direct child named BodySprite, and the root is hidden just before despawn.
    /// </summary>
    [Tooltip("除武器外整个身体部分")]
    public GameObject BodyPart;
    /// <summary>
    /// Anchor transform whose local position is mirrored on X when the body faces left. Its rest
    /// position is captured in InitMyIndieWeapon.
    /// </summary>
    [Tooltip("独立武器部分")]
    public Transform IndieWeaponPart;     //独立武器部分
    /// <summary>
    /// Mirroring always starts from this captured rest pose, never from the current position, so
    /// repeated left flips do not accumulate.
    /// </summary>
    protected Vector3 OriginAnchorLocalP; //独立武器部分的原始local位置

    /// <summary>
    /// Optional. InitAvatar downgrades BodyStruct to Whole when this is absent, and most weapon
    /// calls test it before use.
    /// </summary>
    [Tooltip("独立武器本体")]
    public BehavAvaIndieWeapon IndieWeaponObj;   //本体的部分 - 独立武器预制体里面的武器部分
    /// <summary>
    /// Local position of the weapon body inside the anchor. It is mirrored on X together with the
    /// anchor on a left flip.
    /// </summary>
    protected Vector3 OriginIWLocalP;                    //本体的部分的原始local位置
    /// <summary>
    /// Latches after the first capture, and OnDespawned here leaves it set, so a pooled instance
    /// reuses the rest poses it recorded first.
    /// </summary>
    protected bool m_HasSetIWLocP = false;

    /// <summary>
    /// Taken from the weapon in InitMyIndieWeapon. The weapon animation helpers test IndieWeaponObj
    /// but then use this field, so it must be filled before they run.
    /// </summary>
    protected Animator MyIndieWAnim;               //武器动画Animator

    /// <summary>瞄准向量对四个象限的点积对应结果，*_Aim表示是瞄准方向向量</summary>
    protected float dotResult_h_Aim, dotResult_v_Aim;

    /// <summary>瞄准向量同自身上矢量和下矢量的夹角，*_Aim表示是瞄准方向向量</summary>
    protected float angle_up_Aim, angle_down_Aim;

    /// <summary>
    /// Side of TargetAimVec, set by CheckAimDir from the horizontal dot product. A dot product of
    /// exactly zero counts as Right.
    /// </summary>
    [HideInInspector]
    public TowardOfAimDir AimDirToward = TowardOfAimDir.Right;  //瞄准方向

    /// <summary>
    /// Raw, unnormalized vector from this pivot to the aim point. CheckDirection replaces it on
    /// every call, and FaceToMyTargetVec replaces it with a unit vector.
    /// </summary>
    [HideInInspector]
    public Vector3 TargetAimVec = Vector3.right;     //目标瞄准向量
    /// <summary>
    /// Smoothed aim that CheckDirection turns toward TargetAimVec. Body flips, weapon rotation and
    /// the weapon-aim raycast all read this vector, not the target vector.
    /// </summary>
    [HideInInspector]
    public Vector3 CurAimVec = Vector3.right;        //当前瞄准向量

    /// <summary>移动向量对四个象限的点积对应结果</summary>
    protected float dotResult_h, dotResult_v;

    /// <summary>移动向量同自身上矢量和下矢量的夹角</summary>
    protected float angle_up, angle_down;

    /// <summary>
    /// Recomputed by CheckAimDir. It can become true only when CanFlipBody is false and the target
    /// aim falls in the zone beyond the current facing.
    /// </summary>
    [HideInInspector]
    public bool HasAimedLockedArea = false;            //当敌人瞄准方向进入禁区时，为true
    /// <summary>
    /// Recomputed by ChangeCharaToward. It is true only for a call in which the smoothed aim
    /// crossed the 22.5 degree threshold and a flip was issued.
    /// </summary>
    [HideInInspector]
    public bool HasWEnterLockedArea = false;           //当朝向和移动方向都进入锁定区域时，为true
    /// <summary>
    /// Passed to Vector3.RotateTowards as radians per second. AssignNewAimSpd overrides the current
    /// value and RecoverOriAimSpd copies the original back.
    /// </summary>
    protected float OriAimRotateSpd, CurAimRotateSpd;                  //原始和现在的瞄准 转动 速度
    #endregion

    #region 基础目标追踪相关

    /// <summary>
    /// Found by name under BodyPart in InitAvatar. It carries the body Animator and SpriteRenderer.
    /// </summary>
    [HideInInspector]
    public GameObject BodySprite; //身体精灵
    protected SpriteRenderer BodySpriteRender;

    /// <summary>
    /// Set from radar results or from ForceToGetAvaAsTarget. The distance, obstacle and weapon-aim
    /// checks read its transform without a null test. CheckIfCanAtkTarget returns false before
    /// reaching them when it is null.
    /// </summary>
    [HideInInspector]
    public GameObject CurrentTarget;   //当前Target
    [HideInInspector]
    public Vector3 CurrentTargetPos;  //当前Target的位置 - 区别于CurrnetTarget
    [Tooltip("目标层级")]
    public LayerMask TargetLayerMask;//目标层级
    /// <summary>
    /// BasicAvatar component of the current target. It is null when the target has none, and
    /// FaceToMyTargetVec then does nothing.
    /// </summary>
    public BasicAvatar TargetAvatar;

    //抽象
    protected float TargetDistance;        //与目标距离
    [HideInInspector]
    public float AlarmRange;               //警戒范围
    /// <summary>
    /// Inclusive bound. CheckDisBtwTarget sets IfTarInAtkRange when the target distance is at most
    /// this value.
    /// </summary>
    [HideInInspector]
    public float StartAttackingRange;      //开始攻击范围
    /// <summary>
    /// Copied into the agent's stoppingDistance by InitNavData and ResetEnemyStopDis. It is also
    /// the inclusive bound for IfTarInStopDis.
    /// </summary>
    [HideInInspector]
    public float StopDistance;             //停止距离     
    protected float TowardSpeed;              //制导速度          
    protected float OriAtkBreakTime;         //攻击间隔

    /// <summary>
    /// Reset to false in OnDespawned, so a reused instance does not start in cooldown.
    /// </summary>
    [HideInInspector]
    public bool m_InAtkCD;            //是否在攻击CD状态
    protected float MinDisBtwTarget;       //与目标最小距离
    [HideInInspector]
    public bool IfTarInAtkRange;            //判断目标是否在攻击范围内
    /// <summary>
    /// True when the obstacle ray hits nothing.
    /// </summary>
    [HideInInspector]
    public bool IfNoneObsBtwTarget;         //判断障碍物是否存在    
    [HideInInspector]
    public bool IfTarInStopDis;
    /// <summary>
    /// While true, CheckDisBtwTarget also sets IfHasMoveToPoint once the target distance is 0.2 or
    /// less.
    /// </summary>
    [HideInInspector]
    public bool NeedToMoveToPoint = false;  //用于判断是不是需要靠近到或者走到某个点（该变量一般用于很玩耍类型）
    protected bool IfHasMoveToPoint = false;  //用于判断是否足够靠近了（该变量一般用于很玩耍类型）
    protected Vector3 DirOfTarget;        //与目标的方向向量
    /// <summary>
    /// Set to the first object the obstacle ray hits. A later clear ray leaves it unchanged, so it
    /// can still name an old obstacle.
    /// </summary>
    [HideInInspector]
    public GameObject CurrentObstacle;      //当前障碍物GameObject


    /// <summary>
    /// InitDetectData sets this interval to 0.5 s, and m_alarmTime is its timer.
    /// </summary>
    protected float m_alarmBreakTime;        //警戒间隔
    protected float m_alarmTime;             //记录警戒时间

    /// <summary>
    /// Detection interval, set to 0.2 s by InitDetectData, with m_detectTime as its timer.
    /// </summary>
    protected float m_detectBreakTime;       //侦测间隔                      
    protected float m_detectTime;            //记录侦测时间
    protected float m_detectDis;             //侦测距离，建议小于警戒范围
    /// <summary>
    /// Step angle in degrees, set to 3 by InitDetectData.
    /// </summary>
    protected int m_detectAngle;             //侦测角
    /// <summary>
    /// Derived as 180 / m_detectAngle with integer division, so a step of 3 gives 60 and a step of
    /// 7 gives 25.
    /// </summary>
    protected int m_detectNum;               //侦测次数
    protected float m_clockwiseAngle;        //顺时针侦测角
    protected float m_antiClockwiseAngle;    //逆时针侦测角
    protected float m_disWithObs;            //侦测到的障碍物距离
    protected float m_standardDis;          //侦测距离的标尺
    protected int m_rotateIndex;
    protected int m_lastRoIndex;
    protected string[] m_tableData;          //DataTable数据文本
    #endregion


    #region Animation Parameters ------ Common
    /// <summary>
    /// Body Animator from BodySprite. ToggleMyAnimator switches it together with the weapon
    /// animator.
    /// </summary>
    [HideInInspector]
    public Animator MyAnim;                            //动画
    /// <summary>
    /// Layer-0 snapshot refreshed in Update only while the avatar is neither Inactive nor Dead. The
    /// rigidity, shutdown and death checks read this copy, so once the avatar is Dead they see the
    /// last state cached while it was alive.
    /// </summary>
    [HideInInspector]
    public AnimatorStateInfo m_animInfo;             //动画信息
    protected AnimatorStateInfo m_weaponAnimInfo;      //武器动画信息
    [HideInInspector]
    public EnemyAnimEvent EnemyAnimEvent;

    /// <summary>
    /// Set to ShieldValue / MaxShieldValue after each hit or heal and pushed to the HP bar; for
    /// example 30 / 120 gives 0.25.
    /// </summary>
    protected float m_curShieldVRate;       //当前护盾比例
    /// <summary>
    /// Same ratio for structure, for example 45 / 60 gives 0.75.
    /// </summary>
    protected float m_curStructVRate;       //当前结构比例

    /// <summary>
    /// //以下为（受击击退效果相关）
    /// </summary>
    [Header("特性相关")]
    [Tooltip("对击退效果的抵抗率（作为该种avatar的特性）")]
    public float ResistHitBackRate;              //击退效果抵抗率
    /// <summary>
    /// Computed by CheckFinalResistHitBackRate and capped at 1. StartHitBackForceMove multiplies
    /// knockback speed and time by one minus this value.
    /// </summary>
    protected float FinalResistHitBackRate;      //最终击退效果抵抗率
    /// <summary>
    /// Bonus added while ShieldValue is above 0. For example, a trait rate of 0.5 becomes 0.8 while
    /// the shield holds.
    /// </summary>
    protected float FixedResistHitBackRate = 0.3f;      //有护盾时的固定击退效果抵抗率
    protected string LockedAnimTransName = "Locked";     //瞄准锁定区域时 所要进入的过渡动画name

    /// <summary>
    /// The animator names below are looked up by string at runtime, so they must match the states
    /// and parameters in the body controller.
    /// </summary>
    protected string IdleAnimStateName = "Idle";                //默认Idle动画状态名字
    protected string RigiAnimTagName = "BehavLim";              //僵直动画名字
    protected string DeathAnimTagName = "Death";               //死亡动画名字

    /// <summary>
    /// The rigidity state is played directly. The bool named below is set false on entry and true
    /// to leave the state.
    /// </summary>
    protected string RigidityAnimStateName = "RigidityState";  //僵直动画状态名字
    protected string ExitRigStateBoolName = "RecoverRigidity";     //退出僵直状态的bool名字

    /// <summary>
    /// The shutdown state uses the same pattern: play the state, then set the exit bool true to
    /// leave it.
    /// </summary>
    protected string ShutDownStateName = "ShutDownState";       //关机动画状态名字
    protected string ExitShutDownBoolName = "ExitShutDown";       //退出关机动画状态的bool名字


    /// <summary>
    /// Played from time 0 on layer 0 by PlayDeathAnim.
    /// </summary>
    protected string DeathStateName = "Death";                  //死亡动画状态名字
    /// <summary>
    /// Cleared in OnEndNormalAtk, and only for bodies without an independent weapon.
    /// </summary>
    protected string FireAnimBoolName = "NormalAtk";            //普通攻击动画bool名字

    /// <summary>
    /// When false, GetHitBackDebuff turns any knockback level into Lv1, and StartHitBackForceMove
    /// does not start the rigidity animation coroutine.
    /// </summary>
    [Tooltip("是否会进入被击退的僵直状态")]
    public bool CanEnterHitBackRigidty = true;          //是否会进入被击退的僵直状态
    #endregion

    #region 和数据层级有关的相关字段（暂无）
    [Foldout("BehavAvatar基础相关", false)]
    [HideInInspector]
    public RoomActions.SpawnSpecificWaveEnemy SpawnSourceRoomAct;
    [HideInInspector]
    public AbActSpawnEnemy SpawnSourceAbAct;
    #endregion

    #region AI逻辑主体 - BT相关
    //------------------BehaviorTree
    [Foldout("AI 相关", true)]
    [Tooltip("BehaviorTree")]
    public BehaviorTree MyBT;
    /// <summary>
    /// Handle to the 0.1 s main-part hold started by GetReadyToWork. PauseMyBt stops it early; the
    /// gameObject ban it added then stays until the ban list is cleared.
    /// </summary>
    protected Coroutine DelayStartBTCoro = null;
    /// <summary>是否执行AI主体部分</summary>
    [HideInInspector]
    public bool IfExeBTMainPart = true;
    /// <summary>
    /// Each entry blocks the tree's main part, and IfExeBTMainPart is true exactly when this list
    /// is empty. Adding does not check for duplicates and List.Remove takes out one occurrence, so
    /// a source that bans twice must release twice.
    /// </summary>
    [HideInInspector]
    public List<GameObject> BanExeBTMainPartGoList = new List<GameObject> { };

    //------------------Agent
    [Tooltip("Agent组件")]
    public NavMeshAgent MyAgent;  //代理
    /// <summary>
    /// Captured in InitNavData so RecoverAgentRadius can undo ChangeAgentRadius.
    /// </summary>
    protected float OriginAgentRadius;  //代理的原始半径
    /// <summary>
    /// Single-bit mask for the Cliff NavMesh area; for example, area index 3 gives 1 &lt;&lt; 3 =
    /// 8.
    /// </summary>
    protected int m_CliffMask;
    [HideInInspector]
    public bool AgentFindPathFlag;



    //------------------Radar
    [Tooltip("Radar")]
    public RadarDetecter MyRadar;  //雷达系统

    #endregion

    /// <summary>
    /// 敌人死后延时Despawn的时间
    /// </summary>
    protected float m_delayDespawnTime = 0.1f;

    [HideInInspector]
    public bool m_hasTriggeredAtk = false; //是否触发过Atk（由AnimEvent控制同步）

    [Tooltip("敌人是否有自己的血条")]
    public bool IfHasMyHPBar = true;            //该敌人是否具有自己的血条
    /// <summary>
    /// When false, no rigidity animation plays on knockback and no shutdown state is played.
    /// </summary>
    [Tooltip("是否拥有行动受限类的动画")]
    public bool IfHasBehavLimAnim = true;       //该敌人是否有几类行动受限（僵直、关机、眩晕）的动画

    /// <summary>
    /// Quadrants are numbered 1 to 4 counter-clockwise from upper right, measured against
    /// transform.right and transform.up. The _Aim value is for TargetAimVec and the plain one for
    /// CurAimVec.
    /// </summary>
    protected int quadrant_Aim=1, quadrant = 1;                    //象限标志 

    /// <summary>
    /// Non-null only while a rigidity animation tied to a knockback is pending.
    /// StopBeingForcedMoveOnce uses it to end the animation early.
    /// </summary>
    protected Coroutine m_SyncHitBackAnimCoro;  //协程对象，用于管理与击飞的同步动画

    /// <summary>
    /// Running fade tweens for the body and weapon colors. Every hide or show kills the previous
    /// tween first, so only the newest one drives the color.
    /// </summary>
    private Tween m_selfAlpha;
    private Tween m_weaponAlpha;


    /// <summary>
    /// Puts a pooled instance into an inert state: colliders off, body visible, and both the tree
    /// and the nav agent disabled until ActiveComponent and GetReadyToWork turn them on again.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();

        ToggleSelfCollider(false);
        BodyPart.SetActive(true);

        if (MyBT)
        {
            // A disabled BehaviorTree component does not tick, so no task runs before
            // GetReadyToWork enables it.
            MyBT.enabled = false;
        }

        if (MyAgent)
        {
            // ActiveComponent enables the agent again and only then checks isOnNavMesh.
            MyAgent.enabled = false;
        }
    }

    /// <summary>
    /// Clears per-life combat, movement and cliff flags so the next spawn from the pool starts
    /// without stale state. The HP bar reference is dropped here, not released.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();

        m_InAtkCD = false;
        IfTarInAtkRange = false;
        IfNoneObsBtwTarget = false;
        IfTarInStopDis = false;
        NeedToMoveToPoint = false;
        IfHasMoveToPoint = false;
        IsFallingIntoCliff = false;
        MyHPBar = null;
    }

    /// <summary>
    /// Runs PreInitPropertyData before checking the body structure. It then resets the transform to
    /// unit scale and zero rotation, caches the body parts, and leaves the animators off until
    /// GetReadyToWork.
    /// </summary>
    public override void InitAvatar()
    {
        base.InitAvatar();
        
        PreInitPropertyData(); //初始化属性数据

        switch (BodyStruct)
        {
            case StructOfBody.WithIndieWeapon:
                // By default the weapon draws one order above the base sprite; for example, base
                // order 10 puts the weapon at 11.
                if (IndieWeaponObj)
                {
                    IndieWeaponObj.UpdateRenderSort(BaseSprite.sortingOrder + 1);
                }
                else
                {
                    // Without a weapon object the structure becomes Whole, so every later
                    // BodyStruct switch takes the weapon-free branch. This is what lets the
                    // WithIndieWeapon branches use IndieWeaponObj without a test.
                    BodyStruct = StructOfBody.Whole;
                }
                break;
            case StructOfBody.Whole:
                break;
        }
        

        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.Euler(Vector3.zero);

        // Transform.Find with a plain name searches only direct children, so BodySprite must sit
        // directly under BodyPart. If it is absent, reading .gameObject throws.
        BodySprite = BodyPart.transform.Find("BodySprite").gameObject;
        BodySprite.SetActive(true);
        MyAnim = BodySprite.GetComponent<Animator>();
        BodySpriteRender = BodySprite.GetComponent<SpriteRenderer>();

        InitSpriteObjComponent();
        ToggleMyAnimator(false);
    }

    /// <summary>
    /// Resets both aim vectors to face right, records the weapon rest positions the first time it
    /// runs, and passes this avatar to the weapon's own init.
    /// </summary>
    protected virtual void InitMyIndieWeapon()
    {
        CurAimVec = Vector3.right;                                       //默认初始为朝右看
        TargetAimVec = Vector3.right;

        // The guard matters because a run after a left flip would otherwise store mirrored
        // positions as the rest pose.
        if (m_HasSetIWLocP == false && IndieWeaponPart)
        {
            OriginAnchorLocalP = IndieWeaponPart.localPosition;
            if (IndieWeaponObj)
            {
                OriginIWLocalP = IndieWeaponObj.transform.localPosition;
            }
            m_HasSetIWLocP = true;
        }
        
        if (IndieWeaponObj)
        {
            IndieWeaponObj.InitBehavAvaIW(this);
            MyIndieWAnim = IndieWeaponObj.MyAnimator;
        }
        
    }

    /// <summary>
    /// 初始化MyBT
    /// </summary>
    protected void InitMyBT()
    {
        if (MyBT)
        {
            // Both flags are set before the tree is disabled, so disabling pauses it rather than
            // stopping it, and a tree that finishes starts over.
            MyBT.PauseWhenDisabled = true;
            MyBT.RestartWhenComplete = true;
            
            // The tree stays off until GetReadyToWork calls EnableBehavior.
            MyBT.DisableBehavior();
        }

        IfExeBTMainPart = true;
        BanExeBTMainPartGoList.Clear();
    }

    /// <summary>
    /// Stops the pending main-part release first, then pauses the tree and disables its component.
    /// </summary>
    public void PauseMyBt()
    {
        if (DelayStartBTCoro!=null)
        {
            StopCoroutine(DelayStartBTCoro);
            DelayStartBTCoro = null;
        }

        if (MyBT)
        {
            // Passing true pauses the tree instead of stopping it, so task state is kept for a
            // later EnableBehavior.
            MyBT.DisableBehavior(true);

            MyBT.enabled = false;
        }
    }


    /// <summary>
    /// 初始化Agent数据
    /// </summary>
    protected void InitNavData()
    {
        // Configures the agent while it is disabled. Speed comes from OriMoveSpeed and stopping
        // distance from StopDistance, so both must be set before this runs.
        if(MyAgent==null)
        {
            return;
        }
        MyAgent.enabled = false;                     //将Agent设置为Disable
        // Facing here comes from flipping BodyPart's scale, and InitAvatar zeroes the rotation, so
        // the agent is kept from rotating the transform.
        MyAgent.updateRotation = false;            //停止其自动旋转机制
        MyAgent.speed = OriMoveSpeed;                              //对应移动速度
        MyAgent.stoppingDistance = StopDistance;              //NavAgent停止距离
        MyAgent.angularSpeed = TowardSpeed;          //角色制导速度
        // NavMesh.GetAreaFromName returns -1 for an unknown name. C# masks a shift count of -1 to
        // 31, so the result would be int.MinValue rather than an error.
        m_CliffMask = 1 << NavMesh.GetAreaFromName("Cliff"); //悬崖
        // Recorded at init so RecoverAgentRadius restores the radius authored on the agent.
        OriginAgentRadius = MyAgent.radius;
    }

    public void AddLayerToAgentAreaMask(string layerName)
    {
        if(!MyAgent)
        {
            return;
        }

        // The XOR runs only when the AND shows the bit is clear, so the pair acts as OR and a
        // second call changes nothing. For example, mask 0b0101 with area bit 0b1000 becomes
        // 0b1101.
        int result = MyAgent.areaMask & (1 << NavMesh.GetAreaFromName(layerName));

        if(result==0)
        {
            MyAgent.areaMask = MyAgent.areaMask ^ (1 << NavMesh.GetAreaFromName(layerName));
        }
    }

    public void RemoveLayerFromAgentAreaMask(string layerName)
    {
        if(!MyAgent)
        {
            return;
        }

        // The XOR runs only when the bit is set, so it clears that bit; for example, 0b1101
        // becomes 0b0101. A second call finds the bit clear and does nothing.
        int result = MyAgent.areaMask & (1 << NavMesh.GetAreaFromName(layerName));

        if(result == (1 << NavMesh.GetAreaFromName(layerName)))
        {
            MyAgent.areaMask = MyAgent.areaMask ^ (1 << NavMesh.GetAreaFromName(layerName));
        }
    }

    /// <summary>
    /// Warp moves the agent and its transform at once, with no pathfinding. The method does nothing
    /// when no agent is assigned.
    /// </summary>
    public virtual void WarpEnemyPosition(Vector3 position)
    {
        if(MyAgent==null)
        {
            return;
        }

        MyAgent.Warp(position);
    }

    /// <summary>
    /// Uses MyAgent with no null test. RecoverAgentRadius restores the radius captured in
    /// InitNavData.
    /// </summary>
    public virtual void ChangeAgentRadius(float radius)
    {
        MyAgent.radius = radius;
    }

    public void RecoverAgentRadius()
    {
        MyAgent.radius = OriginAgentRadius;
    }

    /// <summary>
    /// 初始化侦测数据
    /// </summary>
    protected virtual void InitDetectData()
    {
        m_alarmBreakTime = 0.5f;         //设置了警戒间隔为0.5秒,因为接下来敌人在Idle状态下每一帧都做范围的侦测，如果间隔非常小就比较耗性能，所以添加一个间隔执行
        m_alarmTime = 0f;                //警戒的计时器

        m_detectBreakTime = 0.2f;
        m_detectTime = 0;               //侦测时间
        m_detectAngle = 3;            //侦测范围角度
        m_detectDis = 2;                //侦测距离

        m_rotateIndex = 1;
        m_lastRoIndex = 0;

        // 180 / 3 gives 60 detection steps. Integer division drops any remainder for a step that
        // does not divide 180.
        m_detectNum = 180 / m_detectAngle;

        // The move vector starts pointing right, matching the default right-facing aim vectors.
        m_MoveVec = Vector3.right;
    }

    /// <summary>
    /// Replaces all six base projectile attack values and only then calls
    /// UpdateAtkPropertyByEffect, so that call sees the complete new set.
    /// </summary>
    public virtual void UpdateAtkPropByPro(int dmg,float spd,float lifeTime,float accuracy,float hitForce,float hitTime)
    {
        OriPerHitDamage = dmg;
        OriProSpd = spd;
        OriProLifeTime = lifeTime;
        OriAtkAccuracy = accuracy;
        OriHitBackForceV = hitForce;
        OriHitBackTime = hitTime;

        UpdateAtkPropertyByEffect();
    }


    public virtual void InitMyHpBar()
    {
    }


    public virtual void RemoveRoomRelation()
    {
        if (RelativeDungRoom)
        {
        }
    }

    public virtual void RemoveRoomActRelation()
    {
        if(SpawnSourceRoomAct)
        {
        }
    }

    public virtual void RemoveAbActRelation()
    {
        if (SpawnSourceAbAct)
        {}
    }

    /// <summary>
    /// Switches the body and weapon animators together. MyAnim must already be set by InitAvatar.
    /// </summary>
    public virtual void ToggleMyAnimator(bool toggle)
    {
        MyAnim.enabled = toggle;
        if(IndieWeaponObj)
        {
            IndieWeaponObj.MyAnimator.enabled = toggle;
        }
    }


    /// <summary>
    /// Subclass hook, called at the end of InitAvatar just before the animators are turned off.
    /// </summary>
    protected virtual void InitSpriteObjComponent()
    {

    }

    public virtual void InitMyAbilities()
    {

    }

    /// <summary>
    /// 检查最终击退效果的抵抗率
    /// </summary>
    protected virtual void CheckFinalResistHitBackRate()
    {
        // Called when the shield breaks and when it comes back from zero. For example, a trait
        // rate of 0.8 with a shield gives 0.3 + 0.8 = 1.1, capped to 1 so knockback is cancelled
        // completely; without a shield it stays 0.8.
        if(ShieldValue>0)
        {
            FinalResistHitBackRate = FixedResistHitBackRate + ResistHitBackRate;  //固定抵抗率+自身特性抵抗率
        }
        else
        {
            FinalResistHitBackRate = ResistHitBackRate;
        }

        if(FinalResistHitBackRate>1)
        {
            FinalResistHitBackRate = 1f;
        }
    }


    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // Gates the per-frame work: nothing runs while the game is not Ongoing, and nothing runs
        // before CharacterInitCompleted.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }

        //角色初始化检测，需要等所有component，IsActive的初始化工作做完之后再转为true，然后才执行其余update方法
        if (CharacterInitCompleted == false)
        {
            return;
        }

        // base.Update comes after the game and init gates but before the Inactive and Dead gates,
        // so it still runs for inactive or dead avatars.
        base.Update();


        //非工作状态时不进行AI逻辑的思考
        if (BehavAvaWorkState == WorkStateOfBehavAva.Inactive)
        {
            return;
        }

        if (AvatarTotalState == TotalStateOfAvatar.Dead)  //死亡才管状态
        {
            return;
        }



        if (MyAnim&&MyAnim.isActiveAndEnabled)
        {
            // Caches the state here so the IsName and IsTag checks elsewhere do not query the
            // animator again.
            m_animInfo = MyAnim.GetCurrentAnimatorStateInfo(0);
        }
    }
    protected override void LateUpdate()
    {
        base.LateUpdate();
    }


    /// <summary>
    /// Overrides the aim turn rate until RecoverOriAimSpd is called; for example, 3.14 turns the
    /// aim half a circle per second.
    /// </summary>
    public void AssignNewAimSpd(float newAimSpd)
    {
        CurAimRotateSpd = newAimSpd;
    }

    public void RecoverOriAimSpd()
    {
        CurAimRotateSpd = OriAimRotateSpd;
    }

    /// <summary>
    /// 检查当前的角色瞄准方向，包括身体和平衡枪
    /// </summary>
    /// <param name="targetPos"></param>
    public override void CheckDirection(Vector3 targetPos)
    {
        TargetAimVec = targetPos - transform.position;  //将目标物和自身的位置向量相减得到目标方向，没有必要标准化，影响效率

        // 设置瞄准方向的象限信息以及CheckAim 是否已经锁定在锁定区域里面，对攻击进行打断的检测工作

        CheckAimDir();
        // 朝向过渡 - 以及检测平衡枪朝向是否锁定在锁定区域里面，但是不进行相应的枪的操作

        if (!HasAimedLockedArea || !HasWEnterLockedArea)
        {
            // Turning continues unless both locked flags are set. CanFlipBody keeps
            // HasAimedLockedArea false, so avatars that can flip always keep turning. The step is
            // in radians: 6 rad/s at 60 fps moves at most 0.1 rad per frame.
            float step_aim = CurAimRotateSpd * Time.deltaTime;  //一帧需要转动的角度    
            // A magnitude delta of 0 keeps CurAimVec at its current length. The flag and quadrant
            // code normalizes it before use.
            CurAimVec = Vector3.RotateTowards(CurAimVec, TargetAimVec, step_aim, 0);        
        }

        // 枪的朝向过渡和对应角度
        if (IndieWeaponObj&&IndieWeaponObj.IfRotateWithEnemyAim)
        {
            // The weapon follows the smoothed CurAimVec, so it trails the target at the same turn
            // rate as the body.
            WeaponTransCorrect();
        }

        // The flip check runs after the turn step so that it sees this frame's CurAimVec.
        ChangeCharaToward();
    }

    /// <summary>
    /// 检查瞄准方向对四个象限的点积对应结果，来判断是否在锁定区域内
    /// </summary>
    public override void CheckAimDir()
    {
        // Cleared first so the flag reflects only this call.
        HasAimedLockedArea = false;

        // 需要区分四个象限，让炮台的方向向量对上下左右做出不同的判断
        dotResult_h_Aim = Vector3.Dot(TargetAimVec.normalized, transform.right); //得到水平方向的点积
        dotResult_v_Aim = Vector3.Dot(TargetAimVec.normalized, transform.up); //得到垂直方向的点积

        //得到和角色胸前方向的夹角，用于判断是否读取允许的范围 
        angle_up_Aim = Vector3.Angle(TargetAimVec.normalized, transform.up);
        angle_down_Aim = Vector3.Angle(TargetAimVec.normalized, -transform.up);


        //--------------- > 确定瞄准方向的象限
        if (dotResult_h_Aim < 0 && dotResult_v_Aim >= 0)     //点乘结果  水平是负数，垂直是正数 ==> x<0,y>0 第二象限
        {
            // A dot product of exactly zero falls to the right or upper side, so straight up is
            // quadrant 1 and straight down is quadrant 4.
            quadrant_Aim = 2;
            AimDirToward = TowardOfAimDir.Left;
        }
        else if (dotResult_h_Aim < 0 && dotResult_v_Aim < 0) //点乘结果  水平是负数，垂直是负数 ==> x<0,y<0 第三象限
        {
            quadrant_Aim = 3; 
            AimDirToward = TowardOfAimDir.Left;
        }
        else if (dotResult_h_Aim >= 0 && dotResult_v_Aim >= 0)//点乘结果  水平是正数，垂直是正数 ==> x>0,y>0 第一象限
        {
            quadrant_Aim = 1;
            AimDirToward = TowardOfAimDir.Right;
        }
        else if (dotResult_h_Aim >= 0 && dotResult_v_Aim < 0)//点乘结果  水平是正数，垂直是负数 ==> x>0,y<0 第四象限
        {
            quadrant_Aim = 4;
            AimDirToward = TowardOfAimDir.Right;
        }

        //------------------->根据当前身体朝向，得到锁定区域情况
        switch (CharaToward)//身体朝向
        {
            case CharacterToward.Left://身体朝向左边
                                      //偏向右上
                switch (quadrant_Aim)
                {
                    case 1://右上
                    case 4://右下
                        // Facing left, every aim in the right half is locked except up-right aims
                        // within 5 degrees of straight up. Quadrant 4 is always more than 90
                        // degrees from up, so all of it locks, while quadrant 2 never locks.
                        if (angle_up_Aim > 5)
                        {
                            // The ternary means only avatars that cannot flip get locked. Avatars
                            // that can flip turn instead.
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                    case 3://左下
                        // Down-left aims within 5 degrees of straight down are locked as well.
                        if (angle_down_Aim < 5)
                        {
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                    default:
                        break;
                }
                break;
            case CharacterToward.Right://身体朝向右边
                                       //偏向左上
                switch (quadrant_Aim)
                {
                    case 1://右上
                        // Facing right, up-right aims within 5 degrees of straight up are locked.
                        // The left half is locked except aims within 5 degrees of straight down,
                        // and quadrant 4 never locks.
                        if (angle_up_Aim < 5)
                        {
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                    case 2://左上
                    case 3://左下
                        if (angle_down_Aim > 5)
                        {
                            HasAimedLockedArea = CanFlipBody ? false : true;
                        }
                        break;
                    default:
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// 矫正独立武器与降角色之间的运动受不对等影响的问题，尤其是瞄准角度
    /// </summary>
    public override void WeaponTransCorrect()
    {
        if (IndieWeaponObj==null)
        {
            return;
        }

        // The unsigned angle from transform.right gets its sign from whether CurAimVec points
        // above world up. For example, aim (0, -1) gives 90 and then -90. A purely horizontal aim
        // has a dot product of 0 and takes the negative sign, so left becomes -180, the same
        // orientation as 180.
        float angle = Vector3.Angle(CurAimVec, transform.right);


        if (Vector3.Dot(CurAimVec, Vector3.up) > 0)  //第一第二象限
        {
            angle *= 1;
        }
        else  //第三第四象限
        {
            angle *= -1;
        }

        IndieWeaponObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

    }

    /// <summary>
    /// 瞄准方向对四个象限的点积对应结果，来确定朝向，进而判断是否能到达锁定区域的边界
    /// </summary>
    public override void ChangeCharaToward()
    {
        // Recomputed on each call and true only when this call issues a flip.
        HasWEnterLockedArea = false;

        //可以根据点积的第一象限结果判断是否需要翻转
        dotResult_h = Vector3.Dot(CurAimVec.normalized, transform.right);   //得到水平方向的点积
        dotResult_v = Vector3.Dot(CurAimVec.normalized, transform.up);   //得到垂直方向的点积

        //每次检测瞄准方向和自身 上 和 下 矢量的角度
        angle_up = Vector3.Angle(CurAimVec.normalized, transform.up);
        angle_down = Vector3.Angle(CurAimVec.normalized, -transform.up);

        //判断朝向
        if (dotResult_h < 0 && dotResult_v >= 0)      //x<0,y>0 第二象限
        {
            quadrant = 2;
        }
        else if (dotResult_h < 0 && dotResult_v < 0)  //x<0,y<0 第三象限
        {
            quadrant = 3;
        }
        else if (dotResult_h >= 0 && dotResult_v >= 0) //x>0,y>0 第一象限
        {
            quadrant = 1;
        }
        else if (dotResult_h >= 0 && dotResult_v < 0) //x>0,y<0 第四象限
        {
            quadrant = 4;
        }

        //判断角色转体，并检测能否进入锁定区域
        switch (CharaToward)//身体朝向
        {
            case CharacterToward.Left://左向右翻转
                switch (quadrant)
                {
                    case 1://偏右上，则翻转
                    case 4://偏右下，则翻转
                        // Facing left, the body flips right once the smoothed aim is more than
                        // 22.5 degrees from straight up on the right side. For example, an aim 45
                        // degrees up-right has angle_up 45 and flips; straight down, which is
                        // quadrant 4, flips too.
                        if (angle_up > 22.5f)
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction((int)TowardAction.FlipToRight);
                        }

                        break;
                    case 3://偏左下，则翻转
                        if (angle_down < 22.5f)//已经进入锁定区域
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction((int)TowardAction.FlipToRight);
                        }
                        break;
                    default:
                        break;
                }
                break;
            case CharacterToward.Right://右向左翻转
                                       //偏向左上
                switch (quadrant)
                {
                    case 1://偏右上，则翻转
                        // Facing right, the body flips left when the aim is within 22.5 degrees of
                        // straight up on the right side, or anywhere on the left side more than
                        // 22.5 degrees from straight down.
                        if (angle_up < 22.5f)//已经进入锁定区域
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction((int)TowardAction.FlipToLeft);
                        }
                        break;
                    case 2://偏左上，则翻转
                    case 3://偏左下，则翻转
                        if (angle_down > 22.5f)
                        {
                            HasWEnterLockedArea = true;
                            FlipBodyAction((int)TowardAction.FlipToLeft);
                        }
                        break;
                    default:
                        break;
                }
                break;
        }
    }

    public override void FlipBodyAction(int typeIndex)
    {
        base.FlipBodyAction(typeIndex);
    }

    /// <summary>
    /// PartB的数值矫正转换，同时还要进行PartBBody和Body的转换
    /// </summary>
    /// <param name="toward"></param>
    public override void BodyPartSpriteCorrect(CharacterToward toward)
    {
        //角色的朝向切换
        switch (toward)
        {
            case CharacterToward.Left:
                // A negative X scale mirrors the whole body hierarchy, children included, without
                // rotating the transform.
                BodyPart.transform.localScale = new Vector3(-1, 1, 1);
                break;
            case CharacterToward.Right:
                BodyPart.transform.localScale = new Vector3(1, 1, 1);
                break;
        }

        // The weapon step is skipped for Whole bodies and whenever either weapon transform is
        // absent.
        if (BodyStruct == StructOfBody.WithIndieWeapon && IndieWeaponPart && IndieWeaponObj)
        {
            //独立武器的转身
            switch (toward)
            {
                case CharacterToward.Left:
                    // When facing left the aim angle is near 180 degrees. A Y mirror keeps the
                    // weapon sprite upright while its Z rotation still points along the aim.
                    IndieWeaponObj.transform.localScale = new Vector3(1, -1, 1);
                    // Offsets are mirrored on X from the captured rest values; for example, an
                    // anchor at (0.3, 0.1, 0) moves to (-0.3, 0.1, 0).
                    IndieWeaponPart.localPosition = new Vector3(-OriginAnchorLocalP.x, OriginAnchorLocalP.y, OriginAnchorLocalP.z);
                    IndieWeaponObj.transform.localPosition = new Vector3(-OriginIWLocalP.x, OriginIWLocalP.y, OriginIWLocalP.z);
                    break;
                case CharacterToward.Right:
                    IndieWeaponObj.transform.localScale = new Vector3(1, 1, 1);
                    IndieWeaponPart.localPosition = OriginAnchorLocalP;
                    IndieWeaponObj.transform.localPosition = OriginIWLocalP;
                    break;
            }
        }
    }

    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        base.UpdateSpriteRenderSort(orderinlayer);

        if (BodyStruct == StructOfBody.WithIndieWeapon && IndieWeaponObj)
        {
            switch (BodyRenderSortType)
            {
                // For example, order 20 puts the weapon at 21.
                case TypeOfBodyRenderSort.BodyBehindWeapon:
                    IndieWeaponObj.UpdateRenderSort(orderinlayer + 1);
                    break;
                case TypeOfBodyRenderSort.WeaponBehindBody:
                    IndieWeaponObj.UpdateRenderSort(orderinlayer - 1);
                    break;
                case TypeOfBodyRenderSort.Auto:
                    // Auto puts the weapon at order - 1, behind the body, when facing left, and at
                    // order + 1 when facing right.
                    if (CharaToward == CharacterToward.Left)
                    {
                        IndieWeaponObj.UpdateRenderSort(orderinlayer - 1);
                    }
                    else
                    {
                        IndieWeaponObj.UpdateRenderSort(orderinlayer + 1);
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Snaps facing and both aim vectors to the target at once, skipping the turn rate. A target
    /// straight above or below gives a dot product of 0 and counts as right.
    /// </summary>
    public virtual void FaceToMyTargetVec()
    {
        if (!TargetAvatar)
        {
            return;
        }

        // If the target sits exactly on this position, the normalized vector is zero, so the
        // avatar faces right and both aim vectors become zero.
        Vector3 myTargetVec = (TargetAvatar.transform.position - transform.position).normalized;
        float result = Vector3.Dot(myTargetVec, Vector3.right);

        if (result >= 0)
        {
            FlipBodyAction((int)TowardAction.FlipToRight);
        }
        else
        {
            FlipBodyAction((int)TowardAction.FlipToLeft);
        }

        TargetAimVec = myTargetVec;
        CurAimVec = myTargetVec;
    }


    public override void AssignAvaToward(CharacterToward toward)
    {
        base.AssignAvaToward(toward);

        switch (toward)
        {
            case CharacterToward.Right:   //朝向右边的赋值
                // These values stand when there is no weapon. With a weapon,
                // AssignCurWeaponRotation below recomputes CurAimVec from the angle.
                CurAimVec = transform.right;    //Vector3.right
                AimDirToward = TowardOfAimDir.Right;//瞄准方向
                quadrant = 1;
                HasWEnterLockedArea = false;
                HasAimedLockedArea = false;
                FlipBodyAction((int)TowardAction.FlipToRight);
                // An angle of 0 degrees gives CurAimVec (1, 0, 0).
                AssignCurWeaponRotation(new Vector3(0, 0, 0));
                break;
            case CharacterToward.Left:     //朝向左边的赋值
                CurAimVec = -transform.right;   //Vector3.left
                AimDirToward = TowardOfAimDir.Left;//瞄准方向
                quadrant = 2;
                HasWEnterLockedArea = false;
                HasAimedLockedArea = false;
                FlipBodyAction((int)TowardAction.FlipToLeft);
                // An angle of 180 degrees gives (cos 180, sin 180) = (-1, ~0), pointing left. The
                // Y mirror from BodyPartSpriteCorrect keeps the weapon sprite upright.
                AssignCurWeaponRotation(new Vector3(0, 0, 180));
                break;
        }

    }

    /// <summary>
    /// 给当前的武器强制指定旋转角度
    /// </summary>
    /// <param name="eulerAngle"></param>
    public void AssignCurWeaponRotation(Vector3 eulerAngle)
    {
        if (IndieWeaponObj==null)
        {
            return;
        }

        IndieWeaponObj.transform.localRotation = Quaternion.Euler(eulerAngle);

        // Only the Z angle feeds CurAimVec, and any X or Y in eulerAngle only rotates the weapon.
        // For example, z = 90 gives (0, 1, 0), straight up.
        float xV = Mathf.Cos(Mathf.Deg2Rad * eulerAngle.z);
        float yV = Mathf.Sin(Mathf.Deg2Rad * eulerAngle.z);

        CurAimVec = new Vector3(xV, yV, 0).normalized;
    }



    /// <summary>
    /// 强制调整护盾值
    /// </summary>
    /// <param name="targetV"></param>
    public override void AdjustCurShieldV(int targetV)
    {
        // Negative targets and targets above the maximum are ignored, but CalculateHPRate still
        // runs. Unlike structure, the shield can be set to 0.
        if (targetV <= MaxShieldValue && targetV >= 0)
        {
            ShieldValue = targetV;
        }
        CalculateHPRate();
    }

    public override void AdjustCurStructV(int targetV)
    {
        // Forcing structure to 0 stores 1 instead, so this adjustment never brings StructValue to
        // 0 or triggers death. Negative values and values above the maximum are ignored.
        if (targetV <= MaxStructValue && targetV > 0)
        {
            StructValue = targetV;
        }
        else if (targetV == 0)
        {
            StructValue = 1;
        }
        CalculateHPRate();
    }

    /// <summary>
    /// Order of the damage steps: base.Hurt, the hit-rate check, the void rate, routing by damage
    /// type, the proc hooks, then the floating number. The number shown is the value after the void
    /// and shield rates. It is marked critical only when the source is a projectile that reports a
    /// crit.
    /// </summary>
    public override void Hurt<T>(T sourceObj,TypeOfDmgOrHeal dmgVType, int damage,Vector3 causeDmgPos,bool ifTriggerPAb)
    {
        // Only projectiles carry a crit flag, so every other source shows as normal damage.
        Projectile.BasicProjectile pro = sourceObj as Projectile.BasicProjectile;
        bool isCriRate = false;
        if (pro)
        {
            isCriRate = pro.IsCritThisTime;
        }

        base.Hurt(sourceObj,dmgVType, damage, causeDmgPos, ifTriggerPAb);
        

        //判断本次受击的类型，控制逻辑内的值衰减
        bool lastIfHasShield = false;
        // Shield presence is sampled before damage is applied, so the shield-broken hook below can
        // fire only on the hit that takes the shield from positive to zero.
        if (ShieldValue > 0)
        {
            lastIfHasShield = true;
        }

        // The damage argument is not used after this call. The amount applied below comes from
        // FinalHurtVThisTime instead.
        CheckHurtRateBySpecificCdt(damage); //检查特定条件下的增伤或减伤比率（增伤效果）

        //角色受击变色
        ColorFlashOnHited();
        
        // For example, 100 with a void rate of 0.25 gives 75. Mathf.RoundToInt rounds halves to
        // even, so 2.5 becomes 2.
        int finalHarmVThisTime = Mathf.RoundToInt(FinalHurtVThisTime* (1 - CurDamageVoidRate));  //可以看做一种动态修正系数


        if (ShieldValue>0)
        {
            switch (dmgVType)
            {
                case TypeOfDmgOrHeal.Normal:
                    // Normal and OnlyShield hits get a further shield reduction; for example, 75
                    // with ShieldDmgVoidRate 0.2 becomes 60. OnlyStruct skips it and goes past the
                    // shield.
                    finalHarmVThisTime = Mathf.RoundToInt(finalHarmVThisTime * (1 - ShieldDmgVoidRate));
                    NormalShieldHurt(finalHarmVThisTime);
                    break;
                case TypeOfDmgOrHeal.OnlyShield:
                    finalHarmVThisTime = Mathf.RoundToInt(finalHarmVThisTime * (1 - ShieldDmgVoidRate));
                    PureShieldHurt(finalHarmVThisTime);
                    break;
                case TypeOfDmgOrHeal.OnlyStruct:
                    StructHurt(finalHarmVThisTime);
                    break;
            }
        }
        else
        {
            // Without a shield every type goes straight to structure, OnlyShield included, and the
            // shield reduction is not applied.
            StructHurt(finalHarmVThisTime);
        }

        CalculateHPRate();

        // Logs the value before the void and shield reductions, not the amount actually applied.
        LogOutHurtInfo(FinalHurtVThisTime);
        

        if (ifTriggerPAb)
        {
            // The attacker and projectile hooks run before the Alive check, so they also fire on
            // the killing blow. The avatar's own hurt hooks below run only if it survived.
            if (AvaHurtMeThisTime)
            {
                AvaHurtMeThisTime.TriggerOnDmgAvaPAb(this,finalHarmVThisTime, causeDmgPos);
                if (AvaHurtMeThisTime.ClassType == TypeOfClass.Automata)
                {
                    // ClassType selects the cast. The attacker's RelativePlayer then receives both
                    // the dealt-damage hook and the damaged-avatar hook.
                    Automata attacker = AvaHurtMeThisTime as Automata;
                    attacker.RelativePlayer.TriggerOnAmDealDmgPAb(attacker, this, finalHarmVThisTime,causeDmgPos);
                    attacker.RelativePlayer.TriggerOnDmgAvaPAb(this, finalHarmVThisTime, causeDmgPos);
                }
            }
            

            if (ProHurtMeThisTime)
            {
                ProHurtMeThisTime.TriggerOnDmgAvaLocPab(this, finalHarmVThisTime, causeDmgPos);
            }


            if (AvatarTotalState == TotalStateOfAvatar.Alive)
            {
                TriggerOnHurtPAb(sourceObj,dmgVType,finalHarmVThisTime);

                OnGetDamageSpecFunc(sourceObj, dmgVType, finalHarmVThisTime);

                //护盾被打爆的额外处理
                if (lastIfHasShield)
                {
                    // Fires on the hit that empties the shield, and only if the avatar survived
                    // that hit.
                    if (ShieldValue == 0)  //本次伤害敌方身上会出现护盾被打爆的情况
                    {
                        OnShieldTotallyBroken();
                    }
                }
            }

        }

        // The floating number appears even when ifTriggerPAb is false or the hit was fatal.
        BattleInfoShowMng.BIMInstance.ShowBattleInfoText(isCriRate? BattleInfoShowMng.TypeOfDmgInfo.CriticDamage : BattleInfoShowMng.TypeOfDmgInfo.NormalDamage, finalHarmVThisTime, transform.position, true);
    }

    public override void NormalShieldHurt(int damageV)
    {
        base.NormalShieldHurt(damageV);

        int lastTimeExtraDmg = 0;
        // The shield absorbs first and any excess spills into structure. For example, shield 20
        // taking 50 leaves shield 0, records 20 lost, and passes 30 to StructHurt after the bar
        // update.
        if (ShieldValue - damageV >= 0)
        {
            ShieldValue -= damageV;
            m_LostShieldVThisTime = damageV;
        }
        else
        {
            lastTimeExtraDmg = damageV - ShieldValue;   //上次护盾额外剩余的扣血值
            m_LostShieldVThisTime = ShieldValue;
            ShieldValue = 0;
        }


        m_curShieldVRate = (float)ShieldValue / MaxShieldValue;

        if(MyHPBar)
        {
            MyHPBar.UpdateShieldBar(m_curShieldVRate);
        }

        ShieldHurtTrigger();

        if (lastTimeExtraDmg > 0)  //将本次的额外伤害放在最后，这样就不会被下次的扣血影响最终结果
        {
            StructHurt(lastTimeExtraDmg);
        }

    }

    public override void PureShieldHurt(int damageV)
    {
        base.PureShieldHurt(damageV);

        // Like NormalShieldHurt, but any excess is discarded. For example, shield 20 taking 50
        // loses 20 and structure is untouched.
        if (ShieldValue - damageV >= 0)
        {
            ShieldValue -= damageV;
            m_LostShieldVThisTime = damageV;
        }
        else
        {
            m_LostShieldVThisTime = ShieldValue;
            ShieldValue = 0;
        }

        m_curShieldVRate = (float)ShieldValue / MaxShieldValue;
        m_curStructVRate = (float)StructValue / MaxStructValue;
        CalculateHPRate();

        if (MyHPBar)
        {
            MyHPBar.UpdateShieldBar(m_curShieldVRate);
        }

        ShieldHurtTrigger();
    }

    public override void StructHurt(int damageV)
    {
        base.StructHurt(damageV);

        // A hit equal to the remaining structure also goes to the else branch and zeroes it. For
        // example, structure 10 taking 25 records 10 lost.
        if(StructValue-damageV>0)
        {
            StructValue -= damageV;
            m_LostStrcutVThisTime = damageV;
        }
        else
        {
            m_LostStrcutVThisTime = StructValue;
            StructValue = 0;
        }


        m_curShieldVRate = (float)ShieldValue / MaxShieldValue;
        m_curStructVRate = (float)StructValue / MaxStructValue;
        CalculateHPRate();

        if (MyHPBar)
        {
            MyHPBar.UpdateStructBar(m_curStructVRate);
        }

        // The subclass hook runs before the death check, so it still sees an Alive avatar on the
        // killing blow.
        StructHurtTrigger();

        //Death的执行分支，死亡只应该执行一次，Death方法内存在异常的state切换分支，如果多次Death方法执行那么会出现故障
        if (StructValue == 0&&AvatarTotalState == TotalStateOfAvatar.Alive)//处于生存状态时，才继续接受死亡的方法
        {
            Death();
        }
    }

    public override void BeHealed<T>(T sourceObj,TypeOfDmgOrHeal healType,int value)
    {
        base.BeHealed(sourceObj,healType,value);//继承父类的函数体
        //获得药剂时，药剂的数值直接加入生命值或者加甲
        bool lastShieldIsZero = ShieldValue == 0;
        switch (healType)
        {
            case TypeOfDmgOrHeal.Normal:
                if (StructValue + value <= MaxStructValue)
                {
                    RecoverStruct(value);
                }
                else
                {
                    // Overflow heals the shield. For example, structure 80 of 100 healed by 50
                    // gets 20 and the shield gets 30. The floating text below shows the full
                    // requested 50.
                    int structGap = MaxStructValue - StructValue;
                    RecoverStruct(structGap);
                    RecoverShield(value - structGap);

                    // This branch runs only when the overflow is positive, so an empty shield
                    // gains something before the hook runs, given a non-zero maximum.
                    if (lastShieldIsZero)
                    {
                        OnGetShieldVFromZero();
                    }
                }
                break;
            case TypeOfDmgOrHeal.OnlyShield:
                RecoverShield(value);

                // The hook fires whenever the shield was empty, even when value is 0.
                if (lastShieldIsZero)
                {
                    OnGetShieldVFromZero();
                }

                break;
            case TypeOfDmgOrHeal.OnlyStruct:
                RecoverStruct(value);
                break;
        }


        m_curShieldVRate = (float)ShieldValue / MaxShieldValue;
        m_curStructVRate = (float)StructValue / MaxStructValue;
        CalculateHPRate();

        if (MyHPBar)
        {
            MyHPBar.UpdateShieldBar(m_curShieldVRate);
            MyHPBar.UpdateStructBar(m_curStructVRate);
        }

        BattleInfoShowMng.BIMInstance.ShowBattleInfoText(BattleInfoShowMng.TypeOfDmgInfo.NormalHeal, value, transform.position, true);
    }

    public override void RecoverShield(int Value)
    {
        base.RecoverShield(Value);
        // Capped at the maximum; for example, shield 90 of 100 plus 25 becomes 100.
        if (ShieldValue + Value <= MaxShieldValue)
        {
            ShieldValue += Value;
        }
        else
        {
            ShieldValue = MaxShieldValue;
        }
    }

    /// <summary>
    /// Capped at MaxStructValue the same way RecoverShield caps the shield.
    /// </summary>
    public override void RecoverStruct(int Value)
    {
        base.RecoverStruct(Value);
        if (StructValue + Value <= MaxStructValue)
        {
            StructValue += Value;
        }
        else
        {
            StructValue = MaxStructValue;
        }
    }

    /// <summary>
    /// Avatar的护盾被打爆时，额外的函数体
    /// </summary>
    protected override void OnShieldTotallyBroken()
    {
        base.OnShieldTotallyBroken();
        // With ShieldValue now 0, resistance drops back to the trait rate alone.
        CheckFinalResistHitBackRate();//护盾值检查，去改变受击退的免疫率

        // The break sound plays only while the game is Ongoing.
        if(MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
        {
            AudioManager.AudioMngIns.PlayShieldBreakSE(transform.position);//护盾破碎音效
        }
    }

    /// <summary>
    /// Avatar的护盾值从0上升时，额外的函数体
    /// </summary>
    public override void OnGetShieldVFromZero()
    {
        base.OnGetShieldVFromZero();
        // Callers invoke this after the shield has been raised, so the resist check sees
        // ShieldValue above 0 and adds the shield bonus.
        CheckFinalResistHitBackRate();
    }
    #region Behaviour test code
    /// <summary>
    /// 移动，某种程度上类似于 Avatar的移动，区别是多添加了一些音效和动画
    /// </summary>
    public override void Move()
    {
        if (!CanMove)
        {
            return;
        }

        // The run bool is set before base.Move, and only when movement is allowed.
        MyAnim.SetBool("Run", true);
        base.Move();

        
    }

    public virtual void MoveToDestination(Vector3 des)
    {
        // Silently ignored when movement is blocked, there is no agent, or the agent is off the
        // NavMesh.
        if (!CanMove || MyAgent == null || MyAgent.isOnNavMesh ==false)
        {
            return;
        }
        // Cleared so that a previous StopMoving does not hold the agent in place.
        MyAgent.isStopped = false;
        MyAgent.destination = des;
        MyAgent.destination = des;
    }

    //对父类的重写
    public override void StopMoving()
    {
        base.StopMoving();

        if (MyAgent && MyAgent.isActiveAndEnabled)
        {
            MyAgent.isStopped = true;//停止计算 其速度为0，但是该脚本依然在工作
            MyAgent.velocity = Vector3.zero;//速度置为0
        }

        StopMovementAnim();

        //停下来脸对着目标
        if (CurrentTarget)
        {
            // With no target, m_MoveVec keeps its previous value.
            m_MoveVec = (CurrentTarget.transform.position - transform.position).normalized;
        }
    }

    /// <summary>
    /// 独立的 “移动” - 动画
    /// </summary>
    public virtual void PlayMovementAnim()//播放动画
    {
        MyAnim.SetBool("Run", true);
    }

    public virtual void StopMovementAnim()//停止动画
    {
        MyAnim.SetBool("Run", false);
    }
    #endregion

    /// <summary>
    /// base.Death runs first, and the Dead check after it turns later calls into no-ops for this
    /// class's part.
    /// </summary>
    public override void Death()
    {
        base.Death();

        if (AvatarTotalState == TotalStateOfAvatar.Dead)  //执行过Death了就不再执行
        {
            return;
        }

        EnterDyingInLogic();

        // During a knockback the death animation waits; AfterHitBackFinished plays it once the
        // push ends.
        if(!IsBeingHittedBack)
        {
            PlayDeathAnim();

            IndieWeaponFuncOnDeath();
        }
      
    }

    public override void EnterDyingInLogic()
    {
        AvatarTotalState = TotalStateOfAvatar.Dead;    //不再受到其他扣血方法攻击，生存状态转变为等待死亡状态
        if (IfHasMyHPBar && MyHPBar)
        {
        }
    }

    /// <summary>
    /// Plays the Death state from the start on layer 0, skipping any transitions.
    /// </summary>
    protected virtual void PlayDeathAnim()  //播放死亡动画
    {
        MyAnim.Play(DeathStateName, 0, 0);     //直接播放动画
    }
    /// <summary>
    /// Hides the weapon, and for WithIndieWeapon bodies also turns off its aim laser.
    /// </summary>
    protected virtual void IndieWeaponFuncOnDeath()
    {
        if (IndieWeaponObj)
        {
            IndieWeaponObj.HideWhenDeath();
        }

        if(BodyStruct == StructOfBody.WithIndieWeapon)
        {
            IndieWeaponObj.CancleAimLaser();  //如果有Indie Weapon的化会关闭激光
        }
    }

    /// <summary>
    /// After m_delayDespawnTime (0.1 s by default) the animators and body are switched off before
    /// the transform goes back to the pool. OnSpawned shows BodyPart again on the next spawn.
    /// </summary>
    protected virtual IEnumerator DelayDespawnDeadBehavAva() //控制实际死亡情况
    {
        yield return new WaitForSeconds(m_delayDespawnTime);

        ToggleMyAnimator(false);
        BodyPart.SetActive(false);

        MetalMindGameManager.GMInstance.EnemyPool.Despawn(transform);
    }

    /// <summary>
    /// Kills the avatar logically without calling Death, so no death animation plays. A random
    /// tumble, a 4-unit drop and a shrink to 0.01 run together over fallTime, and the shrink's
    /// completion schedules the despawn.
    /// </summary>
    public override void FallIntoCliff(float fallTime,float fallSpd)
    {
        IsFallingIntoCliff = true;

        EnterDyingInLogic();
        OnEnterDeath();//直接进入死亡状态
        ToggleRenderSort(false);
        // Sorted one above the manager's CliffBackRenderSort value while the sprite falls.
        UpdateSpriteRenderSort(MetalMindGameManager.GMInstance.CliffBackRenderSort + 1);

        float rotateAngle = UnityEngine.Random.Range(40f, 120f);

        // Integer Random.Range excludes its upper bound, so this gives 0 or 1 with equal odds,
        // mapped to +1 or -1 for the tumble direction.
        int positiveNegative = UnityEngine.Random.Range(0, 2);

        int PoN = positiveNegative == 0 ? 1 : -1;

        transform.DORotate(new Vector3(-90f, 0, rotateAngle * PoN), fallTime);
        //目标方向的更改
        Vector3 targetPos = transform.position + new Vector3(0, -4, 0);//target pos

        transform.DOMove(targetPos, fallTime);

        transform.DOScale(0.01f, fallTime).OnComplete(() =>
        {
            ToggleSelfCollider(false);
            ToggleMyAnimator(false);
            // Ends any knockback still running, and its rigidity coroutine, before the despawn is
            // scheduled.
            StopBeingForcedMoveOnce();

            IsFallingIntoCliff = false;

            StartCoroutine(DelayDespawnDeadBehavAva());
        });
    }

    /// <summary>
    /// Clears all four recorded damage sources, so Death runs with no damage source recorded.
    /// </summary>
    public virtual void Suicide()
    {
        AvaHurtMeThisTime = null;
        ProHurtMeThisTime = null;
        BuffHurtMeThisTime = null;
        TrapHurtMeThisTime = null;

        Death();
    }

    /// <summary>
    /// Called at the end of each shield hit, after the bar update. Empty here.
    /// </summary>
    public virtual void ShieldHurtTrigger()
    { 
    
    }

    /// <summary>
    /// Called after each structure hit, before the death check. Empty here.
    /// </summary>
    public virtual void StructHurtTrigger()
    { 
    
    }

    public virtual void DecideChaseSuccessCondition()
    { 
    
    }

    /// <summary>
    /// 激活 并 准备 让AI工作
    /// </summary>
    public virtual void ActiveAndGetReady()
    {
        // Both steps check isOnNavMesh and only log on failure, so an avatar spawned off the
        // NavMesh keeps its previous work state with its colliders off.
        ActiveComponent();

        GetReadyToWork();
    }


    /// <summary>
    /// 调用前置，激活组件
    /// </summary>
    public virtual void ActiveComponent()
    { 

        //激活与Agent具有关系的组件和对象
        if (IndieWeaponObj)
        {
            // The weapon is prepared before the NavMesh check, so this happens even when setup
            // fails further down.
            IndieWeaponObj.GetPreparation();
        }

        if (MyAgent)
        {
            // isOnNavMesh is only meaningful once the agent is enabled. On failure the radar,
            // colliders and base point are left as they were.
            MyAgent.enabled = true;
            if(MyAgent.isOnNavMesh==false)
            {
                Debug.Log("!!---------Enemy: " + name + " 不在NavMesh表面，准备失败");
                return;
            }
        }

        //激活与Radar具有关系的组件和对象
        if (MyRadar)
        {
            MyRadar.gameObject.SetActive(true);
            // The radar object becomes active, but its search collider stays off.
            MyRadar.SearchCollider.enabled = false;
        }

        if(RigiCollider)
        {
            // MyRigiColl stays null unless RigiCollider carries a CapsuleCollider.
            MyRigiColl = RigiCollider.GetComponent<CapsuleCollider>();
            RigiCollider.SetActive(true);
        }

        if(LogicCollider)
        {
            MyLogicColl = LogicCollider.GetComponent<Collider>();
            
        }

        if(BasePoint)
        {
            BasePoint.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// 之后 或者和激活组件同时 准备工作
    /// </summary>
    public virtual void GetReadyToWork()
    {
        // Repeats the NavMesh check so that calling this step on its own is also guarded.
        if(MyAgent && MyAgent.isOnNavMesh==false)
        {
            Debug.Log("!!---------Enemy: " + name + " 不在NavMesh表面，准备失败");
            return;
        }

        ToggleSelfCollider(true);
        ToggleMyAnimator(true);
        ToggleRenderSort(true);
        if (IndieWeaponObj)
        {
            IndieWeaponObj.EnterWork();
        }

        BehavAvaWorkState = WorkStateOfBehavAva.NormalWork;

        // Clearing before the tree starts drops any bans left from an earlier life or pause.
        ClearExeBTMainPartBanList();

        //激活字段的对象
        if (MyBT)
        {
            MyBT.enabled = true;
            MyBT.EnableBehavior();
        }

        // SuspendAllBehaviour together with the coroutine's own ban keeps the main part off for
        // 0.1 s after the tree is enabled.
        SuspendAllBehaviour();
        DelayStartBTCoro = StartCoroutine(DelayStartBehavTree());
    }

    /// <summary>
    /// The ban is keyed on this gameObject. If PauseMyBt stops the coroutine during the wait, the
    /// ban stays until ClearExeBTMainPartBanList runs.
    /// </summary>
    protected IEnumerator DelayStartBehavTree()
    {
        ToggleExeBTMainPartPermission(false,gameObject);
        yield return new WaitForSeconds(0.1f);
        ToggleExeBTMainPartPermission(true,gameObject);
    }

    /// <summary>
    /// 停止工作
    /// </summary>
    public virtual void StopWorking()
    {
        SuspendAllBehaviour();

        if (MyBT)
        {
            PauseMyBt();
        }

        // Sleep still lets Update cache animator state; only Inactive or Dead stop that.
        BehavAvaWorkState = WorkStateOfBehavAva.Sleep;

        
    }

    

    public void FirstEnterIdle()
    {
    }

    public virtual void EnterIdleState()
    {
        StopMoving();
    }


    /// <summary>
    /// （通用）播放目标状态
    /// </summary>
    /// <param name="stateName"> 状态名称 </param>
    /// <param name="process"> 动画进度 </param>
    public void PlayBodyTargetAnimState(string stateName,float process)
    {
        // process is a normalized time on layer 0; for example, 0.5 starts the state halfway
        // through.
        MyAnim.Play(stateName, 0, process);
    }
    public void PlayIndieWeaponTargetAnimState(string stateName, float process)
    {
        if (IndieWeaponObj == null)
        {
            return;
        }

        MyIndieWAnim.Play(stateName, 0, process);   //动画名字，动画层级，动画播放进度（例如0.9即播放到90%）
    }

    /// <summary>
    /// 将身体动画恢复到对应一般大地动画状态 -- 通用
    /// （可以由State退出回到这个函数，然后将动画状态恢复默认归位）
    /// </summary>
    public void RecoverBodyAnimToDefaultIdleState() 
    {
        // Avatars that are not Alive keep their current animation, for example a death clip.
        if (AvatarTotalState != TotalStateOfAvatar.Alive)
        {
            return;
        }

        PlayBodyTargetAnimState(IdleAnimStateName, 0);
    }

    public void RecoverIndieWAnimToDefaultIdleState()
    {
        if (IndieWeaponObj == null)
        {
            return;
        }

        // The weapon idle state name comes from the weapon object itself.
        if (AvatarTotalState != TotalStateOfAvatar.Alive)
        {
            return;
        }

        PlayIndieWeaponTargetAnimState(IndieWeaponObj.IdleStateAnimName, 0);
    }
    /// <summary>
    /// 为身体设置动画参数
    /// </summary>
    /// <param name="name"></param>
    /// <param name="toggle"></param>
    public void SetTargetAnimBool(string name, bool toggle)
    {
        MyAnim.SetBool(name, toggle);
    }
    public void SetWeaponTargetAnimBool(string name, bool toggle)
    {
        if (IndieWeaponObj == null)
        {
            return;
        }

        MyIndieWAnim.SetBool(name, toggle);
    }

    public void SetTargetAnimTrigger(string name)
    {
        MyAnim.SetTrigger(name);
    }

    public void ResetTargetAnimTrigger(string name)
    {
        MyAnim.ResetTrigger(name);
    }


    /// <summary>
    /// Bans the main part under this gameObject. One OnEndPerformanceAnim call lifts one such ban,
    /// so each performance must end through it.
    /// </summary>
    public virtual void PlayPerformanceAnim(string stateName)
    {
        ToggleExeBTMainPartPermission(false,gameObject);
        MyAnim.Play(stateName, 0, 0);   //动画名字，动画层级，动画播放进度（例如0.9即播放到90%）
    }
    #region ExeBTMainPart权限相关
    /// <summary>
    /// Works as a counted gate: each false adds sourceGo and each true removes one copy. Releasing
    /// an object that is not banned changes nothing. Banning also suspends behaviors immediately,
    /// while releasing does not resume them.
    /// </summary>
    public void ToggleExeBTMainPartPermission(bool toggle,GameObject sourceGo)
    {
        if (!toggle)
        {
            SuspendAllBehaviour();
            BanExeBTMainPartGoList.Add(sourceGo);
        }
        else
        {
            if (BanExeBTMainPartGoList.Contains(sourceGo))
            {
                BanExeBTMainPartGoList.Remove(sourceGo);
            }
        }

        // For example, ban A, ban B, then release A leaves [B], so the main part stays off.
        if (BanExeBTMainPartGoList.Count == 0)
        {
            IfExeBTMainPart = true;
        }
        else
        {
            IfExeBTMainPart = false;
        }
    }

    /// <summary>
    /// Drops every ban whatever its source.
    /// </summary>
    public void ClearExeBTMainPartBanList()
    {
        BanExeBTMainPartGoList.Clear();
        IfExeBTMainPart = true;
    }
    #endregion
    /// <summary>
    /// 检查是否在当前实际01状态（活动A01 状态）  - 用于判断 外部的活动是不是结束了
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public virtual bool CheckSpecificStateByIndex(int index)
    {
        return false;
    }

    /// <summary>
    /// 探测到Target时，传入相关参数并作一些列操作
    /// </summary>
    /// <param name="targetList"></param>
    public virtual void OnFoundTargetByRadar(List<GameObject> targetList, List<float> disList)
    {
        if (targetList.Count > 0)
        {
            //设置最小距离的Target为当前target，其他target暂时不用
            CurrentTarget = targetList[0];
            // TargetAvatar is null when the first entry has no BasicAvatar. An empty list clears
            // both target fields.
            TargetAvatar = targetList[0].GetComponent<BasicAvatar>();
        }
        else
        {
            CurrentTarget = null;
            TargetAvatar = null;
        }
    }


    /// <summary>
    /// 强制将身旁的某个Avatar作为Radar到的Target
    /// </summary>
    /// <param name="theAvatar"></param>
    public virtual void ForceToGetAvaAsTarget(BasicAvatar theAvatar)
    {
        // Only acts while the avatar is in NormalWork, and returns quietly for a missing radar or
        // avatar.
        if (BehavAvaWorkState != WorkStateOfBehavAva.NormalWork)
        {
            return;
        }

        if (MyRadar == null || theAvatar == null)
        {
            return;
        }

        if (MyRadar.CheckIfContainTheLayer(theAvatar.LogicCollider.layer) == false)  //雷达不包括某个对象所在层级，会直接出错，所以提前检查
        {
            return;
        }

        GameObject nearbyGm = theAvatar.gameObject;

        List<GameObject> targetList= new List<GameObject> ();
        targetList.Add(nearbyGm);

        List<float> disList = new List<float>();
        float distance = Vector3.Distance(nearbyGm.transform.position, transform.position);
        disList.Add(distance);

        // These names must match shared variables in the tree. Each one receives a one-element
        // list holding this avatar and its current distance.
        MyBT.SetVariableValue("SearchedObjList", targetList);
        MyBT.SetVariableValue("SearchedObjDisList", disList);

        // The target fields are set directly as well, so the checks in this class see the new
        // target at once.
        CurrentTarget = nearbyGm;
        TargetAvatar = theAvatar;
    }
    #region --------------- > Bt Task
    /// <summary>
    /// 检查是否有Target，如果有则返回成功，没有则失败
    /// </summary>
    /// <returns></returns>
    public BtTaskResult CheckIfFindMyTarget()
    {
        // Unity's object bool test is also false for a destroyed target.
        if (CurrentTarget)
        {
            //如果TargetObj存在返回成功，否则返回失败
            return BtTaskResult.Success;
        }

        return BtTaskResult.Failure;
    }

    /// <summary>
    /// 检查方向并瞄准targetObj  
    /// </summary>
    /// <param name="targetObj"></param>
    /// <returns></returns>
    public virtual BtTaskResult AimTargetObj(GameObject targetObj)
    {
        CheckDirection(targetObj.transform.position);

        // Returns Running on every tick, so the task ends only when the tree interrupts it.
        return BtTaskResult.Running;
    }

    /// <summary>
    /// 追击乃至瞄准TargetObj
    /// </summary>
    /// <param name="targetObj"></param>
    /// <returns></returns>
    public virtual BtTaskResult ChaseTargetObj(GameObject targetObj)
    {
        CheckDirection(targetObj.transform.position);

        MoveToDestination(targetObj.transform.position);

        // Re-aims and re-issues the agent destination on every tick, and never finishes on its
        // own.
        return BtTaskResult.Running;
    }

    /// <summary>
    /// 移动向并瞄准TargetObj的targetPos，但不瞄准TargetObj
    /// </summary>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public virtual BtTaskResult MoveToTargetPos(Vector3 targetPos)
    {
        CheckDirection(targetPos);

        MoveToDestination(targetPos);
        // Keeps the run animation on while moving. Returns Running every tick, so the tree must
        // interrupt it.
        PlayMovementAnim();

        if(MyAgent.isOnNavMesh==false)
        {
        }

        return BtTaskResult.Running;
    }

    /// <summary>
    /// 恢复移动终点位置的设置
    /// </summary>
    public void ResetEnemyStopDis()
    {
        // Restores the stopping distance that OverrideEnemyStopDis replaced.
        MyAgent.stoppingDistance = StopDistance;
    }

    /// <summary>
    /// 重写移动终点位置的设置
    /// </summary>
    /// <param name="stopDis"></param>
    public void OverrideEnemyStopDis(float stopDis)
    {
        MyAgent.stoppingDistance = stopDis;
    }


    /// <summary>
    /// 检查是否能够攻击target
    /// </summary>
    /// <returns></returns>
    public bool CheckIfCanAtkTarget()
    {
        if(CurrentTarget==null)
        {
            return false;
        }

        if(IsShutDown)
        {
            return false; //关机状态则不攻击
        }

        // The distance check runs first because the obstacle ray uses TargetDistance as its
        // length.
        CheckDisBtwTarget();//检查与目标之间的距离，判断是否进入 “攻击” 范围
        CheckIfHasObsBtwTarget();//检查敌人与目标之间是否存在障碍物

        if(IfTarInAtkRange)  //目标在敌人的攻击范围内
        {
            if(IfNoneObsBtwTarget)
            {
                return true;
            }
            else
            {
                if(CurrentObstacle)
                {
                    // In range but blocked returns false. In range with a clear line returns true,
                    // and out of range returns false.
                    return false;  //如果Target在攻击范围内，但是却中间有些隔碍，让其返回追击
                }

                return true;
            }
        }
        else  //目标不在敌人的攻击范围内
        {
            return false; //继续追击到达范围
        }

    }




    /// <summary>
    /// 武器瞄准到目标上
    /// </summary>
    /// <returns></returns>
    public virtual BtTaskResult RotateWeaponToTarget()
    {
        CheckDirection(CurrentTarget.transform.position);

        // Succeeds once the weapon aim ray reaches the target. CurrentTarget must be non-null
        // here.
        if (CheckIfWeaponAimToTarget(CurrentTarget))
            return BtTaskResult.Success;
        else
            return BtTaskResult.Running;
    }
    /// <summary>
    /// 检查当前的targetGo是否在瞄准锁定的区域内
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    protected virtual bool CheckIfWeaponAimToTarget(GameObject target)
    {
        // The ray starts at this pivot, runs along CurAimVec for TargetDistance, and tests only
        // the target's layer. TargetDistance comes from the last CheckDisBtwTarget call.
        RaycastHit[] hitResults = Physics.RaycastAll(transform.position, CurAimVec, TargetDistance, 1 << target.layer);
        //检测的方向为武器朝向而不是avatar的朝向（射线角度不同），射线距离为自身与目标的距离,射向的图层为目标所在的图层

        if (hitResults.Length > 0) //如果有数据
        {
            List<GameObject> gmList = new List<GameObject>();

            for (int i = 0; i < hitResults.Length; i++)  //把检测到的层级物体储存到gmList里面
            {
                gmList.Add(hitResults[i].transform.gameObject);
            }

            // hit.transform must resolve to the target itself. RaycastHit.transform gives the
            // Rigidbody's transform when there is one, and otherwise the collider's transform.
            if (gmList.Contains(target))   //列表包括target自身
                return true;
            else                           //列表不包括target自身
                return false;
        }
        else                               //如果没有数据
            return false;
    }
    #endregion


    /// <summary>
    /// 检测和Target之间是否有Obs
    /// </summary>
    protected virtual void CheckIfHasObsBtwTarget()
    {
        RaycastHit hit;

        // Ray from this pivot toward the target, for TargetDistance, tested only against the mask
        // 1 << 11.
        if (Physics.Raycast(transform.position, (CurrentTarget.transform.position - transform.position).normalized, out hit, TargetDistance,1<<11))//检测障碍物自定义图层
        {
            IfNoneObsBtwTarget = false;  //如果检测有障碍物
            
            // Holds the first object hit. A later clear ray leaves this field unchanged.
            CurrentObstacle = hit.transform.gameObject;
            
        }
        else
            IfNoneObsBtwTarget = true;    //如果检测没有障碍物
    }

    /// <summary>
    /// 检查和目标之间的距离
    /// </summary>
    public virtual void CheckDisBtwTarget()
    {
        // TargetDistance is also reused as the ray length by the obstacle and weapon-aim raycasts.
        TargetDistance = Vector3.Distance(transform.position, CurrentTarget.transform.position);

        // Both tests are inclusive. With StartAttackingRange 5 and StopDistance 2, a target at
        // exactly 5 is in attack range but not within stop distance.
        IfTarInAtkRange = TargetDistance <= StartAttackingRange ? true : false;
        IfTarInStopDis = TargetDistance <= StopDistance ? true : false;


        //判定时刻全局的距离
        if (NeedToMoveToPoint)
        {
            IfHasMoveToPoint = TargetDistance <= 0.2f ? true : false;  //认为相差0.2就行 
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
    }

    protected override void OnTriggerStay(Collider other)
    {
        base.OnTriggerStay(other);
    }

    protected override void ForcedToMoveByCurveRigSpd()
    {
        base.ForcedToMoveByCurveRigSpd();

        if(MyAgent && MyAgent.isOnNavMesh)
        {
            // Unity rejects isStopped on an agent that is not on a NavMesh, hence the check.
            // Stopping the agent keeps pathing from steering during the forced move.
            MyAgent.isStopped = true;
        }
    }

    //重写抽象父类里的方法
    public override void StartHitBackForceMove<T>(T sourceObj, Vector3 vec, float velocity, float time, BehavLimitDebuff.TypeOfBehavLimit LimLevel)//velocity 现在是m/s 为速度
    {
        //击退效果减免
        velocity *= 1 - FinalResistHitBackRate;//抵抗率不会超过1
        // For example, resist 0.3 turns 10 m/s for 0.5 s into 7 m/s for 0.35 s. The shortened time
        // also sets the rigidity coroutine's length.
        time *= 1 - FinalResistHitBackRate;//抵抗率不会超过1

        base.StartHitBackForceMove(sourceObj,vec, velocity, time,LimLevel);

        // Scaling happens before the base call. Immune states only skip the rigidity animation and
        // the Cliff opening here.
        if (Invincible || UnStoppable || IfImmuneHitBackNow)
        {
            return;
        }

        // Only Lv2 knockback plays the rigidity animation tied to the push.
        if (LimLevel == BehavLimitDebuff.TypeOfBehavLimit.Lv2&&CanEnterHitBackRigidty)
        {
            m_SyncHitBackAnimCoro = StartCoroutine(SyncAnimWithHitBack(time));
        }

        // AfterHitBackFinished takes the Cliff area back out only if the avatar is still alive.
        AddLayerToAgentAreaMask("Cliff"); //击退开始时将避免Cliff层级的navmesh打开
    }

    protected override void GetHitBackDebuff<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit LimLevel)
    {
        // Avatars that cannot enter rigidity get Lv1 whatever level was requested.
        if (!CanEnterHitBackRigidty)
        {
            LimLevel = BehavLimitDebuff.TypeOfBehavLimit.Lv1;
        }
        
        base.GetHitBackDebuff(sourceObj, LimLevel);
    }

    public override void StopBeingForcedMoveOnce()
    {
        base.StopBeingForcedMoveOnce();

        // An early stop ends rigidity the same way the coroutine would, then clears the handle so
        // a second stop does nothing.
        if(m_SyncHitBackAnimCoro!=null)
        {
            StopCoroutine(m_SyncHitBackAnimCoro);
            if(AvatarTotalState==TotalStateOfAvatar.Alive)
            {
                MyAnim.SetBool(ExitRigStateBoolName, true);
                if (IndieWeaponObj)
                {
                    IndieWeaponObj.ExitRigidityAnim();
                }
            }
            
            m_SyncHitBackAnimCoro = null;
        }
    }

    //与击退效果同步的状态机动画
    protected virtual IEnumerator SyncAnimWithHitBack(float hitBackTime)
    {
        // Rigidity is not restarted when the cached state is already rigidity, so back-to-back
        // knockbacks continue the same clip.
        if(AvatarTotalState==TotalStateOfAvatar.Alive && !m_animInfo.IsName(RigidityAnimStateName) && IfHasBehavLimAnim)
        {
            PlayRigidityAnim();
            if (IndieWeaponObj)
            {
                IndieWeaponObj.PlayRigidityAnim();
            }
        }
        

        // Waits for the shortened knockback time, then sets the exit bool if the avatar is still
        // alive.
        yield return new WaitForSeconds(hitBackTime);

        if(AvatarTotalState==TotalStateOfAvatar.Alive)
        {
            MyAnim.SetBool(ExitRigStateBoolName, true);
            if (IndieWeaponObj)
            {
                IndieWeaponObj.ExitRigidityAnim();
            }
        }

        m_SyncHitBackAnimCoro = null;
    }

    protected override void AfterHitBackFinished()
    {
        base.AfterHitBackFinished();

        //--1 继续执行逻辑
        if (AvatarTotalState == TotalStateOfAvatar.Alive)
        {
            RemoveLayerFromAgentAreaMask("Cliff");//加入被撞击到的悬崖无法通行的效果
        }

        //被击退时死亡了，播放死亡动画
        else if(AvatarTotalState == TotalStateOfAvatar.Dead && 
            IsFallingIntoCliff==false && 
            !m_animInfo.IsTag(DeathAnimTagName))
        {
            // Plays the death animation that Death deferred when the avatar died during the push.
            // It is skipped for cliff falls and when the cached state already has the Death tag.
            PlayDeathAnim();
            IndieWeaponFuncOnDeath();
        }

    }

    protected virtual void PlayRigidityAnim()
    {
        // The exit bool is cleared first so that a true left from the previous rigidity cannot end
        // this one at once.
        MyAnim.SetBool(ExitRigStateBoolName, false);
        MyAnim.Play(RigidityAnimStateName, 0, 0);   
    }

    /// <summary>
    /// 延伸的标准射击sample函数功能, basic的基础方法只限制了朝向位置，其他的具体操作延伸到各个派生类
    /// </summary>
    public void GeneralCorrectProVec(BasicProjectile pro, Vector3 targetVec)
    {
        // Projectiles that do not correct their heading fire straight along the facing, and
        // targetVec is ignored.
        if (!pro.NeedToCorrectToward)
        {
            switch (CharaToward)
            {
                case CharacterToward.Left:
                    targetVec = Vector3.left;
                    break;
                case CharacterToward.Right:
                    targetVec = Vector3.right;
                    break;
            }
        }
        // Vector3.Angle is unsigned, so the sign of cross.z picks the turn. For example, pro.right
        // (1,0) and target (0,1) give angle 90 and cross.z 1, so Z gains 90.
        float angle = Vector3.Angle(pro.transform.right, targetVec);
        if (Vector3.Cross(pro.transform.right, targetVec).z > 0)
        {
            pro.transform.rotation = Quaternion.Euler(new Vector3(0, 0, pro.transform.eulerAngles.z + angle));
        }
        else
        {
            pro.transform.rotation = Quaternion.Euler(new Vector3(0, 0, pro.transform.eulerAngles.z - angle));
        }
    }

    /// <summary>
    /// 一般的精度矫正检查
    /// </summary>
    /// <param name="pro"></param>
    /// <param name="oriVec"></param>
    public void GeneralAccuracyCheck(BasicProjectile pro, Vector3 oriVec)
    {
        if (!pro.NeedToCorrectToward)
        {
            return;
        }

        float randomValue;
        // CurAtkAccuracy is a half-angle in degrees: 5 gives a random Z offset of -5 to +5. Values
        // of 0.001 or less mean no spread.
        if (CurAtkAccuracy <= 0.001f)
        {
            randomValue = 0;
        }
        else
        {
            randomValue = UnityEngine.Random.Range(-CurAtkAccuracy, CurAtkAccuracy);
        }
        // The spread rotates the normalized aim about Z before the heading correction is applied.
        Vector3 targetDirVec = Quaternion.Euler(0, 0, randomValue) * oriVec.normalized;
        GeneralCorrectProVec(pro, targetDirVec);
    }


    public override void SuspendAllBehaviour()
    {
        base.SuspendAllBehaviour();

        // Also turns off the weapon's aim laser.
        CancleAimLaser();
    }

    /// <summary>
    /// Passes the buff's gameObject as the key to both recover calls.
    /// </summary>
    public override void RecoverAllBehavByB(Buff b)
    {
        RecoverCanMoveByGo(b.gameObject);
        RecoverCanFireByGo(b.gameObject);
    }

    public override void JudgeCanMove()
    {
        base.JudgeCanMove();
    }

    //_______________________________________buff管理相关______________________________
    //对父类的重写
    public override void CheckBuffAndAdd(Buff thebuff)
    {
        base.CheckBuffAndAdd(thebuff);
        CheckAndChangeBuffStateIcon();
    }

    public void CheckAndChangeBuffStateIcon()
    {
        if (MyHPBar)
        {
            // Each icon receives its deviation from neutral. The rates are offset by 1, so a
            // damage rate of 1.2 sends 0.2, while the two delta values are sent unchanged.
            CheckIcon(IconManager.IconForEnemy.Atk, GlobalDamageRate - 1f,false);
            CheckIcon(IconManager.IconForEnemy.Spd, GlobalMoveSpeedRate - 1f, false);
            CheckIcon(IconManager.IconForEnemy.DmgAvoid, GlobalDmgVoidDeltaValue, false);
            CheckIcon(IconManager.IconForEnemy.AtkSpd, GlobalAttackSpeedRate - 1f, false);
            CheckIcon(IconManager.IconForEnemy.CritChance, GlobalCritChanceDeltaValue, false);
        }
    }

    public override Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, SpecialStateBuff.TypeOfSpecialState ssType)
    {
        // Only UnStoppable and Invincible get an icon here, and the value 1 is sent before the
        // base call spawns the buff.
        if (ssType == SpecialStateBuff.TypeOfSpecialState.UnStoppable)
        {
            CheckIcon(IconManager.IconForEnemy.Unstop, 1f);
        }

        if (ssType == SpecialStateBuff.TypeOfSpecialState.Invincible)
        {
            CheckIcon(IconManager.IconForEnemy.Invincible, 1f);
        }

        return base.SpawnAndAssignBuff<T>(thebuff, sourceObj, ssType);
    }

    public override Buff SpawnAndAssignBuff<T>(GameObject thebuff, T sourceObj, SpecialStateBuff.TypeOfSpecialState ssType,float durationTime)
    {
        if (ssType == SpecialStateBuff.TypeOfSpecialState.UnStoppable)
        {
            CheckIcon(IconManager.IconForEnemy.Unstop, 1f);
        }

        if (ssType == SpecialStateBuff.TypeOfSpecialState.Invincible)
        {
            CheckIcon(IconManager.IconForEnemy.Invincible, 1f);
        }

        return base.SpawnAndAssignBuff<T>(thebuff, sourceObj, ssType,durationTime);
    }

    public override void RemoveBuffByIns(Buff theBuff, Buff.TypeOfEnding endingType)
    {
        base.RemoveBuffByIns(theBuff, endingType);

        if (MyHPBar)
        {
            // Runs after the base removal, so a flag that is now false hides its icon by sending
            // 0.
            if (UnStoppable == false)
            {
                CheckIcon(IconManager.IconForEnemy.Unstop, 0);
            }
            if (Invincible == false)
            {
                CheckIcon(IconManager.IconForEnemy.Invincible, 0);
            }
        }

        CheckAndChangeBuffStateIcon();
    }

    //---------------------额外效果 ---------------------
    //-用于随着移动速度增益变化而变化，update中一直刷新的额外效果
    public override void EffectOnMoveSpeed()
    {
        base.EffectOnMoveSpeed();

        // Sends the global move speed rate to the body animator's MoveSpeedRate float every time
        // this runs.
        MyAnim.SetFloat("MoveSpeedRate", GlobalMoveSpeedRate);
    }

    /// <summary>
    /// 角色受击时闪烁白色（受击内容）
    /// </summary>
    public override void ColorFlashOnHited()
    {
        base.ColorFlashOnHited();  //父类的空函数的调用

        switch (BodyStruct)
        {
            // The WithIndieWeapon branches here and below use IndieWeaponObj without a test.
            // InitAvatar's downgrade to Whole is what keeps that valid.
            case StructOfBody.WithIndieWeapon://有独立武器
                BaseSpriteCR.Z_StartFlashColorByHitted();
                IndieWeaponObj.FlashWhenHitted();
                break;
            case StructOfBody.Whole://无独立武器
                BaseSpriteCR.Z_StartFlashColorByHitted();
                break;
        }
    }

    /// <summary>
    ///   取消角色受击（白色闪烁）的效果
    /// </summary>
    public override void CancleColorFlashOnHited()
    {
        base.CancleColorFlashOnHited();  //父类的空函数的调用

        switch (BodyStruct)
        {
            case StructOfBody.WithIndieWeapon://有独立武器
                BaseSpriteCR.Z_StopFlashHittedColor();
                IndieWeaponObj.StopHittedFlash();
                break;
            case StructOfBody.Whole://无独立武器
                BaseSpriteCR.Z_StopFlashHittedColor();
                break;
        }
    }

    /// <summary>
    ///  确认关机后，执行关机不可操作的内容 
    /// </summary>
    public override void EnableShutDownVisionEffect()
    {
        base.EnableShutDownVisionEffect();

        switch (BodyStruct)
        {
            case StructOfBody.WithIndieWeapon://有独立武器
                BaseSpriteCR.Z_StartContinueShutDownFlash();
                IndieWeaponObj.ToggleShutDownEffect(true);
                break;
            case StructOfBody.Whole://无独立武器
                BaseSpriteCR.Z_StartContinueShutDownFlash();
                break;
        }

        if (IfHasBehavLimAnim)
        {
            // The exit bool is cleared before the state is played, so shutdown holds until
            // DisableShutDownVisionEffect sets it true.
            MyAnim.SetBool(ExitShutDownBoolName, false);
            MyAnim.Play(ShutDownStateName, 0, 0);
        }

    }

    /// <summary>
    /// 取消关机不可操作的内容
    /// </summary>
    public override void DisableShutDownVisionEffect()
    {
        base.DisableShutDownVisionEffect();

        switch (BodyStruct)
        {
            case StructOfBody.WithIndieWeapon://有独立武器
                BaseSpriteCR.Z_StopShutDownFlash();
                IndieWeaponObj.ToggleShutDownEffect(false);
                break;
            case StructOfBody.Whole://无独立武器
                BaseSpriteCR.Z_StopShutDownFlash();
                break;
        }

        // The exit bool is set only when the cached state is shutdown, so no stale true is left
        // waiting for the next shutdown.
        if (m_animInfo.IsName(ShutDownStateName))
        {
            MyAnim.SetBool(ExitShutDownBoolName, true);
        }

    }

    public override void EnableUnstoppableVisionEffect()
    {
        base.EnableUnstoppableVisionEffect();

        switch (BodyStruct)
        {
            case StructOfBody.WithIndieWeapon://有独立武器
                BaseSpriteCR.Z_StartUnstoppableOLFlash();
                IndieWeaponObj.ToggleUnstoppableEffect(true);
                break;
            case StructOfBody.Whole://无独立武器
                BaseSpriteCR.Z_StartUnstoppableOLFlash();
                break;
        }
    }

    public override void DisableUnstoppableVisionEffect()
    {
        base.DisableUnstoppableVisionEffect();

        switch (BodyStruct)
        {
            case StructOfBody.WithIndieWeapon://有独立武器
                BaseSpriteCR.Z_StopUnstoppableOLFlash();
                IndieWeaponObj.ToggleUnstoppableEffect(false);
                break;
            case StructOfBody.Whole://无独立武器
                BaseSpriteCR.Z_StopUnstoppableOLFlash();
                break;
        }
    }

    /// <summary>
    /// Instant hide: running fades are killed first so a late tween cannot repaint the sprites.
    /// Both sprites then become invisible white, and the shadow and HP bar are hidden.
    /// </summary>
    public override void HideCharacter()
    {
        base.HideCharacter();

        DisableShutDownVisionEffect();

        if (BaseSprite)
        {
            if(m_selfAlpha!=null)
            {
                m_selfAlpha.Kill();
                m_selfAlpha = null;
            }

            BaseSprite.color = Defination.ConstValue.Color_InvisibleWhite;
        }

        if (IndieWeaponObj)
        {
            if (m_weaponAlpha != null)
            {
                m_weaponAlpha.Kill();
                m_weaponAlpha = null;
            }

            IndieWeaponObj.MainSpriteRender.color = Defination.ConstValue.Color_InvisibleWhite;
        }

        if (ShadowSprite)
        {
            ShadowSprite.gameObject.SetActive(false);
        }

        if (MyHPBar)
        {
            MyHPBar.SetHPBarInvisible();
        }
    }

    /// <summary>
    /// Instant show, the mirror of HideCharacter: fades are killed, both sprites are set to visible
    /// white, and the shadow and HP bar come back.
    /// </summary>
    public override void ShowCharacter()
    {
        base.ShowCharacter();

        if (BaseSprite)
        {
            if (m_selfAlpha != null)
            {
                m_selfAlpha.Kill();
                m_selfAlpha = null;
            }

            BaseSprite.color = Defination.ConstValue.Color_VisibleWhite;
        }

        if (IndieWeaponObj)
        {
            if (m_weaponAlpha != null)
            {
                m_weaponAlpha.Kill();
                m_weaponAlpha = null;
            }

            IndieWeaponObj.MainSpriteRender.color = Defination.ConstValue.Color_VisibleWhite;
        }

        if (ShadowSprite)
        {
            ShadowSprite.gameObject.SetActive(true);
        }

        if (MyHPBar)
        {
            MyHPBar.SetHPBarVisible();
        }
    }

    /// <summary>
    /// Fades the body and weapon over time. The shadow hides at once, while the HP bar waits for
    /// the body fade to complete.
    /// </summary>
    public override void HideCharacter(float time)
    {
        base.HideCharacter(time);

        DisableUnstoppableVisionEffect();
        DisableShutDownVisionEffect();

        if (BaseSprite)
        {
            if (m_selfAlpha != null)
            {
                // DOTween's Kill does not run OnComplete by default, so the replaced tween neither
                // clears the handle nor touches the HP bar.
                m_selfAlpha.Kill();
            }

            m_selfAlpha = BaseSprite.DOColor(Defination.ConstValue.Color_InvisibleWhite, time).OnComplete(() =>
            {
                m_selfAlpha = null;

                if (MyHPBar)
                {
                    MyHPBar.SetHPBarInvisible();
                }
            });
        } 

        if (IndieWeaponObj)
        {
            if(m_weaponAlpha!=null)
            {
                m_weaponAlpha.Kill();
            }

            m_weaponAlpha = IndieWeaponObj.MainSpriteRender.DOColor(Defination.ConstValue.Color_InvisibleWhite, time).OnComplete(() =>
            {
                m_weaponAlpha = null;
            });
        }

        if (ShadowSprite)
        {
            ShadowSprite.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The shadow reappears at once, while the HP bar becomes visible only when the body fade
    /// finishes.
    /// </summary>
    public override void ShowCharacter(float time)
    {
        base.ShowCharacter(time);

        

        if (BaseSprite)
        {
            if (m_selfAlpha != null)
            {
                m_selfAlpha.Kill();
            }

            m_selfAlpha = BaseSprite.DOColor(Defination.ConstValue.Color_VisibleWhite, time).OnComplete(() =>
            {
                m_selfAlpha = null;

                if (MyHPBar)
                {
                    MyHPBar.SetHPBarVisible();
                }
            });
        }

        if (IndieWeaponObj)
        {
            if(m_weaponAlpha!=null)
            {
                m_weaponAlpha.Kill();
            }

            m_weaponAlpha = IndieWeaponObj.MainSpriteRender.DOColor(Defination.ConstValue.Color_VisibleWhite, time).OnComplete(() =>
            {
                m_weaponAlpha = null;
            });
        }

        if (ShadowSprite)
        {
            ShadowSprite.gameObject.SetActive(true);
        }
    }

    //-----------Shoot情况下的额外操作效果
    public void StartAimLaser()
    {
        switch (BodyStruct)
        {
            case StructOfBody.Whole://无独立武器
                break;
            case StructOfBody.WithIndieWeapon://有独立武器
                break;
        }
    }

    public void CancleAimLaser()
    {
        switch (BodyStruct)
        {
            case StructOfBody.Whole://无独立武器
                break;
            case StructOfBody.WithIndieWeapon://有独立武器
                // Uses IndieWeaponObj without a test, which is valid because of InitAvatar's
                // downgrade to Whole.
                IndieWeaponObj.CancleAimLaser();
                break;
        }
    }


    /// <summary>
    /// Forwards to the three-argument form only when an HP bar exists.
    /// </summary>
    public override void CheckIcon(IconManager.IconForEnemy iconType, float actionIndex)
    {
        if(MyHPBar)
        {
            CheckIcon(iconType, actionIndex, true);
        }
    }



    /// <summary>
    /// The flag is not read. The call goes straight to the HP bar, so MyHPBar must be set.
    /// </summary>
    public override void CheckIcon(IconManager.IconForEnemy iconType, float actionIndex,bool needCheckTargetUIElement)
    {
        MyHPBar.CheckBuffIcon(iconType, actionIndex);
    }


    #region Animation相关 --- Common 
    public virtual void OnEnterAtk()  //子类重写
    {

    }


    public virtual void ExecuteAtk()//子类重写
    {

    }

    /// <summary>
    /// Whole bodies clear the fire bool on the body animator, while weapon bodies let the weapon
    /// end its attack. Both then stop moving through EnterIdleState.
    /// </summary>
    public virtual void OnEndNormalAtk()
    {
        switch (BodyStruct)
        {
            case StructOfBody.Whole:
                MyAnim.SetBool(FireAnimBoolName, false);
                break;
            case StructOfBody.WithIndieWeapon:
                IndieWeaponObj.OnNormalAtkEnd();
                break;
        }
        EnterIdleState();
    }


    /// <summary>
    /// FallIntoCliff calls this directly, so it runs without a death animation.
    /// </summary>
    public virtual void OnEnterDeath()  //子类重写
    {
        ToggleSelfCollider(false);

        switch (BodyStruct)
        {
            case StructOfBody.Whole://无独立武器
                break;
            case StructOfBody.WithIndieWeapon://有独立武器
                break;
        }
    }

    /// <summary>
    /// Drops the corpse to the ground-effect sort order, hides its shadow and schedules the
    /// despawn.
    /// </summary>
    public virtual void OnEndDeath()  //子类重写
    {
        ToggleRenderSort(false);
        UpdateSpriteRenderSort(MetalMindGameManager.GMInstance.GroundEffectRenderSort);
        if (IfHasShadow)
        {
            ShadowSprite.gameObject.SetActive(false);//再将阴影关闭
        }

        StartCoroutine(DelayDespawnDeadBehavAva());
    }


    /// <summary>
    /// Pairs with PlayPerformanceAnim: each call lifts one ban keyed on this gameObject.
    /// </summary>
    public void OnEndPerformanceAnim()
    {
        ToggleExeBTMainPartPermission(true,gameObject);
    }
    #endregion

    //********************以下是枚举定义*******************************
    public enum TowardOfAimDir { Right, Left };       //定义炮台方向朝向
}
