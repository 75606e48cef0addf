/*
 * Runs one pooled projectile from spawn to despawn. OnSpawned resets the per-life flags and binds
 * the configured action lists. One of the Init methods then copies ownership, camp and stats from
 * a weapon, enemy, body equipment, automata, ability action, trap or parent projectile, and
 * finishes in AfterAssignedCurProp. Each FixedUpdate resolves queued obstacle bounces, advances
 * the lifetime, moves the projectile by plain translation or by sweeping rays over the coming
 * step, and applies follow or facing sync. Collider-based projectiles find hits in the trigger
 * callbacks and ray-based ones find them in ProjectileMovement; both routes hand hits to the
 * action lists, the local BasicPassiveAbility lists and the owner hooks, while shared lists such
 * as FinalHitThroughGoList, RepateTarget and m_ImpactState remember what was already hit. A life
 * ends through EnterTheEndOfPro, which waits for a trail, plays the Bloom animation or calls
 * OnRecycle, and OnRecycle hands the object back to its pool.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;
using System.Linq;
using System;
using Pixeye.Unity;

namespace Projectile
{
    public class BasicProjectile : MonoBehaviour
    {
        /// <summary>
        /// Chooses which Relative* reference is read when the render order is set
        /// (AssignRenderSortIndex), which generic binding ActiveLocalPrefabTPAb uses for the local
        /// BasicPassiveAbility lists, and which owner hooks fire on a hit or on recycle. Init
        /// methods overwrite it on every spawn.
        /// </summary>
        public enum TypeOfOwner{                    
            Weapon,
            Avatar,
            BodyEquipment,
            PAbAct,
            Trap,
        }

        public enum TypeOfProjectile {
            Bullet,
            MeleeRange,
        }

        public enum TypeOfLifeTime
        {
            ByTime,
            ByMechanical
        }

        /// <summary>
        /// AssignProjectileCamp turns this into TargetLayer: PlayerPro gives the layer-12 bit,
        /// EnermyPro the layer-10 bit, Unallied both. Null matches no case, so TargetLayer keeps
        /// whatever value it held before.
        /// </summary>
        public enum CampOfProjectile
        {
            Null,
            PlayerPro,
            EnermyPro,
            Unallied
        }

        /// <summary>
        /// With BanSelfMove, ProjectileMovement does nothing, so the position changes only through
        /// following a transform, BeForcedToMove or a snap done by bounce correction.
        /// </summary>
        public enum TypeOfProSelfMove {
            FreeSelfMove,
            BanSelfMove
        }

        /// <summary>
        /// Passed down to GeneralFuncOnProLifeEnd: Naturally fires OnProRecyclePAbList and the
        /// owner's recycle hook, while BeEliminated skips both. Destruction by another projectile
        /// uses BeEliminated.
        /// </summary>
        public enum TypeOfProEndLife {
            Naturally,
            BeEliminated
        }

        /// <summary>
        /// In every hit path only Lv2 sets the isOk flag that lets this projectile destroy or
        /// record an opposing projectile. Lv1 still enters the layer-8 branches, which Null skips
        /// entirely, but then leaves isOk false.
        /// </summary>
        public enum LvOfHurtToHostilePro {
            Null,
            Lv1,
            Lv2
        }

        /// <summary>
        /// Lets OnRecycle and DelayDespawnPro skip the pool's Despawn once the object is already
        /// despawned, so two end paths that reach the pool in one life do not despawn it twice.
        /// </summary>
        public enum StateOfProSpawn {
            Despawned,
            Spawned
        }

        public enum TypeOfDamage {
            Normal,
            ToStruct,
            ToShield
        }

        /// <summary>
        /// None makes ExecuteOnceForceMove return without any knockback. Lv1 and Lv2 map one-to-one
        /// onto BehavLimitDebuff.TypeOfBehavLimit.Lv1 and Lv2.
        /// </summary>
        public enum LevelOfHitBehavLim {
            None,
            Lv1,
            Lv2
        }

        /// <summary>
        /// Read by ChangeSort: AtBottom sets the effect's sort order to 0, AtTop to 500, and
        /// CoverOwner to the given base order plus 1.
        /// </summary>
        public enum TypeOfEffectRenderSort {
            AtTop,
            AtBottom,
            CoverOwner
        }

        /// <summary>
        /// Selects whether UpdateProDmgByRate and UpdateProSpdByRate add the rate to, or subtract
        /// it from, the running multiplier. The change is additive, not multiplicative.
        /// </summary>
        public enum TypeOfProExtraRate {
             Increase,
             Reduce 
        }

        /// <summary>
        /// Chooses the knockback direction in ExecuteOnceForceMove: the projectile's facing, away
        /// from the projectile, the dominant axis of that away vector, or toward the projectile.
        /// </summary>
        public enum TypeOfHitBackVec {
            ProTowardVec,
            BloomVec,
            HVVec,
            SuckVec
        }

        public delegate void CloseCollisionHandle();
        public delegate void OpenCollisionHandle();
        public delegate void OnDespawnRemoveRelationHandle(BasicProjectile bp);

        /// <summary>
        /// Subscribers are called once with this projectile and the event is then cleared, either
        /// by TriggerOnDespawnRR or by OnDespawned. A handler added during one life therefore never
        /// fires in a later life of the same pooled object.
        /// </summary>
        public event OnDespawnRemoveRelationHandle OnDespawnRR;
        /// <summary>
        /// Clearing after the call means a later OnDespawned finds the event empty and does not
        /// notify the same subscribers a second time.
        /// </summary>
        public void TriggerOnDespawnRR() {
            if (OnDespawnRR != null) {
                OnDespawnRR(this);
                OnDespawnRR = null;
            }
        }

        /// <summary>
        /// Reset to false on every spawn, so a value set during one life does not carry into the
        /// next.
        /// </summary>
        [HideInInspector] public bool IsChargePro = false;

        [TooltipAttribute("是否可被其他Pro伤害")]
        public bool CanBeHurtByOtherPro;

        [TooltipAttribute("是否为近战型无人机用临时发射物")]
        public bool IsMeleeAmType;

        /// <summary>
        /// Set to Spawned at the end of OnSpawned and to Despawned at the start of OnDespawned.
        /// </summary>
        public StateOfProSpawn ProSpawnState;
        public CampOfProjectile ProjectileCamp;
        /// <summary>
        /// Main run gate, checked by Update, ProjectileMovement, OnLifeTimeUpdate, OnTriggerEnter
        /// and the ray hit handlers. It is cleared at end of life and for one frame while a
        /// ray-based bounce is deferred in DelyTrailCoro.
        /// </summary>
        [HideInInspector] public bool IsWorking = true;
        /// <summary>
        /// A second movement gate next to IsWorking. OnSpawned sets it back to true.
        /// </summary>
        [HideInInspector] public bool CanMove = true;
        [TooltipAttribute("发射时是否需要被矫正朝向")] public bool NeedToCorrectToward = true;
        /// <summary>
        /// Checked only by InitDataByEnemy, InitDataByBodyEquip and InitDataByAbAction, where it
        /// replaces the owner-derived camp with Unallied so TargetLayer covers both layer 10 and
        /// layer 12.
        /// </summary>
        [TooltipAttribute("是否强制修正为对所有可伤害对象能造成伤害")] public bool ForceToSetUnallied;

        [TooltipAttribute("发射物当前类型")]
        public TypeOfProjectile ProjectileType;

        [TooltipAttribute("是否是激光型Pro")] public bool IsLaserRayPro = false;

        [TooltipAttribute("是否一生成就可进行攻击判定")] public bool IfCanJudgeTriggerOnSpawned = true;
        /// <summary>
        /// Starts from IfCanJudgeTriggerOnSpawned on each spawn. Animation events switch it through
        /// OnAtkJudgeStart and OnAtkJudgeEnd, and it gates avatar and hostile-projectile handling
        /// in OnTriggerEnter as well as OnTriggerStay.
        /// </summary>
        [HideInInspector] public bool CanJudgeTrigger = true;

        /// <summary>
        /// Running additive multipliers used by the rate update methods. Each update scales the
        /// current value by newRate/oldRate, not by the rate itself, and OnDespawned puts both back
        /// to 1.
        /// </summary>
        [HideInInspector] public float DmgExtraChangeRate = 1;
        [HideInInspector] public float SpdExtraChangeRate = 1;

        /// <summary>
        /// Product of the damage step ratios applied since the last init. AfterAssignedCurProp
        /// seeds it from CurProDmg/OriProDamage.
        /// </summary>
        [HideInInspector] public float CurPropRate_Dmg = 1;
        /// <summary>
        /// When set, OnTriggerEnter and OnTriggerExit count avatars only through layer-19
        /// colliders. They map each collider to its avatar via AvaSelfCollDetecter and test that
        /// avatar's own layer against TargetLayer.
        /// </summary>
        [TooltipAttribute("是否给予BasePoint判定")]
        public bool IfJudgeByBasePoint;

        /// <summary>
        /// IfAcceptOwnerData: when false, InitDataByAutomata and InitDataByAbAction push this
        /// prefab's ExtraOri values into the owner before reading its stats back. InitDataByEnemy
        /// sets it to false, and OnSpawned does not reset it.
        /// </summary>
        [Pixeye.Unity.Foldout("反向赋值用数据", true)]
        [TooltipAttribute("是否接受Owner的赋值")] public bool IfAcceptOwnerData = true;

        /// <summary>
        /// Read only by ProjectileMovement; see TypeOfProSelfMove.
        /// </summary>
        public TypeOfProSelfMove ProSelfMovePermit;

        /// <summary>
        /// ByTime lets OnLifeTimeUpdate end the projectile once m_lifeTimer reaches CurProLifeTime.
        /// ByMechanical leaves the end to hits, animation events or outside calls.
        /// </summary>
        [TooltipAttribute("生命周期类型")]
        public TypeOfLifeTime LifeTimeType;

        /// <summary>
        /// Multiplies the distance of most movement steps; 0.5 halves the travel per step.
        /// AfterAssignedCurProp resets it to 1 on every init, and TimeScaleParam sets it from
        /// outside.
        /// </summary>
        [TooltipAttribute("移动时间缩放量")] protected float m_TimeScaleParam = 1;
        /// <summary>
        /// When set, EnterTheEndOfPro and OnLifeTimeUpdate set the Animator bool "Bloom" instead of
        /// recycling at once. Recycling then waits for the animation event that calls
        /// OnProjAnimEnd.
        /// </summary>
        [TooltipAttribute("是否存在消失动画")] public bool DisappearAnim = true;
        /// <summary>
        /// OnSpawned sets this back to true on every spawn.
        /// </summary>
        [HideInInspector] public bool IfTriggerProHitPAb = true;
        /// <summary>
        /// Gate for ToggleProBounceByOutside. Without it, outside bounce permission stays false
        /// whatever passives the owner holds.
        /// </summary>
        [TooltipAttribute("该发射物是否可被转变成反弹")] public bool CanBeChangedBounce = true;
       /// <summary>
       /// InitSpecialPropertyOnSpawned raises this serialized value to at least 1 and copies it to
       /// CurMaxBounceTimes on every spawn.
       /// </summary>
       [TooltipAttribute("原始最大弹跳次数")] public int OriMaxBounceTimes = 1;
        [HideInInspector] public int CurMaxBounceTimes = 1;
        /// <summary>
        /// Base turn rate in degrees per second. UpdateTrackTowardVec raises it linearly to 1.4
        /// times this value over m_TrackASpdChangeTime seconds of tracking.
        /// </summary>
        [TooltipAttribute("追踪转向速度（角度）")] public float TrackRotateSpd = 120;
        /// <summary>
        /// Seconds over which the tracking turn rate ramps from TrackRotateSpd to 1.4 times that
        /// value. With the default 2, the rate at 1 second is 1.2 times the base.
        /// </summary>
        protected float m_TrackASpdChangeTime = 2;

        protected bool m_isRequCamShake = false;

        /// <summary>
        /// Overwritten by AssignProjectileCamp during every init, so the value set in the Inspector
        /// applies only while ProjectileCamp is Null.
        /// </summary>
        public LayerMask TargetLayer;
        [TooltipAttribute("状态机")]
        public Animator ProjectileAnim;
        [TooltipAttribute("图片")]
        public GameObject MySprite;
        /// <summary>
        /// ProjCollList must not be empty: Awake takes its last element as MyNormalCollider,
        /// OnSpawned's SwitchCollider(0) enables only its first element, and DisableAllJudgement
        /// turns all of them off.
        /// </summary>
        [TooltipAttribute("发射物碰撞体组")]
        public List<Collider> ProjCollList;

        /// <summary>
        /// Refreshed each Update from animator layer 0 when an enabled animator with a controller
        /// is present. Otherwise it keeps the last value read.
        /// </summary>
        [HideInInspector] public AnimatorStateInfo ProjAnimStateInfo;

        [HideInInspector] public SpriteRenderer MySpriteRenderer;

        /// <summary>
        /// Base stats copied from the owner during init. OriProDamage is the divisor for
        /// CurPropRate_Dmg and is exposed as ProjectileDamage; OriProSpeed is exposed as
        /// ProjectileSpeed.
        /// </summary>
        protected int OriProDamage = 0;
        protected float OriProSpeed = 0;
        protected float CurCritChance = 0;
        protected float CurProLifeTime = 0;
        protected float CurHitForceV = 0;
        protected float CurHitBackTime = 0;

        /// <summary>
        /// Unclamped results of a rate update, kept before CheckCurDmgInLimit or CheckCurSpdInLimit
        /// clamps them into CurProDmg or CurProSpd.
        /// </summary>
        protected int tempProDmg = 0;
        protected float tempProSpd = 0;
        protected float tempProLifeTime = 0;

        /// <summary>
        /// Damage actually applied on hits. It starts at OriProDamage, can be raised by a crit
        /// roll, and follows every UpdateProDmgByRate call.
        /// </summary>
        public int CurProDmg = 0;

        /// <summary>
        /// Units per second along transform.right. Movement multiplies it by Time.fixedDeltaTime,
        /// so 30 moves 0.6 units per 0.02 s step.
        /// </summary>
        [HideInInspector] public float CurProSpd = 0;

        /// <summary>
        /// The ExtraOri values are per-prefab stats. Weapon, enemy, body-equipment, automata and
        /// ability owners receive them through their update calls, and InitDataByTrap uses them
        /// directly as this projectile's stats.
        /// </summary>
        [TooltipAttribute("单发伤害")]
        public int ExtraOriDmg;

        [TooltipAttribute("发射物速度")]
        public float ExtraOriProSpd;

        [TooltipAttribute("发射物时长")]
        public float ExtraOriProLifeTime;

        [TooltipAttribute("热量增量")]
        public float ExtraOriHeatIncreaseV;

        [TooltipAttribute("暴击几率")]
        public float ExtraOriCritChance;

        [TooltipAttribute("精准度")]
        public float ExtraOriAccuracy;

        [TooltipAttribute("击退力度")]
        public float ExtraOriHitForceV;

        [Pixeye.Unity.Foldout("反向赋值用数据", false)]
        [TooltipAttribute("击退时间")]
        public float ExtraOriHitTime;

        [TooltipAttribute("伤害类型，是否直接对结构值造成伤害")]
        public TypeOfDamage DamageType;
        /// <summary>
        /// Set by CheckIfCritical, copied from the parent projectile by InitDataAsProExplosionPro,
        /// and cleared in OnDespawned.
        /// </summary>
        protected bool m_CritThisTime;
        public bool IsCritThisTime { get { return m_CritThisTime; } }

        /// <summary>
        /// See LvOfHurtToHostilePro for how each level behaves in the hit paths.
        /// </summary>
        [TooltipAttribute("对敌对发射物造成伤害的等级")]
        public LvOfHurtToHostilePro HurtHostileProLv = LvOfHurtToHostilePro.Null;

        [TooltipAttribute("击退方向类型")]
        public TypeOfHitBackVec HitBackVecType = TypeOfHitBackVec.ProTowardVec;

        /// <summary>
        /// See LevelOfHitBehavLim; None turns knockback off entirely.
        /// </summary>
        [TooltipAttribute("击退的行为限制debuff的等级")]
        public LevelOfHitBehavLim HitBehavLimLevel;

        /// <summary>
        /// m_targetTag is read and written only through the TargetTag property.
        /// </summary>
        [TooltipAttribute("子弹能造成伤害的角色类型")]
        protected string m_targetTag;
        /// <summary>
        /// m_ignoreCollider: OnTriggerEnter will not treat this collider as a target or owner hit.
        /// It is set through IgnoreCollider and cleared in OnRecycle.
        /// </summary>
        [TooltipAttribute("需要忽略的碰撞器")]
        protected Collider m_ignoreCollider = null;

        /// <summary>
        /// Every hit path skips this avatar, whether it comes from a trigger, an overlap or a ray.
        /// OnRecycle clears it.
        /// </summary>
        public BasicAvatar IgnoredAva;

        [TooltipAttribute("是否强制允许消失动画播放")] public bool Force2PlayDisAnim = false;

        /// <summary>
        /// With this set, the end-of-life code removes the fraction SpdRedParam of CurProSpd
        /// instead of zeroing it, and OnLifeTimeUpdate keeps moving the projectile forward by the
        /// decayed speed.
        /// </summary>
        [TooltipAttribute("消失时是否按速度衰减方式保持位移（只针对正常生命周期结束时的消失方式）")] public bool DisWithMoving = false;

        /// <summary>
        /// Fraction of speed removed per application. With 0.1, 20 becomes 18 and then 16.2.
        /// </summary>
        [TooltipAttribute("速度衰减参数")] public float SpdRedParam;

        /// <summary>
        /// Fixed-step time accumulated while working. OnRecycle sets it back to 0 and LifeTimer
        /// exposes it.
        /// </summary>
        protected float m_lifeTimer = 0;

        protected TrailRenderer m_trailRenderer;

        /// <summary>
        /// Owner references filled by the Init methods. OnDespawned nulls all of them so a pooled
        /// instance does not keep the previous owner.
        /// </summary>
        [HideInInspector] public Weapon.BasicWeapon RelativeWeapon;
        [HideInInspector] public BasicAvatar RelativeAvatar;
        [HideInInspector] public BodyEquipment RelativeBodyEq;
        [HideInInspector] public BasicTrap RelativeTrap;
        [HideInInspector] public AbActLaunchProjectile RelaPAbLaunchAct;
        public AbActWeaponLaunchPro RelaWLaunchAct;
        [HideInInspector] public AbActBodyEqLaunchPro RelaBELaunchAct;
        [HideInInspector] public AbActEnemyLaunchPro RelaEnemyLaunchAct;
        [HideInInspector] public AbActTrapLaunchProjectile RelaTrapLaunchAct;
        public TypeOfOwner OwnerType;
        /// <summary>
        /// Pool that spawned this instance, stored in OnSpawned and used by OnRecycle to despawn
        /// it.
        /// </summary>
        protected SpawnPool m_MySpawnPool;

        protected bool m_hasInitAnimEvent = false;

        protected enum EColliderType {
            UNDEFINED,
            CAPSULE,
            SPHERE,
            BOX
        }
        /// <summary>
        /// Derived in InitColliderStuff from the concrete type of MyNormalCollider.
        /// AssignColliderRadius can resize only SPHERE and CAPSULE.
        /// </summary>
        protected EColliderType m_ColliderType = EColliderType.UNDEFINED;
        /// <summary>
        /// The last entry of ProjCollList. It is the only collider that ToggleProCollision switches
        /// on and off.
        /// </summary>
        [HideInInspector] public Collider MyNormalCollider;

        /// <summary>
        /// Each entry's InitProAction runs on every spawn. The Trigger* dispatchers call
        /// HitAvatarFunction only on entries whose WorkFlag is set.
        /// </summary>
        [TooltipAttribute("击中目标层级物体时调用")] public List<BasicProAction> TriggerByHitTargetLayerList =
            new List<BasicProAction>();

        [TooltipAttribute("击中自身层级物体时调用")] public List<BasicProAction> TriggerByHitSelfLayerList =
            new List<BasicProAction>();

        [TooltipAttribute("击中目标及自身层级物体时调用")] public List<BasicProAction> TriggerByHitTargetAndSelfLayerList =
            new List<BasicProAction>();

        /// <summary>
        /// Entries receive the IBreakableObj, the hit point and a sort order through
        /// HitBunkerFunction, from both the trigger path and the ray path.
        /// </summary>
        [TooltipAttribute("击中掩体时调用")] public List<BasicProHitBunkerAction> TriggerByHitBunkerList =
            new List<BasicProHitBunkerAction>();

        /// <summary>
        /// Update calls OnUpdateBegin on each entry with WorkFlag set before anything else, and
        /// only while IsWorking.
        /// </summary>
        [Pixeye.Unity.Foldout("发射物事件", false)]
        [TooltipAttribute("Update方法工作前调用")] public List<ProActOnUpdateBegin> TriggerOnUpdateBegin =
            new List<ProActOnUpdateBegin>();

        /// <summary>
        /// m_GPComponentPool is taken from the game manager on each spawn.
        /// </summary>
        [HeaderAttribute("发射物特殊属性相关")]
        [Foldout("发射物特殊属性相关", true)]
        protected SpawnPool m_GPComponentPool;
        /// <summary>
        /// Set from the weapon's heat state in InitDataByWeapon and in InitDataAsProExplosionPro
        /// when the parent carried a weapon.
        /// </summary>
        [HideInInspector] public bool SpawnWithOverHeat;
        [TooltipAttribute("是否可被强制位移(固有属性)")] public bool CanBeForcedToMove;
        [TooltipAttribute("该发射物本身是否可弹射")] public bool CanBounce = false;
        /// <summary>
        /// The *PermitByOutside flags are switched by the Toggle*ByOutside methods and reset in
        /// OnDespawned. Movement and hit code treat each of them, mostly combined with the matching
        /// CanBeChanged* flag, as equal to the intrinsic CanBounce, CanThrough or CanTrack.
        /// </summary>
        [HideInInspector] public bool BouncePermitByOutside = false;
        /// <summary>
        /// Bounces done in this life, compared with CurMaxBounceTimes. Corner and same-center cases
        /// in ObsReflect can add 1 or 2 at once.
        /// </summary>
        protected int m_currentBounceTimes = 0;
        [TooltipAttribute("发射物本身是否可穿透目标")] public bool CanThrough = false;
        [HideInInspector] public bool ThroughPermitByOutside = false;
        [TooltipAttribute("发射物本身是否可被转变成穿透型")] public bool CanBeChangedThrough;

        /// <summary>
        /// All four lists are bound to the owner on every init by ActiveLocalPrefabTPAb and fired
        /// by their matching Trigger* methods.
        /// </summary>
        [Pixeye.Unity.Foldout("携带的PAb相关", true)]
        [TooltipAttribute("当击中敌人时触发的本地被动")] public List<BasicPassiveAbility> OnHitLocalPAbList = new List<BasicPassiveAbility>();

        [TooltipAttribute("击中目标或障碍物的本地被动")] public List<BasicPassiveAbility> OnHitAandOLocalPAbList = new List<BasicPassiveAbility>();

        [TooltipAttribute("发射物回收时的本地被动")] public List<BasicPassiveAbility> OnProRecyclePAbList = new List<BasicPassiveAbility>();

        [TooltipAttribute("当对敌人造成伤害时的本地被动")] public List<BasicPassiveAbility> OnDmgAvaLocPAbList = new List<BasicPassiveAbility>();


        /// <summary>
        /// ProjectileMovement turns toward CurTrackObj when CanTrack or TrackPermitByOutside is
        /// true; AssignTrackData supplies the target.
        /// </summary>
        [TooltipAttribute("本身是否可跟踪")]
        public bool CanTrack;
        [HideInInspector] public bool TrackPermitByOutside = false;
        [TooltipAttribute("本身是否可被转变成跟踪型")] public bool CanBeChangedTrack;
        protected float m_TrackRotSpdBackup;
        /// <summary>
        /// The delay is applied by DelayTrackTimer, which holds m_canStartTrack false for this many
        /// seconds after AssignTrackData.
        /// </summary>
        [HideInInspector] public float TrackDelayTime = 0;
        protected float m_TrackCurTime = 0;
        protected float m_TrackTimer = 0;
        protected bool m_canStartTrack;
        /// <summary>
        /// CurTrackObj is the tracking target. While it is set, StartSyncTowardWithATrans and
        /// SyncTransformWithATransOnFixUpdate leave the facing alone.
        /// </summary>
        [HideInInspector] public Transform CurTrackObj;
        [Pixeye.Unity.Foldout("发射物特殊属性相关", false)]
        [HideInInspector] public BasicAvatar CurTrackAva;

        /// <summary>
        /// CheckOwnerLayer: AssignProjectileCamp then adds the owner avatar's layer to TargetLayer,
        /// and OnTriggerEnter sends avatars on that layer to the owner-layer actions instead of the
        /// target-layer ones.
        /// </summary>
        [Pixeye.Unity.Foldout("发射物事件", true)]
        [HeaderAttribute("击中判定action 和 被动")]
        [TooltipAttribute("是否强制要求检测拥有者层级")]
        public bool CheckOwnerLayer = false;

        /// <summary>
        /// Rocket-type projectiles run RocketEffect after weapon or ability init: speed drops for
        /// RocketEffectTime and then climbs back over roughly AccKeepTime.
        /// </summary>
        [Pixeye.Unity.Foldout("加速推进型子弹相关", true)]
        [TooltipAttribute("发射初期是否需要减缓移速")] public bool IsRocketType;
        [TooltipAttribute("速度回复消耗时长")] public float AccKeepTime;
        [TooltipAttribute("减速效果持续时长")] public float RocketEffectTime;
        [Pixeye.Unity.Foldout("加速推进型子弹相关", false)]
        [TooltipAttribute("减速状态下速度占原速度百分比")] public float RocketTypeSpdReduPercent;

        /// <summary>
        /// Used by DoProShake, which is meant to be reached from animation events.
        /// </summary>
        [Pixeye.Unity.Foldout("动画事件震动相关", true)]
        [TooltipAttribute("震动速度")] public float ShakeSpeed;
        [TooltipAttribute("震动距离")] public float ShakeRange;
        [TooltipAttribute("震动次数")] public int ShakeTime;
        [Pixeye.Unity.Foldout("动画事件震动相关", false)]
        [TooltipAttribute("震动衰减")] public float ShakeDecay = 0.6f;
        protected CameraController m_CameraController;

        [Pixeye.Unity.Foldout("射线检测相关", true)]
        [TooltipAttribute("障碍物反弹层级")]
        public LayerMask ReflectionLayer;

        [TooltipAttribute("是否采用射线检测碰撞")]
        public bool UseRayDetect;

        [TooltipAttribute("x轴向差值")]
        public float XAxisOffset = 14f;

        [Pixeye.Unity.Foldout("射线检测相关", false)]
        [TooltipAttribute("y轴向差值")]
        public float YAxisOffset = 3f;

        /// <summary>
        /// Start points of the two parallel rays used by CompleteRayDetect. The distance of each
        /// from the pivot along local x is used to move a hit point back onto the pivot.
        /// </summary>
        [TooltipAttribute("射线1中心点")]
        public Transform RayDe1Center;

        [TooltipAttribute("射线2中心点")]
        public Transform RayDe2Center;

        [TooltipAttribute("射线检测的层级")]
        public LayerMask RayDetectLayer;

        /// <summary>
        /// Nearest hit object of ray 1, ray 2 and the chosen ray for the current step. PerRayDetect
        /// and CompleteRayDetect overwrite them each step.
        /// </summary>
        protected GameObject m_NextHit01GO;
        protected GameObject m_NextHit02GO;
        protected GameObject m_NextHitGO;

        /// <summary>
        /// Parallel per-ray lists with one entry per hit: hit objects, hit points and distances
        /// (m_Ray01Dis and m_Ray02Dis). Index i of each list describes the same hit, so every
        /// removal must touch all three lists.
        /// </summary>
        protected List<GameObject> HitThroughGoList01 = new List<GameObject>();
        protected List<Vector3> HitThrounghPos01 = new List<Vector3>();

        protected List<GameObject> HitThroughGoList02 = new List<GameObject>();
        protected List<Vector3> HitThrounghPos02 = new List<Vector3>();

        /// <summary>
        /// The ordered set of objects hit this step, with matching points. Hit handlers walk it,
        /// and PerRayDetect and the overlap checks read it to spot targets already handled in the
        /// previous step.
        /// </summary>
        protected List<GameObject> FinalHitThroughGoList = new List<GameObject>();
        protected List<Vector3> FinalHitThroughPosList = new List<Vector3>();

        protected List<GameObject> m_IgnoreObjList = new List<GameObject>();

        /// <summary>
        /// Where the pivot should be placed when the step ends at a hit, per ray and for the chosen
        /// ray.
        /// </summary>
        protected Vector3 m_NextCorrectedPos01;
        protected Vector3 m_NextCorrectedPos02;
        protected Vector3 m_NextCorrectedPos;

        /// <summary>
        /// Raw hit data per ray and for the chosen ray. CheckReflection compares m_NextHitP with
        /// m_NextHitP01 to tell which ray hit.
        /// </summary>
        protected RaycastHit m_NextHitP01;
        protected RaycastHit m_NextHitP02;
        protected RaycastHit m_NextHitP;

        //基于照射射线的碰撞状态标记
        protected bool m_HasRay01Detected;
      
        /// <summary>
        /// Whether ray 2 found a counted hit in the current step; m_HasRay01Detected is the same
        /// for ray 1.
        /// </summary>
        protected bool m_HasRay02Detected;
        
        /// <summary>
        /// True after CompleteRayDetect when either ray found a counted hit. ProjectileMovement
        /// uses it to pick between moving freely and resolving the hit.
        /// </summary>
        protected bool m_FinalRayDetected;

        protected SpawnPool m_EffectPool;

        [Pixeye.Unity.Foldout("尾迹/额外独立特效相关", true)]
        [TooltipAttribute("是否指定特效朝向")] public bool IfAssignEffectToward = true;
        [TooltipAttribute("击中目标层对象特效")] public GameObject HitTargetObjEffectPre;
        [TooltipAttribute("击中障碍物特效")] public GameObject HitObsEffectPre;
        [TooltipAttribute("尾迹用粒子发射器预组件（该组件用于生成式")] public GameObject TrailParticleObj;
        [TooltipAttribute("粒子发射器位置")] public Transform ParticleTrackingPosition;
        /// <summary>
        /// Every particle trail spawned in this life, including ones left behind by bounces, so
        /// DelayDespawnPro can return all of them to the effect pool.
        /// </summary>
        protected List<Transform> m_TrailObjList = new List<Transform>();
        [TooltipAttribute("是否存在尾迹")] public bool HasTrailRender;
        [TooltipAttribute("尾迹持续时间")] public float TrailExistTime = 0;
        [HideInInspector] public Transform CurrentTrailObj;
        protected ProTrailObj m_ProTrailObj;
        [TooltipAttribute("额外的独立特效prefab")] public GameObject IndieEffectAnimPre;

        /// <summary>
        /// NonEffectCollider is the collider ObsReflect added through its own forward raycast,
        /// stamped with Time.time in NonEffectColliderAddTime. If the trigger for that collider
        /// arrives within one fixed step, OnTriggerEnter ignores it so it is not queued twice.
        /// </summary>
        public Collider NonEffectCollider;
        [Pixeye.Unity.Foldout("尾迹/额外独立特效相关", false)]
        public float NonEffectColliderAddTime = 0;

        [HeaderAttribute("击中音效")]
        [TooltipAttribute("是否采用通用击中音效")]
        public bool IfUseGeneralHitSFX = true;
        [Pixeye.Unity.Foldout("音效相关", true)]
        [TooltipAttribute("开始时的一次性音效Pre")]
        public GameObject OnceSFXPreOnSpawn;

        protected SoundEffectObj OnceSFXOnSpawn;

        [TooltipAttribute("循环音效Prefab")]
        public GameObject LifeLoopSFXPre;
        [TooltipAttribute("通用击中音效质感类型")]
        public AudioManager.ProTypeOfProHit HitTargetSETexture;
        protected SpawnPool m_AudioPool;
        [TooltipAttribute("特制击中音效Prefab")]
        public GameObject SpecificHitSFXPre;

        [Pixeye.Unity.Foldout("音效相关", false)]
        [HideInInspector] public SoundEffectObj LifeLoopSFX;

        /// <summary>
        /// Terrain obstacles touched since the last ObsReflect. OnTriggerEnter appends to it, and
        /// ObsReflect reads, extends and clears it.
        /// </summary>
        [HideInInspector] public List<Collider> ColliderList = new List<Collider>();

        /// <summary>
        /// Colliders mapped to values that OnTriggerStay reads as Time.time stamps. OnTriggerExit
        /// removes entries and OnRecycle clears it.
        /// </summary>
        protected Dictionary<UnityEngine.Collider, float> m_ImpactList = new Dictionary<Collider, float>();

        /// <summary>
        /// Avatars that must not be hit again in this life. MeleeRange hits and owner-layer hits
        /// add to it; IsMeleeAmType projectiles drop avatars on trigger exit.
        /// </summary>
        [HideInInspector] public List<BasicAvatar> m_ImpactChar = new List<BasicAvatar>();

        /// <summary>
        /// Bunkers a MeleeRange projectile has already struck, so re-entering the same bunker does
        /// not damage it again.
        /// </summary>
        protected List<GameObject> m_ImpactBunkerList = new List<GameObject>();

        /// <summary>
        /// Count of this projectile's overlapping colliders per avatar. Only the enter that creates
        /// the entry counts as a hit, and the entry is removed when the count falls back to 0 in
        /// OnTriggerExit.
        /// </summary>
        protected Dictionary<BasicAvatar, int> m_ImpactState = new Dictionary<BasicAvatar, int>();

        /// <summary>
        /// Set by SyncRenderSortWithTargetObj; Update then keeps the sprite's order 5 above or 5
        /// below that object's base sprite.
        /// </summary>
        protected bool IfSyncRenderSortWithAnObj = false;
        protected BasicObj SyncRenderSortObj = null;

        protected EffectAnimObj.TypeOfSyncWithObjSort SyncRSortType;

        /// <summary>
        /// Last bounce normal and the frame it was used in. A second bounce with the same normal
        /// within 2 frames is dropped, which stops a projectile still inside a wall from reflecting
        /// back and forth.
        /// </summary>
        protected long m_LastImpactFrame = -1;
        protected Vector3 m_LastNormal = Vector3.zero;

        /// <summary>
        /// Ray hits collected for the current step while the projectile is inside an obstacle. They
        /// are copied into the Final lists and then cleared.
        /// </summary>
        protected List<RaycastHit> m_SingleRayList = new List<RaycastHit>();

        /// <summary>
        /// Targets met again in a step although they were already in FinalHitThroughGoList. Hit
        /// handlers skip them and they are carried into the next step's Final list so they stay
        /// marked as handled.
        /// </summary>
        protected List<GameObject> RepateTarget = new List<GameObject>();

        /// <summary>
        /// Handles of the rocket coroutines, kept so a new init or SpeedUp can stop the previous
        /// run before starting another.
        /// </summary>
        protected Coroutine m_CoroSpdCoro;
        protected Coroutine m_CoroRocketEffect;

        /// <summary>
        /// Hit distances matching the per-ray hit lists, used to merge the two rays' hits in
        /// distance order.
        /// </summary>
        protected List<float> m_Ray01Dis = new List<float>();
        protected List<float> m_Ray02Dis = new List<float>();

        /// <summary>
        /// Follow state for MeleeRange projectiles: the offset from the target is captured once and
        /// reapplied every fixed step.
        /// </summary>
        protected bool m_IfFollowATrans = false;
        protected Transform m_targetFollowTrans;
        protected Vector3 m_FollowRelativeVec;

        protected bool m_IfSyncTowardATrans = false;
        protected Transform m_syncTowardTargetTrans;

        /// <summary>
        /// While any object is registered here, OnHitObsByRay, OnHitTargetByRay and OnHitProByRay
        /// do nothing. Each AddRayHitReject needs a matching RemoveRayHitReject.
        /// </summary>
        protected LinkedList<GameObject> m_RayHitEventRejectCond = new LinkedList<GameObject>();

        protected bool m_WillUpdateDire = false;

        /// <summary>
        /// True when either ray start point lies inside a ReflectionLayer collider this step, which
        /// switches ProjectileMovement to its single-ray path.
        /// </summary>
        protected bool m_ObsCheckedFlag = false;

        /// <summary>
        /// Obstacle hit most recently, skipped by the next ray scans so a projectile that just
        /// bounced off it does not register it again. It is cleared whenever a step finds nothing.
        /// </summary>
        protected GameObject m_ObsLastImpact = null;

        /// <summary>
        /// Makes the end-of-life steps run once per life. OnSpawned clears it.
        /// </summary>
        protected bool HasEnterTheEndOfPro = false;

        /// <summary>
        /// Collider setup needs ProjCollList filled, and the camera controller is cached for
        /// DoProShake.
        /// </summary>
        protected virtual void Awake() {
            InitColliderStuff();
            m_CameraController = MetalMindGameManager.GMInstance.MainCamControl;
        }

        /// <summary>
        /// Called with the pool that spawned this instance. It must run before any Init method,
        /// because those read the pools, the sprite renderer and the action list bindings set here.
        /// </summary>
        protected virtual void OnSpawned(SpawnPool pool)
        {
            m_currentBounceTimes = 0;
            IsChargePro = false;
            HasEnterTheEndOfPro = false;
            m_MySpawnPool = pool;
            m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
            m_GPComponentPool = MetalMindGameManager.GMInstance.GPComponentPool;
            m_AudioPool = MetalMindGameManager.GMInstance.AudioPool;
            // Keeps live projectiles under the pool's transform. OnDespawned moves them to the
            // grave object.
            transform.parent = pool.transform;
            //重置
            m_trailRenderer = GetComponent<TrailRenderer>();
            IsWorking = true;
            CanMove = true;
            m_IfFollowATrans = false;
            m_IfSyncTowardATrans = false;
            // Projectiles whose hit window is opened later by an animation event start with
            // judging off.
            CanJudgeTrigger = IfCanJudgeTriggerOnSpawned ? true : false;
            IfTriggerProHitPAb = true;
            m_NextHit01GO = null;
            m_NextHit02GO = null;
            // A sprite is optional, but when present it must carry a ProjectileAnimEvent, which is
            // given this projectile so animation events can reach the On* hooks.
            if (MySprite) {
                MySpriteRenderer = MySprite.GetComponent<SpriteRenderer>();
                MySpriteRenderer.enabled = true;
                if (!m_hasInitAnimEvent) {
                    MySprite.GetComponent<ProjectileAnimEvent>().AssignProjectile(this);
                }
               
            }
            // Done before SwitchCollider so the MeleeRange overrides to CanThrough and
            // CanBeForcedToMove are already set when the first hit arrives.
            InitSpecialPropertyOnSpawned();
            // Enables only the first collider in ProjCollList. With a single collider this is also
            // MyNormalCollider.
            SwitchCollider(0);
            ProSpawnState = StateOfProSpawn.Spawned;
            // Binds every configured action to this instance; the dispatchers run only actions
            // bound this way.
            for (int i = 0; i < TriggerByHitTargetLayerList.Count; i++)
            {
                TriggerByHitTargetLayerList[i].InitProAction(this);
            }
            for (int i = 0; i < TriggerByHitBunkerList.Count; i++)
            {
                TriggerByHitBunkerList[i].InitProAction(this);
            }
            for (int i = 0; i < TriggerByHitSelfLayerList.Count; i++)
            {
                TriggerByHitSelfLayerList[i].InitProAction(this);
            }
            for (int i = 0; i < TriggerByHitTargetAndSelfLayerList.Count; i++)
            {
                TriggerByHitTargetAndSelfLayerList[i].InitProAction(this);
            }
            for (int i = 0; i < TriggerOnUpdateBegin.Count; i++)
            {
                TriggerOnUpdateBegin[i].InitProAction(this);
            }
            // SetTrail needs m_EffectPool and MySpriteRenderer, both assigned earlier in this
            // method.
            if (HasTrailRender) {
                SetTrail(TrailExistTime);
            }
        }

        protected virtual void OnDespawned()
        {
            // Per-life state that would leak into the next spawn is cleared here: hit memory,
            // outside permissions, ray lists, rate multipliers, owner links and crit flag.
            ProSpawnState = StateOfProSpawn.Despawned;
            m_ImpactState.Clear();
            BouncePermitByOutside = false;
            ThroughPermitByOutside = false;
            TrackPermitByOutside = false;
            m_FinalRayDetected = false;
            m_NextCorrectedPos01 = Vector3.zero;
            m_NextHit01GO = null;
            m_NextHit02GO = null;
            HitThroughGoList01.Clear();
            HitThroughGoList02.Clear();
            HitThrounghPos01.Clear();
            HitThrounghPos02.Clear();
            m_ImpactChar.Clear();
            // The grave object keeps despawned projectiles out from under the live pool transform.
            transform.parent = MetalMindGameManager.GMInstance.DespawnedProjectileGrave.transform;

            // Returning the multipliers to 1 lets the next life's rate updates start from a ratio
            // of 1.
            DmgExtraChangeRate = 1;
            SpdExtraChangeRate = 1;
            CurPropRate_Dmg = 1;
            // Subscribers are told this projectile is gone while the Relative* links are still
            // set, and then removed so they are called once.
            if (OnDespawnRR != null) {
                OnDespawnRR(this);
                OnDespawnRR = null;
            }

            RelativeAvatar = null;
            RelativeWeapon = null;
            RelativeBodyEq = null;
            RelativeTrap = null;
            RelaPAbLaunchAct = null;
            RelaWLaunchAct = null;
            RelaBELaunchAct = null;
            RelaEnemyLaunchAct = null;
            RelaTrapLaunchAct = null;

            m_CritThisTime = false;

            // Stops the rocket, speed-up, tracking-delay and deferred-bounce coroutines so none of
            // them acts on the next life.
            StopAllCoroutines();
        }

        /// <summary>
        /// Sets up both kinds of trail. The TrailRenderer is cleared so points from the previous
        /// life are not drawn, and its time is restored one frame later by StartTrail. A particle
        /// trail prefab, if set, is spawned and attached to ParticleTrackingPosition, or to this
        /// transform when that is empty.
        /// </summary>
        protected void SetTrail(float trailKeptTime)
        {
            TrailExistTime = trailKeptTime;
            if (m_trailRenderer)
            {
                m_trailRenderer.Clear();
                Invoke("StartTrail", Time.deltaTime);
            }
            if (TrailParticleObj)
            {
                if (!ParticleTrackingPosition)
                {
                    ParticleTrackingPosition = transform;
                }
                CurrentTrailObj = m_EffectPool.Spawn(TrailParticleObj);
                CurrentTrailObj.parent = ParticleTrackingPosition;
                CurrentTrailObj.localPosition = Vector3.zero;
                CurrentTrailObj.rotation = ParticleTrackingPosition.rotation;
                CurrentTrailObj.localScale = Vector3.one;
                ParticleSystem pSystem = CurrentTrailObj.GetComponent<ParticleSystem>();
                if (pSystem)
                {
                    // Draws the particle trail one sort order above the projectile sprite.
                    pSystem.GetComponent<Renderer>().sortingOrder = MySpriteRenderer.sortingOrder + 1;
                }
                
                // Recorded so DelayDespawnPro can despawn it, along with any trails replaced by
                // bounces.
                m_TrailObjList.Add(CurrentTrailObj);
            }
        }

        /// <summary>
        /// Runs one frame after SetTrail through Invoke and restores the trail length that SetTrail
        /// stored.
        /// </summary>
        protected void StartTrail()
        {
            m_trailRenderer.time = TrailExistTime;
        }

        protected void CloseTrail()
        {
            if (TrailParticleObj)
            {
                TrailParticleObj.GetComponent<ParticleSystem>().Stop();
                TrailParticleObj.SetActive(false);
            }
        }

        /// <summary>
        /// Sets a z-rotation that makes transform.right point along assignVec. Rotation is reset
        /// first, then the unsigned angle from +x is applied with the sign of the cross product's
        /// z. For (0,1,0) the angle is 90 and cross.z is positive, giving z = 90; for (0,-1,0) it
        /// gives z = -90.
        /// </summary>
        public virtual void SetTowardVec(Vector3 assignVec)
        {
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            float angle = Vector3.Angle(transform.right, assignVec);
            if (Vector3.Cross(transform.right, assignVec).z > 0)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z + angle));
            }
            else
            {
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z - angle));
            }
        }

        /// <summary>
        /// Forces positive x and y scale first, so -1 always gives exactly one mirror on y and 1 or
        /// any other value leaves the projectile unmirrored.
        /// </summary>
        public virtual void FlipProByYAxis(int index) {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y),
                transform.localScale.z);
            switch (index)
            {
                case -1:
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * -1, transform.localScale.z);
                    break;
                case 1:
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * 1, transform.localScale.z);
                    break;
                default:
                    break;
            }   
        }

        /// <summary>
        /// Drops speed by RocketTypeSpdReduPercent through the additive speed rate, waits
        /// RocketEffectTime, then hands recovery to SpeedUp. With speed 20, a rate of 1 and a
        /// percent of 0.3, the rate becomes 0.7 and the speed 14, subject to the owner's speed
        /// limits, which need RelativeAvatar.
        /// </summary>
        protected virtual IEnumerator RocketEffect() {
            float timer = 0;
            float curSpdBackup = CurProSpd;
            UpdateProSpdByRate(TypeOfProExtraRate.Reduce, RocketTypeSpdReduPercent);
            while (timer < RocketEffectTime)
            {
                yield return null;
                timer += Time.deltaTime;
            }
            // A speed of 0 means the projectile's life already ended, so no recovery is started.
            if (CurProSpd != 0)
            {
                if (m_CoroSpdCoro != null)
                {
                    StopCoroutine(m_CoroSpdCoro);
                }
                m_CoroSpdCoro = StartCoroutine(SpeedUp(curSpdBackup));
            }
        }

        /// <summary>
        /// Raises CurProSpd by a fixed acceleration each frame until it reaches the stored speed,
        /// then sets it to exactly that value. The acceleration is backup*(1-percent)/AccKeepTime,
        /// or divided by 0.06 when AccKeepTime is 0: backup 20, percent 0.3, AccKeepTime 0.7 gives
        /// 20 units/s².
        /// </summary>
        protected virtual IEnumerator SpeedUp(float curSpdBackup) {
            float spdUpParam = curSpdBackup * (1 - RocketTypeSpdReduPercent) / (AccKeepTime == 0 ? 0.06f : AccKeepTime);
            bool isOK = true;
            while (isOK)
            {
                if (CurProSpd >= curSpdBackup) {
                    CurProSpd = curSpdBackup;
                    isOK = false;
                } else
                {
                   CurProSpd += spdUpParam * Time.deltaTime;
                }
                yield return null;
            }
            // Clears the stored handle so the next RocketEffect does not try to stop a finished
            // coroutine.
            StopCoroutine(m_CoroSpdCoro);
            m_CoroSpdCoro = null;
        }

        /// <summary>
        /// Refreshes the outside bounce and through permissions from the owner's current passives.
        /// Every Init method calls it after setting RelativeAvatar.
        /// </summary>
        protected void GeneralProCheck() {
            CheckBouncePermitPAb();
            CheckThroughPermitPAb();
        }

        /// <summary>
        /// Lets the weapon take in this prefab's ExtraOri values first, then copies the weapon's
        /// resulting current stats. The projectile therefore carries the weapon's combined figures,
        /// not its own raw ones.
        /// </summary>
        protected void MyBasicInitDataByW(Weapon.BasicWeapon w) {
            w.BeUpdatedByPro(ExtraOriDmg, ExtraOriProSpd, ExtraOriProLifeTime, ExtraOriHeatIncreaseV, ExtraOriCritChance,
                ExtraOriAccuracy, ExtraOriHitForceV, ExtraOriHitTime);
            OriProDamage = w.CurDamage;
            OriProSpeed = w.CurProSpeed;
            CurCritChance = w.CurCritChance;
            CurProLifeTime = w.CurProLifeTime;
            CurHitForceV = w.CurHitForceV;
            CurHitBackTime = w.CurHitBackTime;

            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;
            // True means a crit is rolled for weapon-launched projectiles.
            AfterAssignedCurProp(true);
        }

        /// <summary>
        /// Ray-based projectiles cast forward from their current position each step, so something
        /// already overlapping the spawn point would be missed. This probe handles such overlaps
        /// once at init. The box has zero x and y extent and a z half-extent of 2, so it tests a
        /// short line through the spawn position along z.
        /// </summary>
        protected void RayDetectCheckWhenInit() {
            if (UseRayDetect)
            {
                Collider[] closetCollis = Physics.OverlapBox(transform.position, new Vector3(0, 0, 2), transform.rotation, RayDetectLayer);
                for (int i = 0; i < closetCollis.Length; i++) {
                    bool isHit = false;
                    int curProOrder = MySpriteRenderer.sortingOrder;
                    // Layer-8 colliders are expected to carry a ProCollider that points at a
                    // BasicProjectile. Only Lv2 lets this projectile hit one.
                    if (closetCollis[i].gameObject.layer == 8 && HurtHostileProLv != LvOfHurtToHostilePro.Null) {
                        BasicProjectile hostilePro = closetCollis[i].GetComponent<ProCollider>().RelativePro;
                        if (!hostilePro) {
                            Debug.LogError("检测到发射物 ： " + closetCollis[i] + " 未绑定碰撞器相关代码");
                        }
                        // Projectiles of the same camp and MeleeRange projectiles are passed over.
                        if (hostilePro && hostilePro.ProjectileCamp == ProjectileCamp
                            || hostilePro.ProjectileType == BasicProjectile.TypeOfProjectile.MeleeRange) {
                            continue;
                        }
                        bool isOk = false;
                        switch (HurtHostileProLv) {
                            case BasicProjectile.LvOfHurtToHostilePro.Lv1:
                                break;
                            case BasicProjectile.LvOfHurtToHostilePro.Lv2:
                                isOk = true;
                                break;
                            default:
                                break;
                        }
                        if (isOk) {
                            m_NextHitGO = hostilePro.gameObject;
                            OnHitProByRay();
                            isHit = true;
                        } 
                    } else if ((1 << closetCollis[i].gameObject.layer & TargetLayer.value) == (1 << closetCollis[i].gameObject.layer)) {
                        BasicAvatar impactTarget = closetCollis[i].gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                        if (impactTarget.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead
                            || impactTarget == IgnoredAva) {
                            continue;
                        }
                        // The overlap hit is added to the Final lists before its actions fire. The
                        // first movement step then finds the avatar already listed and files it
                        // under RepateTarget instead of hitting it twice.
                        Vector3 hitPos = closetCollis[i].ClosestPoint(transform.position);
                        FinalHitThroughGoList.Add(impactTarget.gameObject);
                        FinalHitThroughPosList.Add(hitPos);
                        TriggerActionByHitTargetLayer(impactTarget, hitPos);
                        isHit = true;
                    } else if (closetCollis[i].gameObject.layer == 20) {
                        IBreakableObj breakObj = closetCollis[i].GetComponent<IBreakableObj>();
                        if (breakObj != null) {
                            // The same source-limit rule is used in every breakable path: Unlim
                            // always, OnlyEnemy for EnermyPro projectiles, OnlyPlayer for
                            // PlayerPro projectiles. Unallied projectiles damage only Unlim
                            // objects.
                            if (breakObj.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.Unlim
                                                               || (breakObj.CurDmgSourceLim ==
                                                                   BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy &&
                                                                   ProjectileCamp == BasicProjectile.CampOfProjectile.EnermyPro)
                                                               || (breakObj.CurDmgSourceLim == 
                                                                   BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer
                                                                   && ProjectileCamp == BasicProjectile.CampOfProjectile.PlayerPro)) {
                                breakObj.TakeDamage(CurProDmg);
                            }
                        }
                        continue;
                    }
                    // The first counted hit ends a non-piercing projectile and stops the scan.
                    if (isHit) {
                        // Piercing here needs CanThrough, or outside permission together with
                        // CanBeChangedThrough.
                        bool isOk = (CanThrough || ThroughPermitByOutside && CanBeChangedThrough);
                        if (!isOk) {
                            EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                        }
                        break;
                    }
                    
                }
            }
        }

        //初始化发射物相关数据
        public virtual void InitDataByWeapon(Weapon.BasicWeapon w, AbActWeaponLaunchPro wLaunchAct)
        {
            // Order matters in this init: the owner links and OwnerType must be set before
            // AssignRenderSortIndex reads RelativeWeapon's sprite, the camp before
            // AssignProjectileCamp, and RelativeAvatar before GeneralProCheck and the crit roll in
            // MyBasicInitDataByW.
            RelaWLaunchAct = wLaunchAct;
            RelativeWeapon = w;
            RelativeAvatar = w.RelativeAvatar;
            OwnerType = TypeOfOwner.Weapon;
            ProjectileCamp = CampOfProjectile.PlayerPro;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();
            MyBasicInitDataByW(w);
            
            // Records whether the weapon was overheated at fire time.
            SpawnWithOverHeat = w.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat ? true : false;
            
            // Any rocket run left from earlier is stopped before a new one starts, so two runs
            // never fight over CurProSpd.
            if (IsRocketType) {
                if(m_CoroRocketEffect != null)
                {
                    StopCoroutine(m_CoroRocketEffect);
                }
                m_CoroRocketEffect = StartCoroutine(RocketEffect());
            } 
        }

        /// <summary>
        /// Takes owner links and stats from an enemy. The camp is EnermyPro unless
        /// ForceToSetUnallied is set, and the enemy's stats are refreshed with this prefab's
        /// ExtraOri values before being copied.
        /// </summary>
        public virtual void InitDataByEnemy(Enemy ea, AbActEnemyLaunchPro act) {
            RelaEnemyLaunchAct = act;
            RelativeAvatar = ea;
            OwnerType = TypeOfOwner.Avatar;
            ProjectileCamp = ForceToSetUnallied ? CampOfProjectile.Unallied : CampOfProjectile.EnermyPro;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();

            // Written permanently on this pooled instance, so any later automata or ability init
            // also takes the push-prefab-values branch.
            IfAcceptOwnerData = false;

            // Unlike the other owners, the enemy receives no crit chance or heat value from the
            // prefab; CurCritChance comes from the enemy's own CurCritChance.
            ea.UpdateAtkPropByPro(ExtraOriDmg, ExtraOriProSpd, ExtraOriProLifeTime, 
                ExtraOriAccuracy, ExtraOriHitForceV, ExtraOriHitTime);
            OriProSpeed = ea.CurProSpd;
            OriProDamage = ea.CurPerHitDamage;
            CurCritChance = ea.CurCritChance;
            CurProLifeTime = ea.CurProLifeTime;
            CurHitForceV = ea.CurHitBackForceV;
            CurHitBackTime = ea.CurHitBackTime;
            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;

            AfterAssignedCurProp(true);
        }

        /// <summary>
        /// Body-equipment init: the equipment first takes the launching action's rate multipliers,
        /// then this prefab's ExtraOri values, and the projectile copies the equipment's resulting
        /// Cur values.
        /// </summary>
        public virtual void InitDataByBodyEquip(BodyEquipment e, AbActBodyEqLaunchPro act) {
            RelaBELaunchAct = act;
            RelativeBodyEq = e;
            RelativeAvatar = e.RelativeAvatar;
            OwnerType = TypeOfOwner.BodyEquipment;
            ProjectileCamp = CampOfProjectile.PlayerPro;
            // The Unallied override replaces the PlayerPro camp set on the line above.
            ProjectileCamp = ForceToSetUnallied ? CampOfProjectile.Unallied : ProjectileCamp;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();

            // Rates from the action must be applied before UpdateProPropByOutside computes the
            // equipment's current projectile stats.
            e.GetPropRateFromAAbAct(act);
            e.UpdateProPropByOutside(ExtraOriDmg, ExtraOriProSpd, ExtraOriProLifeTime, 
                ExtraOriCritChance, ExtraOriHitForceV, ExtraOriHitTime);
            
            OriProDamage = e.CurProDmg;
            OriProSpeed = e.CurProSpd;
            CurCritChance = e.CurProCritChance;
            CurProLifeTime = e.CurProLifeTime;
            CurHitForceV = e.CurProHitForceV;
            CurHitBackTime = e.CurProHitTime;

            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;

            AfterAssignedCurProp(true);
        }

        /// <summary>
        /// Automata init: the camp follows the automata's CampTag, while the owner avatar and
        /// render order come from the automata's RelativeAvatar.
        /// </summary>
        public virtual void InitDataByAutomata(Automata am) {
            RelativeAvatar = am.RelativeAvatar;
            OwnerType = TypeOfOwner.Avatar;
            switch (am.CampTag) {
                case Automata.TagOfCamp.Player:
                    ProjectileCamp = CampOfProjectile.PlayerPro;
                    break;
                case Automata.TagOfCamp.Enermy:
                    ProjectileCamp = CampOfProjectile.EnermyPro;
                    break;
                // Any other CampTag leaves ProjectileCamp as it was, possibly the value from a
                // previous life, since OnDespawned does not reset it.
                default:
                    break;
            }
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();

            // When IfAcceptOwnerData is false, this prefab's ExtraOri values are pushed into the
            // automata; otherwise the automata rebuilds its attack stats from its own base values.
            if (!IfAcceptOwnerData) {
                am.BeUpdatedByOutsideAtkProp(ExtraOriDmg, ExtraOriProSpd, ExtraOriProLifeTime,
                    ExtraOriCritChance, ExtraOriHitForceV, ExtraOriHitTime);
            } else {
                am.GetAtkPropFromSelfOriProp();
            }

            OriProDamage = am.CurPerHitDamage;
            OriProSpeed = am.CurProSpd;
            CurCritChance = am.CurCritChance;
            CurProLifeTime = am.CurProLifeTime;
            CurHitForceV = am.CurHitBackForceV;
            CurHitBackTime = am.CurHitBackTime;

            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;

            AfterAssignedCurProp(true);
        }

        //初始化发射物相关数据(武器发射的发射物量影响)
        public virtual void InitDataByAbAction(AbActLaunchProjectile abAct)
        {
            // Ability-action init. The owner avatar comes from the action's ability, or from the
            // action itself when it has none. Enemy and Automata owners switch OwnerType to
            // Avatar, Player owners keep PAbAct, and with no avatar a trap on the action makes
            // OwnerType Trap. Either an avatar or a trap is needed, because the render order is
            // taken from one of them.
            RelaPAbLaunchAct = abAct;
            if (abAct.RelativeAb) {
                RelativeAvatar = abAct.RelativeAb.MyAvaOwner;
            } else {
                RelativeAvatar = abAct.MyAvaOwner;
            }
            // PAbAct is the default; the class switch below changes it only for Enemy and Automata
            // owners.
            OwnerType = TypeOfOwner.PAbAct;
            if (RelativeAvatar) {
                switch (RelativeAvatar.ClassType) {
                    case BasicAvatar.TypeOfClass.Enemy:
                        OwnerType = TypeOfOwner.Avatar;
                        break;
                    case BasicAvatar.TypeOfClass.Player:
                        break;
                    case BasicAvatar.TypeOfClass.Automata:
                        OwnerType = TypeOfOwner.Avatar;
                        break;
                }
            } else if (RelaPAbLaunchAct.RelativeTrap) {
                // Used only when no avatar is found; the camp is then left as it was unless
                // ForceToSetUnallied applies.
                RelativeTrap = RelaPAbLaunchAct.RelativeTrap;
                OwnerType = TypeOfOwner.Trap;
            }
           
            // Camp comes from the avatar's current side, not its class, so a Player-camp enemy
            // avatar fires PlayerPro projectiles.
            if (RelativeAvatar) {
                switch (RelativeAvatar.CurrentCamp)
                {
                    case BasicAvatar.CampType.Player:
                        ProjectileCamp = CampOfProjectile.PlayerPro;
                        break;
                    case BasicAvatar.CampType.Enemy:
                        ProjectileCamp = CampOfProjectile.EnermyPro;
                        break;
                }
            }
            // Applied after the avatar-based camp so the override always wins.
            ProjectileCamp = ForceToSetUnallied ? CampOfProjectile.Unallied : ProjectileCamp;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();

            // Lets the action take this prefab's values before its Cur stats are copied below.
            if (!IfAcceptOwnerData)
            {
                abAct.BeUpdatedProDataByProInspector(ExtraOriDmg, ExtraOriProSpd, ExtraOriProLifeTime,
                    ExtraOriCritChance, ExtraOriHitForceV, ExtraOriHitTime);
            }
            
            OriProDamage = abAct.CurProDmg;
            OriProSpeed = abAct.CurProSpd;
            CurCritChance = abAct.CurProCritChance;
            CurProLifeTime = abAct.CurProLifeTime;
            CurHitForceV = abAct.CurProHitForceV;
            CurHitBackTime = abAct.CurProHitTime;
            
            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;

            // Ability-launched projectiles roll for crit with the action's crit chance.
            AfterAssignedCurProp(true);

            // Rocket handling is the same as in InitDataByWeapon.
            if (IsRocketType)
            {
                if (m_CoroRocketEffect != null)
                {
                    StopCoroutine(m_CoroRocketEffect);
                }
                m_CoroRocketEffect = StartCoroutine(RocketEffect());
            }
        }

        /// <summary>
        /// Init for a projectile created from another one. It copies the parent's owner chain, camp
        /// and current stats, which already include the parent's crits and rate updates, and does
        /// not roll its own crit: a parent whose damage rose from 20 to 30 gives the child
        /// OriProDamage 30 and keeps IsCritThisTime set.
        /// </summary>
        public virtual void InitDataAsProExplosionPro(BasicProjectile motherPro) {
            if (motherPro.RelaPAbLaunchAct) {
                RelaPAbLaunchAct = motherPro.RelaPAbLaunchAct;
            }
            
            if (motherPro.RelativeAvatar) {
                RelativeAvatar = motherPro.RelativeAvatar;
                OwnerType = TypeOfOwner.Avatar;
                
                // Only Player owners look further at weapon or body equipment. If the parent has
                // both, BodyEquipment wins because it is checked second.
                switch (RelativeAvatar.ClassType)
                {
                    case BasicAvatar.TypeOfClass.Player:
                        if (motherPro.RelativeWeapon) {
                            OwnerType = TypeOfOwner.Weapon;
                            RelativeWeapon = motherPro.RelativeWeapon;
                            if (motherPro.RelaWLaunchAct) {
                                RelaWLaunchAct = motherPro.RelaWLaunchAct;
                            }
                            SpawnWithOverHeat = RelativeWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat ? true : false;
                        }
                          
                        if (motherPro.RelativeBodyEq) {
                            OwnerType = TypeOfOwner.BodyEquipment;
                            RelativeBodyEq = motherPro.RelativeBodyEq;
                            if (motherPro.RelaBELaunchAct) {
                                RelaBELaunchAct = motherPro.RelaBELaunchAct;
                            }
                        }
                            
                        break;
                }
            } else if (motherPro.RelativeTrap) {
                // A trap parent with no avatar passes on its trap and launch action.
                RelativeTrap = motherPro.RelativeTrap;
                RelaTrapLaunchAct = motherPro.RelaTrapLaunchAct;
                OwnerType = TypeOfOwner.Trap;
            }
           
            ProjectileCamp = motherPro.ProjectileCamp;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();
            
            OriProDamage = motherPro.CurProDmg;
            OriProSpeed = motherPro.CurProSpd;
            CurCritChance = motherPro.CurCritChance;
            CurProLifeTime = motherPro.CurProLifeTime;
            CurHitForceV = motherPro.CurHitForceV;
            CurHitBackTime = motherPro.CurHitBackTime;
            
            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;

            if (motherPro.IsCritThisTime) {
                m_CritThisTime = true;
            }

            // False skips the crit roll so the child's damage is not multiplied a second time.
            AfterAssignedCurProp(false);
        }

        /// <summary>
        /// Copies only the weapon and body-equipment links that are set on the other projectile.
        /// OwnerType and camp stay unchanged, so hit hooks keep following this projectile's own
        /// OwnerType.
        /// </summary>
        public virtual void InheritOwnerFromTriggeredPro(BasicProjectile thePro) {
            if (thePro.RelativeWeapon) {
                RelativeWeapon = thePro.RelativeWeapon;
            }
            
            if (thePro.RelativeBodyEq) {
                RelativeBodyEq = thePro.RelativeBodyEq;
            }
        }

        /// <summary>
        /// A weapon-stat projectile fired for an automata. The camp is always PlayerPro, and the
        /// render order follows the automata's RelativeAvatar because OwnerType is Avatar.
        /// </summary>
        public virtual void InitWProDataByAutomata(Weapon.BasicWeapon w, Automata am) {
            RelativeAvatar = am.RelativeAvatar;
            OwnerType = TypeOfOwner.Avatar;
            ProjectileCamp = CampOfProjectile.PlayerPro;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();
            MyBasicInitDataByW(w);
        }

        /// <summary>
        /// Like InitDataByWeapon, but owned by an ability action. abAct.RelativeAb must be set
        /// because its owner avatar is read without a null check.
        /// </summary>
        public virtual void InitWProByAbAction(Weapon.BasicWeapon w, AbActLaunchProjectile abAct) {
            RelaPAbLaunchAct = abAct;
            RelativeAvatar = abAct.RelativeAb.MyAvaOwner;
            OwnerType = TypeOfOwner.PAbAct;
            ProjectileCamp = CampOfProjectile.PlayerPro;
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();
            MyBasicInitDataByW(w);
        }

        /// <summary>
        /// Trap init uses this prefab's ExtraOri values as the projectile's stats unchanged and
        /// skips the crit roll. The caller decides the camp.
        /// </summary>
        public virtual void InitDataByTrap(CampOfProjectile projectileCamp, BasicTrap relativeTrap, 
            AbActTrapLaunchProjectile act) {
            OwnerType = TypeOfOwner.Trap;
            ProjectileCamp = projectileCamp;
            RelativeTrap = relativeTrap;
            RelaTrapLaunchAct = act;
            
            AssignRenderSortIndex();
            AssignProjectileCamp();
            GeneralProCheck();
            // Trap stats have no owner to merge with, so the prefab values are final.
            OriProDamage = ExtraOriDmg;
            OriProSpeed = ExtraOriProSpd;
            CurCritChance = ExtraOriCritChance;
            CurProLifeTime = ExtraOriProLifeTime;
            CurHitForceV = ExtraOriHitForceV;
            CurHitBackTime = ExtraOriHitTime;

            CurProDmg = OriProDamage;
            CurProSpd = OriProSpeed;
            AfterAssignedCurProp(false);
        }

        /// <summary>
        /// Shared tail of every init. It runs once owner, camp and stats are in place, because the
        /// crit roll, passive binding and spawn-overlap hit below all read them.
        /// </summary>
        protected void AfterAssignedCurProp(bool ifNeedCheckCrit)
        {
            m_TimeScaleParam = 1;
            // Guards the damage-ratio division when the base damage is 0.
            if (OriProDamage == 0)
            {
                CurPropRate_Dmg = 1;
            }
            else
            {
                CurPropRate_Dmg = CurProDmg / OriProDamage;
            }
            //检验暴击
            if (ifNeedCheckCrit)
            {
                // The crit roll runs before the overlap probe so any hit made at spawn already
                // uses the crit damage.
                CheckIfCritical(CurCritChance);
            }

            // Passives are bound to the owner before RayDetectCheckWhenInit, which may already
            // fire hit actions.
            ActiveLocalPrefabTPAb();

            // Does nothing for collider-based projectiles.
            RayDetectCheckWhenInit();

            // The spawn sound plays once at the spawn point; a looping sound, if set, follows the
            // projectile until end of life.
            if (OnceSFXPreOnSpawn) {
                OnceSFXOnSpawn = AudioManager.PlaySoundEffect(OnceSFXPreOnSpawn, transform.position);
                OnceSFXOnSpawn.AssignPlayType(SoundEffectObj.TypeOfPlay.Once);
            }
            if (LifeLoopSFXPre) {
                SpawnLifeLoopSFX();
            }
        }
        
        //检验发射物是否发生暴击
        protected void CheckIfCritical(float critChance)
        {
            // Without an owner avatar there is no crit damage multiplier, so the projectile never
            // crits.
            if (RelativeAvatar == null)
            {
                m_CritThisTime = false;
                return;
            }
            // Roll from 0 to 1 compared with the chance: 0.25 crits about a quarter of the time.
            float randomNum = UnityEngine.Random.Range(0.0f, 1);
            if (randomNum <= critChance)
            {
                // Damage is multiplied by the owner's crit multiplier and rounded: 40 with
                // CurCritDmg 1.5 becomes 60.
                CurProDmg = Mathf.RoundToInt(CurProDmg * RelativeAvatar.CurCritDmg);
                m_CritThisTime = true;
            }
            else
            {
                m_CritThisTime = false;
            }
        }

        /// <summary>
        /// Rebuilds TargetLayer from the camp: PlayerPro gives 1&lt;&lt;12 (4096), EnermyPro
        /// 1&lt;&lt;10 (1024), and Unallied both (5120).
        /// </summary>
        protected void AssignProjectileCamp()
        {
            switch (ProjectileCamp)
            {
                case CampOfProjectile.PlayerPro:
                    TargetLayer = 1 << 12;
                    break;
                case CampOfProjectile.EnermyPro:
                    TargetLayer = 1 << 10;
                    break;
                case CampOfProjectile.Unallied:
                    TargetLayer = 1 << 10 | 1 << 12;
                    break;
            }
            // Adding the owner's own layer lets the projectile reach its own side, which
            // OnTriggerEnter then routes to the owner-layer actions. RelativeAvatar must be set
            // when this flag is on.
            if (CheckOwnerLayer)
            {
                TargetLayer = TargetLayer | 1 << RelativeAvatar.gameObject.layer;
            }
        }

        //根据拥有者决定发射物的渲染层级
        protected virtual void AssignRenderSortIndex()
        {
            // The renderer may not have been cached yet when an init runs, so it is fetched here
            // from MySprite.
            if (MySpriteRenderer == null && MySprite != null)
            {
                MySpriteRenderer = MySprite.GetComponent<SpriteRenderer>();
            }

            if (!MySpriteRenderer)
            {
                return;
            }

            // Places the projectile above its owner's sprite: weapon order plus 10, for example
            // 100 gives 110, and avatar, ability, body-equipment or trap order plus 5. The
            // reference for the current OwnerType must be set.
            switch (OwnerType)
            {
                case TypeOfOwner.Weapon:
                    MySpriteRenderer.sortingOrder = RelativeWeapon.MySpriteRender.sortingOrder + 10;
                    break;
                case TypeOfOwner.Avatar:
                case TypeOfOwner.PAbAct:
                    MySpriteRenderer.sortingOrder = RelativeAvatar.BaseSprite.sortingOrder + 5;
                    break;
                case TypeOfOwner.BodyEquipment:
                    MySpriteRenderer.sortingOrder = RelativeBodyEq.MySpriteRender.sortingOrder + 5;
                    break;
                case TypeOfOwner.Trap:
                    MySpriteRenderer.sortingOrder = RelativeTrap.BaseSprite.sortingOrder + 5;
                    break;
            }
        }

        /// <summary>
        /// No-op without a sprite renderer. Update calls it every frame while render sync is
        /// active.
        /// </summary>
        public virtual void ChangeRenderSortIndex(int index)
        {
            if (MySpriteRenderer == null)
            {
                return;
            }
            MySpriteRenderer.sortingOrder = index;
        }

        /// <summary>
        /// Adds or subtracts a positive rate from DmgExtraChangeRate and scales CurProDmg by
        /// new/old. With the rate at 1, Increase 0.5 makes it 1.5 and 20 damage 30; a following
        /// Reduce 0.5 makes it 1.0 and 30 becomes 20. Damage is clamped to the owner's limits,
        /// which needs RelativeAvatar.
        /// </summary>
        public virtual void UpdateProDmgByRate(TypeOfProExtraRate extraRateType, float rate)
        {
            float prevDmgRate = DmgExtraChangeRate;
            // A rate of 0 or less leaves the multiplier alone; the step ratio is then 1 and the
            // call only re-clamps damage.
            if (rate > 0) {
                switch (extraRateType) {
                    case TypeOfProExtraRate.Increase:
                        DmgExtraChangeRate = DmgExtraChangeRate + rate;
                        break;
                    case TypeOfProExtraRate.Reduce:
                        DmgExtraChangeRate = DmgExtraChangeRate - rate;
                        break;
                    default:
                        break;
                }
            }

            // When the old rate was 0 the ratio would divide by zero, so the new rate itself
            // becomes the step.
            float stepDmgRate = prevDmgRate != 0 ? DmgExtraChangeRate / prevDmgRate : DmgExtraChangeRate;
            CurPropRate_Dmg *= stepDmgRate;
            // Rounded to whole damage before clamping.
            tempProDmg = Mathf.RoundToInt(CurProDmg * stepDmgRate);
            CurProDmg = CheckCurDmgInLimit(tempProDmg);
        }

        /// <summary>
        /// Speed counterpart of UpdateProDmgByRate, with the same additive rate, new/old step and
        /// owner clamp, but no running product like CurPropRate_Dmg.
        /// </summary>
        public virtual void UpdateProSpdByRate(TypeOfProExtraRate extraRateType, float rate)
        {
            float prevSpdRate = SpdExtraChangeRate;
            if (rate > 0) {
                switch (extraRateType) {
                    case TypeOfProExtraRate.Increase:
                        SpdExtraChangeRate = SpdExtraChangeRate + rate;
                        break;
                    case TypeOfProExtraRate.Reduce:
                        SpdExtraChangeRate = SpdExtraChangeRate - rate;
                        break;
                    default:
                        break;
                }
            }

            float stepSpdRate = prevSpdRate != 0 ? SpdExtraChangeRate / prevSpdRate : SpdExtraChangeRate;
            tempProSpd = CurProSpd * stepSpdRate;
            CurProSpd = CheckCurSpdInLimit(tempProSpd);

        }
        /// <summary>
        /// Clamps damage into the owner avatar's DamageValueLowerLim..DamageValueUpperLim. With
        /// limits 1 and 999, 1200 becomes 999 and 0 becomes 1.
        /// </summary>
        protected int CheckCurDmgInLimit(int tempDmgV)
        {
            int newDmgValue;
            if (tempDmgV > RelativeAvatar.DamageValueUpperLim)
            {
                newDmgValue = RelativeAvatar.DamageValueUpperLim;
            }
            else if (tempDmgV < RelativeAvatar.DamageValueLowerLim)
            {
                newDmgValue = RelativeAvatar.DamageValueLowerLim;
            }
            else
            {
                newDmgValue = tempDmgV;
            }
            return newDmgValue;
        }

        /// <summary>
        /// Clamps speed into the owner's ProSpdLowerLim..ProSpdUpperLim in the same way.
        /// </summary>
        protected float CheckCurSpdInLimit(float tempSpd)
        {
            float newSpdValue;
            if (tempSpd > RelativeAvatar.ProSpdUpperLim)
            {
                newSpdValue = RelativeAvatar.ProSpdUpperLim;
            }
            else if (tempSpd < RelativeAvatar.ProSpdLowerLim)
            {
                newSpdValue = RelativeAvatar.ProSpdLowerLim;
            }
            else
            {
                newSpdValue = tempSpd;
            }
            return newSpdValue;
        }

        /// <summary>
        /// Per-spawn normalization of intrinsic properties. Both changes write the serialized
        /// fields, so they persist on the instance.
        /// </summary>
        protected void InitSpecialPropertyOnSpawned() {
            if (OriMaxBounceTimes < 1)
            {
                OriMaxBounceTimes = 1;
            }
            CurMaxBounceTimes = OriMaxBounceTimes;

            // Melee projectiles that are not laser rays always pierce and ignore forced movement.
            if (ProjectileType == BasicProjectile.TypeOfProjectile.MeleeRange && !IsLaserRayPro)
            {
                CanThrough = true;
                CanBeForcedToMove = false;
            }
        }

        //检验角色是否拥有发射物弹射相关被动，动态改变bool值
        public void CheckBouncePermitPAb() {
            // Only Player-class owners are checked. For other owners the permission stays false as
            // OnDespawned left it. The owner must also carry a Player component holding
            // ProBouncePAbList.
            if (!RelativeAvatar) {
                return;
            }
            if (RelativeAvatar.ClassType != BasicAvatar.TypeOfClass.Player) {
                return;
            }

            // Any entry in the player's bounce list is enough; the entries themselves are not
            // inspected.
            if (RelativeAvatar.GetComponent<Player>().ProBouncePAbList.Count > 0) {
                ToggleProBounceByOutside(true);
            } else {
                ToggleProBounceByOutside(false);
            }
        }

        /// <summary>
        /// Same rule as CheckBouncePermitPAb, using the player's ProThroughPAbList.
        /// </summary>
        public void CheckThroughPermitPAb() {
            if (!RelativeAvatar) {
                return;
            }
            if (RelativeAvatar.ClassType != BasicAvatar.TypeOfClass.Player) {
                return;
            }

            if (RelativeAvatar.GetComponent<Player>().ProThroughPAbList.Count > 0)
            {
                ToggleProThroughByOutside(true);
            }
            else {
                ToggleProThroughByOutside(false);
            }
        }

        /// <summary>
        /// Permission can only be granted when CanBeChangedBounce allows it; turning it off always
        /// succeeds.
        /// </summary>
        public void ToggleProBounceByOutside(bool toggle) {
            if (toggle) {
                BouncePermitByOutside = CanBeChangedBounce ? true : false;
            } else
            {
                BouncePermitByOutside = false;
            }
        }

        public void ToggleProThroughByOutside(bool toggle) {
            if (toggle) {
                ThroughPermitByOutside = CanBeChangedThrough ? true : false;
                
            } else
            {
                ThroughPermitByOutside = false;
            }
        }

        /// <summary>
        /// Tracking counterpart: granted only when CanBeChangedTrack allows it.
        /// </summary>
        public void ToggleProTrackByOutside(bool toggle) {
            if (toggle) {
                TrackPermitByOutside = CanBeChangedTrack ? true : false;
            } else {
                TrackPermitByOutside = false;
            }
        }

        /// <summary>
        /// Caps the bounce budget at 4 for this life. Values below 1 are stored unchanged, and
        /// OnSpawned restores OriMaxBounceTimes next life.
        /// </summary>
        public virtual void AssginBounceEffect(int maxtimes) {
            if (maxtimes > 4)
            {
                maxtimes = 4;
            }
            CurMaxBounceTimes = maxtimes;
        }

        /// <summary>
        /// Ignored when the projectile is not working, not spawned, or a laser. Target must not be
        /// null. The turn rate and delay are stored and DelayTrackTimer starts, but turning happens
        /// only if CanTrack or TrackPermitByOutside is true when ProjectileMovement runs.
        /// </summary>
        public virtual void AssignTrackData(Transform target ,float rotateSpd, float delayTime) {
            if (!IsWorking || ProSpawnState != StateOfProSpawn.Spawned)
            {
                return;
            }
            if (IsLaserRayPro)
            {
                return;
            }
            CurTrackObj = target;
            CurTrackAva = target.GetComponent<BasicAvatar>();
            TrackRotateSpd = rotateSpd;
            TrackDelayTime = delayTime;
            m_TrackCurTime = 0;

            // Each call starts its own delay coroutine, and m_canStartTrack drops to false at once
            // until that delay ends.
            StartCoroutine(DelayTrackTimer());
        }

        /// <summary>
        /// Holds tracking off for TrackDelayTime seconds; a delay of 0 still waits until the next
        /// frame.
        /// </summary>
        IEnumerator DelayTrackTimer() {
            m_canStartTrack = false;
            yield return new WaitForSeconds(TrackDelayTime);
            m_canStartTrack = true;
        }

        //拥有者触发性被动执行
        protected void ActiveLocalPrefabTPAb() {
            // Binds every entry of the four local lists to the owner. Avatar-like owners use
            // InitByLocPrefab<BasicAvatar> with RelativeAvatar, and traps use
            // InitByLocPrefab<BasicTrap> with RelativeTrap.
            switch (OwnerType) {
                case TypeOfOwner.Weapon:
                case TypeOfOwner.Avatar:
                case TypeOfOwner.BodyEquipment:
                case TypeOfOwner.PAbAct:
                    for (int i = 0; i < OnHitLocalPAbList.Count; i++)
                    {
                        OnHitLocalPAbList[i].InitByLocPrefab<BasicAvatar>(RelativeAvatar);
                    }

                    for (int i = 0; i < OnHitAandOLocalPAbList.Count; i++)
                    {
                        OnHitAandOLocalPAbList[i].InitByLocPrefab<BasicAvatar>(RelativeAvatar);
                    }

                    for (int i = 0; i < OnProRecyclePAbList.Count; i++)
                    {
                        OnProRecyclePAbList[i].InitByLocPrefab<BasicAvatar>(RelativeAvatar);
                    }

                    for (int i = 0; i < OnDmgAvaLocPAbList.Count; i++)
                    {
                        OnDmgAvaLocPAbList[i].InitByLocPrefab<BasicAvatar>(RelativeAvatar);
                    }
                    break;
                // Trap-owned projectiles bind to the trap instead of an avatar.
                case TypeOfOwner.Trap:
                    for (int i = 0; i < OnHitLocalPAbList.Count; i++)
                    {
                        OnHitLocalPAbList[i].InitByLocPrefab<BasicTrap>(RelativeTrap);
                    }

                    for (int i = 0; i < OnHitAandOLocalPAbList.Count; i++)
                    {
                        OnHitAandOLocalPAbList[i].InitByLocPrefab<BasicTrap>(RelativeTrap);
                    }

                    for (int i = 0; i < OnProRecyclePAbList.Count; i++)
                    {
                        OnProRecyclePAbList[i].InitByLocPrefab<BasicTrap>(RelativeTrap);
                    }

                    for (int i = 0; i < OnDmgAvaLocPAbList.Count; i++)
                    {
                        OnDmgAvaLocPAbList[i].InitByLocPrefab<BasicTrap>(RelativeTrap);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Takes the last collider of ProjCollList as the main collider and records its concrete
        /// type for radius changes. The list must not be empty.
        /// </summary>
        protected virtual void InitColliderStuff()
        {
            m_trailRenderer = GetComponent<TrailRenderer>();
            Collider[] colliders = ProjCollList.ToArray();
            // The type name is read from the last element before the null check below, so that
            // element must exist.
            string type = colliders[colliders.Length - 1].GetType().ToString();
            MyNormalCollider = colliders[colliders.Length - 1];
            if (MyNormalCollider) {
                type = MyNormalCollider.GetType().ToString();
            }
            // Only sphere, box and capsule are recognized; other types leave m_ColliderType
            // UNDEFINED.
            switch (type)
            {
                case "UnityEngine.SphereCollider":
                    {
                        m_ColliderType = EColliderType.SPHERE;
                        break;
                    }
                case "UnityEngine.BoxCollider":
                    {
                        m_ColliderType = EColliderType.BOX;
                        break;
                    }
                case "UnityEngine.CapsuleCollider":
                    {
                        m_ColliderType = EColliderType.CAPSULE;
                        break;
                    }
            }    
            // Enabling here also fires OnOpenCollisionEvent for any subscriber present at Awake.
            ToggleProCollision(true);
        }

        /// <summary>
        /// Raised by ToggleProCollision when the main collider is turned on or off.
        /// </summary>
        public event OpenCollisionHandle OnOpenCollisionEvent;
        public event CloseCollisionHandle OnCloseCollisionEvent;

        /// <summary>
        /// Resizes the main collider for sphere and capsule types; box and unrecognized types are
        /// left untouched.
        /// </summary>
        public virtual void AssignColliderRadius(float radius) {
            switch (m_ColliderType) {
                case EColliderType.SPHERE:
                    (MyNormalCollider as SphereCollider).radius = radius;
                    break;
                case EColliderType.CAPSULE:
                    (MyNormalCollider as CapsuleCollider).radius = radius;
                    break;
                case EColliderType.UNDEFINED:

                    break;
                default:
                    break;
            }
        }
        //切换碰撞器组件的触发状态
        public virtual void ToggleProCollision(bool toggle) {
            // Only MyNormalCollider is switched; other colliders in ProjCollList keep their state.
            MyNormalCollider.enabled = toggle;
            if (toggle) {
                if (OnOpenCollisionEvent != null) {
                    OnOpenCollisionEvent();
                }
            } else {
                // Closing forgets all avatars and bunkers hit so far, so reopening lets the same
                // targets be hit again.
                CleanImpactInfo();
                if (OnCloseCollisionEvent != null) {
                    OnCloseCollisionEvent();
                }
            }
        }

        /// <summary>
        /// Only MeleeRange projectiles can follow. The offset is captured at call time: projectile
        /// at (5,2) and target at (3,2) give (2,0), keeping the projectile 2 units to the right of
        /// the target.
        /// </summary>
        public void StartFollowTargetTrans(Transform targetTrans) {
            if (ProjectileType != TypeOfProjectile.MeleeRange)
            {
                return;
            }
            m_IfFollowATrans = true;
            m_targetFollowTrans = targetTrans;
            // While following, ProjectileMovement returns early, and
            // SyncTransformWithATransOnFixUpdate places the projectile each fixed step.
            m_FollowRelativeVec = transform.position - targetTrans.position;
        }

        /// <summary>
        /// A tracking projectile refuses facing sync, because tracking already steers its rotation.
        /// </summary>
        public void StartSyncTowardWithATrans(Transform targetTrans) {
            if (CurTrackObj) {
                m_IfSyncTowardATrans = false;
                return;
            }
            m_IfSyncTowardATrans = true;
            m_syncTowardTargetTrans = targetTrans;
        }

        /// <summary>
        /// Update applies the sort order every frame while the target object exists.
        /// </summary>
        public void SyncRenderSortWithTargetObj(BasicObj targetObj, EffectAnimObj.TypeOfSyncWithObjSort type) {
            IfSyncRenderSortWithAnObj = true;
            SyncRenderSortObj = targetObj;
            SyncRSortType = type;
        }

        /// <summary>
        /// Order per fixed step: queued wall contacts are resolved by ObsReflect first so a
        /// reflection applies before moving, then the lifetime check, then movement, and last the
        /// follow and facing sync, which override movement.
        /// </summary>
        protected virtual void FixedUpdate() {

            ObsReflect();

            OnLifeTimeUpdate();

            ProjectileMovement();

            SyncTransformWithATransOnFixUpdate();
        }

        /// <summary>
        /// Runs the update-begin actions, then refreshes animator state and the synced render
        /// order, only while working.
        /// </summary>
        protected virtual void Update() {
            if (!IsWorking) {
                return;
            }
            // Only actions with WorkFlag set run.
            for (int i = 0; i < TriggerOnUpdateBegin.Count; i++) {
                if (TriggerOnUpdateBegin[i].WorkFlag)
                {
                    TriggerOnUpdateBegin[i].OnUpdateBegin();
                }
            }
            if (MySprite != null)
            {
                if (ProjectileAnim != null && ProjectileAnim.isActiveAndEnabled && ProjectileAnim.runtimeAnimatorController)
                {
                    ProjAnimStateInfo = ProjectileAnim.GetCurrentAnimatorStateInfo(0);
                }
                // CoverTarget keeps the sprite 5 orders above the target's base sprite and
                // UnderTarget 5 below it; the other sync types change nothing here.
                if (IfSyncRenderSortWithAnObj && SyncRenderSortObj) {
                    switch (SyncRSortType) {
                        case EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget:
                            ChangeRenderSortIndex(SyncRenderSortObj.BaseSprite.sortingOrder + 5);
                            break;
                        case EffectAnimObj.TypeOfSyncWithObjSort.UnderTarget:
                            ChangeRenderSortIndex(SyncRenderSortObj.BaseSprite.sortingOrder - 5);
                            break;
                    }
                }
            }
            
        }
        
        /// <summary>
        /// Moves the projectile one fixed step along transform.right. Collider-based projectiles
        /// simply translate. Ray-based ones first check for avatars overlapping the current
        /// position, then either sweep a single centered ray when a ray start point is inside an
        /// obstacle, or sweep the two body rays through CompleteRayDetect, and resolve hits before
        /// deciding where the step ends.
        /// </summary>
        protected virtual void ProjectileMovement() {
            if (!CanMove)
            {
                return;
            }
            if (!IsWorking)
            {
                return;
            }
            // A following projectile is placed by SyncTransformWithATransOnFixUpdate instead.
            if (m_IfFollowATrans) {
                return;
            }

            switch (ProSelfMovePermit)
            {
                case TypeOfProSelfMove.FreeSelfMove:
                    // Turning happens before the sweep so the rays use this step's new facing.
                    if (CanTrack || TrackPermitByOutside) {
                        UpdateTrackTowardVec();
                    }
                    // Ray-detect projectiles need both RayDe1Center and RayDe2Center assigned.
                    if (UseRayDetect)
                    {
                        // Half-extents of 1e-7 on x and y and 1 on z make each CheckBox a thin
                        // line through a ray start point along z. It reports whether that point
                        // sits inside a ReflectionLayer collider.
                        Vector3 boxArea = new Vector3(0.0000001f, 0.0000001f, 1);
                        bool isRay1DetectObs = Physics.CheckBox(RayDe1Center.position, boxArea, transform.rotation, ReflectionLayer);
                        bool isRay2DetectObs = Physics.CheckBox(RayDe2Center.position, boxArea, transform.rotation, ReflectionLayer);
                        // When a start point is inside an obstacle, the body rays would begin
                        // inside it, so the single ray from the pivot is used instead.
                        m_ObsCheckedFlag = isRay1DetectObs || isRay2DetectObs;
                        //追加复数轮次内反复检测到的目标
                        for (int i = 0; i < RepateTarget.Count; i++) {
                            if (!FinalHitThroughGoList.Contains(RepateTarget[i])) {
                                FinalHitThroughGoList.Add(RepateTarget[i]);
                            }
                        }
                        // Repeated targets are merged back into the Final list before the overlap
                        // check, so avatars still overlapping from the previous step are treated
                        // as handled.
                        RepateTarget.Clear();
                        // Same zero-width box as the spawn probe, here testing only TargetLayer,
                        // to catch avatars already overlapping the pivot that a forward ray from
                        // it may not report.
                        Collider[] closetCollis = Physics.OverlapBox(transform.position, new Vector3(0, 0, 2), transform.rotation, TargetLayer);
                        if (closetCollis.Length != 0) {
                            int curMask = 0;
                            for (int i = 0; i < closetCollis.Length; i++) {
                                curMask = 1 << closetCollis[i].gameObject.layer;
                                if ((curMask & TargetLayer) == curMask) {
                                    BasicAvatar impactTarget = closetCollis[i].gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                                    if (impactTarget.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead
                                        || impactTarget == IgnoredAva)
                                    {
                                        continue;
                                    }
                                    // Already-handled avatars are recorded as repeats; new ones
                                    // fire target actions at the closest point and are added to
                                    // the Final lists.
                                    if (FinalHitThroughGoList.Contains(impactTarget.gameObject))
                                    {
                                        RepateTarget.Add(impactTarget.gameObject);
                                    }
                                    else {
                                        Vector3 hitPos = closetCollis[i].ClosestPoint(transform.position);
                                        TriggerActionByHitTargetLayer(impactTarget, hitPos);
                                        FinalHitThroughGoList.Add(impactTarget.gameObject);
                                        FinalHitThroughPosList.Add(hitPos);
                                    }
                                    // A non-piercing projectile that overlaps a live target
                                    // returns before moving, so it stays in place this step.
                                    bool isThrough = CanThrough || (CanBeChangedThrough && ThroughPermitByOutside);
                                    if (!isThrough)
                                    {
                                        return;
                                    }
                                }
                            }
                        }
                        // Single-ray path for a projectile whose start point is inside an
                        // obstacle.
                        if (m_ObsCheckedFlag) {
                            m_FinalRayDetected = false;
                            Debug.DrawRay(transform.position, transform.right * CurProSpd * Time.fixedDeltaTime, Color.red);
                            // The sweep covers one step's travel: 30 units/s times 0.02 s is 0.6
                            // units. Hits are sorted by distance because RaycastAll returns them
                            // unordered.
                            RaycastHit[] ray = Physics.RaycastAll(transform.position, transform.right,
                                CurProSpd * Time.fixedDeltaTime, RayDetectLayer).OrderBy(h => h.distance).ToArray();
                            // Nothing ahead: hit history and last obstacle are cleared and the
                            // full step is taken.
                            if (ray.Length == 0) {
                                FinalHitThroughGoList.Clear();
                                FinalHitThroughPosList.Clear();
                                m_ObsLastImpact = null;
                                transform.position += transform.right * CurProSpd * Time.fixedDeltaTime * m_TimeScaleParam;
                                return;
                            }
                            // Cleared so the move choice below sees only hits found in this scan.
                            m_NextHitGO = null;
                            bool isFinal = false;
                            // Same piercing rule as the overlap check above: CanThrough, or
                            // outside permission with CanBeChangedThrough.
                            bool isThrough = CanThrough || (ThroughPermitByOutside && CanBeChangedThrough);

                            //预先把实物对象过滤一遍，否则会在有多名目标角色一起连成一串时bug
                            HashSet<BasicAvatar> hasCountedAva = new HashSet<BasicAvatar>();
                            // Walks the hits nearest first. Obstacles stop the scan at once.
                            // Avatars and opposing projectiles become the next hit and stop it
                            // unless piercing, and breakables are only recorded.
                            for (int i = 0; i < ray.Length; i++) {
                                if (ray[i].collider.gameObject.layer == 11) {
                                    if (ray[i].collider.gameObject.CompareTag("TerrainObs") 
                                        || ray[i].collider.gameObject.CompareTag("Bunker")) {
                                        // A bunker fires the bunker actions as soon as the ray
                                        // reaches it. A terrain obstacle equal to m_ObsLastImpact
                                        // is skipped so the wall just left is not hit again.
                                        if (ray[i].collider.gameObject.tag == "Bunker") {
                                            TriggerActionByHitBunker(ray[i].collider.gameObject.GetComponent<IBreakableObj>(), transform.position,
                                                MySpriteRenderer.sortingOrder);
                                        } else if (m_ObsLastImpact && m_ObsLastImpact == ray[i].collider.transform.gameObject) {
                                            continue;
                                        }
                                        // The first obstacle that is not skipped becomes the next
                                        // hit and ends the scan, so nothing behind a wall is
                                        // recorded.
                                        m_NextHitGO = ray[i].collider.transform.gameObject;
                                        m_NextCorrectedPos = ray[i].point;
                                        m_NextHitP = ray[i];
                                        m_ObsLastImpact = m_NextHitGO;
                                        m_SingleRayList.Add(ray[i]);
                                        break;
                                    }
                                }
                                if ((1 << ray[i].collider.transform.gameObject.layer & TargetLayer.value) 
                                    == (1 << ray[i].collider.transform.gameObject.layer)) {
                                    BasicAvatar impactTarget = ray[i].collider.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                                    if (impactTarget.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead
                                        || impactTarget == IgnoredAva) {
                                        continue;
                                    }
                                    // An avatar handled in an earlier step is noted as a repeat
                                    // and not hit again.
                                    if (FinalHitThroughGoList.Contains(impactTarget.gameObject))
                                    {
                                        RepateTarget.Add(impactTarget.gameObject);
                                        continue;
                                    }
                                    // An avatar can have several colliders along one ray;
                                    // hasCountedAva keeps only its nearest one.
                                    if (hasCountedAva.Contains(impactTarget)) {
                                        continue;
                                    }

                                    hasCountedAva.Add(impactTarget);
                                    m_SingleRayList.Add(ray[i]);
                                    m_NextCorrectedPos = ray[i].point;
                                    m_NextHitP = ray[i];
                                    m_NextHitGO = impactTarget.gameObject;
                                    isFinal = true;
                                } else if (ray[i].collider.transform.gameObject.layer == 8 && HurtHostileProLv != LvOfHurtToHostilePro.Null) {
                                    // A projectile hit with Lv1, or with a same-camp Lv2
                                    // projectile, still becomes the next hit and marks the scan
                                    // final, but is not added to the list of hits to process.
                                    BasicProjectile hostilePro = ray[i].collider.transform.GetComponent<ProCollider>().RelativePro;
                                    if (!hostilePro) {
                                        continue;
                                    }
                                    bool isOk = false;
                                    switch (HurtHostileProLv) {
                                        case BasicProjectile.LvOfHurtToHostilePro.Lv1:
                                            break;
                                        case BasicProjectile.LvOfHurtToHostilePro.Lv2:
                                            isOk = true;
                                            break;
                                        default:
                                            break;
                                    }
                                    // Only a Lv2 hit on a projectile of another camp is handed to
                                    // the hit handlers.
                                    if (isOk && hostilePro.ProjectileCamp != ProjectileCamp) {
                                        m_SingleRayList.Add(ray[i]);
                                    }
                                    m_NextCorrectedPos = ray[i].point;
                                    m_NextHitGO = hostilePro.gameObject;
                                    m_NextHitP = ray[i];
                                    isFinal = true;
                                } else if (ray[i].collider.transform.gameObject.layer == 20
                                    && ray[i].collider.transform.GetComponent<BreakAbleGizmos>()) {
                                    // Breakable gizmos are listed for damage but do not end the
                                    // scan.
                                    m_SingleRayList.Add(ray[i]);
                                }
                                // Non-piercing projectiles stop at the first avatar or projectile.
                                if (isFinal && !isThrough) {
                                    break;
                                }
                            }
                            // The Final lists are rebuilt from this scan's hits. Target-layer
                            // colliders are stored as their avatar's GameObject and all other
                            // colliders as their own GameObject.
                            FinalHitThroughGoList.Clear();
                            FinalHitThroughPosList.Clear();
                            GameObject tempGO = null;
                            for (int i = 0; i < m_SingleRayList.Count; i++) {
                                int curMask = 1 << m_SingleRayList[i].collider.gameObject.layer;
                                // Uses the same layer-mask test as the rest of the class.
                                tempGO = ((curMask & TargetLayer.value) == curMask)
                                    ? m_SingleRayList[i].collider.GetComponent<AvaSelfCollDetecter>().RelativeAva.gameObject
                                    : m_SingleRayList[i].collider.gameObject;
                                FinalHitThroughGoList.Add(tempGO);
                                FinalHitThroughPosList.Add(m_SingleRayList[i].point);
                            }
                            m_SingleRayList.Clear();
                            // Processes the collected hits before the position is resolved below.
                            OnHitTargetByRay();

                            // Where the step ends: nothing hit gives the full step with time
                            // scale, an obstacle snaps to the hit point and runs obstacle
                            // handling, piercing gives a full step without time scale, and
                            // anything else snaps to the hit.
                            if (!m_NextHitGO) {
                                m_ObsLastImpact = null; //无法进入碰撞判定时，另外清除
                                transform.position += CurProSpd * Time.fixedDeltaTime * transform.right * m_TimeScaleParam;
                            } else if (m_NextHitGO.layer == 11) {
                                // The obstacle handler after the snap may reflect the projectile
                                // or end it.
                                transform.position = m_NextCorrectedPos;
                                OnHitObsByRay();
                            } else if (isThrough) {
                                transform.position += CurProSpd * Time.fixedDeltaTime * transform.right;
                            } else {
                                // A non-piercing hit leaves the projectile exactly at the contact
                                // point.
                                transform.position = m_NextHitP.point;
                            }
                        }
                        else
                        {
                            // Normal path: both body rays sweep this step's travel and
                            // CompleteRayDetect picks the nearer hit.
                            CompleteRayDetect(RayDe1Center.position, RayDe2Center.position, CurProSpd * Time.fixedDeltaTime);

                            if (m_FinalRayDetected)
                            {
                                // In this branch piercing counts CanThrough or
                                // ThroughPermitByOutside alone, without CanBeChangedThrough.
                                bool isThroughSituation = CanThrough || ThroughPermitByOutside;
                                if (isThroughSituation)
                                {
                                    // A piercing projectile takes the full step and handles every
                                    // listed hit in order.
                                    transform.position += CurProSpd * Time.fixedDeltaTime * m_TimeScaleParam * transform.right;
                                    OnHitTargetByRay();
                                } else if ((1 << m_NextHitGO.layer & TargetLayer.value) == (1 << m_NextHitGO.layer))
                                {
                                    // A non-piercing target hit ends the step at the corrected
                                    // position. The break skips the layer checks below.
                                    transform.position = m_NextCorrectedPos;
                                    OnHitTargetByRay();
                                    break;
                                }

                                // For obstacles, a non-piercing projectile first handles anything
                                // listed in front of the wall, then snaps to the wall.
                                if (m_NextHitGO.layer == 11)
                                {
                                    if (!isThroughSituation)
                                    {
                                        OnHitTargetByRay();
                                    }
                                    transform.position = m_NextCorrectedPos;
                                    // A bunker fires its actions and ends the projectile; other
                                    // obstacles go to OnHitObsByRay, which bounces or ends it.
                                    if (m_NextHitGO.tag == "Bunker")
                                    {
                                        TriggerActionByHitBunker(m_NextHitGO.GetComponent<IBreakableObj>(), m_NextHitP.point,
                                            MySpriteRenderer.sortingOrder);
                                        EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                                    }
                                    else
                                    {
                                        OnHitObsByRay();
                                    }
                                }
                                else if (m_NextHitGO.layer == 16)
                                {
                                    // Layer-16 hits let the projectile continue the full step
                                    // without handling anything.
                                    transform.position += CurProSpd * Time.fixedDeltaTime * m_TimeScaleParam * transform.right;
                                }
                                else if (m_NextHitGO.layer == 8)
                                {
                                    // An opposing projectile stops this one at the corrected
                                    // point; OnHitProByRay decides whether either is destroyed.
                                    transform.position = m_NextCorrectedPos;
                                    OnHitProByRay();
                                }
                                else if (m_NextHitGO.layer == 20 && !isThroughSituation)
                                {
                                    //剩下的是和野草碰撞的情况
                                    transform.position += CurProSpd * Time.fixedDeltaTime * m_TimeScaleParam * transform.right;
                                    // A non-piercing projectile passes breakables but still
                                    // handles the listed hits.
                                    OnHitTargetByRay();
                                }
                            }
                            else
                            {
                                // No hit on either ray: full step, and the last-obstacle memory is
                                // cleared so that wall can be hit again later.
                                transform.position += transform.right * CurProSpd * m_TimeScaleParam * Time.fixedDeltaTime;
                                m_ObsLastImpact = null;
                            }
                        }
                    }
                    else
                    {
                        // Collider-based projectiles simply translate; hits arrive through the
                        // trigger callbacks.
                        transform.position += transform.right * CurProSpd * m_TimeScaleParam * Time.fixedDeltaTime;
                    }
                    
                    break;
                case TypeOfProSelfMove.BanSelfMove:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after movement so following and facing sync have the final say this step. Facing
        /// sync copies the target transform's right vector but yields to tracking.
        /// </summary>
        public virtual void SyncTransformWithATransOnFixUpdate() {
            if (m_IfFollowATrans && ProjectileType == TypeOfProjectile.MeleeRange) {
                transform.position = m_targetFollowTrans.position + m_FollowRelativeVec;
            }
            if (m_IfSyncTowardATrans && !CurTrackObj) {
                SetTowardVec(m_syncTowardTargetTrans.right);
            }
        }

        /// <summary>
        /// Ignored unless CanBeForcedToMove; MeleeRange spawns turn it off. The projectile faces
        /// the push direction and moves velocity * deltaTime along it.
        /// </summary>
        public virtual void BeForcedToMove(Vector3 vec, float velocity) {
            if (!CanBeForcedToMove) {
                return;
            }
            transform.right = vec;
            transform.position += vec * velocity * Time.deltaTime;
        }

        /// <summary>
        /// Turns toward the tracked object by at most the current turn rate each step, in the
        /// z-plane only. A dead tracked avatar freezes the heading. The rate ramps linearly: base
        /// 120 with the default ramp time of 2 gives 144°/s after 1 s, or 2.88° in a 0.02 s step.
        /// </summary>
        protected virtual void UpdateTrackTowardVec()
        {
            if (CurTrackAva && CurTrackAva.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead) {
                return;
            }
            if (CurTrackObj && m_canStartTrack)
            {
                // The z difference is dropped so the turn stays in 2D.
                Vector3 curTowardVec = (CurTrackObj.position - transform.position).normalized;
                Vector3 adjusTowardVec = new Vector3(curTowardVec.x, curTowardVec.y, 0);
                float curAngle = Vector3.Angle(transform.right, adjusTowardVec);
                m_TrackCurTime += Time.deltaTime;
                // The Lerp parameter clamps at 1, so the rate stays at 1.4 times the base once the
                // ramp time has passed.
                float curRotateSpd = Mathf.Lerp(TrackRotateSpd, TrackRotateSpd * 1.4f, m_TrackCurTime / m_TrackASpdChangeTime);
                if (curRotateSpd * Time.deltaTime > curAngle) {
                    curRotateSpd = curAngle;
                }
                // The cross product's z sign picks counter-clockwise or clockwise turning, as in
                // SetTowardVec.
                if (Vector3.Cross(transform.right, adjusTowardVec).z > 0)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z + (curRotateSpd * Time.deltaTime)));
                }
                else
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.z - (curRotateSpd * Time.deltaTime)));
                }
            }
        }

        //执行射线检测，复合身体碰撞箱,与PerRayDetect配合完成复合型射线检测
        protected virtual void CompleteRayDetect(Vector3 startPos01, Vector3 startPos02, float dis)
        {
            // Each ray fills its own nearest hit, corrected point, hit info, detection flag and
            // ordered hit lists.
            PerRayDetect(startPos01, dis, ref m_NextHit01GO, ref m_NextCorrectedPos01, ref m_NextHitP01,
                ref m_HasRay01Detected, HitThroughGoList01, HitThrounghPos01, m_Ray01Dis, 1);

            PerRayDetect(startPos02, dis, ref m_NextHit02GO, ref m_NextCorrectedPos02, ref m_NextHitP02,
                ref m_HasRay02Detected, HitThroughGoList02, HitThrounghPos02, m_Ray02Dis, 2);

            // This step's Final list is rebuilt from the two rays' results.
            FinalHitThroughGoList.Clear();
            FinalHitThroughPosList.Clear();

            // Picks the ray whose hit is nearer to its own start point and converts that hit into
            // a pivot position. Both rays' hits are then merged into the Final lists in distance
            // order.
            if (m_HasRay01Detected || m_HasRay02Detected)
            {

                m_FinalRayDetected = true;
                // 10000 stands for "no hit" so a detected ray always wins the comparison.
                float ray01SqrDis = m_HasRay01Detected ? Vector3.SqrMagnitude(m_NextCorrectedPos01 - startPos01) : 10000;
                float ray02SqrDis = m_HasRay02Detected ? Vector3.SqrMagnitude(m_NextCorrectedPos02 - startPos02) : 10000;
                Transform curRayCenter;
                Vector3 curCorectedHalfPos;
                // On equal distances ray 2 is chosen.
                if (ray01SqrDis < ray02SqrDis)
                {
                    m_NextHitGO = m_NextHit01GO;
                    m_NextHitP = m_NextHitP01;
                    curRayCenter = RayDe1Center;
                    curCorectedHalfPos = m_NextCorrectedPos01;
                }
                else
                {
                    m_NextHitGO = m_NextHit02GO;
                    m_NextHitP = m_NextHitP02;
                    curRayCenter = RayDe2Center;
                    curCorectedHalfPos = m_NextCorrectedPos02;
                }

                // Distance of the chosen ray's start from the pivot along local x, used to move
                // the hit point back onto the pivot.
                float raySrtingPos = Mathf.Abs(curRayCenter.localPosition.x);
                // Angle between the backward direction and the surface normal: 0 for a head-on
                // hit, larger for glancing hits.
                float hitAngle = Vector3.Angle(-transform.right, m_NextHitP.normal);
                // Starts with a 0.01 pull-back so the pivot stops just short of the surface.
                float compensateV = -0.01f;
                //检验是否有小于90度的击中情况
                if (hitAngle != 90 && hitAngle != 270)
                {
                    // The tangent term grows with the hit angle. Offset 0.5 at 30° adds about
                    // 0.289, leaving +0.279, which the clamp below turns into 0.
                    compensateV += raySrtingPos * Mathf.Tan(hitAngle * Mathf.Deg2Rad);
                }
                // Only negative values are kept, so the correction can pull back but never push
                // forward; a head-on hit keeps -0.01.
                compensateV = compensateV > 0 ? 0 : compensateV;
                // +1 or -1 depending on whether the projectile is mirrored on x.
                int xAxisPlus = (int)(Mathf.Abs(transform.localScale.x) / transform.localScale.x);
                // Hit point plus pull-back plus the ray offset, signed by mirror and by which ray
                // hit. Ray 1 hitting at (10,0) while facing +x, offset 0.5, unmirrored and head-on
                // gives 10 - 0.01 + 0.5 = (10.49,0).
                m_NextCorrectedPos = curCorectedHalfPos + transform.right * compensateV + transform.right * raySrtingPos * xAxisPlus * (ray01SqrDis < ray02SqrDis ? 1 : -1);
                if (HitThroughGoList01.Count > 0 || HitThroughGoList02.Count > 0)
                {
                    // An object hit by both rays is removed from ray 2's three lists so it is
                    // handled once, keeping ray 1's entry.
                    for (int i = 0; i < HitThroughGoList02.Count; i++)
                    {
                        if (HitThroughGoList01.Contains(HitThroughGoList02[i]))
                        {
                            HitThroughGoList02.RemoveAt(i);
                            HitThrounghPos02.RemoveAt(i);
                            m_Ray02Dis.RemoveAt(i);
                            i--;
                        }
                    }
                    // Two-way merge by distance, as in merge sort; on equal distance ray 1's entry
                    // goes first.
                    while (m_Ray01Dis.Count != 0 && m_Ray02Dis.Count != 0)
                    {
                        if (m_Ray01Dis[0] <= m_Ray02Dis[0])
                        {
                            FinalHitThroughGoList.Add(HitThroughGoList01[0]);
                            FinalHitThroughPosList.Add(HitThrounghPos01[0]);
                            m_Ray01Dis.RemoveAt(0);
                            HitThrounghPos01.RemoveAt(0);
                            HitThroughGoList01.RemoveAt(0);

                        }
                        else
                        {
                            FinalHitThroughGoList.Add(HitThroughGoList02[0]);
                            FinalHitThroughPosList.Add(HitThrounghPos02[0]);
                            m_Ray02Dis.RemoveAt(0);
                            HitThrounghPos02.RemoveAt(0);
                            HitThroughGoList02.RemoveAt(0);
                        }
                    }
                    // Whatever remains on one ray is already sorted and is appended as is.
                    var leftList = m_Ray01Dis.Count == 0 ? HitThroughGoList02 : HitThroughGoList01;
                    var leftPosList = m_Ray01Dis.Count == 0 ? HitThrounghPos02 : HitThrounghPos01;
                    for (int i = 0; i < leftList.Count; i++)
                    {
                        FinalHitThroughGoList.Add(leftList[i]);
                        FinalHitThroughPosList.Add(leftPosList[i]);
                    }
                }
                // The chosen hit, whatever its kind, is remembered so the next scans skip it when
                // it is an obstacle.
                m_ObsLastImpact = m_NextHitGO;
            }
            else
            {
                // With nothing detected, the Final list keeps only this step's repeat targets, so
                // avatars still in the rays stay marked as handled next step.
                m_ObsLastImpact = null;
                m_FinalRayDetected = false;
                FinalHitThroughGoList.Clear();
                FinalHitThroughPosList.Clear();
                for (int i = 0; i < RepateTarget.Count; i++)
                {
                    FinalHitThroughGoList.Add(RepateTarget[i]);
                }
                RepateTarget.Clear();
            }
        }

        //基于射线的检测方式
        protected virtual void PerRayDetect(Vector3 startPos, float dis, 
            ref GameObject nextHitObj, ref Vector3 nextCorPos, ref RaycastHit rayHitInfor, ref bool hasRayDetected, 
            List<GameObject> hitThroughObjList, List<Vector3> hitPos, List<float> rayDisList, int rayIndex)
        {
            // Scans one ray over this step's travel. It records every counted hit in distance
            // order into the given lists and reports the nearest one through the ref arguments.
            // Obstacles and layer-16 hits always stop the scan; avatars and opposing projectiles
            // stop it only for non-piercing projectiles.
            Debug.DrawRay(startPos, transform.right * dis, Color.red);
            RaycastHit[] ray = Physics.RaycastAll(startPos, transform.right,
                dis, RayDetectLayer).OrderBy(h => h.distance).ToArray();
            // The output lists are shared fields and are emptied before each use.
            rayDisList.Clear();
            nextHitObj = null;
            // Default result: no hit, with the corrected position at the end of the step.
            nextCorPos = startPos + transform.right * dis;
            hasRayDetected = false;
            hitThroughObjList.Clear();
            hitPos.Clear();
            if (ray.Length != 0) {
                int i = 0;
                // Piercing here counts CanThrough or ThroughPermitByOutside.
                bool isThrough = CanThrough || ThroughPermitByOutside; 
                for (; i < ray.Length; i++)
                {
                    // Terrain obstacles and bunkers end the scan, except the obstacle just bounced
                    // off, which is skipped.
                    if (ray[i].collider.transform.gameObject.layer == 11)
                    {
                        if (ray[i].collider.transform.gameObject.CompareTag("TerrainObs") 
                            || ray[i].collider.transform.gameObject.CompareTag("Bunker"))
                        {
                            if (m_ObsLastImpact
                                && m_ObsLastImpact == ray[i].collider.transform.gameObject) {
                                continue;
                            }

                            hasRayDetected = true;
                            nextHitObj = ray[i].collider.transform.gameObject;
                            nextCorPos = ray[i].point;
                            rayHitInfor = ray[i];
                            break;
                        }

                    } 
                    // Target-layer colliders must carry AvaSelfCollDetecter linking to their
                    // avatar.
                    if ((1 << ray[i].collider.transform.gameObject.layer & TargetLayer.value) 
                        == (1 << ray[i].collider.transform.gameObject.layer))
                    {
                        BasicAvatar impactTarget = ray[i].collider.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                        // Dead, ignored or already-listed avatars are skipped, and the detection
                        // state is reset to no hit.
                        if (impactTarget.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead
                            || impactTarget == IgnoredAva || hitThroughObjList.Contains(impactTarget.gameObject))
                        {
                            nextCorPos = startPos + transform.right * dis;
                            hasRayDetected = false;
                            continue;
                        }
                        // Avatars handled in the previous step are recorded once in RepateTarget
                        // and passed over.
                        if (FinalHitThroughGoList.Contains(impactTarget.gameObject))
                        {
                            if (!RepateTarget.Contains(impactTarget.gameObject))
                            {
                                RepateTarget.Add(impactTarget.gameObject);
                            }
                            continue;
                        }
                        // A new avatar becomes the nearest hit and is added to all three lists at
                        // the same index.
                        hasRayDetected = true;
                        nextHitObj = impactTarget.gameObject;
                        nextCorPos = ray[i].point;
                        rayHitInfor = ray[i];
                        hitThroughObjList.Add(impactTarget.gameObject);
                        hitPos.Add(ray[i].point);
                        rayDisList.Add(ray[i].distance);
                        
                    }
                    else if (ray[i].collider.transform.gameObject.layer == 20) {
                        // Breakable gizmos are listed with their distance, but the corrected
                        // position stays at the step end so they never stop the projectile.
                        BreakAbleGizmos bg = ray[i].collider.transform.GetComponent<BreakAbleGizmos>();
                        if (bg) {
                            hasRayDetected = true;
                            nextHitObj = ray[i].collider.transform.gameObject;
                            nextCorPos = startPos + transform.right * dis;
                            rayHitInfor = ray[i];
                            hitThroughObjList.Add(ray[i].collider.transform.gameObject);
                            hitPos.Add(ray[i].point);
                            rayDisList.Add(ray[i].distance);
                        }
                        continue;
                    }
                    else if (ray[i].collider.transform.gameObject.layer == 16) {
                        // Layer-16 hits end the scan and place the corrected point 0.01 past the
                        // contact.
                        hasRayDetected = true;
                        nextHitObj = ray[i].collider.transform.gameObject;
                        nextCorPos = ray[i].point + transform.right * 0.01f;
                        rayHitInfor = ray[i];
                        break;
                    } else if (ray[i].collider.transform.gameObject.layer == 8 && HurtHostileProLv != LvOfHurtToHostilePro.Null) {
                        // An opposing projectile counts only at Lv2, when it is a Bullet and
                        // belongs to another camp.
                        BasicProjectile hostilePro = ray[i].collider.transform.GetComponent<ProCollider>().RelativePro;
                        if (!hostilePro) {
                            continue;
                        }
                        bool isOk = false;
                        switch (HurtHostileProLv) {
                            case BasicProjectile.LvOfHurtToHostilePro.Lv1:
                                break;
                            case BasicProjectile.LvOfHurtToHostilePro.Lv2:
                                isOk = true;
                                break;
                            default:
                                break;
                        }
                        // Same-camp projectiles, MeleeRange projectiles and Lv1 all fall to the
                        // continue below.
                        if (isOk && hostilePro.ProjectileType == TypeOfProjectile.Bullet
                            && hostilePro.ProjectileCamp != ProjectileCamp) {
                            hasRayDetected = false;
                            nextCorPos = transform.position + transform.right * dis;
                            
                            // A projectile already handled last step is recorded as a repeat.
                            if (FinalHitThroughGoList.Contains(hostilePro.gameObject))
                            {
                                RepateTarget.Add(hostilePro.gameObject);
                                continue;
                            }
                            // The same projectile is not added twice when its collider shows up
                            // again in this scan.
                            if (hostilePro.gameObject != nextHitObj) {
                                hasRayDetected = true;
                                nextHitObj = ray[i].collider.transform.gameObject;
                                nextCorPos = ray[i].point;
                                rayHitInfor = ray[i];
                                hitThroughObjList.Add(hostilePro.gameObject);
                                hitPos.Add(ray[i].point);
                                rayDisList.Add(ray[i].distance);
                            }
                        } else {
                            continue;
                        }
                    }
                    else {
                        // Hits on any other layer are ignored and the detection state is reset to
                        // no hit.
                        hasRayDetected = false;
                        nextCorPos = transform.position + transform.right * dis;
                        continue;
                    }
                    // A non-piercing projectile stops at its first counted avatar or projectile.
                    if (!isThrough) {
                        break;
                    }
                }
            } else {
                nextHitObj = null;
                nextCorPos = startPos + transform.right * dis;
                hasRayDetected = false;
            }
        }

        /// <summary>
        /// Entries can repeat; Remove takes out one matching entry, so hit events stay blocked
        /// until every Add has a matching Remove.
        /// </summary>
        public void AddRayHitReject(GameObject obj) {
            m_RayHitEventRejectCond.AddLast(obj);
        }

        public void RemoveRayHitReject(GameObject obj) {
            m_RayHitEventRejectCond.Remove(obj);
        }

        /// <summary>
        /// Ray-path obstacle hit: fires the owner's and the local hit-anything passives with no
        /// target avatar, then bounces or ends the projectile through CheckReflection.
        /// </summary>
        protected virtual void OnHitObsByRay()
        {
            if (!IsWorking) {
                return;
            }
            if (m_RayHitEventRejectCond.Count != 0)
            {
                return;
            }
            TriggerOwnerProHitAandOPAb(null, transform.position);
            TriggerOnHitAandOLocalPab(null, transform.position);
            CheckReflection();
        }

        /// <summary>
        /// Handles the Final list in distance order, skipping repeats. A non-piercing projectile
        /// stops at the first opposing projectile or avatar but damages breakables on the way. A
        /// piercing one handles every entry.
        /// </summary>
        protected virtual void OnHitTargetByRay()
        {
            if (!IsWorking) {
                return;
            }
            if (m_RayHitEventRejectCond.Count != 0)
            {
                return;
            }

            // The piercing test here also ignores CanBeChangedThrough.
            if (!CanThrough && !ThroughPermitByOutside)
            {
                for (int i = 0; i < FinalHitThroughGoList.Count; i++)
                {
                    if (RepateTarget.Contains(FinalHitThroughGoList[i]))
                    {
                        continue;
                    }
                    if (FinalHitThroughGoList[i].layer == 8)
                    {
                        // OnHitProByRay reads m_NextHitGO, so the entry is swapped in for the call
                        // and the previous value restored afterwards.
                        GameObject tempNextGO = m_NextHitGO;
                        m_NextHitGO = FinalHitThroughGoList[i];
                        OnHitProByRay();
                        m_NextHitGO = tempNextGO;
                        break;

                    } else if (FinalHitThroughGoList[i].layer == 20) {
                        // Breakables take damage under the usual source-limit rule and do not stop
                        // the walk.
                        IBreakableObj repBreakObj = FinalHitThroughGoList[i].GetComponent<IBreakableObj>();
                        if (repBreakObj != null) {
                            if (repBreakObj.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.Unlim
                                || (repBreakObj.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy
                                    && ProjectileCamp == BasicProjectile.CampOfProjectile.EnermyPro)
                                || (repBreakObj.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer
                                    && ProjectileCamp == BasicProjectile.CampOfProjectile.PlayerPro))
                                repBreakObj.TakeDamage(CurProDmg);
                        }
                    }
                    else
                    {
                        BasicAvatar hittedAva = m_NextHitGO.GetComponent<BasicAvatar>();
                        if (hittedAva != IgnoredAva && hittedAva != null) { TriggerActionByHitTargetLayer(hittedAva, FinalHitThroughPosList[i]); }
                        break;
                    }
                }
            }
            else
            {
                // Piercing: every non-repeated entry is handled and the walk never stops early.
                for (int i = 0; i < FinalHitThroughGoList.Count; i++) {
                    if (RepateTarget.Contains(FinalHitThroughGoList[i]))
                    {
                        continue;
                    }
                    if (FinalHitThroughGoList[i].layer == 8)
                    {
                        GameObject tempNextGO = m_NextHitGO;
                        m_NextHitGO = FinalHitThroughGoList[i];
                        OnHitProByRay();
                        m_NextHitGO = tempNextGO;
                    }
                    else if (FinalHitThroughGoList[i].layer == 20)
                    {
                        IBreakableObj repBreakObj = FinalHitThroughGoList[i].GetComponent<IBreakableObj>();
                        if (repBreakObj != null)
                        {
                            if (repBreakObj.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.Unlim
                                                              || (repBreakObj.CurDmgSourceLim ==
                                                                  BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy &&
                                                                  ProjectileCamp == BasicProjectile.CampOfProjectile.EnermyPro)
                                                              || (repBreakObj.CurDmgSourceLim ==
                                                                  BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer
                                                                  && ProjectileCamp == BasicProjectile.CampOfProjectile.PlayerPro))
                                repBreakObj.TakeDamage(CurProDmg);
                        }
                    }
                    else
                    {
                        BasicAvatar hittedAva = FinalHitThroughGoList[i].GetComponent<BasicAvatar>();
                        if (hittedAva != IgnoredAva && hittedAva != null) { TriggerActionByHitTargetLayer(hittedAva, FinalHitThroughPosList[i]); }
                    }
                }
            }
        }

        /// <summary>
        /// Destroys the opposing projectile when it allows it, then ends this one unless it
        /// pierces. m_NextHitGO must carry a ProCollider.
        /// </summary>
        protected virtual void OnHitProByRay()
        {
            if (m_RayHitEventRejectCond.Count != 0)
            {
                return;
            }
            BasicProjectile prosTemp = m_NextHitGO.GetComponent<ProCollider>().RelativePro;
            if (!prosTemp) {
                Debug.LogError("检测到发射物 ： " + m_NextHitGO.transform.name + " 未绑定碰撞器代码");
            }
            if (prosTemp && prosTemp.CanBeHurtByOtherPro)
            {
                if (prosTemp.CanBeHurtByOtherPro) { prosTemp.BeEliminated(); }
            }

            // Ended naturally, so recycle passives still fire.
            if (!CanThrough && !ThroughPermitByOutside)
            {
                EnterTheEndOfPro(TypeOfProEndLife.Naturally);
            }
        }

        /// <summary>
        /// Obstacle response for both detection modes. While bounce is allowed and budget remains,
        /// the projectile reflects, a hit effect spawns near the contact, and repeat targets are
        /// removed from the Final lists. Otherwise a hit effect spawns at the corrected point and
        /// the projectile ends.
        /// </summary>
        protected virtual void CheckReflection()
        {
            if (BouncePermitByOutside || CanBounce) {
                // The budget is CurMaxBounceTimes, at least 1 unless AssginBounceEffect lowered
                // it.
                if (m_currentBounceTimes < CurMaxBounceTimes)
                {
                        // Collider mode needs a fresh normal, found by casting 10 units forward
                        // from 1 unit behind the current position.
                        if (!UseRayDetect)
                        {
                            Vector3 radyPos = transform.position - transform.right * 1.0f;

                            Debug.DrawLine(transform.position, transform.right * 10.0f + transform.position);
                            RaycastHit impactHit;
                            // No wall found along that cast ends the projectile instead of
                            // bouncing.
                            if (Physics.Raycast(radyPos, transform.right, out impactHit, 10.0f, ReflectionLayer))
                            {
                                Vector3 normal = impactHit.normal;
                                PassiveBounce(normal);
                            }
                            else
                            {
                                EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                            }
                        }
                        else {
                            // Ray mode pauses all work for one frame and bounces in DelyTrailCoro
                            // using the normal of the ray hit.
                            IsWorking = false;
                            
                            StartCoroutine(DelyTrailCoro());
                        }
                    // Places the effect on the pivot line: a ray-1 hit moves forward by ray 1's
                    // offset, any other hit moves back by ray 2's offset.
                    Vector3 corHitPos = m_NextHitP.point;
                    if (m_NextHitP.point == m_NextHitP01.point) {
                        corHitPos += transform.right * Mathf.Abs(RayDe1Center.localPosition.x);
                    } else {
                        corHitPos -= transform.right * Mathf.Abs(RayDe2Center.localPosition.x);
                    }

                    if (HitObsEffectPre)
                    {
                        SpawnHitEffectObj(HitObsEffectPre, corHitPos, 
                            Vector3.right,
                            TypeOfEffectRenderSort.CoverOwner, MySpriteRenderer.sortingOrder);
                    }
                    // Repeats are removed with their matching points so the two Final lists keep
                    // equal length.
                    int repIndexInHitList;
                    for (int i = 0; i < RepateTarget.Count; i++)
                    {
                        repIndexInHitList = FinalHitThroughGoList.IndexOf(RepateTarget[i]);
                        if (repIndexInHitList != -1)
                        {
                            FinalHitThroughGoList.RemoveAt(repIndexInHitList);
                            FinalHitThroughPosList.RemoveAt(repIndexInHitList);
                        }
                    }
                    RepateTarget.Clear();
                    return;
                }
            }
            // No bounce left: an effect at the corrected point, then end of life.
            SpawnHitEffectObj(HitObsEffectPre, m_NextCorrectedPos,
                transform.right,
                TypeOfEffectRenderSort.CoverOwner, MySpriteRenderer.sortingOrder);
            EnterTheEndOfPro(TypeOfProEndLife.Naturally);
        }

        /// <summary>
        /// Reflects the facing about the surface normal: (1,0) on normal (-1,0) becomes (-1,0), and
        /// (1,-1)/√2 on normal (0,1) becomes (1,1)/√2. The old particle trail is left behind and a
        /// new one starts, and hit history is cleared so targets can be hit again after the bounce.
        /// </summary>
        protected virtual void PassiveBounce(Vector3 normal)
        {
            // Reaching the budget starts end of life, which only disables further work.
            if (m_currentBounceTimes >= CurMaxBounceTimes)
            {
                ColliderList.Clear();
                EnterTheEndOfPro(TypeOfProEndLife.Naturally);
            }
            // The old trail is reparented to the pool so it stays where it was instead of turning
            // with the projectile.
            if (CurrentTrailObj)
            {
                CurrentTrailObj.parent = m_EffectPool.transform;
                CurrentTrailObj.localScale = Vector3.one;
            }
            Vector3 reflection = Vector3.Reflect(transform.right, normal);
            m_WillUpdateDire = true;
            transform.right = reflection;
            
            // A replacement trail is spawned only when one existed, so projectiles without
            // particle trails skip it.
            if (CurrentTrailObj)
            {
                CurrentTrailObj = m_EffectPool.Spawn(TrailParticleObj);
                CurrentTrailObj.parent = ParticleTrackingPosition;
                CurrentTrailObj.localPosition = Vector3.zero;
                CurrentTrailObj.rotation = ParticleTrackingPosition.rotation;
                CurrentTrailObj.localScale = Vector3.one;
                ParticleSystem pSystem = CurrentTrailObj.GetComponent<ParticleSystem>();
                if (pSystem) {
                    pSystem.GetComponent<Renderer>().sortingOrder = MySpriteRenderer.sortingOrder + 1;
                }
                
                m_TrailObjList.Add(CurrentTrailObj);
            }
            // A tiny nudge along the new direction moves the pivot off the contact point before
            // the next check.
            transform.position += transform.right * 0.0001f;
            m_currentBounceTimes++;
            // Hit memory is cleared so targets met before the bounce count as new.
            FinalHitThroughGoList.Clear();
            FinalHitThroughPosList.Clear();
            RepateTarget.Clear();
            m_ImpactState.Clear();
        }

        /// <summary>
        /// One-frame delay for ray-mode bounces. It bounces on the stored normal and then resumes
        /// work, undoing the pause set in CheckReflection.
        /// </summary>
        public IEnumerator DelyTrailCoro() {
            yield return null;
            PassiveBounce(m_NextHitP.normal);
            IsWorking = true;
        }

        /// <summary>
        /// Returns a world-space center only for BoxColliders: position plus the local center
        /// scaled by localScale on x and y, ignoring rotation. A box at (2,3) with center (0.5,0)
        /// and scale (2,1) gives (3,3). Spheres and capsules return (0,0,0).
        /// </summary>
        public Vector3 GetCorrectCenterPosition(Collider targetCollider) {
            string type = targetCollider.GetType().ToString();
            Vector3 targetCenter = Vector3.zero;
            switch (type) {
                case "UnityEngine.SphereCollider":

                    break;
                case "UnityEngine.BoxCollider":
                    BoxCollider thisCollider = targetCollider as BoxCollider;
                    // Z is taken from the transform position alone.
                    targetCenter = targetCollider.transform.position + new Vector3(thisCollider.center.x * targetCollider.transform.localScale.x,
                        thisCollider.center.y * targetCollider.transform.localScale.y, 0);
                    break;
                case "UnityEngine.CapsuleCollider":

                    break;
            }
            return targetCenter;
        }

        //基于碰撞箱的检测方式
        protected void ObsReflect()
        {
            // Collider-mode bounce resolver. It runs only for collider projectiles that may bounce
            // and works on the obstacles that OnTriggerEnter queued in ColliderList since the last
            // step.
            if (UseRayDetect || (!CanBounce && !BouncePermitByOutside)) {
                return;
            }
            Vector3 backvec = Vector3.zero;
            // Disabled colliders are removed first; they cannot give a usable surface.
            for (int i = 0; i < ColliderList.Count; i++) {
                if (!ColliderList[i].enabled) {
                    ColliderList.RemoveAt(i);
                    i--;
                }
            }
            // Picks a bounce from the number of walls touched: one wall uses a raycast normal, two
            // use their centers, and more look for a straight row of tiles.
            switch (ColliderList.Count) {
                case 0:
                    return;
                case 1:   
                    {
                        //前置修正，因为目标物碰撞箱变化，虽然是TriggerEnter,也可能会生成类似Enter，同时物体已经处于重叠状态的情况
                        RaycastHit prehit;
                        // If the pivot is already inside a wall, it is moved back to 0.01 short of
                        // the surface found by a ray over the last step.
                        if (Physics.CheckBox(transform.position, new Vector3(0, 0, 1), transform.rotation, ReflectionLayer))
                        {
                            float dis = CurProSpd * Time.fixedDeltaTime;
                            if (Physics.Raycast(transform.position - transform.right * dis, transform.right, out prehit, dis, ReflectionLayer))
                            {
                                transform.position = prehit.point;
                                transform.position -= transform.right * 0.01f;
                            }
                        }
                        // The closest-point direction is replaced by the facing on the next line,
                        // so the normal comes from what lies straight ahead.
                        Vector3 theOneside = ColliderList[0].ClosestPoint(transform.position);
                        Vector3 disToCenter = transform.position - theOneside;
                        Vector3 towardVec = -(disToCenter).normalized;
                        towardVec = transform.right;
                        Debug.DrawRay(transform.position, towardVec * 5.0f, Color.blue);
                        RaycastHit hit;
                        // Looks up to 5 units ahead for the surface to reflect from.
                        if (Physics.Raycast(transform.position, towardVec, out hit, 5.0f, ReflectionLayer))
                        {
                            // A different wall ahead is queued and marked as NonEffectCollider
                            // with the time, and the resolver runs again on two walls.
                            if (hit.collider != ColliderList[0])
                            {
                                NonEffectCollider = hit.collider;
                                NonEffectColliderAddTime = Time.time;
                                ColliderList.Add(hit.collider);
                                ObsReflect();
                                return;
                            }
                            backvec = hit.normal;
                        }
                        else
                        {
                            // Nothing ahead within 5 units means no bounce this step.
                            ColliderList.Clear();
                            return ;
                        }
                        // The same normal within 2 frames is ignored to avoid reflecting twice off
                        // one wall.
                        if (m_LastNormal == hit.normal && Time.frameCount - m_LastImpactFrame <= 2)
                        {
                            ColliderList.Clear();
                            return ;
                        }
                        m_LastNormal = hit.normal;
                        m_LastImpactFrame = Time.frameCount;
                        // Otherwise, one wall is one bounce.
                        PassiveBounce(backvec);
                    }
                    break;

                case 2:
                    //中途修正，因为目标物碰撞箱变化，虽然是TriggerEnter,也可能会生成类似Enter，同时物体已经处于重叠状态的情况
                    RaycastHit posTmp;
                    // Same pull-out as the one-wall case.
                    if (Physics.CheckBox(transform.position, new Vector3(0, 0, 1), transform.rotation, ReflectionLayer))                    
                    {
                        
                        float dis = CurProSpd * Time.fixedDeltaTime;
                        if (Physics.Raycast(transform.position - transform.right * dis, transform.right, out posTmp, dis, ReflectionLayer))
                        {
                            transform.position = posTmp.point;
                            transform.position -= transform.right * 0.01f;
                        }
                    }
                    // Centers are meaningful only for box walls; other shapes give zero.
                    Vector3 posC = GetCorrectCenterPosition(ColliderList[0]);
                    Vector3 posN = GetCorrectCenterPosition(ColliderList[1]);

                    float disX = Mathf.Abs(posC.x - posN.x);
                    float disY = Mathf.Abs(posC.y - posN.y);

                    // Same center on both axes: the projectile turns around and counts one bounce.
                    if (disX < 0.01f && disY < 0.01f)
                    {
                        m_currentBounceTimes++;
                        transform.Rotate(new Vector3(0, 0, 180));
                    }
                    else if (disX < 0.01f) {
                        // Same x means the tiles stack vertically into an upright wall, so the
                        // normal is x: tiles at (0,0) and (0,1) flip the x direction of travel.
                        backvec = new Vector3(1.0f, 0, 0);
                        if (m_LastNormal == backvec && Time.frameCount - m_LastImpactFrame <= 2)
                        {
                            ColliderList.Clear();
                            return ;
                        }
                        m_LastNormal = backvec;
                        m_LastImpactFrame = Time.frameCount;
                        PassiveBounce(backvec);
                    } else if (disY < 0.01f) {
                        // Same y means a horizontal wall, so the normal is y.
                        backvec = new Vector3(0, 1.0f, 0);
                        if (m_LastNormal == backvec && Time.frameCount - m_LastImpactFrame <= 2)
                        {
                            ColliderList.Clear();
                            return ;
                        }
                        m_LastNormal = backvec;
                        m_LastImpactFrame = Time.frameCount;
                        PassiveBounce(backvec);
                    } else
                    {
                        
                        // Neither axis matches, which is treated as a corner: two bounces are
                        // counted, the life ends if the budget is exceeded, and the projectile
                        // turns around.
                        m_currentBounceTimes+= 2;
                        if (m_currentBounceTimes > CurMaxBounceTimes) {
                            EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                        }
                        transform.Rotate(new Vector3(0, 0, 180));
                    }
                    break;
                default:
                    // For three or more walls, consecutive centers are compared. isYRepeat records
                    // same-x pairs and isXRepeat same-y pairs. A pair that matches neither axis,
                    // or switches axis, is a corner and turns the projectile around.
                    bool isXRepeat = false, isYRepeat = false;
                    int i = 1;
                    // Three tiles at x=0 keep matching on x, so isYRepeat stays true, the loop
                    // finishes, and the bounce below uses Vector3.right.
                    for (; i < ColliderList.Count; i++)
                    {
                        Vector3 subPos = GetCorrectCenterPosition(ColliderList[i - 1]) - GetCorrectCenterPosition(ColliderList[i]);
                        if (Mathf.Abs(subPos.x) < 0.001f)
                        {
                            if (!isXRepeat)
                            {
                                isYRepeat = true;
                                continue;
                            }
                        }
                        else if (Mathf.Abs(subPos.y) < 0.001f)
                        {
                            if (!isYRepeat)
                            {
                                isXRepeat = true;
                                continue;
                            }
                        }
                        // Corner: two bounces counted and a 180° turn, as in the two-wall case.
                        m_currentBounceTimes += 2;
                        if (m_currentBounceTimes > CurMaxBounceTimes)
                        {
                            EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                        }

                        transform.Rotate(new Vector3(0, 0, 180));
                        break;
                    }
                    // A straight row reflects on up for horizontal rows and right for vertical
                    // rows.
                    if (i == ColliderList.Count) {
                        backvec = isXRepeat ? Vector3.up : Vector3.right;
                        PassiveBounce(backvec);
                    }
                    break;
            }
            // Every resolved contact spawns an obstacle hit effect and empties the queue.
            SpawnHitEffectObj(HitObsEffectPre, transform.position,
                transform.right,
                TypeOfEffectRenderSort.CoverOwner, MySpriteRenderer.sortingOrder);
            ColliderList.Clear();
        }

        /// <summary>
        /// Collider-mode hit entry; ray-mode projectiles ignore triggers. Bunkers, breakables and
        /// terrain walls are handled first, then avatars on the target or owner layer, then
        /// opposing projectiles.
        /// </summary>
        public virtual void OnTriggerEnter(Collider other)
        {
            if (UseRayDetect || !IsWorking)
            {
                return;
            }
            // A bunker not yet struck by this melee projectile takes damage through the bunker
            // actions if it is a BreakableObstacle and allows this camp.
            if (other.gameObject.layer == 11
                && other.gameObject.CompareTag("Bunker")
                && !m_ImpactBunkerList.Contains(other.gameObject))
            {
                IBreakableObj bag = other.gameObject.GetComponent<IBreakableObj>();
                if (bag != null &&
                    bag.CurGizmosTotalType == BasicGizmos.TotalTypeOfGiz.BreakableObstacle)
                {
                    if (bag.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.Unlim
                        || (bag.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy
                            && ProjectileCamp == BasicProjectile.CampOfProjectile.EnermyPro) 
                        || (bag.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer
                            && ProjectileCamp == BasicProjectile.CampOfProjectile.PlayerPro)) {
                        // Without a sprite renderer the bunker actions receive sort order 300.
                        TriggerActionByHitBunker(bag, other.ClosestPoint(transform.position), MySpriteRenderer ? MySpriteRenderer.sortingOrder : 300);
                        //对于模拟型近战无人机，撞到掩体后销毁，对寄生型近战无人机不影响
                        if (ProjectileType == TypeOfProjectile.Bullet) {
                            EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                            return;
                        }
                    }
                }

                // Only melee projectiles remember bunkers, so a bullet would strike again on
                // re-entry.
                if (ProjectileType == TypeOfProjectile.MeleeRange)
                {
                    m_ImpactBunkerList.Add(other.gameObject);
                }
            }
            else if (other.gameObject.layer == 20) {
                // Layer-20 objects of type BreakableVirtual take damage directly and never end the
                // projectile.
                IBreakableObj bg = other.gameObject.GetComponent<IBreakableObj>();
                if (bg != null && bg.CurGizmosTotalType == BasicGizmos.TotalTypeOfGiz.BreakableVirtual) {
                    if (bg.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.Unlim
                        || (bg.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy
                            && ProjectileCamp == BasicProjectile.CampOfProjectile.EnermyPro) 
                        || (bg.CurDmgSourceLim == BreakAbleGizmos.TypeOfDmgSourceLim.OnlyPlayer
                            && ProjectileCamp == BasicProjectile.CampOfProjectile.PlayerPro)) {
                        bg.TakeDamage(CurProDmg);
                    }
                }
            }
            else if (other.gameObject.layer == 11
                && other.gameObject.CompareTag("TerrainObs"))
            {
                // Melee projectiles pass through terrain walls.
                if (ProjectileType == TypeOfProjectile.MeleeRange) {
                    return;
                }
                // Any terrain hit fires the hit-anything passives with no target avatar at the
                // nearest point.
                TriggerOwnerProHitAandOPAb(null, other.ClosestPoint(transform.position));
                TriggerOnHitAandOLocalPab(null, other.ClosestPoint(transform.position));
                // Bouncing projectiles queue the wall for ObsReflect in the next fixed step;
                // others spawn an effect and end.
                if (CanBounce || BouncePermitByOutside)
                {
                    // A wall that ObsReflect already added within the last fixed step is not
                    // queued a second time.
                    if (NonEffectCollider == other && Time.time - NonEffectColliderAddTime <= Time.fixedDeltaTime)  {
                        NonEffectCollider = null;
                        return;
                    }
                    ColliderList.Add(other);
                }
                else
                {
                    SpawnHitEffectObj(HitTargetObjEffectPre, transform.position,
                        transform.right,
                        TypeOfEffectRenderSort.CoverOwner, MySpriteRenderer.sortingOrder);
                    EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                    return;
                }
            }
            
            // Target test: in base-point mode only layer-19 colliders count, judged by their
            // avatar's layer; otherwise the collider's own layer is tested against TargetLayer.
            bool isTargetFlag = false;
            BasicAvatar excludeAddedWeaponAva = null;
            // In base-point mode colliders on other layers leave isTargetFlag false and reach only
            // the projectile check below.
            if (IfJudgeByBasePoint) {
                if (other.gameObject.layer == 19) {
                    excludeAddedWeaponAva = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                    int otherAvaMask = 1 << excludeAddedWeaponAva.gameObject.layer;
                    isTargetFlag = (otherAvaMask & TargetLayer) == otherAvaMask;
                    int curOwnerMask = RelativeAvatar ? 1 << RelativeAvatar.gameObject.layer : 0;
                }
            } else {
                int otherAvaMask = 1 << other.gameObject.layer;
                isTargetFlag = (otherAvaMask & TargetLayer) == otherAvaMask;
            }
            
            // Trap-owned projectiles have no owner layer, so isOwnerFlag stays false.
            bool isOwnerFlag = false;
            if (OwnerType == TypeOfOwner.Trap) {
            }
            else {
                bool isOwnerLayer = false;
                // Any other owner must have RelativeAvatar set, since its layer is compared here.
                if (IfJudgeByBasePoint && excludeAddedWeaponAva) {
                    isOwnerLayer = excludeAddedWeaponAva.gameObject.layer == RelativeAvatar.gameObject.layer;
                } else {
                    isOwnerLayer = RelativeAvatar.gameObject.layer == other.gameObject.layer;
                }
                // The owner branch is used only when CheckOwnerLayer added the owner's layer to
                // TargetLayer.
                isOwnerFlag = CheckOwnerLayer && isOwnerLayer;
            }
            // A target on a non-owner layer is hit unless it comes through the ignored collider.
            if (isTargetFlag && !isOwnerFlag && m_ignoreCollider != other)
            {
                if (CanJudgeTrigger)
                {
                    BasicAvatar impactTarget;
                    if (!IfJudgeByBasePoint) {
                        impactTarget = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                    } else {
                        impactTarget = excludeAddedWeaponAva;
                    }
                    // Only the first of an avatar's overlapping colliders counts. A second
                    // collider raises the count and returns, and OnTriggerExit lowers it, so the
                    // avatar can be hit again once every collider has left.
                    if (m_ImpactState.ContainsKey(impactTarget)) {
                        m_ImpactState[impactTarget]++;
                        return;
                    }
                    m_ImpactState.Add(impactTarget, 1);
                    // Avatars recorded in m_ImpactChar are never hit again in this life.
                    if (m_ImpactChar.Contains(impactTarget))
                    {
                        return;
                    }
                    if (impactTarget == null) {
                        return;
                    }
                    if (impactTarget == null
                        || impactTarget.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead
                        || impactTarget.IgnoreAllPro)
                    {
                        return;
                    }
                    if (IgnoredAva && impactTarget.gameObject == IgnoredAva.gameObject)
                    {
                        return;
                    }
                    // Melee projectiles record each avatar they hit so a later entry after the
                    // count reset does not hit it again.
                    if (ProjectileType == TypeOfProjectile.MeleeRange)
                    {
                        if (m_ImpactChar.Contains(impactTarget))
                        {
                            return;
                        }
                        m_ImpactChar.Add(impactTarget);
                        
                    }
                    
                    // Target-layer actions fire first, then the combined target-and-owner actions,
                    // both at the nearest point of the collider.
                    TriggerActionByHitTargetLayer(impactTarget, other.ClosestPoint(transform.position));
                    TriggerActionByHitTargetAndOwnerLayer(impactTarget, other.ClosestPoint(transform.position));
                }
            }
            else if (isTargetFlag && isOwnerFlag)
            {
                // Owner-layer hits are recorded once per avatar and fire the owner-layer actions,
                // then the combined ones. This branch does not check CanJudgeTrigger.
                BasicAvatar ownerflagAva = other.gameObject.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                if (m_ImpactChar.Contains(ownerflagAva)) {
                    return;
                }
                m_ImpactChar.Add(ownerflagAva);
                TriggerActionByHitOwnerLayer(ownerflagAva, other.ClosestPoint(transform.position));
                TriggerActionByHitTargetAndOwnerLayer(ownerflagAva, other.ClosestPoint(transform.position));
            }
            
            // Opposing-projectile check for collider mode.
            if (CanJudgeTrigger && other.gameObject.layer == 8
                && HurtHostileProLv != LvOfHurtToHostilePro.Null)
            {
                BasicProjectile prosTemp = other.transform.GetComponent<ProCollider>().RelativePro;
                if (!prosTemp) {
                    Debug.LogError("检测到发射物 ： " + other.transform.name + " 未绑定碰撞器相关代码");
                    return;
                }
                // Ray-mode projectiles are skipped here.
                if (prosTemp.UseRayDetect) {
                    return;
                }
                bool isOk = false;
                switch (HurtHostileProLv) {
                    case BasicProjectile.LvOfHurtToHostilePro.Lv1:
                        break;
                    case BasicProjectile.LvOfHurtToHostilePro.Lv2:
                        isOk = true;
                        break;
                    default:
                        break;
                }
                // At Lv2 an opposing Bullet of another camp is eliminated, which skips its recycle
                // passives.
                if (isOk && prosTemp.ProjectileCamp != ProjectileCamp && prosTemp.ProjectileType == TypeOfProjectile.Bullet)
                {
                    prosTemp.BeEliminated();
                    // Unless piercing or melee, this projectile also ends with an effect at its
                    // position.
                    if (!CanThrough && !ThroughPermitByOutside && ProjectileType != TypeOfProjectile.MeleeRange)
                    {
                        SpawnHitEffectObj(HitTargetObjEffectPre, transform.position,
                            transform.right,
                            TypeOfEffectRenderSort.CoverOwner, MySpriteRenderer.sortingOrder);
                        EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                    }
                }
            }
            
           
        }

        /// <summary>
        /// Ends a judging, non-melee projectile when any entry of m_ImpactList is more than 0.2 s
        /// older than Time.time.
        /// </summary>
        protected virtual void OnTriggerStay(Collider collision)
        {
            if (!CanJudgeTrigger || ProjectileType == TypeOfProjectile.MeleeRange) {
                return;
            }
            bool isKicked = false;
            // One stale entry is enough; the loop stops at the first.
            foreach (var triggerInforList in m_ImpactList)
            {
                if (Time.time - triggerInforList.Value > 0.2f)
                {
                    isKicked = true;
                    break;
                }
            }
            if (isKicked)
            {
                EnterTheEndOfPro(TypeOfProEndLife.Naturally);
            }
        }

        /// <summary>
        /// Undoes OnTriggerEnter's bookkeeping: the stay record, the melee bunker memory, and the
        /// per-avatar overlap count.
        /// </summary>
        protected  virtual void OnTriggerExit(Collider other)
        {
            m_ImpactList.Remove(other);
            bool isFlag = other.gameObject.layer == 11 && other.CompareTag("BreakableGiz") && m_ImpactBunkerList.Contains(other.gameObject);
            if (isFlag) {
                m_ImpactBunkerList.Remove(other.gameObject);
            }
            // Normal mode decrements by the collider's own layer; base-point mode decrements only
            // for layer-19 colliders.
            if (!IfJudgeByBasePoint) {
                int curLayerMask = 1 << other.gameObject.layer;
                if ((curLayerMask & TargetLayer.value) == curLayerMask) {
                    BasicAvatar belongToATarget;
                    belongToATarget = other.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                    // When the count reaches 0 the entry is removed, so the next entry from this
                    // avatar counts as a fresh hit.
                    if (belongToATarget && m_ImpactState.ContainsKey(belongToATarget)) {
                        int curImpactValue = m_ImpactState[belongToATarget] - 1;
                        if (curImpactValue == 0) {
                            m_ImpactState.Remove(belongToATarget);
                        } else {
                            m_ImpactState[belongToATarget] = curImpactValue;
                        }
                    }
                    // IsMeleeAmType projectiles also forget the avatar on exit, letting them
                    // strike it again after leaving and re-entering.
                    if (IsMeleeAmType && m_ImpactChar.Contains(belongToATarget)) {
                        Debug.Log("exit coll---- " + belongToATarget.name);
                        m_ImpactChar.Remove(belongToATarget);
                    }
                    
                }
            } else if (other.gameObject.layer == 19) {
                // Same decrement as above for base-point colliders.
                BasicAvatar belongToATarget;
                belongToATarget = other.GetComponent<AvaSelfCollDetecter>().RelativeAva;
                if (belongToATarget && m_ImpactState.ContainsKey(belongToATarget)) {
                    int curImpactValue = m_ImpactState[belongToATarget] - 1;
                    if (curImpactValue == 0) {
                        m_ImpactState.Remove(belongToATarget);
                    } else {
                        m_ImpactState[belongToATarget] = curImpactValue;
                    }
                }
                if (IsMeleeAmType && m_ImpactChar.Contains(belongToATarget)) {
                    m_ImpactChar.Remove(belongToATarget);
                }
            }
        }

        /// <summary>
        /// AtBottom gives 0, AtTop gives 500 and CoverOwner gives baseSortOrder+1; for example 110
        /// gives 111.
        /// </summary>
        public void ChangeSort(EffectAnimObj targetSprite, TypeOfEffectRenderSort renderType, int baseSortOrder)
        {
            switch (renderType)
            {
                case TypeOfEffectRenderSort.AtBottom:
                    targetSprite.AssignSpriteRenderSort(0);
                    break;
                case TypeOfEffectRenderSort.AtTop:
                    targetSprite.AssignSpriteRenderSort(500);
                    break;
                case TypeOfEffectRenderSort.CoverOwner:
                    targetSprite.AssignSpriteRenderSort(baseSortOrder + 1);
                    break;
            }
        }

        /// <summary>
        /// Spawns an effect at the projectile with zero rotation. For melee projectiles it moves to
        /// the nearest point of the other collider. The pool is fetched on demand if it was not
        /// set.
        /// </summary>
        public virtual Transform SpawnEffectObj(GameObject effectObj, Collider other, TypeOfEffectRenderSort renderType, int baseSortOrder)
        {
            if (m_EffectPool == null)
            {
                m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
            }
            Transform effectTransform = m_EffectPool.Spawn(effectObj);
            EffectAnimObj effect = effectTransform.GetComponent<EffectAnimObj>();
            if (MySpriteRenderer != null)
            {
                ChangeSort(effect, renderType, baseSortOrder);
            }
            effectTransform.position = transform.position;
            effectTransform.rotation = Quaternion.Euler(0, 0, 0);
            // Melee hits place the effect on the contact surface instead of at the projectile's
            // pivot.
            if (ProjectileType == TypeOfProjectile.MeleeRange)
            {
                effectTransform.position = other.ClosestPoint(transform.position);
            }
            return effectTransform;
        }

        /// <summary>
        /// Spawns a hit effect at a given point and, when IfAssignEffectToward is set, turns it to
        /// face dir.
        /// </summary>
        public virtual Transform SpawnHitEffectObj(GameObject effectObj, Vector3 position,
            Vector3 dir,
            TypeOfEffectRenderSort renderType, int baseSortOrder)
        {
            // Callers may pass an unset prefab; a null prefab spawns nothing and returns null.
            if (effectObj == null) {
                return null;
            }
            // The pool is fetched here only for PlayerPro projectiles; otherwise the one cached at
            // spawn is used.
            if (ProjectileCamp == CampOfProjectile.PlayerPro && m_EffectPool == null) {
                m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
            }
            Transform effectTransform = m_EffectPool.Spawn(effectObj);
            EffectAnimObj effect = effectTransform.GetComponent<EffectAnimObj>();
            if (MySpriteRenderer != null)
            {
                ChangeSort(effect, renderType, baseSortOrder);
            }
            effectTransform.position = position;

            if (IfAssignEffectToward) {
                CorrectEffectAnimToward(effectTransform, dir);
            }

            return effectTransform;
        }

        /// <summary>
        /// Rotates trans about z by the signed angle between its right vector and towardV, which
        /// lines its right vector up with towardV whatever its starting rotation.
        /// </summary>
        protected void CorrectEffectAnimToward(Transform trans, Vector3 towardV) {
            float angle = Vector3.Angle(trans.right, towardV);
            if (Vector3.Cross(trans.right, towardV).z > 0)
            {
                trans.rotation = Quaternion.Euler(new Vector3(0, 0, trans.eulerAngles.z + angle));
            }
            else
            {
                trans.rotation = Quaternion.Euler(new Vector3(0, 0, trans.eulerAngles.z - angle));
            }
        }

        /// <summary>
        /// General hit sounds go through the audio manager using HitTargetSETexture. Otherwise the
        /// specific prefab plays if set, and nothing plays if it is not.
        /// </summary>
        public void SpawnHitTargetSE(Vector3 pos) {
            if (IfUseGeneralHitSFX) {
                AudioManager.AudioMngIns.PlayProHitGeneralSFX(HitTargetSETexture,
                    pos);
            } else {
                if (SpecificHitSFXPre) {
                    AudioManager.PlaySoundEffect(SpecificHitSFXPre, pos);
                }
            }
        }

        /// <summary>
        /// The loop sound follows this GameObject until DespawnLifeLoopSFX stops it at end of life.
        /// </summary>
        protected virtual void SpawnLifeLoopSFX() {
            if (LifeLoopSFXPre) {
                LifeLoopSFX = AudioManager.PlaySoundEffect(LifeLoopSFXPre, transform.position);
                LifeLoopSFX.StartToFollowTargetObj(gameObject);
            }
        }

        protected virtual void DespawnLifeLoopSFX() {
            if (LifeLoopSFX) {
                LifeLoopSFX.StopAndDespawnSFX();
                LifeLoopSFX = null;
            }
        }

        /// <summary>
        /// Lifetime clock for ByTime projectiles, counted in fixed steps while working: 1.5 s at
        /// 0.02 s per step expires on the 75th step. After expiry the projectile stays working
        /// while the Bloom animation plays, so the decay and animation bool repeat each step until
        /// the animation's end event recycles it.
        /// </summary>
        protected virtual void OnLifeTimeUpdate() {
            if (LifeTimeType == TypeOfLifeTime.ByTime && IsWorking) {
                m_lifeTimer += Time.fixedDeltaTime;
                if (m_lifeTimer >= CurProLifeTime) {
                    // Each step after expiry removes SpdRedParam of the speed and moves by the
                    // reduced amount, on top of normal movement.
                    if (DisWithMoving) {
                        CurProSpd -= CurProSpd * SpdRedParam;
                        transform.position += CurProSpd * Time.fixedDeltaTime * transform.right;
                    }

                    // With a disappear animation and a sprite, the animation's events end the
                    // projectile; otherwise it ends at once.
                    if (DisappearAnim && MySpriteRenderer) {
                        if (DisappearAnim) {
                            ProjectileAnim.SetBool("Bloom", true);
                        }
                    } else {
                        EnterTheEndOfPro(TypeOfProEndLife.Naturally);
                    }
                   
                }
            }
        }

        virtual protected void LateUpdate() {
        }

        /// <summary>
        /// Fires the owner avatar's on-hit-avatar passives, then the local ones of the launching
        /// weapon, body equipment or ability source. An automata owner also forwards to its player.
        /// Projectiles with no owner avatar, such as trap ones, fire nothing here.
        /// </summary>
        public void TriggerOwnerProHitAvaPAb(BasicAvatar targetAva, Vector3 hitPos) {
            if (RelativeAvatar) {
                RelativeAvatar.TriggerOnProHitAvaPAb(targetAva, this, hitPos);
                switch (OwnerType) {
                    case TypeOfOwner.BodyEquipment:
                        RelativeBodyEq.TriggerOnProHitAvaLocPAb(targetAva, this, hitPos);
                        break;
                    case TypeOfOwner.Weapon:
                        RelativeWeapon.TriggerOnProHitAvaLocPAb(targetAva, this, hitPos);
                        break;
                    case TypeOfOwner.PAbAct:
                        if (RelaPAbLaunchAct.RelativeWeapon) {
                            RelaPAbLaunchAct.RelativeWeapon.TriggerOnProHitAvaLocPAb(targetAva, this, hitPos);        
                        }
                        if (RelaPAbLaunchAct.RelativeBodyEq) {
                            RelaPAbLaunchAct.RelativeBodyEq.TriggerOnProHitAvaLocPAb(targetAva, this, hitPos);        
                        }
                        break;
                    case TypeOfOwner.Avatar:
                        // Automata owners forward to their RelativePlayer so the player's passives
                        // react to the automata's hits.
                        if (RelativeAvatar.ClassType == BasicAvatar.TypeOfClass.Automata) {
                            Automata tempAm = RelativeAvatar as Automata;
                            tempAm.RelativePlayer.TriggerOnProHitAvaPAb(targetAva, this, hitPos);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same routing as TriggerOwnerProHitAvaPAb for hits on avatars or obstacles; obstacle hits
        /// pass a null avatar.
        /// </summary>
        public void TriggerOwnerProHitAandOPAb(BasicAvatar targetAva, Vector3 hitPos) {
            if (RelativeAvatar) {
                RelativeAvatar.TriggerOnProHitAandOPAb(targetAva, this, hitPos);
                switch (OwnerType) {
                    case TypeOfOwner.BodyEquipment:
                        RelativeBodyEq.TriggerOnProHitAandOLocalPAb(targetAva, this, hitPos);
                        break;
                    case TypeOfOwner.Weapon:
                        RelativeWeapon.TriggerOnProHitAandOLocalPAb(targetAva, this, hitPos);
                        break;
                    case TypeOfOwner.PAbAct:
                        if (RelaPAbLaunchAct.RelativeWeapon) {
                            RelaPAbLaunchAct.RelativeWeapon.TriggerOnProHitAandOLocalPAb(targetAva, this, hitPos);        
                        }
                        if (RelaPAbLaunchAct.RelativeBodyEq) {
                            RelaPAbLaunchAct.RelativeBodyEq.TriggerOnProHitAandOLocalPAb(targetAva, this, hitPos);        
                        }
                        break;
                    case TypeOfOwner.Avatar:
                        if (RelativeAvatar.ClassType == BasicAvatar.TypeOfClass.Automata) {
                            Automata tempAm = RelativeAvatar as Automata;
                            tempAm.RelativePlayer.TriggerOnProHitAandOPAb(targetAva, this, hitPos);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Each local passive receives the hit data and is then made ready to run, in list order.
        /// </summary>
        public void TriggerOnHitLocalProPAb(BasicAvatar targetAva, Vector3 hitPos) {
            for (int i = 0; i < OnHitLocalPAbList.Count; i++) {
                OnHitLocalPAbList[i].GetParaByProHitAva(targetAva, this, hitPos);
                OnHitLocalPAbList[i].PAbReadyToWork();
            }
        }

        public void TriggerOnHitAandOLocalPab(BasicAvatar targetAva, Vector3 hitPos) {
            for (int i = 0; i < OnHitAandOLocalPAbList.Count; i++)
            {
                OnHitAandOLocalPAbList[i].GetParaByProHitAva(targetAva, this, hitPos);
                OnHitAandOLocalPAbList[i].PAbReadyToWork();
            }
        }

        /// <summary>
        /// Only weapon owners get a recycle notice here.
        /// </summary>
        public void TriggerOwnerOnProRecycle() {
            if (RelativeAvatar) {
                switch (OwnerType)
                {
                    case TypeOfOwner.Weapon:
                        RelativeWeapon.TriggerOnProRecycleLocalPAb(this);
                        break;
                }
            }
        }

        /// <summary>
        /// Recycle passives run with no avatar and the projectile's current position.
        /// </summary>
        protected void TriggerOnProRecyclePAb() {
            for (int i = 0; i < OnProRecyclePAbList.Count; i++) {
                OnProRecyclePAbList[i].GetParaByProHitAva(null, this, transform.position);
                OnProRecyclePAbList[i].PAbReadyToWork();
            }
        }

        /// <summary>
        /// Passes the damage dealt so each passive can scale on it.
        /// </summary>
        public void TriggerOnDmgAvaLocPab(BasicAvatar hittedAva, int causedDmgV, Vector3 hitPos) {
            for (int i = 0; i < OnDmgAvaLocPAbList.Count; i++) {
                OnDmgAvaLocPAbList[i].GetParaByDmgOtherTrigger(hittedAva, causedDmgV, hitPos);
                OnDmgAvaLocPAbList[i].PAbReadyToWork();
            }
        }

        protected void TriggerEventBySelf() {
        }

        /// <summary>
        /// The dispatchers below call only actions with WorkFlag set. Each list serves a different
        /// hit category chosen by OnTriggerEnter and the ray handlers.
        /// </summary>
        public void TriggerActionByHitTargetLayer(BasicAvatar ba, Vector3 hitPos)
        {
            for (int i = 0; i < TriggerByHitTargetLayerList.Count; i++)
            {
                if (TriggerByHitTargetLayerList[i].WorkFlag)
                {
                    TriggerByHitTargetLayerList[i].HitAvatarFunction(ba, hitPos);
                }
            }
        }

        public void TriggerActionByHitOwnerLayer(BasicAvatar ba, Vector3 hitPos)
        {
            for (int i = 0; i < TriggerByHitSelfLayerList.Count; i++)
            {
                if (TriggerByHitSelfLayerList[i].WorkFlag)
                {
                    TriggerByHitSelfLayerList[i].HitAvatarFunction(ba, hitPos);
                }
            }
        }

        public void TriggerActionByHitTargetAndOwnerLayer(BasicAvatar ba, Vector3 hitPos)
        {
            for (int i = 0; i < TriggerByHitTargetAndSelfLayerList.Count; i++)
            {
                if (TriggerByHitTargetAndSelfLayerList[i].WorkFlag)
                {
                    TriggerByHitTargetAndSelfLayerList[i].HitAvatarFunction(ba, hitPos);
                }
            }
        }

        /// <summary>
        /// Bunker hits also pass a sort order so bunker effects layer above the projectile.
        /// </summary>
        public void TriggerActionByHitBunker(IBreakableObj bag, Vector3 hitPos, int sortOrder)
        {
            for (int i = 0; i < TriggerByHitBunkerList.Count; i++)
            {
                if (TriggerByHitBunkerList[i].WorkFlag)
                {
                    TriggerByHitBunkerList[i].HitBunkerFunction(bag, hitPos, sortOrder);
                }
            }
        }

        public virtual void OnProjAnimStart() {

        }

        /// <summary>
        /// Animation events open and close the hit window through CanJudgeTrigger.
        /// </summary>
        public virtual void OnAtkJudgeStart() {
            CanJudgeTrigger = true;
        }

        public virtual void OnAtkJudgeEnd() {
            CanJudgeTrigger = false;
        }

        /// <summary>
        /// End event of the projectile animation, such as Bloom. It recycles the projectile, which
        /// is how DisappearAnim lives finish.
        /// </summary>
        public virtual void OnProjAnimEnd() {
            OnRecycle(TypeOfProEndLife.Naturally);
        }

        public virtual void SpecialAction() {
        }

        /// <summary>
        /// Spawns a free-standing effect at the projectile that does not follow it.
        /// </summary>
        public virtual void SpawnIndieEffectAnim() {
            if (IndieEffectAnimPre == null) {
                return;
            }
            Transform effectTransform = m_EffectPool.Spawn(IndieEffectAnimPre);
            effectTransform.position = transform.position;
        }

        /// <summary>
        /// A decay left at the default 0.6 calls the camera shake without a decay argument; any
        /// other value is passed through.
        /// </summary>
        public void DoProShake() {
            if (ShakeDecay != 0.6f)
            {
                m_CameraController.DoCameraShake(Vector3.one, ShakeSpeed, ShakeRange, ShakeTime, ShakeDecay);
            } else
            {
                m_CameraController.DoCameraShake(Vector3.one, ShakeSpeed, ShakeRange, ShakeTime);
            }
        }

        public virtual void ChangeProjState(string targetBoolName)
        {
            ProjectileAnim.SetBool(targetBoolName, true);
        }

        /// <summary>
        /// Enables only the collider at the given index. An index outside the list, such as -1,
        /// disables all of them.
        /// </summary>
        public virtual void SwitchCollider(int index)
        {
            for (int i = 0; i < ProjCollList.Count; i++)
            {
                if (i == index)
                {
                    ProjCollList[i].enabled = true;
                }
                else
                {
                    ProjCollList[i].enabled = false;
                }
            }
        }

        /// <summary>
        /// Ends the projectile as destroyed by another projectile: an effect spawns and recycle
        /// passives are skipped. A sprite renderer must be present.
        /// </summary>
        public virtual void BeEliminated()
        {
            SpawnHitEffectObj(HitTargetObjEffectPre, transform.position,
                transform.right,
                TypeOfEffectRenderSort.CoverOwner, MySpriteRenderer.sortingOrder);
            EnterTheEndOfPro(TypeOfProEndLife.BeEliminated);
        }

        public virtual void UpdateHitBackIndexValue() {
        }
        
        /// <summary>
        /// Pushes the hit avatar with CurHitForceV for CurHitBackTime and the chosen behavior
        /// limit. The source passed on is the trap for trap owners and the owner avatar otherwise.
        /// </summary>
        public virtual void ExecuteOnceForceMove(BasicAvatar targetAvatar) {
            if (HitBehavLimLevel == LevelOfHitBehavLim.None) {
                return;
            }
            BehavLimitDebuff.TypeOfBehavLimit hitBackBehavLim = BehavLimitDebuff.TypeOfBehavLimit.Lv1;
            switch (HitBehavLimLevel) {
                case LevelOfHitBehavLim.Lv1:
                    hitBackBehavLim = BehavLimitDebuff.TypeOfBehavLimit.Lv1;
                    break;
                case LevelOfHitBehavLim.Lv2:
                    hitBackBehavLim =BehavLimitDebuff.TypeOfBehavLimit.Lv2;
                    break;
            }

            // ProTowardVec pushes along the projectile's facing, BloomVec away from the
            // projectile, HVVec along the dominant axis of that away vector, and SuckVec toward
            // the projectile.
            switch (HitBackVecType) {
                case TypeOfHitBackVec.ProTowardVec:
                    if (OwnerType == TypeOfOwner.Trap) {
                        targetAvatar.StartHitBackForceMove(RelativeTrap,
                            transform.right, CurHitForceV, CurHitBackTime, hitBackBehavLim);       
                    } else {
                        targetAvatar.StartHitBackForceMove(RelativeAvatar,
                            transform.right, CurHitForceV, CurHitBackTime, hitBackBehavLim);
                    }
                    break;
                case TypeOfHitBackVec.BloomVec:
                    if (OwnerType == TypeOfOwner.Trap) {
                        targetAvatar.StartHitBackForceMove(RelativeTrap, 
                            ((targetAvatar).transform.position - transform.position).normalized, CurHitForceV,
                            CurHitBackTime, hitBackBehavLim);
                    } else {
                        targetAvatar.StartHitBackForceMove(RelativeAvatar,
                            ((targetAvatar).transform.position - transform.position).normalized, CurHitForceV,
                            CurHitBackTime, hitBackBehavLim);
                    }
                    break;
                case TypeOfHitBackVec.HVVec:
                    // HVVec: an away vector of (0.8,0.6) becomes (1,0) and (0.3,-0.9) becomes
                    // (0,-1). Equal axes choose the vertical direction.
                    Vector3 hvVector = ((targetAvatar).transform.position - transform.position).normalized;
                    Vector3 ultiHVVec;
                    if (Mathf.Abs(hvVector.x) > Mathf.Abs(hvVector.y)) {
                        ultiHVVec = hvVector.x > 0 ? new Vector3(1f, 0, 0) : new Vector3(-1f, 0, 0) ;
                    } else {
                        ultiHVVec = hvVector.y > 0 ? new Vector3(0, 1f, 0) : new Vector3(0, -1f, 0) ;
                    }
                    if (OwnerType == TypeOfOwner.Trap) {
                        targetAvatar.StartHitBackForceMove(RelativeTrap,
                            ultiHVVec, CurHitForceV,
                            CurHitBackTime, hitBackBehavLim);    
                    } else {
                        targetAvatar.StartHitBackForceMove(RelativeAvatar,
                            ultiHVVec, CurHitForceV,
                            CurHitBackTime, hitBackBehavLim);
                    }
                    break;
                case TypeOfHitBackVec.SuckVec:
                    if (OwnerType == TypeOfOwner.Trap) {
                        targetAvatar.StartHitBackForceMove(RelativeTrap,
                            -((targetAvatar).transform.position - transform.position).normalized, CurHitForceV,
                            CurHitBackTime, hitBackBehavLim);    
                    } else {
                        targetAvatar.StartHitBackForceMove(RelativeAvatar,
                            -((targetAvatar).transform.position - transform.position).normalized, CurHitForceV,
                            CurHitBackTime, hitBackBehavLim);
                    }
                    break;
            }
        }

        /// <summary>
        /// Stops all hit detection: the judging window closes, work stops, and every collider in
        /// ProjCollList is disabled.
        /// </summary>
        public virtual void DisableAllJudgement()
        {
            CanJudgeTrigger = false;
            IsWorking = false;
            for (int i = 0; i < ProjCollList.Count; i++)
            {
                ProjCollList[i].enabled = false;
            }
        }

        /// <summary>
        /// Forgets avatars and bunkers already hit so they can be hit again.
        /// </summary>
        public void CleanImpactInfo() {
            m_ImpactChar.Clear();
            m_ImpactBunkerList.Clear();
            m_ImpactState.Clear();
        }

        /// <summary>
        /// Single entry point for ending a life. The shared cleanup runs once, then the projectile
        /// waits for its trail, plays Bloom, or recycles at once. A second call in the same life
        /// returns at the flag check.
        /// </summary>
        public virtual void EnterTheEndOfPro(TypeOfProEndLife endLifeType) {
            if (HasEnterTheEndOfPro) {
                return;
            }
            GeneralFuncOnProLifeEnd(endLifeType);
            // Trail projectiles hide the sprite and wait TrailExistTime before the Bloom or
            // recycle step.
            if (HasTrailRender) {
                StartCoroutine(DelayDespawnPro(TrailExistTime));
            } else if (DisappearAnim) {
                ProjectileAnim.SetBool("Bloom", true);
            } else if (!DisappearAnim) {
                OnRecycle(endLifeType);
            }
        }

        /// <summary>
        /// Shared end work, done once per life: stop work and detection, set speed to 0 or decay
        /// it, fire the recycle passives for natural ends, stop the loop sound, and notify the
        /// launching weapon or body equipment.
        /// </summary>
        virtual protected void GeneralFuncOnProLifeEnd(TypeOfProEndLife endLifeType) {
            if (HasEnterTheEndOfPro) {
                return;
            }

            HasEnterTheEndOfPro = true;
            IsWorking = false;
            // Decay keeps a fraction of the speed for DisWithMoving projectiles; others stop dead.
            if (DisWithMoving)
            {
                CurProSpd -= CurProSpd * SpdRedParam;
            }
            else
            {
                CurProSpd = 0;
            }
            DisableAllJudgement();
            // Only natural ends fire recycle passives and the owner recycle hook.
            switch (endLifeType)
            {
                case TypeOfProEndLife.Naturally:
                    TriggerOnProRecyclePAb();
                    TriggerOwnerOnProRecycle();
                    break;
                case TypeOfProEndLife.BeEliminated:
                    break;
            }
            DespawnLifeLoopSFX();
            // The launcher is told this projectile's life is over.
            if (RelativeWeapon)
            {
                RelativeWeapon.OnMySpawnedProEndLife(this);
            }
            if (RelativeBodyEq) {
                RelativeBodyEq.OnMySpawnedProEndLife(this);
            }
        }

        //发射物 基本定义结束
        virtual protected void OnRecycle(TypeOfProEndLife endLifeType)
        {
            // Resets all per-life state and returns the projectile to its pool. It first runs the
            // shared end work, which does nothing when EnterTheEndOfPro already ran it, so the
            // hooks fire once.
            IsWorking = false;

            GeneralFuncOnProLifeEnd(endLifeType);
            //特殊参数初始化重置
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), Mathf.Abs(transform.localScale.y), Mathf.Abs(transform.localScale.z));
            // The scale was made positive on all axes just before, undoing any FlipProByYAxis
            // mirror. Bounce, obstacle, stay and impact memories are cleared next.
            m_LastNormal = Vector3.zero;
            m_LastImpactFrame = -1;
            m_ObsCheckedFlag = false;
            m_ObsLastImpact = null;
            m_ImpactList.Clear();
            m_isRequCamShake = false;
            m_IfFollowATrans = false;
            m_IfSyncTowardATrans = false;
            CurProSpd = 0;
            m_lifeTimer = 0;
            RepateTarget.Clear();
            FinalHitThroughGoList.Clear();
            FinalHitThroughPosList.Clear();
            m_ignoreCollider = null;
            IgnoredAva = null;
            // Rebinding the animator returns it to its default state so Bloom does not carry into
            // the next spawn.
            if (ProjectileAnim && ProjectileAnim.isInitialized) { ProjectileAnim.Rebind(); }
            m_currentBounceTimes = 0;
            NonEffectCollider = null;
            NonEffectColliderAddTime = 0;
            m_ImpactChar.Clear();
            m_ImpactBunkerList.Clear();
            ColliderList.Clear();
            CurTrackObj = null;
            CurTrackAva = null;
            m_TrackCurTime = 0;
            m_canStartTrack = false;
            IfSyncRenderSortWithAnObj = false;
            SyncRenderSortObj = null;
            // Despawning only from the Spawned state avoids a second Despawn once OnDespawned has
            // marked the object Despawned.
            if (ProSpawnState == StateOfProSpawn.Spawned) {
                m_MySpawnPool.Despawn(transform);   
                transform.parent = MetalMindGameManager.GMInstance.DespawnedProjectileGrave.transform;
            }
        }
        
        /// <summary>
        /// Hides the sprite, waits for the trail to fade, clears the trail renderer, despawns every
        /// particle trail from this life, then plays Bloom or recycles if the projectile is still
        /// spawned.
        /// </summary>
        public virtual IEnumerator DelayDespawnPro(float trailKeepTime) {
            MySpriteRenderer.enabled = false;
            yield return new WaitForSeconds(trailKeepTime);
            if (null != m_trailRenderer)
            {
                m_trailRenderer.time = 0;
                m_trailRenderer.Clear();
            }
            // Every trail spawned in this life, including ones left at bounce points, is returned
            // to the effect pool.
            if (m_TrailObjList.Count != 0)
            {
                for (int i = 0; i < m_TrailObjList.Count; i++)
                {
                    m_EffectPool.Despawn(m_TrailObjList[i]);
                }
                m_TrailObjList[m_TrailObjList.Count - 1].parent = m_EffectPool.transform;
                m_TrailObjList.Clear();
            }

            // Nothing further runs if the projectile was despawned during the wait.
            if (ProSpawnState == StateOfProSpawn.Spawned) {
                if (DisappearAnim) {
                    ProjectileAnim.SetBool("Bloom", true);
                } else {
                    OnRecycle(TypeOfProEndLife.Naturally);
                }
                transform.parent = MetalMindGameManager.GMInstance.DespawnedProjectileGrave.transform;
            }
        }
        /// <summary>
        /// Exposes the base damage, not CurProDmg; setting it changes only the divisor used for the
        /// damage ratio at the next init.
        /// </summary>
        public int ProjectileDamage
        {
            get
            {
                return OriProDamage;
            }
            set
            {
                OriProDamage = value;
            }
        }
        public float ProjectileSpeed
        {
            get
            {
                return OriProSpeed;
            }
            set
            {
                OriProSpeed = value;
            }
        }
        /// <summary>
        /// CurProLifeTime is compared every fixed step, so setting it while the projectile flies
        /// moves its expiry at once.
        /// </summary>
        public float ProjectileLifeTime
        {
            get
            {
                return CurProLifeTime;
            }
            set
            {
                CurProLifeTime = value;
            }
        }

        public string TargetTag
        {
            get
            {
                return m_targetTag;
            }
            set
            {
                m_targetTag = value;
            }
        }

        /// <summary>
        /// Write-only access to the movement scale; the next init resets it to 1.
        /// </summary>
        public float TimeScaleParam {
            set {
                m_TimeScaleParam = value;
            }
        }

        /// <summary>
        /// Write-only access to the collider OnTriggerEnter ignores; OnRecycle clears it.
        /// </summary>
        public Collider IgnoreCollider {
            set {
                m_ignoreCollider = value;
            }
        }

        /// <summary>
        /// Fixed-step seconds lived so far in this life; resets to 0 on recycle.
        /// </summary>
        public float LifeTimer {
            get {
                return m_lifeTimer;
            }
        }
    }
}
