/*
 * Runs a player weapon from start to finish: it parses the weapon's stat row, scales each stat by
 * the owning avatar's and player's global rates, clamps it, and reads mouse input each LateUpdate
 * while the weapon is active. Equipping and unloading put the weapon into slot 1 or 2 on the
 * player. A close/open animation pair switches which slot is current by storing one weapon and
 * opening the other. Heat rises through IncreaseHeat and cools in 0.2-second ticks between shots.
 * When heat reaches the maximum, two chained coroutines run (overheat, then recovery) before heat
 * resets to zero. Each Update also spawns, lengthens or despawns a ray-based aim laser, and state
 * changes are passed to subclasses through virtual hooks and to the optional MyFireAb component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using Projectile;
using Pixeye.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


namespace Weapon
{
    public class BasicWeapon : Equipment
    {
        /// <summary>
        /// Slot the weapon occupies on the player; the numeric values equal the slot numbers that
        /// AssignWeaponSort and InsSortIndex use.
        /// </summary>
        public enum InstallSort
        {
            First = 1,
            Second = 2
        }

        /// <summary>
        /// Heat cycle: Normal takes on and sheds heat, OverHeat lasts CurOverHeatTime, and
        /// Recovering lasts m_recoverTimeFromOH and then returns to Normal with zero heat.
        /// </summary>
        public enum StateOfHeat
        {
            Normal,
            OverHeat,
            Recovering
        }

        /// <summary>
        /// Work state that gates firing: AbleToFire refuses while Transforming, and only the Firing
        /// to Idle transition stops the keep-fire passives.
        /// </summary>
        public enum StateOfWeaponWork
        {
            Idle,
            Firing,
            Transforming,
            Stored
        }

        public enum TypeOfWeapon
        {
            Null,
            Projector,
            Energy,
            Launcher,
            Melee
        }

        /// <summary>
        /// Inspector-set parameters for ejected shells; ThrowShell reads the prefab, thrower
        /// position and size from the first array element.
        /// </summary>
        [System.Serializable]
        public struct ShellParam
        {
            [Tooltip("弹壳预组件")] public GameObject BulletShellObj;

            [Tooltip("抛壳位置")] public Transform ShellThrower;

            [Tooltip("抛出最低高度")] public float MinHeightParam;

            [Tooltip("抛出最高高度")] public float MaxHeightParam;

            [Tooltip("最小旋转速度")] public float MinRotateSpd;

            [Tooltip("最大旋转速度")] public float MaxRotateSpd;

            [Tooltip("最小初始角度")] public float MinOriginAngle;

            [Tooltip("最大初始角度")] public float MaxOriginAngle;

            [Tooltip("弹壳最小速度")] public float ShellMinSpeed;

            [Tooltip("弹壳最大速度")] public float ShellMaxSpeed;

            [Tooltip("弹壳大小")] public Vector3 ShellSize;

            [Tooltip("弹壳生命周期类型")] public BasicGizmos.TypeOfExist ExistType;

            [Tooltip("弹壳生命时间（生命周期类型为持续型时可用）")] public float GizmosLifeTime;
        }

        /// <summary>
        /// Integer form of InsSort, passed to the weapon state box so heat updates reach the
        /// correct slot's bar.
        /// </summary>
        [HideInInspector]
        public int InsSortIndex = 1;

        [HeaderAttribute("武器")]
        [Tooltip("武器是否自带旋转")]
        public bool CanRotateNaturally = true;

        public StateOfWeaponWork WeaponWorkState;

        [HideInInspector] public StateOfHeat HeatState;

        public TypeOfWeapon WeaponType;

        [HideInInspector]
        public bool IfFlipByYAxisOnBodyFlip = true;

        protected int m_RenderSortDeltaIndex;

        [Tooltip("默认的开火点位")] public Transform DefFirePosition;

        [HideInInspector] public FirePositionDetect CanFireDetectArea;

        /// <summary>
        /// Set by StartFireAnimation when the Fire bool is raised; while it is true, AbleToFire
        /// returns false. In this class it is cleared by ForceToResetWeapon and BeStored.
        /// </summary>
        [HideInInspector] public bool IsFireCD;
        protected bool m_CanFire = true;

        //主角原始属性加成表格
        protected int table_DmgPerHit;
        protected float table_ProSpd;
        protected float table_ProLifeTime;

        //武器属性加成表格
        protected float table_CritChance;//暴击率表格
        protected float table_AtkAccuracy;//准确度表格
        protected float table_RotateSpd;//转向速度表格
        protected float table_HitForceV;//击退力表格
        protected float table_HitTime;//击退时长表格
        protected float table_HeatInc;//热量增加数表格

        //===============武器数据

        [HideInInspector] public int PerHitDamage;
        /// <summary>
        /// PerHitDamage, ProSpeed, ProLifeTime and the Ori fields are the pre-modifier values.
        /// InitData fills them from the table, GetDataFromOriTable restores them, and
        /// BeUpdatedByPro overwrites them; the Update methods then derive the Cur fields from them.
        /// </summary>
        [HideInInspector] public float ProSpeed;
        [HideInInspector] public float ProLifeTime;

        [HideInInspector] public float OriCritChance; //原始暴击率
        [HideInInspector] public float OriAccuracy; //原始命中率
        [HideInInspector] public float OriRotateSpeed; //原始旋转速度
        /// <summary>
        /// Treated as seconds between shots: UpdateAtkSpeed divides it by the global attack speed
        /// rate, and CalculateDPS divides damage by it.
        /// </summary>
        [HideInInspector] public float OriginAtkSpeed; //原始射速
        /// <summary>
        /// Playback multiplier written to the animator's FireStateSpeed parameter;
        /// ShowSpriteAndInitAnim resets it to 1.
        /// </summary>
        [HideInInspector] public float ActualAtkSpeedRate; //实时射速系数
        protected float OriHitForceV; //原始击退力
        protected float OriHitBackTime; //原始击退持续时间
        protected float OriHeatIncrease; //原始热量增加数
        protected float OriOverheatTime; //原始过载时间
        protected float OriChargeSpdRate;//原始蓄力时间（越大越慢）

        [HideInInspector] public float CurHeatValue; //当前热量值
        /// <summary>
        /// CurHeatValue divided by m_maxHeat; every heat method keeps it between 0 and 1.
        /// </summary>
        [HideInInspector] public float CurHeatRate; //当前占满溢热量的比值
        /// <summary>
        /// Truncated to an int when it is pushed to the player in UpdateAboutHeatToPlayer.
        /// </summary>
        protected float CurLostHeat; //当前与过热热量的差额

        /// <summary>
        /// Time accumulated toward the next 0.2-second cooling tick in AutoCoolDown.
        /// </summary>
        protected float m_heatReducePassedTime;

        /// <summary>
        /// Counts cooling ticks; every third tick AutoCoolDown reports the remaining headroom to
        /// the player, roughly every 0.6 seconds.
        /// </summary>
        protected int HeatVTriggerBreakCount;
        /// <summary>
        /// InitData overrides this to 12, which AutoCoolDown applies as 2.4 heat per 0.2-second
        /// tick.
        /// </summary>
        protected float HeatCoolDownPerSec = 8; //冷却速度（注意！以100热量上限为基数！每秒）
        protected float m_maxHeat = 100; //满载热量
        protected float m_heatReduceBreakTime = 0.2f;
        protected float m_heatBarAnimTime = 0.25f;

        /// <summary>
        /// Length of the Recovering phase in EnterHeatRecover. The full lockout after overheating
        /// is CurOverHeatTime plus this value, for example 3 + 1.2 = 4.2 seconds.
        /// </summary>
        protected float m_recoverTimeFromOH = 1.2f;
        protected float m_TriggerHeatVPAbBreakTime = 0.5f;

        //===============武器数据临时容器（用于结算护甲后的结果，刷新到UI显示）

        protected int tempDamage;
        /// <summary>
        /// Each temp field holds a scaled value before it is clamped into the matching Cur field.
        /// </summary>
        protected float tempProSpeed;
        protected float tempProLifeTime;
        protected float tempAtkSpeed;
        protected float tempHeatIncrease;
        protected float tempOverHeatTime;
        protected float tempCritChance;
        protected float tempAccuracy;
        protected float tempHitForceV;
        protected float tempHitForceTime;
        protected float tempChargespdRate;//蓄力时间临时计算容器

        //===============武器数据（结算护甲后）
        [HideInInspector] public int CurDamage; //当前武器伤害
        [HideInInspector] public float CurProSpeed; //当前弹道速度
        [HideInInspector] public float CurProLifeTime; //当前弹道存续时间
        [HideInInspector] public float CurAtkSpeed; //当前射速（最终结算后）

        [HideInInspector] public float CurHeatIncrease; //当前热量增加数
        [HideInInspector] public float CurOverHeatTime; //当前过载时间（最终结算后）
        [HideInInspector] public float CurCritChance; //当前暴击率
        [HideInInspector] public float CurAccuracy; //当前准确度
        [HideInInspector] public float CurHitForceV; //当前击退力
        [HideInInspector] public float CurHitBackTime; //当前击退时间
        [HideInInspector] public float CurChargeSpdRate;

        [HideInInspector] public MachineLabUI.WeaponDataForUI WDataForUI;

        [Foldout("特效相关", true)]
        [Tooltip("过热特效点位")]
        public List<Transform> OHEffectPointList;
        [Foldout("特效相关", false)]
        [Tooltip("武器本身辉光特效的叠加层")]
        public SpriteRenderer WeaponBlend;
        /// <summary>
        /// Seconds this weapon has been the current, non-overheated weapon outside the machine lab.
        /// It is reset on store, on open, on leaving the lab and on overheating.
        /// </summary>
        [HideInInspector] public float KeepNonOverHeatDeltaTime;
        /// <summary>
        /// Accumulator that turns per-frame time into whole CheckNonOHTimeBreakTime steps for the
        /// player's counter.
        /// </summary>
        protected float CheckNonOHTimePassTime;
        protected float CheckNonOHTimeBreakTime = 1.0f;
        [HideInInspector] public InstallSort InsSort;

        /// <summary>
        /// Damage per second from base damage over the base attack interval, computed once in
        /// InitData.
        /// </summary>
        [HideInInspector] public float DPSonPanel;

        #region 发射物相关

        //武器发射弹道预组件
        protected BasicProjectile m_SpawnedPro;

        #endregion

        #region 基础部分发射末端物基础被动

        //被动1：弹道允许进行弹跳
        [HideInInspector] public bool CanBouncePassive;

        //被动2：弹道允许进行缩放
        [HideInInspector] public bool CanScalePassive;

        //被动3：弹道允许贯穿敌人
        [HideInInspector] public bool CanThroughPassive;

        //被动4：受击目标被添加持续性扣除生命减速buff（几秒减空一次生命，前提结算护盾）
        [HideInInspector] public bool CanAddBuffPassive;

        //被动5：允许发射物跟随玩家准星
        [HideInInspector] public bool CanLaserAimPassive;

        //被动6：受击后生成一个效果区域
        [HideInInspector] public bool CanHitCauseEffectAreaPassive;

        //被动7：发射物允许追踪
        [HideInInspector] public bool CanTrackPassive;

        #endregion

        #region 武器开火技能相关

        [Foldout("武器开火技能相关",true)]
        [Tooltip("武器的开火技能")]
        public BasicWeaponFireAb MyFireAb;

        [Foldout("武器开火技能相关",false)]
        [HideInInspector] public int TestIndex01;

        #endregion

        [Foldout("瞄准镭射相关", true)] [Tooltip("是否默认自带镭射瞄准")]
        public bool HasDefaultLaser;

        [Foldout("瞄准镭射相关", false)]
        [Tooltip("射线宽度")] public float AimLaserWidth = 0.5f;

        [Tooltip("镭射发射位置（为空则默认为从开火点发射")]
        public Transform LaserEmissionCenter;

        [Tooltip("镭射用预制体")] public GameObject AimLaserPre;

        [HideInInspector] public Effect_AimLaser AimLaserEffect;

        [HeaderAttribute("弹壳相关")] [Tooltip("是否生成弹壳")]
        public bool CanDropBulletShell;

        [Tooltip("当前生效参数序号")] public int CurShellWorkIndex;

        public ShellParam[] ShellParamList;

        [HeaderAttribute("爆炸效果区域相关")] [Tooltip("默认爆炸是否产生效果区域")]
        public bool CanHitCauseEffectArea;

        [Tooltip("效果区域预组件")] public GameObject EffectAreaObj;

        [Foldout("发射物基础被动相关", true)]
        [HeaderAttribute("特殊被动相关")]
        [Tooltip("被动弹跳次数上限")]
        public int BounceMaxTimes = 3;

        [Foldout("发射物基础被动相关", false)]
        [Tooltip("允许在ChargeIdle的状态下进行切换武器相关的回退（针对部分蓄力状态带有持续型的武器）")]
        public bool AbleToTransInChargeIdle;

        /// <summary>
        /// Cleared for the whole Recovering phase, so GetExtraHeat and GetExtraHeatToOH do nothing
        /// then.
        /// </summary>
        [HideInInspector] public bool CanGetExtraHeatByOutside = true;

        /// <summary>
        /// True while the weapon is not deployed; Update keeps the aim laser only when this is
        /// false. It starts true and is cleared by equipping, ExitOpenAnimation and PureOpenWeapon.
        /// </summary>
        protected bool m_BeStored = true;

        /// <summary>
        /// Seconds after StartNonFireAnimTimer, with no EnterFireWorkState call, before LateUpdate
        /// takes the weapon out of the Firing state.
        /// </summary>
        protected float m_TimeForExitFireState = 1.5f;
        protected float m_TimeAfterLastFireAnim;
        protected bool m_NonFireAnimTimerFlag;

        /// <summary>
        /// Last laser hit; meaningful only when m_IsAimLaserInforCorrect was set true in the same
        /// UpdateAimLaserEnd call.
        /// </summary>
        protected RaycastHit m_AimLaserInforThisTime;
        protected bool m_IsAimLaserInforCorrect;

        public float MaxHeat => m_maxHeat;

        #region 初始化及数据载入

        /// <summary>
        /// Requires DefFirePosition to carry a FirePositionDetect. The detect area is switched off
        /// and the fire position deactivated until OnBeEquiped turns them back on, and the laser
        /// falls back to firing from the fire position.
        /// </summary>
        protected override void OnSpawned()
        {
            base.OnSpawned();
            TypeOfEquipment = EquipmentType.Weapon;
            CanFireDetectArea = DefFirePosition.GetComponent<FirePositionDetect>();
            CanFireDetectArea.ToggleSelf(false);
            m_ProjectilePool = MetalMindGameManager.GMInstance.PlayerProjectilePool;

            if (!LaserEmissionCenter)
            {
                LaserEmissionCenter = DefFirePosition;
            }
            
            DefFirePosition.gameObject.SetActive(false);
        }

        public override void AssignCurPools()
        {
            base.AssignCurPools();
            m_ProjectilePool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
        }

        /// <summary>
        /// Reads columns 6 to 11 of the weapon row after the base class reads its own.
        /// InvariantCulture makes a value such as 0.25 parse the same under any system locale.
        /// Projectile speed, life time, accuracy and knockback start at zero here and stay zero
        /// unless BeUpdatedByPro supplies them later.
        /// </summary>
        protected override void InitData(string[] weaponData)
        {
            base.InitData(weaponData);
            table_DmgPerHit = Int32.Parse(weaponData[6]); //每次的基础伤害
            OriginAtkSpeed = float.Parse(weaponData[7], CultureInfo.InvariantCulture); //发射速率
            table_ProLifeTime = 0; //弹道持续时间
            table_ProSpd = 0; //弹道速度
            table_HeatInc = float.Parse(weaponData[8], CultureInfo.InvariantCulture); //热量增加值
            OriOverheatTime = float.Parse(weaponData[9], CultureInfo.InvariantCulture); //满载热量后的过载时间
            table_AtkAccuracy = 0; //准确度
            table_RotateSpd = float.Parse(weaponData[10], CultureInfo.InvariantCulture); //转速
            table_CritChance = float.Parse(weaponData[11], CultureInfo.InvariantCulture); //暴击率
            table_HitForceV = 0;
            table_HitTime = 0; //武器击退时间

            PerHitDamage = table_DmgPerHit; //武器单发伤害
            ProSpeed = table_ProSpd; //弹道速度
            ProLifeTime = table_ProLifeTime; //弹道存续时间
            OriHeatIncrease = table_HeatInc; //热量增加数值
            OriAccuracy = table_AtkAccuracy; //武器准确度
            OriCritChance = table_CritChance; //武器基础暴击率
            OriRotateSpeed = table_RotateSpd; //武器转向速度
            if (!CanRotateNaturally)//不能转向的武器转向速度会变成一个固定值（像红激光那种）
            {
                OriRotateSpeed = 12;
                table_RotateSpd = 12;
            }

            OriHitForceV = table_HitForceV; //武器击退力
            OriHitBackTime = table_HitTime; //武器击退时间


            //检查当前武器下，是否存在弹药
            BasicProjectile proPrefab = null;
            if (proPrefab != null && !proPrefab.IfAcceptOwnerData)
            {
                PerHitDamage = proPrefab.ExtraOriDmg;
                ProSpeed = proPrefab.ExtraOriProSpd;
                ProLifeTime = proPrefab.ExtraOriProLifeTime;
                OriHeatIncrease = proPrefab.ExtraOriHeatIncreaseV;
                OriAccuracy = proPrefab.ExtraOriAccuracy;
                OriCritChance = proPrefab.ExtraOriCritChance;
                OriHitForceV = proPrefab.ExtraOriHitForceV;
                OriHitBackTime = proPrefab.ExtraOriHitTime;
            }

            // The Cur values start equal to the raw values and are scaled only once
            // UpdateWeaponAllProperty runs, from SpecialInitAction or a later call.
            CurDamage = PerHitDamage;
            CurProSpeed = ProSpeed;
            CurProLifeTime = ProLifeTime;
            CurHeatIncrease = OriHeatIncrease;
            CurOverHeatTime = OriOverheatTime;
            CurAccuracy = OriAccuracy;
            CurCritChance = OriCritChance;
            CurHitForceV = OriHitForceV;
            CurHitBackTime = OriHitBackTime;
            CurHeatValue = 0;
            
            // Heat limits are fixed here for every weapon rather than read from the table.
            m_maxHeat = 100;
            HeatCoolDownPerSec = 12;

            //蓄力时间修正
            OriChargeSpdRate = 1.0f;
            

            //计算DPS数值并展示在面板上
            DPSonPanel = CalculateDPS();

            // A weapon that cannot rotate never gets the default aim laser, and Update also
            // requires CanRotateNaturally before showing any laser.
            if (!CanRotateNaturally)
            {
                HasDefaultLaser = false;
            }
        }

        protected override void InitDescript(string[] Data)
        {
            base.InitDescript(Data);
        }

        //缓存区数据
        public void GetDataFromOriTable()
        {
            // Rolls the projectile-supplied values back to the parsed table values and rescales.
            // Rotation speed, attack interval and overheat time are not touched.
            PerHitDamage = table_DmgPerHit; //武器单发伤害
            ProSpeed = table_ProSpd; //弹道速度
            ProLifeTime = table_ProLifeTime; //弹道存续时间
            OriHeatIncrease = table_HeatInc; //热量增加数值
            OriAccuracy = table_AtkAccuracy; //武器准确度
            OriCritChance = table_CritChance; //武器基础暴击率

            OriHitForceV = table_HitForceV; //武器击退力
            OriHitBackTime = table_HitTime; //武器击退时间

            UpdateWeaponAllProperty();
        }

        /// <summary>
        /// Hands this weapon to the fire ability; without MyFireAb, the weapon relies only on its
        /// own virtual fire methods.
        /// </summary>
        protected virtual void InitWeaponFireAb() //武器开火技能初始化
        {
            if (!MyFireAb)
            {
                return;
            }

            MyFireAb.AssignRelativeObj(this);
        }

        /// <summary>
        /// 弹道数据修正武器数据接口（主要用于配合发射物基础被动相关功能）
        /// </summary>
        /// <param name="dmg">修正后的单发伤害</param>
        /// <param name="spd">修正后的移动速度</param>
        /// <param name="lifeTime">修正后的持续时间</param>
        /// <param name="heatIncreaseV">修正后的热量增加值</param>
        /// <param name="critChance">修正后的暴击率</param>
        /// <param name="accuracy">修正后的准确率</param>
        /// <param name="hitForce">修正后的击退力</param>
        /// <param name="hitTime">修正后的击退力持续时间</param>
        public virtual void BeUpdatedByPro(int dmg, float spd, float lifeTime, float heatIncreaseV, float critChance,
            float accuracy,
            float hitForce, float hitTime)
        {
            // Replaces all the pre-modifier values at once, then derives every Cur value again so
            // the new base goes through the player's global rates.
            PerHitDamage = dmg;
            ProSpeed = spd;
            ProLifeTime = lifeTime;
            OriHeatIncrease = heatIncreaseV;
            OriCritChance = critChance;
            OriAccuracy = accuracy;
            OriHitForceV = hitForce;
            OriHitBackTime = hitTime;

            UpdateWeaponAllProperty();
        }

        #endregion

        #region 将当前武器属性传递给玩家

        //单发伤害计算:单发伤害加成
        public virtual void UpdatePerHitDamage()
        {
            // Multiplies by both the avatar's and the player's damage rate, then rounds: 10 × 1.2
            // × 1.5 = 18. The result is then held between the avatar's lower and upper damage
            // limits.
            tempDamage = Mathf.RoundToInt(PerHitDamage * RelativeAvatar.GlobalDamageRate * RelativePlayer.GlobalWDmgRate);
            //单发伤害设置上下限
            if (tempDamage > RelativeAvatar.DamageValueUpperLim)
            {
                CurDamage = RelativeAvatar.DamageValueUpperLim;
            }
            else if (tempDamage <= RelativeAvatar.DamageValueUpperLim &&
                     tempDamage >= RelativeAvatar.DamageValueLowerLim)
            {
                CurDamage = tempDamage;
            }
            else
            {
                CurDamage = RelativeAvatar.DamageValueLowerLim;
            }
        }

        //武器射速的计算：整体射速加成
        public virtual void UpdateAtkSpeed()
        {
            // The interval shrinks as the rate grows: 0.5 / 1.25 = 0.4. Here AtkSpeedUpperLim acts
            // as the smallest allowed interval and AtkSpeedLowerLim as the largest, and
            // ActualAtkSpeedRate is recomputed from the clamped value. For example, a rate of 2
            // gives 0.25, which is clamped to a limit of 0.3, so the animator speed becomes 0.5 /
            // 0.3 ≈ 1.67 instead of 2.
            tempAtkSpeed = OriginAtkSpeed / RelativeAvatar.GlobalAttackSpeedRate;
            if (tempAtkSpeed < RelativeAvatar.AtkSpeedUpperLim)
            {
                ActualAtkSpeedRate = OriginAtkSpeed / RelativeAvatar.AtkSpeedUpperLim;
                CurAtkSpeed = RelativeAvatar.AtkSpeedUpperLim;
            }
            else if (tempAtkSpeed <= RelativeAvatar.AtkSpeedLowerLim && tempAtkSpeed >= RelativeAvatar.AtkSpeedUpperLim)
            {
                ActualAtkSpeedRate = RelativeAvatar.GlobalAttackSpeedRate;
                CurAtkSpeed = tempAtkSpeed;
            }
            else
            {
                ActualAtkSpeedRate = OriginAtkSpeed / RelativeAvatar.AtkSpeedLowerLim;
                CurAtkSpeed = RelativeAvatar.AtkSpeedLowerLim;
            }
        
            // The animator parameter is written only while the animator is active and enabled;
            // ActualAtkSpeedRate holds the new value either way.
            if (EquipmentAnim.isActiveAndEnabled)
            {
                EquipmentAnim.SetFloat("FireStateSpeed", ActualAtkSpeedRate);
            }
        }

        //弹道速度计算
        public virtual void UpdateProSpeed()
        {
            // Multiplied and then clamped; a raw ProSpeed of 0 stays 0 unless ProSpdLowerLim is
            // above zero.
            tempProSpeed = ProSpeed * RelativeAvatar.GlobalProSpdRate;
            if (tempProSpeed > RelativeAvatar.ProSpdUpperLim)
            {
                CurProSpeed = RelativeAvatar.ProSpdUpperLim;
            }
            else if (tempProSpeed < RelativeAvatar.ProSpdLowerLim)
            {
                CurProSpeed = RelativeAvatar.ProSpdLowerLim;
            }
            else
            {
                CurProSpeed = tempProSpeed;
            }
        }

        //武器普通命中暴击率计算
        public virtual void UpdateCritChance()
        {
            // Crit chance is added rather than multiplied: 0.1 plus a delta of 0.05 gives 0.15.
            // The clamped value is also copied to the avatar.
            tempCritChance = OriCritChance + RelativeAvatar.GlobalCritChanceDeltaValue;
            if (tempCritChance > RelativeAvatar.CritChanceUpperLim)
            {
                CurCritChance = RelativeAvatar.CritChanceUpperLim;
            }
            else if (tempCritChance <= RelativeAvatar.CritChanceUpperLim &&
                     tempCritChance >= RelativeAvatar.CritChanceLowerLim)
            {
                CurCritChance = tempCritChance;
            }
            else
            {
                CurCritChance = RelativeAvatar.CritChanceLowerLim;
            }

            RelativeAvatar.CurCritChance = CurCritChance;
        }

        //武器瞄准度（准确度）
        public virtual void UpdateAccuracy()
        {
            // Accuracy works as a spread angle in degrees (see CheckProTowardByAccuracy), so a
            // larger rate widens the spread.
            tempAccuracy = OriAccuracy * RelativeAvatar.GlobalAccuracyRate;
            if (tempAccuracy > RelativeAvatar.AccuracyUpperLim)
            {
                CurAccuracy = RelativeAvatar.AccuracyUpperLim;
            }
            else if (tempAccuracy <= RelativeAvatar.AccuracyUpperLim && tempAccuracy >= RelativeAvatar.AccuracyLowerLim)
            {
                CurAccuracy = tempAccuracy;
            }
            else
            {
                CurAccuracy = RelativeAvatar.AccuracyLowerLim;
            }
        }

        //发射物热量增加值计算
        public virtual void UpdateHeatIncrease()
        {
            // Uses the player's heat rate and limits, not the avatar's.
            tempHeatIncrease = OriHeatIncrease * RelativePlayer.GlobalHeatIncreaseRate;
            if (tempHeatIncrease > RelativePlayer.HeatIncreaseUpperLim)
            {
                CurHeatIncrease = RelativePlayer.HeatIncreaseUpperLim;
            }
            else if (tempHeatIncrease < RelativePlayer.HeatIncreaseLowerLim)
            {
                CurHeatIncrease = RelativePlayer.HeatIncreaseLowerLim;
            }
            else
            {
                CurHeatIncrease = tempHeatIncrease;
            }
        }

        //发射物击退力计算
        public virtual void UpdateHitForce()
        {
            // Knockback force here, and knockback time below, follow the same multiply-then-clamp
            // pattern with the avatar's rates and limits.
            tempHitForceV = OriHitForceV * RelativeAvatar.GlobalHitForceRate;
            if (tempHitForceV > RelativeAvatar.HitForceUpperLim)
            {
                CurHitForceV = RelativeAvatar.HitForceUpperLim;
            }
            else if (tempHitForceV < RelativeAvatar.HitForceLowerLim)
            {
                CurHitForceV = RelativeAvatar.HitForceLowerLim;
            }
            else
            {
                CurHitForceV = tempHitForceV;
            }
        }

        //发射物击退力时间计算
        public virtual void UpdateHitTime()
        {
            tempHitForceTime = OriHitBackTime * RelativeAvatar.GlobalHitTimeRate;
            if (tempHitForceTime > RelativeAvatar.HitTimeUpperLim)
            {
                CurHitBackTime = RelativeAvatar.HitTimeUpperLim;
            }
            else if (tempHitForceTime < RelativeAvatar.HitTimeLowerLim)
            {
                CurHitBackTime = RelativeAvatar.HitTimeLowerLim;
            }
            else
            {
                CurHitBackTime = tempHitForceTime;
            }
        }

        //热量影响下的过载时间计算
        public virtual void UpdateOverHeatTimeTake()
        {
            // Scales the overheat duration that EnterOverHeatState waits for. That coroutine
            // captures the value when it starts, so later changes do not alter an overheat already
            // running.
            tempOverHeatTime = OriOverheatTime * RelativePlayer.GlobalOverHeatTimeTake;
            if (tempOverHeatTime > RelativePlayer.OverHeatTimeTakeUpperLim)
            {
                CurOverHeatTime = RelativePlayer.OverHeatTimeTakeUpperLim;
            }
            else if (tempOverHeatTime < RelativePlayer.OverHeatTimeTakeLowerLim)
            {
                CurOverHeatTime = RelativePlayer.OverHeatTimeTakeLowerLim;
            }
            else
            {
                CurOverHeatTime = tempOverHeatTime;
            }
        }

        //蓄力时间计算
        public virtual void UpdateChargeTime()
        {
            // Charge speed applies only to charging abilities; OnceRelease abilities and weapons
            // without MyFireAb keep their previous CurChargeSpdRate.
            if (!MyFireAb)
            {
                return;
            }

            if (MyFireAb.FireActionType == BasicWeaponFireAb.ActTypeOfFire.OnceRelease)
            {
                return;
            }

            
            tempChargespdRate =  OriChargeSpdRate* RelativePlayer.GlobalWeaponChargeSpdRate;
            if (tempChargespdRate>RelativePlayer.ChargeSpdRateUpperLim)
            {
                CurChargeSpdRate = RelativePlayer.ChargeSpdRateUpperLim;
            }
            else if(tempChargespdRate< RelativePlayer.ChargeSpdRateLowerLim)
            {
                CurChargeSpdRate = RelativePlayer.ChargeSpdRateLowerLim;
            }
            else
            {
                CurChargeSpdRate = tempChargespdRate;
            }
            // Sets the charge animation's playback speed directly from the clamped rate.
            EquipmentAnim.SetFloat("ChargeSpeed", CurChargeSpdRate);
        }

        //更新武器本身数据
        public virtual void UpdateWeaponAllProperty()
        {
            // Recomputes every derived stat from its raw value; projectile life time is copied
            // without any global rate, and UpdateCritChance also pushes its result to the avatar.
            UpdatePerHitDamage();
            UpdateProSpeed();
            CurProLifeTime = ProLifeTime;

            UpdateAtkSpeed();
            UpdateCritChance();
            UpdateAccuracy();
            UpdateHitForce();
            UpdateHitTime();
            UpdateChargeTime();
            UpdateHeatIncrease();
            UpdateOverHeatTimeTake();
        }

        //生成后朝向修正
        public virtual void CorrectProToward(Transform trans)
        {
            // Vector3.Angle is unsigned (0 to 180), so the z component of the cross product picks
            // the turn direction. For trans.right = (1,0,0) and aim (0,1,0), the angle is 90 and
            // the cross z is +1, so the z rotation grows by 90 and trans.right ends up along the
            // aim.
            float angle = Vector3.Angle(trans.right, RelativeAvatar.WeaponAimDir);
            if (Vector3.Cross(trans.right, RelativeAvatar.WeaponAimDir).z > 0)
            {
                trans.rotation = Quaternion.Euler(new Vector3(0, 0, trans.eulerAngles.z + angle));
            }
            else
            {
                trans.rotation = Quaternion.Euler(new Vector3(0, 0, trans.eulerAngles.z - angle));
            }
        }

        //武器准确度计算
        public virtual void CheckProTowardByAccuracy(BasicProjectile pro)
        {
            // CurAccuracy is a half-angle in degrees: 5 adds a random z rotation between -5 and 5,
            // and any value at or below 0.001 means no spread. Calling CorrectProToward afterwards
            // would realign the projectile with the aim and cancel this spread.
            float accuracyRandomV;
            if (CurAccuracy <= 0.001f)
            {
                accuracyRandomV = 0;
            }
            else
            {
                accuracyRandomV = Random.Range(-CurAccuracy, CurAccuracy);
            }

            pro.transform.Rotate(new Vector3(0, 0, accuracyRandomV));
        }

        //强制重置武器射击动画
        public virtual void ForceToResetWeapon()
        {
            // Rebind returns the animator to its default state, which is why the fire cooldown
            // flag is cleared along with it.
            EquipmentAnim.Rebind();
            IsFireCD = false;
        }

        //==============================================

        public virtual float CalculateDPS()
        {
            // Treats OriginAtkSpeed as seconds per shot, so 20 damage every 0.5 s gives 40. Uses
            // raw values, not the clamped Cur ones.
            float dps = PerHitDamage / OriginAtkSpeed;
            return dps;
        }
        #endregion

        #region 武器安装与移除

        //当武器安装到平台上时

        public override void OnBeEquiped(TypeOfEquipInstall actType)
        {
            // Cleared first so the aim laser can appear as soon as this becomes the current
            // weapon.
            m_BeStored = false;
            base.OnBeEquiped(actType);
            RelativePlayer.AssignCurrentWeapon(this);

            // Mounts the weapon at the player's install point; rotating weapons start turned 180
            // degrees about z, while fixed ones keep their own local rotation.
            transform.parent = RelativePlayer.WeaponInstallPos;
            transform.localPosition = Vector3.zero;
            if (CanRotateNaturally)
            {
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }


            ShowSpriteAndInitAnim();
            // During game initialization, the first weapon to arrive takes slot 1 and any later
            // one takes slot 2, which also becomes current.
            if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Initialization)
            {
                if (RelativePlayer.Weapon01 == null)
                {
                    RelativePlayer.Weapon01 = this;
                    AssignWeaponSort(1);
                }
                else
                {
                    RelativePlayer.Weapon02 = this;
                    AssignWeaponSort(2);
                    RelativePlayer.AssignCurrentWeapon(2);
                }
            }

            // The machine lab's selected slot then decides the final slot; values other than 1 or
            // 2 leave the earlier assignment unchanged.
            switch (MachineLabUI.Instance.SelectedWSort)
            {
                case 1:
                    RelativePlayer.Weapon01 = this;

                    AssignWeaponSort(1);
                    RelativePlayer.AssignCurrentWeapon(1);
                    break;
                case 2:
                    RelativePlayer.Weapon02 = this;
                    AssignWeaponSort(2);
                    RelativePlayer.AssignCurrentWeapon(2);
                    break;
            }

            TotalState = EquipmentState.Active;
            WeaponWorkState = StateOfWeaponWork.Idle;
            // During initialization, the stat scaling and fire ability binding in
            // SpecialInitAction are skipped.
            if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Initialization)
            {
                SpecialInitAction();
            }


            // The detect area is bound to this weapon before the player copies stats from it.
            DefFirePosition.gameObject.SetActive(true);
            CanFireDetectArea.InitForRealWeapon(this);
            CanFireDetectArea.ToggleSelf(true);
            RelativePlayer.UpdatePropByWeapon(this);
            
            MachineLabUI.Instance.OnEquipComplete(this,actType);
            RelativePlayer.TriggerOnEquipOneWeapon();
            RelativePlayer.CalculateMoveSpeedPunishment();

            if (MyFireAb)
            {
                MyFireAb.OnWeaponEquiped();
            }
        }

        public void BeEquippedByMechanical(int weaponIndex)
        {
            // Any index other than 1, including 0 and negative values, maps to slot 2.
            if (weaponIndex!=1)
            {
                weaponIndex = 2;
            }
            MachineLabUI.Instance.SelectedWSort = weaponIndex;
            
            OnBeEquiped(TypeOfEquipInstall.ByMechanical);
        }
        
        //当武卸下从平台上移除时
        public override void OnBeUnloaded(TypeOfEquipInstall actType)
        {
            base.OnBeUnloaded(actType);
            // Heat is wiped on unload, so a weapon equipped again later starts cold.
            MySprite.GetComponent<SpriteRenderer>().flipY = false;

            HeatState = StateOfHeat.Normal;
            CurHeatValue = 0;
            CanFireDetectArea.ToggleSelf(false);
            CanFireDetectArea.DetachRelation();
            SpecialUnloadAction();
            // Frees whichever player slot this weapon held, going by InsSort as set by
            // AssignWeaponSort.
            switch (InsSort)
            {
                case InstallSort.First:
                    RelativePlayer.Weapon01 = null;
                    break;
                case InstallSort.Second:
                    RelativePlayer.Weapon02 = null;
                    break;
            }

            // If this was the current weapon, the player loses both its current weapon and its
            // animator reference before CheckIfNeedExchangeWeapon runs.
            if (RelativePlayer.CurrentWeapon == this)
            {
                RelativePlayer.CurrentWeapon = null;
                RelativePlayer.MyWeaponAnim = null;
            }

            RelativePlayer.CheckIfNeedExchangeWeapon();
            BeHidden(2);
            RelativePlayer.CalculateMoveSpeedPunishment();
            UpdatePlayerDataAfterUnloaded();
            MachineLabUI.Instance.OnUnloadComplete(this,actType);

            if (MyFireAb)
            {
                MyFireAb.OnWeaponUnloaded();
            }
            RelativePlayer.TriggerLTWPAbByWeaponNum();
            RelativePlayer.TriggerOnEquipOneWeapon();
            // Set near the end so Update drops the laser; the pooled laser is also returned right
            // away below.
            m_BeStored = true;

            if (AimLaserEffect)
            {
                m_EffectPool.Despawn(AimLaserEffect.transform);
                AimLaserEffect = null;
            }
        }

        /// <summary>
        /// After unloading, the player's stats are refreshed from whichever weapon is now current;
        /// if there is none, nothing is updated.
        /// </summary>
        protected void UpdatePlayerDataAfterUnloaded()
        {
            if (RelativePlayer.CurrentWeapon)
            {
                RelativePlayer.UpdatePropByWeapon(RelativePlayer.CurrentWeapon);
            }
        }

        #endregion

        /// <summary>
        /// Inactive weapons have their local passives switched off before stats are rescaled and
        /// the fire ability is bound. The weapon state box is then initialised for the player's
        /// current slot.
        /// </summary>
        public override void SpecialInitAction()
        {
            base.SpecialInitAction();
            //发射物基础被动初始化
            if (TotalState == EquipmentState.InActive)
            {
                TotalFailureAllLocPAb();
            }
            UpdateWeaponAllProperty();

            InitWeaponFireAb();
            UIManager.UIMInstance.WeaponStateBoxMng.InitWeaponBoxState(RelativePlayer.CurrentWeaponIndex);
        }

        //武器部分基础被动失活（基类）
        protected virtual void TotalFailureAllLocPAb()
        {
            // Switches off the keep-fire, last-overheat, charge and low-heat local passives
            // together; BeStored calls this, and SpecialInitAction calls it for inactive weapons.
            TotalFailureKeepFireLocPAb();
            TotalFailureLastOHLocPAb();
            TotalFailureWeaponChargeLocPAb();
            FailureAllLocalLTWPAb();
        }

        public override void OnLeaveMachineLab()
        {
            base.OnLeaveMachineLab();
            KeepNonOverHeatDeltaTime = 0;
        }

        #region 武器方向矫正
        /// <summary>
        /// A positive towardIndex restores scale (1,1,1). Otherwise the weapon is mirrored on y
        /// when IfFlipByYAxisOnBodyFlip is set, or on x when it is not. Projectiles following this
        /// gear get the same facing as +1 or -1.
        /// </summary>
        public virtual void WeaponPartSPriteCorrect(int towardIndex)
        {
            if (IfFlipByYAxisOnBodyFlip)
            {
                transform.localScale = towardIndex > 0 ? new Vector3(1, 1, 1) : new Vector3(1, -1, 1);
            }
            else
            {
                transform.localScale = towardIndex > 0 ? new Vector3(1, 1, 1) : new Vector3(-1, 1, 1);
            }
            
            int fC = towardIndex > 0 ? 1 : -1;
            foreach (var pair in FollowGearProDict)
            {
                pair.Key.FlipProByYAxis(fC);
            }
        }
        #endregion
        /// <summary>
        /// Registers this animator on the avatar and resets the fire speed multiplier to 1 until
        /// UpdateAtkSpeed runs again.
        /// </summary>
        public override void ShowSpriteAndInitAnim()
        {
            base.ShowSpriteAndInitAnim();
            RelativeAvatar.MyWeaponAnim = EquipmentAnim;
            MySprite.GetComponent<WeaponAnimEvent>().UpdateWeaponAnimtor();
            ActualAtkSpeedRate = 1;
            EquipmentAnim.SetFloat("FireStateSpeed", 1);
        }

        public override void UpdateERenderSort(int baseSpriteSort)
        {
            base.UpdateERenderSort(baseSpriteSort);
            // Facing left draws the weapon one step below the base sorting order and facing right
            // three above, so base 10 gives 9 or 13; the glow overlay sits one step above the
            // weapon.
            switch (RelativePlayer.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    m_RenderSortDeltaIndex = -1;
                    break;
                case BasicAvatar.CharacterToward.Right:
                    m_RenderSortDeltaIndex = 3;
                    break;
            }

            MySpriteRender.sortingOrder = baseSpriteSort + m_RenderSortDeltaIndex;
            if (WeaponBlend)
            {
                WeaponBlend.sortingOrder = MySpriteRender.sortingOrder + 1;
            }
        }

        /// <summary>
        /// Values other than 1 or 2 leave both InsSort and InsSortIndex unchanged.
        /// </summary>
        public void AssignWeaponSort(int index)
        {
            switch (index)
            {
                case 1:
                    InsSort = InstallSort.First;
                    InsSortIndex = 1;
                    break;
                case 2:
                    InsSort = InstallSort.Second;
                    InsSortIndex = 2;
                    break;
            }
        }

//=================切换的相关选项
        //被标记为收起（展开）状态
        public virtual void SwitchToCloseState()
        {
            // Plays the close transform from its first frame; the Transforming state blocks firing
            // in AbleToFire until the work state changes again.
            EquipmentAnim.SetBool("Transform_Close", true);
            EquipmentAnim.Play("TransformClose", 0, 0);
            WeaponWorkState = StateOfWeaponWork.Transforming;
        }

        /// <summary>
        /// Reactivates the sprite and plays the open transform from the start, without changing the
        /// work state or the slot index.
        /// </summary>
        public virtual void BeOpenedAsTheOnlyWeapon()
        {
            MySprite.SetActive(true);
            EquipmentAnim.SetBool("Transform_Open", true);
            EquipmentAnim.Play("TransformOpen", 0, 0);
        }

        /// <summary>
        /// Puts the weapon fully away: it switches off the passives, hides the sprite and detect
        /// area, sets the states to InActive and Stored, clears the fire cooldown and colliders,
        /// and returns the aim laser to the pool.
        /// </summary>
        public virtual void BeStored()
        {
            if (AimLaserEffect)
            {
                m_BeStored = true;
                m_EffectPool.Despawn(AimLaserEffect.transform);
                AimLaserEffect = null;
            }
            if (WeaponBlend)
            {
                WeaponBlend.gameObject.SetActive(false);
            }
            TotalFailureAllLocPAb();
            KeepNonOverHeatDeltaTime = 0;
            SpriteCR.Z_StopFlashHittedColor();

            MySprite.SetActive(false);
            CanFireDetectArea.ToggleSelf(false);
            TotalState = EquipmentState.InActive;
            WeaponWorkState = StateOfWeaponWork.Stored;
            IsFireCD = false;
            OpenCollider(false);
            m_BeStored = true;

            DespawnAimLaser();

            if (MyFireAb)
            {
                MyFireAb.OnWeaponBeStored();
            }
        }

        /// <summary>
        /// Makes this the avatar's current weapon and brings every player-side effect in line with
        /// this weapon's heat, since the other weapon may have been in a different heat state.
        /// </summary>
        public virtual void BeOpenedIntoUsing()
        {
            KeepNonOverHeatDeltaTime = 0;
            CheckNonOHTimePassTime = 0;
            RelativeAvatar.AssignCurrentWeapon(this);
            RelativeAvatar.MyWeaponAnim = EquipmentAnim;
            RelativeAvatar.BodyPartSpriteCorrect(RelativeAvatar.CharaToward);
            RelativeAvatar.WeaponTransCorrect();
            CanFireDetectArea.ToggleSelf(true);
            MakeAllLocalLTWPAbWork();
            RelativePlayer.TriggerOnOpenWeaponPAb(this); //触发被动01.开火被动（武器锁开切换/武器装备更新时）
            RelativePlayer.CheckDebuffWhenOverHeat(); //检查OH下的debuff效果
            RelativePlayer.CheckAndToggleOHParticle();
            // Carries the heat state over to the passives: an overheated weapon restarts the
            // lasting overheat passives and resets the low-heat timer, while a normal or
            // recovering one stops them.
            switch (HeatState)
            {
                case StateOfHeat.Normal:
                case StateOfHeat.Recovering:

                    RelativePlayer.StopOnLastOverHeatPAb();
                    EndOnLastOverHeatLocPAb();
                    break;
                case StateOfHeat.OverHeat:

                    RelativePlayer.StartOnLastOverHeatPAb(this);
                    StartOnLastOverHeatLocPAb(this);
                    ClearPlayerNonOHTime();
                    break;
            }

            UpdateAboutHeatToPlayer();
            if (MyFireAb)
            {
                MyFireAb.OnWeaponOpenIntoUsing();
            }

            UIManager.UIMInstance.UpdatePropertyScan();
        }

        //===============================
        protected override void Update()
        {
            base.Update();

            // Everything below, including the laser, runs only while the game is ongoing.
            if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
            {
                return;
            }

            bool aimLaserTag = false;
            // The laser is shown only for a living avatar whose current weapon is this deployed,
            // rotating weapon, and only when the weapon has a default laser or the player has
            // unlocked one.
            aimLaserTag = RelativeAvatar && RelativeAvatar.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive && CanRotateNaturally && (HasDefaultLaser || RelativePlayer.AbleWeaponAimLaser) &&
                          RelativeAvatar.CurrentWeapon == this && !m_BeStored;
            if (aimLaserTag)
            {
                UpdateAimLaserEnd();
            }
            else
            {
                DespawnAimLaser();
            }

            if (RelativePlayer == null)
            {
                return;
            }

            switch (HeatState)
            {
                case StateOfHeat.Normal:
                {
                    // Cooling pauses while the animator is in a state tagged Fire, so heat drains
                    // only between shots.
                    if (!AnimStateInfo.IsTag("Fire"))
                        AutoCoolDown();

                    // Low-heat time counts only for the current weapon, and only outside the
                    // machine lab.
                    if (!IfInMachineLabProcess)
                    {
                        if (RelativePlayer.CurrentWeapon==this)
                        {
                            CalculateNonOHTime();
                        }
                    }
                }
                    break;
                case StateOfHeat.OverHeat:
                {
                }
                    break;
                case StateOfHeat.Recovering:
                {
                }
                    break;
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            // Input is read only in fight mode, with no UI module open, while the game is ongoing.
            if (MetalMindGameManager.GMInstance.GameActionMode != MetalMindGameManager.ActionModeOfGame.FightMode)
            {
                return;
            }

            if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null)
            {
                return;
            }

            if (MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
            {
                switch (TotalState)
                {
                    case EquipmentState.Active:
                    {
                        if (!RelativePlayer.IsShutDown && RelativePlayer.PlayerTotalActPermitState == Player.PlayerTotalActPermit.Free)
                        {
                            // Presses and holds of both buttons are handled before either button's
                            // release.
                            NormalKeyAction();
                            HoldNormalKeyAction();
                            SpecialKeyAction();
                            HoldSpecialKeyAction();
                            ReleaseNormalKeyAction();
                            ReleaseSpecialKeyAction();
                        }
                        break;
                    }
                }

                // Runs even when input is blocked. Once StartNonFireAnimTimer has been called and
                // m_TimeForExitFireState passes with no EnterFireWorkState call stopping the
                // timer, the weapon leaves the Firing state.
                if (m_NonFireAnimTimerFlag)
                {
                    m_TimeAfterLastFireAnim += Time.deltaTime;
                    if (m_TimeAfterLastFireAnim >= m_TimeForExitFireState)
                    {
                        StopNonFireAnimTimer();

                        ExitFireWorkState();
                    }
                }
            }
        }

        #region 检查当前是否能够射击

        /// <summary>
        /// 确认当前状态下，是否可以开火
        /// </summary>
        public virtual bool AbleToFire()
        {
            // Refreshes the avatar's CanFire first, then refuses during the fire cooldown, while
            // the weapon is inactive, or while it is transforming; any other combination allows
            // firing.
            bool result = false;

            RelativeAvatar.JudgeCanFire();
            m_CanFire = RelativeAvatar.CanFire;

            if (!IsFireCD && m_CanFire)
            {
                switch (TotalState)
                {
                    case EquipmentState.InActive:
                        result = false;
                        break;
                    default:
                    {
                        if (WeaponWorkState == StateOfWeaponWork.Transforming)
                        {
                            result = false;
                        }
                        else
                        {
                            result = true;
                        }

                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Each blocking object is kept once in the avatar's list, and firing stays disabled until
        /// every one of them has called RecoverCanFireByGo. With blockers A and B, recovering only
        /// A leaves firing off.
        /// </summary>
        public void BanFireByGo(GameObject go)
        {
            if (!RelativeAvatar.LimitFireGOList.Contains(go))
            {
                RelativeAvatar.LimitFireGOList.Add(go);
            }
            RelativeAvatar.CanFireByOutsideGo = false;
            RelativeAvatar.JudgeCanFire();
        }

        /// <summary>
        /// Removing an object that never blocked does nothing; the flag is restored only once the
        /// list is empty.
        /// </summary>
        public void RecoverCanFireByGo(GameObject go)
        {
            if (RelativeAvatar.LimitFireGOList.Contains(go))
            {
                RelativeAvatar.LimitFireGOList.Remove(go);
            }
            if (RelativeAvatar.LimitFireGOList.Count==0)
            {
                RelativeAvatar.CanFireByOutsideGo = true;
            }
            RelativeAvatar.JudgeCanFire();
        }
        #endregion

        #region 枪械控制（枪械类无论什么，都应该响应这两个键）

        //左键
        protected virtual void NormalKeyAction()
        {
            if (Input.GetMouseButtonDown(0))
            {
                NormalKeyFunction();
            }
        }

        protected virtual void HoldNormalKeyAction()
        {
            if (Input.GetMouseButton(0))
            {
                HoldNormalKeyFunction();
            }
        }

        protected virtual void ReleaseNormalKeyAction()
        {
            
            if (Input.GetMouseButtonUp(0))
            {
                ReleaseNormalKeyFunction();
            }
        }

        //右键
        protected virtual void SpecialKeyAction()
        {
            if (Input.GetMouseButtonDown(1))
            {
                SpecialKeyFunction();
            }
        }

        protected virtual void HoldSpecialKeyAction()
        {
            if (Input.GetMouseButton(1))
            {
                HoldSpecialKeyFunction();
            }
        }

        protected virtual void ReleaseSpecialKeyAction()
        {
            if (Input.GetMouseButtonUp(1))
            {
                ReleaseSpecialKeyFunction();
            }
        }

        public virtual void NormalKeyFunction()
        {
            RelativePlayer.TriggerExtraSpecialFunc(); //运送计划这个被动会触发
        }

        /// <summary>
        /// While the left button is held, the fire ability is notified every frame before the
        /// player's extra special function runs.
        /// </summary>
        public virtual void HoldNormalKeyFunction()
        {
            if (MyFireAb)
            {
                MyFireAb.OnHoldNormalKey();
            }
            RelativePlayer.TriggerExtraSpecialFunc();
        }

        /// <summary>
        /// Releasing the left button passes OnNormalKeyUp to the fire ability, if there is one.
        /// </summary>
        public virtual void ReleaseNormalKeyFunction()
        {
            if (MyFireAb)
            {
                MyFireAb.OnNormalKeyUp();
            }
        }

        public virtual void SpecialKeyFunction()
        {
            RelativePlayer.TriggerExtraSpecialFunc();
        }

        public virtual void HoldSpecialKeyFunction()
        {
            RelativePlayer.TriggerExtraSpecialFunc();
        }

        public virtual void ReleaseSpecialKeyFunction()
        {
        }
        #endregion

        #region 射击动画及其调用函数

        public virtual void StartFireAnimation()
        {
            // Starts only from an animator state tagged Idle, and sets IsFireCD so further calls
            // are refused until it is cleared.
            if (!AbleToFire() || !AnimStateInfo.IsTag("Idle"))
            {
                return;
            }

            EquipmentAnim.SetBool("Fire", true);
            IsFireCD = true;
        }

        //以下为跟武器动画相关的函数
        public void SetAnimBName(string bName, bool toggle)
        {
            EquipmentAnim.SetBool(bName, toggle);
        }

        public void PlayAnimByStateName(string stateName, float rate)
        {
            EquipmentAnim.Play(stateName, 0, rate);
        }

        public void RecoverAnimToIdleState()
        {
            PlayAnimByStateName("Idle", 0);
        }

        public bool CheckWAnimInTargetState(string sName)
        {
            return AnimStateInfo.IsName(sName);
        }

        public bool CheckWAnimInTargetTag(string tagName)
        {
            return AnimStateInfo.IsTag(tagName);
        }

        //以下为动画里嵌入的函数
        public virtual void StartAtkEffect()
        {
        }

        public virtual void FinishAtkEffect()
        {
        }

        public virtual void EndFireAnimation()
        {
        }

        public virtual void ThrowShell(int shellNum)
        {
            // Does nothing without a gizmos pool, with an empty parameter list, or when shells are
            // disabled. Otherwise it spawns shellNum shells at the first entry's thrower and
            // scales each shell's first child to the configured size.
            if (m_GizmosPool == null)
            {
                return;
            }

            if (ShellParamList.Length == 0)
            {
                return;
            }

            if (CanDropBulletShell)
            {
                for (int i = 0; i < shellNum; i++)
                {
                    Transform shell = m_GizmosPool.Spawn(ShellParamList[0].BulletShellObj);
                    shell.position = ShellParamList[0].ShellThrower.position;
                    shell.GetChild(0).localScale = ShellParamList[0].ShellSize;
                    var pg = shell.GetComponent<PiecesGizmos>();
                    pg.InitGizmos(this);
                }
            }
        }

        //========================================

        public virtual void EnterFireWorkState()
        {
            // The idle timer stops on every call, but the passives and the fire ability are
            // notified only on the transition into Firing, so repeated shots do not restart them.
            StopNonFireAnimTimer();
            if (WeaponWorkState != StateOfWeaponWork.Firing)
            {
                WeaponWorkState = StateOfWeaponWork.Firing;
                if (RelativePlayer)
                {
                    RelativePlayer.StartOnWeaponKeepFirePAb();
                    StartOnKeepFireLocPAb();
                }
                if (MyFireAb)
                {
                    MyFireAb.OnWeaponEnterFireState();
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Counts from zero toward m_TimeForExitFireState; LateUpdate advances the count each
        /// frame.
        /// </summary>
        public void StartNonFireAnimTimer()
        {
            m_NonFireAnimTimerFlag = true;
            m_TimeAfterLastFireAnim = 0;
            
        }

        public void StopNonFireAnimTimer()
        {
            m_NonFireAnimTimerFlag = false;
            m_TimeAfterLastFireAnim = 0;
        }

        protected virtual void ExitFireWorkState()
        {
            // Only Firing changes anything here: it returns to Idle and stops the keep-fire
            // passives, while Transforming and Stored are left alone.
            switch (WeaponWorkState)
            {
                case StateOfWeaponWork.Idle:
                    break;
                case StateOfWeaponWork.Firing:
                {
                    WeaponWorkState = StateOfWeaponWork.Idle;
                    if (RelativePlayer)
                    {
                        RelativePlayer.StopWeaponKeepFirePAb();
                        EndOnKeepFireLocPAb();
                    }

                    break;
                }
                case StateOfWeaponWork.Transforming:
                    break;
                case StateOfWeaponWork.Stored:
                    break;
            }
        }

        /// <summary>
        /// Starts closing: plays the transform sound, matches the animator's transform speed to the
        /// avatar's exchange rate, and hides the fire detect area and the weapon-switch UI.
        /// </summary>
        public virtual void EnterCloseAnimation()
        {
            WeaponWorkState = StateOfWeaponWork.Transforming;
            RelativePlayer.PlayWeaponTransformSound();
            EquipmentAnim.SetFloat("TransformSpeed", RelativeAvatar.CurWExchangeSpdRate);
            CanFireDetectArea.ToggleSelf(false);
            RelativePlayer.TriggerOnStoreWeaponPAb(this);
            UIManager.UIMInstance.WeaponStateBoxMng.ToggleSW(false);
        }

        /// <summary>
        /// Finishes closing by storing this weapon. For an exchange it then wakes the weapon in the
        /// other slot: with CurrentWeaponIndex 1 it readies Weapon02, with 2 it readies Weapon01,
        /// and the avatar's rotation speed is set from that weapon. For a plain close, only the
        /// sound stops.
        /// </summary>
        public virtual void ExitCloseAnimation()
        {
            WeaponWorkState = StateOfWeaponWork.Stored;
            EquipmentAnim.SetBool("Transform_Close", false);
            EquipmentAnim.SetBool("EnterClosed", true);
            BeStored();
            switch (RelativeAvatar.WTransPurpose)
            {
                case AvaWithIndeWeapon.PurposeOfWTransform.Exchange:
                {
                    switch (RelativeAvatar.CurrentWeaponIndex)
                    {
                        case 1:
                        {
                            BasicWeapon nextWeapon = RelativeAvatar.Weapon02;
                            nextWeapon.MySprite.SetActive(true);
                            nextWeapon.EquipmentAnim.SetBool("EnterClosed", true);
                            nextWeapon.EquipmentAnim.SetBool("Transform_Open", true);
                            nextWeapon.EquipmentAnim.SetFloat("TransformSpeed", RelativeAvatar.CurWExchangeSpdRate);
                            RelativeAvatar.UpdateNewWRotSpd(nextWeapon.OriRotateSpeed);
                        }
                            break;
                        case 2:
                        {
                            BasicWeapon nextWeapon = RelativeAvatar.Weapon01;
                            nextWeapon.MySprite.SetActive(true);
                            nextWeapon.EquipmentAnim.SetBool("EnterClosed", true);
                            nextWeapon.EquipmentAnim.SetBool("Transform_Open", true);
                            nextWeapon.EquipmentAnim.SetFloat("TransformSpeed", RelativeAvatar.CurWExchangeSpdRate);
                            RelativeAvatar.UpdateNewWRotSpd(nextWeapon.OriRotateSpeed);
                        }
                            break;
                    }
                }

                    break;
                case AvaWithIndeWeapon.PurposeOfWTransform.Close:
                {
                    RelativePlayer.StopWeaponTransformSound();
                }

                    break;
            }

            RelativeAvatar.BodyPartSpriteCorrect(RelativeAvatar.CharaToward);
        }

        /// <summary>
        /// For an exchange, the slot index flips (1 to 2 or 2 to 1) before BeOpenedIntoUsing, so
        /// the avatar's current index matches this weapon; stats are then rescaled.
        /// </summary>
        public virtual void EnterOpenAnimation()
        {
            WeaponWorkState = StateOfWeaponWork.Transforming;
            switch (RelativeAvatar.WTransPurpose)
            {
                case AvaWithIndeWeapon.PurposeOfWTransform.Exchange:
                {
                    switch (RelativeAvatar.CurrentWeaponIndex)
                    {
                        case 1:
                        {
                            RelativeAvatar.CurrentWeaponIndex = 2;
                        }
                            break;
                        case 2:
                        {
                            RelativeAvatar.CurrentWeaponIndex = 1;
                        }
                            break;
                    }
                }
                    break;
            }

            BeOpenedIntoUsing();

            UpdateWeaponAllProperty();
        }

        /// <summary>
        /// Ends the transform: clears the animator flags, refreshes the current weapon's animation
        /// bindings, ends the exchange cooldown and purpose, activates the current weapon, and
        /// brings back the laser eligibility, glow and HUD.
        /// </summary>
        public virtual void ExitOpenAnimation()
        {
            WeaponWorkState = StateOfWeaponWork.Idle;
            RelativePlayer.StopWeaponTransformSound();
            EquipmentAnim.SetBool("EnterClosed", false);
            EquipmentAnim.SetBool("Transform_Open", false);
            RelativeAvatar.CurrentWeapon.MySprite.GetComponent<WeaponAnimEvent>()
                .UpdateWeaponAnimtor(); //更新武器相关的动画控制

            RelativeAvatar.IsExchangeCD = false;
            RelativeAvatar.WTransPurpose = AvaWithIndeWeapon.PurposeOfWTransform.Null;
            RelativeAvatar.CurrentWeapon.TotalState = EquipmentState.Active;
            //恢复两把武器的位置旋转度和方向
            RelativeAvatar.BodyPartSpriteCorrect(RelativeAvatar.CharaToward);
            m_BeStored = false;
            if (WeaponBlend)
            {
                WeaponBlend.gameObject.SetActive(true);
            }
            BattleInfoShowMng.BIMInstance.WeaponHUD.UpdateHeatHUD();
            UIManager.UIMInstance.WeaponStateBoxMng.ToggleSW(true);
        }

        //加速武器开合
        public virtual void PureOpenWeapon()
        {
            // Sets the open flag on whatever animator the avatar currently holds as MyWeaponAnim,
            // which is not necessarily this weapon's own.
            RelativeAvatar.WTransPurpose = AvaWithIndeWeapon.PurposeOfWTransform.Open;
            RelativeAvatar.MyWeaponAnim.SetBool("Transform_Open", true);
            m_BeStored = false;
        }

        public virtual void SpecialActionOnAnimator()
        {
        }

        public virtual void ClearAnimator()
        {
            EquipmentAnim.SetBool("Fire", false);
        }

        /// <summary>
        /// Holds the animator in its closed pose through the EnterClosed flag.
        /// </summary>
        public virtual void KeepInLocked()
        {
            EquipmentAnim.SetBool("EnterClosed", true);
        }

        public virtual void SpawnGunFlame()
        {
        }

        /// <summary>
        /// 视父类武器开火状态参数而定，这个函数在很多地方都会被激活（注意执行顺序，子类逻辑最先，父类逻辑最后）
        /// </summary>
        public virtual void Fire()
        {
        }

        /// <summary>
        /// Suspends, rather than finishes, the fire ability's current fire; without MyFireAb
        /// nothing happens.
        /// </summary>
        public virtual void InterruptFire()
        {
            CancelFireActualFunc();
        }

        protected virtual void CancelFireActualFunc()
        {
            if (MyFireAb)
            {
                MyFireAb.StopCurrentFire(BasicWeaponFireAb.TypeOfFinishFire.Suspend);
            }
        }

        #endregion

        #region 非武器功能区
        public virtual void ExecuteGeneralOnAtkFunc()
        {
        }

        public virtual void AssignBounceEffect()
        {
        }

        public virtual void AssignThroughEffect()
        {
        }

        public virtual void AssignTrackEffect(BasicProjectile bp)
        {
        }
        #endregion

        #region 瞄准镭射部分

        public virtual void UpdateAimLaserEnd()
        {
            // The hit flag starts false on each call, so the fire ability sees a miss unless a
            // valid hit is found below.
            m_IsAimLaserInforCorrect = false;
            
            // A laser whose weapon sprite is hidden, or a weapon with no laser prefab, is
            // despawned instead of updated.
            bool c2 = AimLaserEffect && !MySprite.gameObject.activeInHierarchy;
            if (c2 || !AimLaserPre)
            {
                DespawnAimLaser();
                return;
            }

            // On first use, a pooled laser is attached to the emission center with zero length and
            // the configured width.
            if (!AimLaserEffect)
            {
                AimLaserEffect = m_EffectPool.Spawn(AimLaserPre).GetComponent<Effect_AimLaser>();
                AimLaserEffect.transform.SetParent(LaserEmissionCenter);
                AimLaserEffect.SetMySpriteSize(0, AimLaserWidth);
                AimLaserEffect.transform.localPosition = Vector3.zero;
                AimLaserEffect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                AimLaserEffect.transform.localScale = Vector3.one;
            }

            AimLaserEffect.AssignSpriteRenderSort(MySpriteRender.sortingOrder + 1);

            string avatarLayerName = "Enemy";

            Vector3 sp = LaserEmissionCenter.position;
            // The box has zero x and y extent, so it only catches colliders right at the emission
            // point. If the emitter sits inside an enemy or obstacle, no ray is cast and the laser
            // keeps its previous length.
            Collider[] overlapColliders = Physics.OverlapBox(sp, new Vector3(0, 0, 1), transform.rotation,
                LayerMask.GetMask(avatarLayerName, "Obstacle"));         
            if (overlapColliders.Length == 0)
            {
                // Hits along the weapon's right axis within 500 units are sorted nearest first,
                // and the first obstacle, or the first enemy that is not dead, sets the laser
                // length. Enemy-layer colliders are expected to carry BasicAvatar. With no hit,
                // the length stays as it was.
                RaycastHit[] HitInforList = Physics.RaycastAll(sp,transform.right, 500,LayerMask.GetMask("Obstacle","Enemy")).OrderBy(h => h.distance).ToArray();      
                
                int avatarLayerNum = LayerMask.NameToLayer(avatarLayerName);
                for (int i = 0; i < HitInforList.Length; i++)
                {
                    if (HitInforList[i].transform.gameObject.layer == avatarLayerNum)
                    {
                        BasicAvatar ba = HitInforList[i].transform.gameObject.GetComponent<BasicAvatar>();
                        if (ba.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
                        {
                            continue;
                        }
                    }

                    m_IsAimLaserInforCorrect = true;
                    m_AimLaserInforThisTime = HitInforList[i];
                    AimLaserEffect.SetMySpriteSize(HitInforList[i].distance, AimLaserEffect.MySprite.size.y);
                    break;
                }
            }
            
            //发射物其他被动功能接口的子类实现
            if (MyFireAb)
            {
                // The result is passed on every call, misses included, so abilities can react to
                // the aimed point.
                MyFireAb.OnUpdateAimLaserEnd(m_IsAimLaserInforCorrect, m_AimLaserInforThisTime);
            }
        }

        protected void DespawnAimLaser()
        {
            if (AimLaserEffect)
            {
                m_EffectPool.Despawn(AimLaserEffect.transform);
                AimLaserEffect = null;
            }
        }

        #endregion

        #region 有效使用热量区域

        /// <summary>
        /// Per-frame time is banked; each full second adds exactly 1 to the player's counter,
        /// capped at 100, and triggers the low-heat passives. Any time past the second is dropped
        /// when the accumulator resets to 0.
        /// </summary>
        protected void CalculateNonOHTime()
        {
            KeepNonOverHeatDeltaTime += Time.deltaTime;
            CheckNonOHTimePassTime += Time.deltaTime;
            if (CheckNonOHTimePassTime >= CheckNonOHTimeBreakTime)
            {
                RelativePlayer.KeepNonOverHeatTime += CheckNonOHTimeBreakTime;
                if (RelativePlayer.KeepNonOverHeatTime > 100)
                {
                    RelativePlayer.KeepNonOverHeatTime = 100;
                }

                RelativePlayer.TriggerLTWPAbByNonOHTime(); //触发局部的低热量被动
                CheckNonOHTimePassTime = 0;
            }
        }

        /// <summary>
        /// Called on overheating and when opening an overheated weapon: both the weapon's and the
        /// player's low-heat time restart from zero.
        /// </summary>
        protected void ClearPlayerNonOHTime()
        {
            KeepNonOverHeatDeltaTime = 0;
            RelativePlayer.KeepNonOverHeatTime = 0;
            RelativePlayer.TriggerLTWPAbByNonOHTime();
        }

        /// <summary>
        /// 处于正常热量状态下时，按照一定比率自动冷却降低热量值
        /// </summary>
        protected virtual void AutoCoolDown()
        {
            // Cools in discrete 0.2-second ticks, discarding any time past the tick boundary. At
            // 12 per second each tick removes 2.4, so 50 heat falls to 47.6 (rate 0.476), and any
            // value below 2.4 drops straight to 0.
            if (m_heatReducePassedTime + Time.deltaTime < m_heatReduceBreakTime)
            {
                m_heatReducePassedTime = m_heatReducePassedTime + Time.deltaTime;
            }
            else
            {
                m_heatReducePassedTime = 0;
                HeatVTriggerBreakCount++;

                if (CurHeatValue > 0)
                {
                    if (CurHeatValue - HeatCoolDownPerSec * m_heatReduceBreakTime >= 0)
                    {
                        CurHeatValue -= HeatCoolDownPerSec * m_heatReduceBreakTime;
                        CurHeatRate = CurHeatValue / m_maxHeat;
                    }
                    else
                    {
                        CurHeatValue = 0;
                        CurHeatRate = 0;
                    }

                    UIManager.UIMInstance.WeaponStateBoxMng.UpdateHeatState(InsSortIndex,CurHeatRate, false);
                }

                // Headroom is refreshed on every tick, even at zero heat.
                CurLostHeat = m_maxHeat - CurHeatValue;

                if (HeatVTriggerBreakCount >= 3)
                {
                    HeatVTriggerBreakCount = 0;
                    UpdateAboutHeatToPlayer();
                }
            }
        }

        protected void UpdateAboutHeatToPlayer()
        {
            // Only the current weapon reports its heat; the headroom is truncated, so 52.6 becomes
            // 52.
            if (RelativePlayer.CurrentWeapon==this)
            {
                RelativePlayer.CurLostHeatValue = (int) CurLostHeat;
                RelativePlayer.TriggerLTWPAbByCurLostHeat();
            }
        }

        public virtual void DissHeatOnce(float dissHeatV, bool willTriggerAbAct)
        {
            // Only a weapon in Normal heat sheds heat, with a floor of 0; in OverHeat or
            // Recovering the value is untouched, but the UI bar is still refreshed. Effects, sound
            // and dissipation passives fire only when willTriggerAbAct is true.
            switch (HeatState)
            {
                case StateOfHeat.Normal:
                {
                    CurHeatValue -= dissHeatV;
                    if (CurHeatValue < 0)
                    {
                        CurHeatValue = 0;
                    }

                    CurHeatRate = CurHeatValue / m_maxHeat;
                    CurLostHeat = m_maxHeat - CurHeatValue;
                }
                    break;
                case StateOfHeat.OverHeat:
                    break;
                case StateOfHeat.Recovering:
                    break;
            }

            UIManager.UIMInstance.WeaponStateBoxMng.UpdateHeatState(InsSortIndex,CurHeatRate, false);
            if (!willTriggerAbAct)
            {
                return;
            }

            RelativePlayer.PlayDissHeatEffect();
            RelativePlayer.PlayDissHeatSound();
            RelativePlayer.TriggerOnDissHeat();
            TriggerOnDissHeatLocPAb();
            UpdateAboutHeatToPlayer();
        }

        //热量的累积
        public virtual void IncreaseHeat()
        {
            // Adds the per-shot increase, capped at m_maxHeat, so 90 + 15 gives 100, not 105.
            if (HeatState == StateOfHeat.Normal)
            {
                if (CurHeatValue + CurHeatIncrease <= m_maxHeat)
                {
                    CurHeatValue += CurHeatIncrease;
                    CurHeatRate = CurHeatValue / m_maxHeat;
                }
                else
                {
                    CurHeatValue = m_maxHeat;
                    CurHeatRate = 1;
                }

                CurLostHeat = m_maxHeat - CurHeatValue;
                UpdateAboutHeatToPlayer();
                //这样做是为了防止另一把武器的状态被更新上来
                UIManager.UIMInstance.WeaponStateBoxMng.UpdateHeatState(InsSortIndex,CurHeatRate,
                    TotalState == EquipmentState.Active);
            }

            // StartCoroutine runs EnterOverHeatState up to its first yield, which sets HeatState
            // to OverHeat at once, so a second shot in the same frame cannot start another
            // overheat.
            if (CurHeatValue >= m_maxHeat && HeatState == StateOfHeat.Normal)
            {
                StartCoroutine(EnterOverHeatState());
            }
        }

        /// <summary>
        /// Caps outside heat the same way, but overheat starts only for an active weapon, so a
        /// stored weapon can sit at full heat. Headroom and the UI bar are refreshed in every heat
        /// state.
        /// </summary>
        public virtual void IncreaseHeat(float exHeatValue)
        {
            if (HeatState == StateOfHeat.Normal)
            {
                if (CurHeatValue + exHeatValue <= m_maxHeat)
                {
                    CurHeatValue += exHeatValue;
                    CurHeatRate = CurHeatValue / m_maxHeat;
                }
                else
                {
                    CurHeatValue = m_maxHeat;
                    CurHeatRate = 1;
                }
            }

            CurLostHeat = m_maxHeat - CurHeatValue;
            UIManager.UIMInstance.WeaponStateBoxMng.UpdateHeatState(InsSortIndex,CurHeatRate,
                TotalState == EquipmentState.Active);
            if (CurHeatValue >= m_maxHeat && HeatState == StateOfHeat.Normal && TotalState==EquipmentState.Active)
            {
                StartCoroutine(EnterOverHeatState());
            }

            UpdateAboutHeatToPlayer();
        }

        //开启热量过载状态
        public IEnumerator EnterOverHeatState()
        {
            // The wait length is fixed from CurOverHeatTime when overheat begins, and recovery is
            // chained once it elapses.
            WaitForSeconds waitSec = new WaitForSeconds(CurOverHeatTime);

            UIManager.UIMInstance.WeaponStateBoxMng.HeatBarEnterOH(InsSortIndex,CurOverHeatTime);
            
            HeatState = StateOfHeat.OverHeat;
            RelativePlayer.PlayOverHeatSound();
            FuncOnEnterOverHeat();
            yield return waitSec;
            StartCoroutine(EnterHeatRecover());
        }

        //触发过热状态之后的一系列实际功能点
        protected virtual void FuncOnEnterOverHeat()
        {
            // Player-wide overheat passives always start; the weapon's own local ones start only
            // when it is active.
            ClearPlayerNonOHTime();
            SpritePositiveTurn();
            RelativePlayer.CheckDebuffWhenOverHeat(); //检查OH下的debuff效果
            RelativePlayer.CheckAndToggleOHParticle();
            RelativePlayer.TriggerOnEnterOverHeatPAb(this);
            RelativePlayer.StartOnLastOverHeatPAb(this);
            if ( TotalState == EquipmentState.Active)
            {
                TriggerOnEnterOverHeatLocPAb(this);
                StartOnLastOverHeatLocPAb(this);
            }

            //各武器接口
            if (MyFireAb)
            {
                MyFireAb.OnWeaponEnterOH();
            }
        }

        //热量恢复状态
        protected IEnumerator EnterHeatRecover()
        {
            // Outside heat is refused for the whole recovery. After m_recoverTimeFromOH seconds,
            // heat resets to zero with full headroom, Normal resumes, and outside heat is allowed
            // again.
            WaitForSeconds waitSec = new WaitForSeconds(m_recoverTimeFromOH);
            HeatState = StateOfHeat.Recovering;
            CanGetExtraHeatByOutside = false;
            
            UIManager.UIMInstance.WeaponStateBoxMng.RecoverHeatBarFromOH(InsSortIndex,m_recoverTimeFromOH);
            RecoverFromOverHeat();
            yield return waitSec;
            CurHeatValue = 0;
            CurHeatRate = 0;
            CurLostHeat = m_maxHeat;
            HeatState = StateOfHeat.Normal;
            ClearSpriteColorAnim();
            CanGetExtraHeatByOutside = true;
            UIManager.UIMInstance.WeaponStateBoxMng.UpdateHeatState(InsSortIndex,CurHeatRate, false);
            UpdateAboutHeatToPlayer();
        }

        public void ExitOHState()
        {
            // Starts the recovery phase directly, the same phase EnterOverHeatState starts when
            // its wait ends.
            StartCoroutine(EnterHeatRecover());
        }

        //退出OH状态之后，需要重置的功能点
        public virtual void RecoverFromOverHeat()
        {
            // Runs at the start of recovery, not at its end, so debuffs, particles and lasting
            // passives stop while the bar is still recovering.
            RelativePlayer.CheckDebuffWhenOverHeat();
            RelativePlayer.CheckAndToggleOHParticle();
            RelativePlayer.StopOnLastOverHeatPAb();
            if (TotalState == EquipmentState.Active)
            {
                EndOnLastOverHeatLocPAb();
            }

            if (MyFireAb)
            {
                MyFireAb.OnWeaponExitOH();
            }
        }

        public void ClearHeatBeforeRespawn()
        {
            // Resets heat without the recovery wait or a UI update; CurLostHeat is not refreshed
            // here, only on the next heat change or cooling tick.
            HeatState = StateOfHeat.Normal;
            CurHeatValue = 0;
            CurHeatRate = 0;
            ClearSpriteColorAnim();
            RelativePlayer.CheckAndToggleOHParticle();
        }

        public void GetExtraHeat(float extraHeatValue)
        {
            // Ignored during recovery, when CanGetExtraHeatByOutside is false.
            if (CanGetExtraHeatByOutside)
            {
                IncreaseHeat(extraHeatValue);
            }
        }

        public void GetExtraHeatToOH()
        {
            if (CanGetExtraHeatByOutside)
            {
                // Adding a full m_maxHeat fills the bar from any level; overheat follows only when
                // the weapon is active and in Normal heat.
                IncreaseHeat(m_maxHeat);
            }
        }

        #endregion
        #region 武器数据明细计算区

        //暴击伤害统一计算
        public virtual int BulletDamageCalc()
        {
            // CurCritChance is read as a fraction from 0 to 1: with 0.25, a roll of 0.2 crits and
            // a roll of 0.3 does not. A crit multiplies by the avatar's crit damage and rounds,
            // for example 20 × 1.5 = 30.
            float random = Random.Range(0f, 1f);
            if (random <= CurCritChance)
            {
                return Mathf.RoundToInt(CurDamage * RelativeAvatar.CurCritDmg);
            }
            else
            {
                return CurDamage;
            }
        }
        #endregion

        public override void PackageDataForUI()
        {
            // The UI shows raw table values and rotation speed, not the scaled Cur values, and a
            // non-positive attack interval is replaced by 1 before use. The dictionary entry is
            // replaced only when EquipmentID is already a key; new keys are never added.
            MachineLabUI.WeaponDataForUI uiData;
            uiData.Name = EquipmentName;
            uiData.Mass = Mass;
            uiData.RotateSpeed = table_RotateSpd;
            if (OriginAtkSpeed <= 0)
            {
                ColorDef.GetColoredString(base.name + "  射速数据错误", Color.red);
                OriginAtkSpeed = 1;
            }

            uiData.Dmg = table_DmgPerHit;
            uiData.AtkSpd = OriginAtkSpeed;
            uiData.CritChance = table_CritChance;
            uiData.HeatIncr = table_HeatInc;
            uiData.HeatTime = OriOverheatTime;
            uiData.Description = StoryInfo;
            uiData.AbilityDescription = AbilityInfo;
            WDataForUI = uiData;

            if (MachineLabUI.Instance.WeaponUIDataDic.ContainsKey(EquipmentID))
            {
                MachineLabUI.Instance.WeaponUIDataDic[EquipmentID] = WDataForUI;
            }
        }
    }
}
