/*
 * Spawns a weapon's projectiles when a player ability action executes, as one shot or a spread,
 * using pooled general projectiles or chained laser rays. CheckSpecificExtraCond must run before
 * ExecuteAction, because it caches the prefab's projectile script and picks the launch type that
 * LaunchThePro switches on. Every projectile from one firing is kept in SpawnedProListThisFire.
 * The post-launch step hands that list to the weapon and player attack triggers, the tracking
 * radar fills it with targets, Update toggles it, and failure recycles it. After launch the action
 * stays Running only when projectiles follow the weapon or their hit checks are toggled.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Pixeye.Unity;

/// <summary>
/// 关于武器发射物的能力action基类, 生成单发、散射或激光射线型发射物
/// </summary>
public class AbActWeaponLaunchPro : BasicAbAction
{
    [Header("武器发射pro Act")]
    [Tooltip("当前选用的发射物")]
    public GameObject TheProPre;
    /// <summary>
    /// Refreshed from TheProPre on each condition check; the check fails when the prefab has no
    /// BasicProjectile script.
    /// </summary>
    protected Projectile.BasicProjectile theProPreSc;                 // 当前使用的发射物prepab

    [Tooltip("在武器上的开火点位")]
    public Transform LaunchPosOnWeapon;

    /// <summary>
    /// Chosen in CheckSpecificExtraCond from whether the prefab carries a LaserRayPro component.
    /// </summary>
    public enum ProTypeOfLaunch { GeneralPro, LaserRayPro }       // 通用, 指向性射线
    [HideInInspector]
    public ProTypeOfLaunch LaunchProType;
    /// <summary>
    /// WeaponAnimVec keeps the player's weapon aim direction; Right launches along world +x
    /// whatever the aim.
    /// </summary>
    public enum DefaultTowardOfPro { WeaponAnimVec, Right }       // 武器默认朝向, 武器右方向

    [Tooltip("发射物默认朝向")]
    public DefaultTowardOfPro ProDefaultToward;
    [Tooltip("pro生成时是否随武器翻转")]
    public bool IfFlipProWithWeapon;
    protected Projectile.LaserRayPro m_LaserRayPreSc;
    [Tooltip("发射物散布类型")]
    public StyleOfProSpread ProSpreadStyle;
    public enum StyleOfProSpread { SinglePro, Scatter }

    /// <summary>
    /// Holds the last projectile spawned; the tracking radar is placed at its position.
    /// </summary>
    [HideInInspector]
    public Projectile.BasicProjectile SpawnedPro;   // 生成的pro赋值给予

    [HideInInspector]
    public List<Projectile.BasicProjectile> SpawnedProListThisFire = new List<Projectile.BasicProjectile>();


    /// <summary>
    /// Forced on during init when projectiles follow the weapon or their hit checks are toggled.
    /// </summary>
    [Tooltip("行为Fail或中断时是否回收pro")]
    public bool IfDespawnProOnFailOrSusp;




    #region 激光发射物pro相关的参数
    [Foldout("激光发射物相关", true)]
    [Tooltip("射线最大长度")]
    public float RayMaxDistance = 200;
    [Tooltip("射线判定宽度")]
    public float RayWidth = 0.25f;
    [Tooltip("激光表现图片宽度")]
    public float RayImageWidth = 0.5f;
    [Foldout("激光发射物相关", false)]
    [HideInInspector]
    public int m_RayBouncedTime;              // 射线已经弹射出去的次数
    protected Projectile.LaserRayPro.ImpactInfor m_impactInfor;

    #endregion
    [Foldout("pro散布相关", true)]
    [Tooltip("是否存在发射精准度(若是散射型则不起作用)")]
    public bool IfAccuracyWork = true;


    #region 散射相关参数
    [Header("散射相关")]
    [Tooltip("散射一次攻击发射物数量")]
    public int ScatterProNum = 2;
    [Tooltip("散射角度（总的散射范围角度）")]
    public float ScatterAngle = 35;
    [Tooltip("散射方向随机程度")]
    [Range(0, 1)]
    public float ScatterAngleRandomIntensity = 0.5f;

    /// <summary>
    /// Rebuilt on every scatter launch, with one direction per projectile.
    /// </summary>
    protected List<Vector3> DecidedScatterVecList = new List<Vector3>();            //当轮散射实际的的朝向向量集
    [Foldout("pro散布相关", false)]
    [HideInInspector]
    public float ProSpdReduceParam;             //当轮散布参数：发射物速度减低倍率
    protected Vector3 tempProSpreadToward;
    #endregion

    [Foldout("发射物基础特性设定", false)]
    [Tooltip("重新指定最大可弹跳次数")]
    public int MaxBounceTimes = 1;
    [Foldout("发射物基础特性设定", true)]
    [Tooltip("可否穿透")]
    public bool CanThroughTarget;
    [Tooltip("可否弹跳(laserRay型若要弹跳，需要此处开启)")]
    public bool CanBounce;

    [Foldout("发射物跟随武器相关", true)]
    [Tooltip("生成的pro是否跟随武器(与发射点同步位置与朝向，且随武器翻转时翻转)")]
    public bool IfProFollowWeapon;
    [Tooltip("pro跟随中是否需要开火点位未被遮挡（否则中断开火技能）")]
    public bool IfNeedLaunchPosCanFire = true;

    [Tooltip("act生效期间是否间歇开关pro攻击判定")]
    [Header("间歇开关攻击判定")]
    public bool IfBreakToggleProAtkDuringWork;
    [Tooltip("pro判定开启时间")]
    public float ProJudgeOpenTime = 0.25f;
    [Tooltip("pro判定关闭时间")]
    public float ProJudgeCloseTime = 0.25f;
    [Foldout("发射物跟随武器相关", false)]
    [HideInInspector]
    public bool m_JudgeOpenFlag = true;
    /// <summary>
    /// Seconds since the last hit-check toggle, reset to zero on each flip so any overshoot is
    /// dropped.
    /// </summary>
    protected float BreakTogglePassedTime;

    #region 发射物跟踪效果相关参数
    [Foldout("发射物跟踪效果", true)]
    [Tooltip("是否自动选择目标跟踪")]
    public bool IfAutoTrack;
    [Tooltip("跟踪的转向速度(角度)")]
    public float TrackRotSpd = 120f;
    [Tooltip("搜寻半径")]
    public float SearchRadius = 10;
    [Tooltip("选择跟踪目标的radar")]
    public GameObject TrackRadarPre;
    protected RadarDetecter SpawnedTrackRadar;
    [Tooltip("搜寻层级")]
    public LayerMask SearchLayerM;
    [Foldout("发射物跟踪效果", false)]
    [Tooltip("发射物启用跟踪的延迟时间")]
    public float DelayTimeForTrack = 0.1f;
    #endregion


    #region 播放特效与音效部分
    [Foldout("发射特效/音效相关", true)]
    [Tooltip("发射特效")]
    public GameObject LaunchEffectPre;
    protected EffectAnimObj LaunchEffectObj;
    [Tooltip("特效点位(右方向为正方向)")]
    public Transform EffectSpawnTrans;
    [Tooltip("特效是否跟随点位(音效也跟随)")]
    public bool IfEffectFollowSpawnPos;
    [Foldout("发射特效/音效相关", false)]
    [Tooltip("发射音效")]
    public GameObject LaunchSFXPre;

    #endregion


    #region 屏幕震动参数
    [Foldout("屏幕震动相关", true)]
    [Tooltip("是否随机震动方向（默认方向为武器朝向）")]
    public bool IfRandomShakeToward;
    [Tooltip("震动速度")]
    public float ShakeSpeed;
    [Tooltip("震动距离")]
    public float ShakeDistance;
    [Foldout("屏幕震动相关", false)]
    [Tooltip("震动次数")]
    public int ShakeNumber;
    protected CameraController m_camCtrl;

    #endregion
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        m_camCtrl = MetalMindGameManager.GMInstance.MainCamControl;
        // Clamps keep at least one bounce and at least two scatter projectiles, since
        // ScatterProNum is later a divisor in the spread calculation, and keep both toggle periods
        // at 0.05 seconds or more.
        if (MaxBounceTimes < 1)
        {
            MaxBounceTimes = 1;
        }
        if (ScatterProNum < 2)
        {
            ScatterProNum = 2;
        }
        if (ProJudgeOpenTime < 0.05f)
        {
            ProJudgeOpenTime = 0.05f;
        }
        if (ProJudgeCloseTime < 0.05f)
        {
            ProJudgeCloseTime = 0.05f;
        }

        if (IfProFollowWeapon || IfBreakToggleProAtkDuringWork)
        {
            IfDespawnProOnFailOrSusp = true;
        }
    }
    protected override bool CheckSpecificExtraCond()
    {
        // Passes only when there is a weapon, a prefab carrying a BasicProjectile script and a
        // launch point on the weapon.
        bool proCheckFlag = false;
        if (RelativeWeapon != null && TheProPre != null && LaunchPosOnWeapon != null)
        {
#region 检测pro的挂载脚本以判定发射物种类
            theProPreSc = TheProPre.GetComponent<Projectile.BasicProjectile>();
            if (theProPreSc != null)
            {
                proCheckFlag = true;
            }
#endregion
        }
        if (proCheckFlag)
        {
            // 检测发射物种类
            m_LaserRayPreSc = theProPreSc.gameObject.GetComponent<Projectile.LaserRayPro>();
            if (m_LaserRayPreSc != null)
            {
                LaunchProType = ProTypeOfLaunch.LaserRayPro;
            }
            else
            {
                LaunchProType = ProTypeOfLaunch.GeneralPro;
            }
        }
        return proCheckFlag;
    }
    protected override void ExecuteAction()
    {
        // Cleared first, so triggers, tracking and toggling see only this firing's projectiles.
        SpawnedProListThisFire.Clear();
        Vector3 baseTowardVec = MyPlayer.WeaponAimDir;

        switch (ProDefaultToward)
        {
            case DefaultTowardOfPro.WeaponAnimVec:
                break;
            case DefaultTowardOfPro.Right:
                baseTowardVec = Vector3.right;
                break;
        }
        switch (ProSpreadStyle)
        {
            case StyleOfProSpread.SinglePro:
                LaunchThePro(LaunchPosOnWeapon.position, baseTowardVec);
                break;
            case StyleOfProSpread.Scatter:
                tempProSpreadToward = baseTowardVec;
                // CalcuScatterSpreadVec adds exactly ScatterProNum entries; the index check would
                // otherwise reuse the previous direction, or the base direction for the first
                // shot.
                CalcuScatterSpreadVec(baseTowardVec);
                for (int i = 0; i < ScatterProNum; i++)
                {
                    if (i <= DecidedScatterVecList.Count - 1)
                    {
                        tempProSpreadToward = DecidedScatterVecList[i];
                    }
                    LaunchThePro(LaunchPosOnWeapon.position, tempProSpreadToward);
                }
                // The speed roll runs after all shots are spawned and covers the whole list,
                // including every ray of a bounced laser.
                for (int i = 0; i < SpawnedProListThisFire.Count; i++)
                {
                    RandomReduceProSpd(SpawnedProListThisFire[i]);
                }
                break;
        }


        // Runs once per execute, whatever the spread style.
        AfterAllProLaunched();

    }
    /// <summary>
    /// 根据发射物种类决定具体生成过程
    /// </summary>
    /// <param name="launchPos"></param>
    /// <param name="toward"></param>
    protected void LaunchThePro(Vector3 launchPos, Vector3 toward)
    {
        switch (LaunchProType)
        {
            case ProTypeOfLaunch.GeneralPro:
                LaunchOneGeneralPro(launchPos, toward);
                break;
            case ProTypeOfLaunch.LaserRayPro:
                LaunchLaserRayPro(launchPos, toward);
                break;
        }
    }
    /// <summary>
    /// 生成通用pro
    /// </summary>
    /// <param name="launchPos"></param>
    /// <param name="toward"></param>
    protected Projectile.BasicProjectile LaunchOneGeneralPro(Vector3 launchPos, Vector3 toward)
    {
        // Takes a projectile from the pool, binds it to the weapon and this action, records it,
        // then applies the configured flags.
        SpawnedPro = null;
        Transform trans = ProPool.Spawn(TheProPre);
        trans.transform.position = launchPos;
        SpawnedPro = trans.GetComponent<Projectile.BasicProjectile>();
        SpawnedPro.InitDataByWeapon(RelativeWeapon, this);

        SpawnedPro.SetTowardVec(toward);
        // Weapon accuracy deviation applies only to single shots; scatter directions already carry
        // their own random factor.
        if (ProSpreadStyle == StyleOfProSpread.SinglePro)
        {
            RelativeWeapon.CheckProTowardByAccuracy(SpawnedPro);
        }
        SpawnedProListThisFire.Add(SpawnedPro);         // 当轮记录生成的proj

        if (CanThroughTarget)
        {
            SpawnedPro.CanThrough = true;
        }
        if (CanBounce)
        {
            SpawnedPro.CanBounce = true;
            SpawnedPro.AssginBounceEffect(MaxBounceTimes);
        }
        if (IfAutoTrack)
        {
            SpawnedPro.CanTrack = true;
        }

        if (IfFlipProWithWeapon)
        {
            switch (RelativeWeapon.RelativeAvatar.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    {
                        SpawnedPro.FlipProByYAxis(-1);
                    }
                    break;
                case BasicAvatar.CharacterToward.Right:
                    {
                        SpawnedPro.FlipProByYAxis(1);
                    }
                    break;
            }
        }
        // Following projectiles are attached to the weapon at the launch point.
        if (IfProFollowWeapon)
        {
            RelativeWeapon.AddMyFollowPro(SpawnedPro, LaunchPosOnWeapon);
        }
        return SpawnedPro;
    }
    /// <summary>
    /// 生成laserRay型pro, 可弹跳时依次生成反射的射线
    /// </summary>
    /// <param name="rayStartPos"></param>
    /// <param name="towardVec"></param>
    /// <returns></returns>
    protected List<Projectile.LaserRayPro> LaunchLaserRayPro(Vector3 rayStartPos, Vector3 towardVec)
    {
        // Builds a chain of rays in which each ray starts at the end position and reflected
        // direction from the previous ray's impact info; the first ray is the head, and the later
        // rays are registered under it.
        List<Projectile.LaserRayPro> proScList = new List<Projectile.LaserRayPro>();
        // Starting at -1 with the check below allows up to MaxBounceTimes + 1 rays: MaxBounceTimes
        // 1 gives a head ray at -1 and one reflection at 0, then the count reaches 1 and stops.
        m_RayBouncedTime = -1;
        bool flag = true;
        int n = 0;
        m_impactInfor.EndPosition = rayStartPos;
        m_impactInfor.NextJumpOrient = towardVec;
        m_impactInfor.LastImpactCenter = new Vector3(-1000, -1000, 0);
        bool isCalcuedAccuracy = false;
        while (flag && m_RayBouncedTime < MaxBounceTimes)       // 当弹跳次数未超过 且 当前ray能够继续反射
        {
            Transform trans = ProPool.Spawn(TheProPre);
            Projectile.LaserRayPro proSc = trans.GetComponent<Projectile.LaserRayPro>();

            // Accuracy is rolled once, for the head ray only: a uniform angle within ±CurAccuracy
            // degrees rotates the given direction about z, and later rays follow the reflections.
            if (IfAccuracyWork && !isCalcuedAccuracy)
            {
                float halfRangeAngle = Random.Range(-RelativeWeapon.CurAccuracy, RelativeWeapon.CurAccuracy);
                m_impactInfor.NextJumpOrient = Quaternion.Euler(0, 0, halfRangeAngle) * towardVec;

                isCalcuedAccuracy = true;
            }
            proSc.InitDataByWeapon(RelativeWeapon, this);
            proScList.Add(proSc);                           // 所有生成的射线reference
            SpawnedPro = proSc;
            SpawnedProListThisFire.Add(proSc);              // 当轮记录生成的proj

            if (CanThroughTarget)
            {
                SpawnedPro.CanThrough = true;
            }
            if (CanBounce)
            {
                SpawnedPro.CanBounce = true;
                SpawnedPro.AssginBounceEffect(MaxBounceTimes);
            }


            proSc.SetRaySizeProperty(RayMaxDistance, RayWidth, RayImageWidth, 1f);

            proScList[n].RayWidth = RayWidth;
            // A false result from SetRay ends the chain, and the ray's impact info becomes the
            // next ray's start.
            flag = proScList[n].SetRay(m_impactInfor.EndPosition, m_impactInfor.NextJumpOrient, m_impactInfor.LastImpactCenter);
            m_impactInfor = proScList[n].CurrentImpactInfor;


            // 构建射线间的母子关系
            if (n == 0)
            {
                proScList[0].AssignAsHeadRay();
                if (IfProFollowWeapon)
                {
                    RelativeWeapon.AddMyFollowPro(proScList[0], LaunchPosOnWeapon);
                }
            }
            else
            {
                proScList[0].GetMyDerivedBounceRay(proScList[n]);
            }
            n++;

            // Without bouncing, only the head ray is spawned.
            if (!CanBounce)
            {
                break;
            }
            m_RayBouncedTime++;
        }
        return proScList;
    }
    /// <summary>
    /// 提供给外部调用的添加方法，用于外部额外添加生成子弹
    /// </summary>
    /// <param name="pro"></param>
    public void AddExtraSpawnedProByOutside(Projectile.BasicProjectile pro)
    {
        // Duplicates are skipped, so the list-wide triggers, toggles and recycling touch each
        // projectile once.
        if (!SpawnedProListThisFire.Contains(pro)) SpawnedProListThisFire.Add(pro);
    }
    public void RemoveSpawnedProByOutside(Projectile.BasicProjectile pro)
    {
        SpawnedProListThisFire.Remove(pro);
    }

    #region 散射方法集合
    /// <summary>
    /// 计算散射的发射物朝向集
    /// </summary>
    /// <param name="baseVec"></param>
    protected void CalcuScatterSpreadVec(Vector3 baseVec)
    {
        // Each direction starts at the left edge (-ScatterAngle/2), turns by the step a =
        // ScatterAngle/ScatterProNum times the index, then turns again by a·index/2 scaled by a
        // random factor. With the defaults of 35 degrees, 2 projectiles and intensity 0.5, a is
        // 17.5 and the factor lies in 0.6–1.4, which gives -17.5 and then 8.75 × factor, about
        // +5.25 to +12.25 degrees.
        DecidedScatterVecList.Clear();

        // 若散射数量为4, 总的散射角度为30 则先计算散射线朝向
        Vector3 scatterLeftRootVec = Quaternion.AngleAxis(-ScatterAngle / 2, Vector3.forward) * baseVec;
        Vector3 scatterRightRootVec = Quaternion.AngleAxis(ScatterAngle / 2, Vector3.forward) * baseVec;

        float randomScatterAngle = ScatterAngle / ScatterProNum;       // 每颗的散射间隔角度 a

        // 从靠近左端位置起(这里以左端为-角度为例), 生成位置, 第二轮起一定bigAngle(num - 1)*a/2, 第n轮bigAngle(num - m)*m*a/2
        Vector3 oriPointVec = scatterLeftRootVec;           // 散射边缘轴方向
        Vector3 resultVec = scatterLeftRootVec;          // 最终朝向
        float validAngle;       // 实际应该偏转的角度
        // Intensity 0 gives a factor of exactly 1; intensity 1 widens the factor range to 0.2–1.8.
        float lerpIntens = Mathf.Lerp(0, 0.8f, ScatterAngleRandomIntensity);
        for (int proM = 0; proM < ScatterProNum; proM++)
        {
            oriPointVec = Quaternion.AngleAxis(randomScatterAngle * proM, Vector3.forward) * scatterLeftRootVec;

            validAngle = randomScatterAngle*proM/2;
            float randIntensInter = Random.Range(1 - lerpIntens, 1 + lerpIntens);
            validAngle *= randIntensInter;

            resultVec = Quaternion.AngleAxis(validAngle, Vector3.forward) * oriPointVec;
            DecidedScatterVecList.Add(resultVec);
        }
    }
    /// <summary>
    /// 降低散射射出的发射物的速度
    /// </summary>
    /// <param name="pro"></param>
    protected void RandomReduceProSpd(Projectile.BasicProjectile pro)
    {
        // A coin flip picks about half the projectiles, and each one picked is slowed by a rate
        // between 0.05 and 0.12 through the projectile's Reduce mode.
        float per = Random.Range(0, 1f);
        float spdReduceParam = Random.Range(0.05f, 0.12f);
        if (per < 0.5f)
        {
            pro.UpdateProSpdByRate(Projectile.BasicProjectile.TypeOfProExtraRate.Reduce, spdReduceParam);
        }
    }
    #endregion
    protected virtual void AfterAllProLaunched()
    {
        // Heat rises once per execute, however many projectiles were spawned.
        RelativeWeapon.IncreaseHeat();
        if (IfAutoTrack)
        {
            // The tracking search is centered on SpawnedPro, the last projectile spawned in this
            // firing.
            SpawnRadarToSearchTrackObj();
        }

        //Execute武器上的触发事件
        RelativeWeapon.TriggerOnAtkLocPAb(SpawnedProListThisFire);
        RelativeWeapon.RelativePlayer.TriggerOnAtkPAb(SpawnedProListThisFire);

        if (LaunchEffectPre != null && EffectSpawnTrans != null)
        {
            LaunchEffectObj = SpawnEffectAtSpecPos(LaunchEffectPre, EffectSpawnTrans, 
                TypeOfEffectRenderSort.CoverOwner);
            LaunchEffectObj.SetEffectToward(EffectSpawnTrans.right);
            switch (RelativeWeapon.RelativeAvatar.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    {
                        LaunchEffectObj.FlipOnYAxis(2);
                    }
                    break;
                case BasicAvatar.CharacterToward.Right:
                    {
                        LaunchEffectObj.FlipOnYAxis(1);
                    }
                    break;
            }
            if (IfEffectFollowSpawnPos)
                LaunchEffectObj.StarttoFollowTrans(EffectSpawnTrans);
        }
        if (LaunchSFXPre != null)
        {
            SoundEffectObj spawnedSFX = AudioManager.PlaySoundEffect(LaunchSFXPre, RelativeWeapon.transform.position);
            if (IfEffectFollowSpawnPos && spawnedSFX != null)
            {
                spawnedSFX.StartToFollowTargetObj(RelativeWeapon.gameObject);
            }
        }
        FireShake();
        // Staying Running is what lets Update keep checking the launch point and toggling hit
        // checks; in any other state Update returns early.
        if (IfProFollowWeapon)
        {
            AbActionState = StateOfAbAction.Running;
        }
        #region 间歇关闭pro攻击判定开关
        if (IfBreakToggleProAtkDuringWork)
        {
            // Each firing starts with hit checks open and a zero timer.
            m_JudgeOpenFlag = true;
            BreakTogglePassedTime = 0;
            AbActionState = StateOfAbAction.Running;
        }
        #endregion


    }
    /// <summary>
    /// 射击可视化效果, 屏幕后坐震动
    /// </summary>
    protected void FireShake()
    {
        // A ShakeSpeed of zero turns the shake off; otherwise the camera shakes along the player's
        // aim, or along a random unit direction.
        if (ShakeSpeed != 0)
        {
            Vector3 shakeVec = RelativeWeapon.RelativePlayer.WeaponAimDir;
            if (IfRandomShakeToward)
            {
                shakeVec = Random.insideUnitCircle.normalized;
            }
            m_camCtrl.DoCameraShake(shakeVec, ShakeSpeed, ShakeDistance, ShakeNumber);
        }
    }
    #region 间歇关闭pro攻击判定开关
    protected override void Update()
    {
        base.Update();

        if (AbActionState != StateOfAbAction.Running) return;
        if (IfProFollowWeapon)
        {
            CheckIfCanContinueFire();
        }
        if (IfBreakToggleProAtkDuringWork)
        {
            BreakToggleMyProAtkJudge();
        }
    }
    /// <summary>
    /// 检测开火点位是否可开火，若不可开火且开启了跟随开火点位的话，终止Ab触发的攻击Ab，避免空枪
    /// </summary>
    protected void CheckIfCanContinueFire()
    {
        // When the weapon can't fire, the whole related weapon fire ability is suspended, not just
        // this action.
        if (IfNeedLaunchPosCanFire && !RelativeWeapon.AbleToFire())
        {
            // 这里二次确认的修改，是为了将开火过程技能逻辑与下次开火过程技能逻辑分开，好更具操作性
            RelativeWeaponFireAb.SuspendAbility();
        }
    }
    /// <summary>
    /// 间歇开关Pro攻击判定
    /// </summary>
    protected void BreakToggleMyProAtkJudge()
    {
        // Alternates the hit checks: after ProJudgeOpenTime seconds open they close, and after
        // ProJudgeCloseTime seconds closed they reopen. With 0.25 and 0.25, the checks are on for
        // 0.25 s in every 0.5 s.
        if (SpawnedProListThisFire.Count == 0) return;
        BreakTogglePassedTime += Time.deltaTime;
        if (m_JudgeOpenFlag)
        {
            if (BreakTogglePassedTime >= ProJudgeOpenTime)
            {
                BreakTogglePassedTime = 0;
                ToggleSpawnedProAtkJudge(false);

            }
        }
        else
        {
            if (BreakTogglePassedTime >= ProJudgeCloseTime)
            {
                BreakTogglePassedTime = 0;
                ToggleSpawnedProAtkJudge(true);
            }
        }
    }
    /// <summary>
    /// 开关发射物攻击判定
    /// </summary>
    /// <param name="toggle"></param>
    protected virtual void ToggleSpawnedProAtkJudge(bool toggle)
    {
        // Each reopen counts as a new attack: heat always rises, and if at least one projectile
        // reports CanJudgeTrigger, the shake and the weapon and player attack triggers run again
        // with the whole list.
        m_JudgeOpenFlag = toggle;
        int judgedProjNum = 0;
        for (int i = 0; i < SpawnedProListThisFire.Count; i++)
        {
            SpawnedProListThisFire[i].ToggleProCollision(toggle);
            if (SpawnedProListThisFire[i].CanJudgeTrigger)
            {
                judgedProjNum++;
            }

        }
        if (toggle)
        {
            RelativeWeapon.IncreaseHeat();
            if (judgedProjNum >= 1)
            {
                FireShake();
                //Execute武器上的触发事件
                RelativeWeapon.TriggerOnAtkLocPAb(SpawnedProListThisFire);
                RelativeWeapon.RelativePlayer.TriggerOnAtkPAb(SpawnedProListThisFire);

            }
        }

    }
    #endregion

    #region spawn radar来搜寻跟踪目标
    /// <summary>
    /// 生成radar以搜寻发射物的跟踪目标
    /// </summary>
    protected void SpawnRadarToSearchTrackObj()
    {
        // Needs a radar prefab with RadarDetecter; each spawned radar has its old handlers
        // cleared, reports targets to RecieveSearchedTrackAva, and is stopped and despawned
        // through DespawnMyRadar on its search-end event.
        if (TrackRadarPre == null) return;
        if (TrackRadarPre.GetComponent<RadarDetecter>() == null) return;
        SpawnedTrackRadar = GPComponentPool.Spawn(TrackRadarPre).GetComponent<RadarDetecter>();
        SpawnedTrackRadar.ClearMyEvent();
        SpawnedTrackRadar.UpdateTargetEvent += RecieveSearchedTrackAva;
        SpawnedTrackRadar.OnSearchEndExtraEvent += DespawnMyRadar;

        SpawnedTrackRadar.transform.position = SpawnedPro.transform.position;

        SpawnedTrackRadar.AssignSearchData(SearchLayerM, SearchRadius);
        SpawnedTrackRadar.StartSearchingTarget();
    }
    // 接收radar探测成功的结果
    protected void RecieveSearchedTrackAva(List<GameObject> targetList, List<float> disList)
    {
        // Only the first entry of the target list is used, and it is given to each projectile that
        // has none yet.
        if (targetList.Count == 0) return;
        for (int i = 0; i < SpawnedProListThisFire.Count; i++)
        {// 若已经存在追踪对象, 则不会被后来者覆盖追踪对象
            if (SpawnedProListThisFire[i].CurTrackObj == null)
            {
                SpawnedProListThisFire[i].AssignTrackData(targetList[0].transform, TrackRotSpd, DelayTimeForTrack);
            }
        }
    }

    protected void DespawnMyRadar(RadarDetecter radarToDespawn)
    {
        radarToDespawn.StopSearchingTarget();
        radarToDespawn.DespawnSelf();
    }
    #endregion
    

    public override void FailureAction()
    {
        // With toggling on, the state leaves Running so that Update stops its per-frame work.
        if (IfBreakToggleProAtkDuringWork)
        {
            AbActionState = StateOfAbAction.ReadyOrFinished;
        }
        if (IfDespawnProOnFailOrSusp)
        {
            RecycleSpawnedPro();
        }

    }

    public override void SuspendAction()
    {
        // Suspension is handled exactly as failure.
        FailureAction();
    }
    
    protected void RecycleSpawnedPro()
    {
        // Ends each projectile of this firing naturally, then forgets them so that later toggles
        // or triggers don't reach them.
        for (int i = 0; i < SpawnedProListThisFire.Count; i++)
        {
            SpawnedProListThisFire[i].EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
        }

        SpawnedProListThisFire.Clear();
        SpawnedPro = null;
    }
}
