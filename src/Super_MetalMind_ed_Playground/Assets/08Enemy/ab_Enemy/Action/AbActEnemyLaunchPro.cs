/*
 * Fires projectiles for an enemy ability from a pooled prefab, as ordinary projectiles or as
 * chains of laser-ray segments, either one shot or a fanned scatter. CheckSpecificExtraCond is the
 * only place that sets LaunchProType, from the prefab's components, so a laser prefab is launched
 * as a laser only after that check has run. ExecuteAction then works out the spawn point and
 * starting direction, sends each shot through LaunchThePro, and calls AfterAllProLaunched for
 * tracking radar, launch effect, sound and camera shake. Every spawned projectile is kept in
 * SpawnedProList, which later drives collision toggling in Update, target assignment from the
 * radar callback, and recycling in EndThePro.
 */
using Pixeye.Unity;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class AbActEnemyLaunchPro : BasicAbAction
{
    [Header("Enemy主动发射发射物")]
    [Tooltip("Pro Pre")]
    public GameObject TheProPre;
    [Tooltip("发射物散布类型")]
    public StyleOfProSpread ProSpreadStyle;
    [HideInInspector]
    public ProTypeOfLaunch LaunchProType;
    [Tooltip("决定发射点位的方式")]
    public TypeOfLaunchPos LaunchPosType;
    [Tooltip("关联的发射点位（若有）")]
    public Transform AssignedLaunchPos;
    [Tooltip("被中断行为时回收发射物")]
    public bool RecycleProWhenFailAction;
    /// <summary>
    /// Set again on each ExecuteAction and read afterwards by AfterAllProLaunched, which plays the
    /// launch sound at its position.
    /// </summary>
    protected Transform LaunchPos;
    [Tooltip("发射物的初始朝向方式")]
    public TypeOfLaunchVec LaunchVecType;
    [Tooltip("指定的初始朝向")]
    public Vector3 AssignedOriVec;
    /// <summary>
    /// Spawn point with z forced to 0, plus the optional random start offset.
    /// </summary>
    protected Vector3 ProOriSpawnPos;
    /// <summary>
    /// Starting direction for the volley, which FireShake also uses as the default shake direction.
    /// </summary>
    protected Vector3 ProOriToward;
    [Tooltip("是否要随Enemy面向翻转自身x轴")]
    public bool IfFlipProByEnemyToward;
    [HideInInspector]
    public Projectile.BasicProjectile SpawnedPro;
    [HideInInspector]
    public List<Projectile.BasicProjectile> SpawnedProList;
    [Tooltip("发射物初始渲染层级")]
    public BasicAvatar.TypeOfEffectRenderSort OriginRenderSort;
    /// <summary>
    /// Written by the render-sort switch in LaunchOneGeneralPro and applied to each general
    /// projectile; laser segments do not use it.
    /// </summary>
    protected int oriRenderSort;

    //laserRayPro相关
    protected Projectile.LaserRayPro m_LaserRayPreSc;
    [Foldout("激光发射物相关", true)]
    [Tooltip("射线最大长度")]
    public float RayMaxDistance = 50f;
    [Tooltip("射线判定宽度")]
    public float RayWidth = 0.25f;
    [Tooltip("激光表现图片宽度")]
    public float RayImageWidth = 0.5f;
    [Foldout("激光发射物相关", false)]
    [HideInInspector]
    public int m_RayBouncedTime;
    /// <summary>
    /// Passes each laser segment's end position, next direction and last impact center on to the
    /// next segment as its start.
    /// </summary>
    protected Projectile.LaserRayPro.ImpactInfor m_impactInfor;

    [Foldout("发射物基础特性设定", true)]
    [Tooltip("可否穿透")]
    public bool CanThroughTarget;
    [Tooltip("可否弹跳(laserRay型若要弹跳，需要此处开启)")]
    public bool CanBounce;
    [Foldout("发射物基础特性设定", false)]
    [Tooltip("重新指定最大可弹跳次数")]
    public int MaxBounceTimes = 1;
    [Tooltip("发射物起点偏移半径")]
    public float ProStartPointOffsetRadius = 1.5f;

    [Foldout("pro散布相关", true)]
    [Tooltip("是否存在发射精准度(若是散射型则不起作用)")]
    public bool IfDoAccuracyCheck;
    [Tooltip("发射物起点是否做随机偏移")]
    public bool IfRandomOffsetStartP;
    [Header("散射相关")]
    [Tooltip("散射一次攻击发射物数量")]
    public int ScatterProNum = 2;
    [Tooltip("散射角度（总的散射范围角度）")]
    public float ScatterAngle = 35f;
    [Tooltip("散射方向随机程度")]
    [Range(0f, 1f)]
    public float ScatterAngleRandomIntensity = 0.5f;
    /// <summary>
    /// Filled by CalcuScatterSpreadVec with one direction per scatter projectile, in spread order.
    /// </summary>
    protected List<Vector3> DecidedScatterVecList = new List<Vector3>();
    [Foldout("pro散布相关", false)]
    [HideInInspector]
    public float ProSpdReduceParam;
    protected Vector3 tempProSpreadToward;

    //发射物跟随Enemy攻击点位
    [Foldout("发射物跟随敌人相关", true)]
    [Tooltip("pro是否跟随发射点位")]
    public bool IfProFollowLaunchPos;
    [Tooltip("pro是否同步发射点位的朝向")]
    public bool IfProSyncTowardWithLaunchP;
    [Tooltip("pro跟随中是否需要开火点位未被遮挡（否则中断开火技能）")]
    public bool IfNeedLaunchPosCanFire = true;

    [Tooltip("发射物是否要与Owner同步渲染层级")]
    public bool IfProSyncRenderWithOwner;
    [Tooltip("发射物与Owner同步渲染层级 方式")]
    public EffectAnimObj.TypeOfSyncWithObjSort SyncWithObjSortType;

    [Header("间歇开关攻击判定")]
    [Tooltip("act生效期间是否间歇开关pro攻击判定")]
    public bool IfBreakToggleProAtkDuringWork;
    [Tooltip("pro判定开启时间")]
    public float ProJudgeOpenTime = 0.25f;
    [Tooltip("pro判定关闭时间")]
    public float ProJudgeCloseTime = 0.25f;
    [Foldout("发射物跟随敌人相关", false)]
    [HideInInspector]
    public bool m_JudgeOpenFlag = true;
    /// <summary>
    /// Time spent in the current open or closed phase, reset to 0 at each flip.
    /// </summary>
    protected float BreakTogglePassedTime;

    //跟踪
    [Foldout("发射物跟踪效果", true)]
    [Tooltip("是否自动选择目标跟踪")]
    public bool IfAutoTrack;
    [Tooltip("跟踪的转向速度(角度)")]
    public float TrackRotSpd = 120f;
    [Tooltip("选择跟踪目标的radar")]
    public GameObject TrackRadarPre;
    protected RadarDetecter SpawnedTrackRadar;
    [Tooltip("搜寻半径")]
    public float SearchRadius = 10f;
    [Tooltip("搜寻层级")]
    public LayerMask SearchLayerM;
    [Foldout("发射物跟踪效果", false)]
    [Tooltip("发射物启用跟踪的延迟时间")]
    public float DelayTimeForTrack = 0.1f;

    //发射特效音效
    [Foldout("发射特效/音效相关", true)]
    [Tooltip("发射特效")]
    public GameObject LaunchEffectPre;
    protected EffectAnimObj LaunchEffectObj;
    [Tooltip("特效点位(右方向为正方向)")]
    public Transform EffectSpawnTrans;
    [Tooltip("特效是否跟随点位")]
    public bool IfEffectFollowSpawnPos;
    [Foldout("发射特效/音效相关", false)]
    [Tooltip("发射音效")]
    public GameObject LaunchSFXPre;

    //震动相关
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
    /// <summary>
    /// Clamps settings before use: at least one bounce, at least two scatter projectiles, and
    /// toggle phases of at least 0.05 s. Following or toggling forces recycling, so projectiles
    /// tied to the running state are ended when the action fails or is suspended.
    /// </summary>
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        m_camCtrl = MetalMindGameManager.GMInstance.MainCamControl;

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
        if (IfProFollowLaunchPos || IfBreakToggleProAtkDuringWork)
        {
            RecycleProWhenFailAction = true;
        }
    }

    /// <summary>
    /// Fails at once without an enemy or a prefab. Otherwise it picks the launch type from the
    /// prefab, and for the target-position mode it also needs a current target, because
    /// ExecuteAction reads that target's transform.
    /// </summary>
    protected override bool CheckSpecificExtraCond()
    {
        var ifCanWork = false;
        if (MyEnemy && TheProPre)
        {
            ifCanWork = true;
        }
        else
        {
            return ifCanWork;
        }

        m_LaserRayPreSc = TheProPre.GetComponent<Projectile.LaserRayPro>();
        if (m_LaserRayPreSc)
        {
            LaunchProType = ProTypeOfLaunch.LaserRayPro;
        }
        else
        {
            LaunchProType = ProTypeOfLaunch.GeneralPro;
        }

        switch (LaunchPosType)
        {
            case TypeOfLaunchPos.AtEnemyTargetObjPos:
                if (MyEnemy.CurrentTarget == null)
                {
                    ifCanWork = false;
                }
                break;
        }

        return ifCanWork;
    }

    /// <summary>
    /// Runs the launch in order: position, direction, clearing the list, spawning by spread style,
    /// then the shared post-launch work.
    /// </summary>
    protected override void ExecuteAction()
    {
        //determine launch pos
        switch (LaunchPosType)
        {
            case TypeOfLaunchPos.ByRelativeTrans:
                LaunchPos = AssignedLaunchPos;
                break;
            case TypeOfLaunchPos.AtEnemyTargetObjPos:
                LaunchPos = MyEnemy.CurrentTarget.transform;
                break;
        }
        // Only x and y are kept, so every projectile starts on the z = 0 plane.
        ProOriSpawnPos = new Vector3(LaunchPos.position.x, LaunchPos.position.y, 0f);
        if (IfRandomOffsetStartP)
        {
            // Each component of insideUnitCircle is within [-1, 1], so the offset stays within
            // ProStartPointOffsetRadius on each axis.
            ProOriSpawnPos += new Vector3(Random.insideUnitCircle.x * ProStartPointOffsetRadius, Random.insideUnitCircle.y * ProStartPointOffsetRadius, 0f);
        }

        //determine pro's launch ori toward
        switch (LaunchVecType)
        {
            case TypeOfLaunchVec.ByAssignedVec:
                ProOriToward = AssignedOriVec;
                break;
            case TypeOfLaunchVec.DefaultByEnemyAim:
                ProOriToward = MyEnemy.CurAimVec;
                break;
            case TypeOfLaunchVec.ByCharacterToward:
                switch (MyEnemy.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Left:
                        ProOriToward = Vector3.left;
                        break;
                    case BasicAvatar.CharacterToward.Right:
                        ProOriToward = Vector3.right;
                        break;
                }
                break;
            case TypeOfLaunchVec.ByCharacterNegToward:
                switch (MyEnemy.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Left:
                        ProOriToward = Vector3.right;
                        break;
                    case BasicAvatar.CharacterToward.Right:
                        ProOriToward = Vector3.left;
                        break;
                }
                break;
            case TypeOfLaunchVec.ByAssignedTransToward:
                if (AssignedLaunchPos)
                {
                    ProOriToward = AssignedLaunchPos.right;
                }
                else
                {
                    ProOriToward = MyEnemy.CurAimVec;
                }
                break;
        }

        SpawnedProList.Clear();

        //start generate pro and determine spread method
        switch (ProSpreadStyle)
        {
            case StyleOfProSpread.SinglePro:
                LaunchThePro(ProOriSpawnPos, ProOriToward);
                break;
            case StyleOfProSpread.Scatter:
                tempProSpreadToward = ProOriToward;
                // Computes the fan around the base direction before spawning, so each index i can
                // take its own direction.
                CalcuScatterSpreadVec(tempProSpreadToward);
                for (int i = 0; i < ScatterProNum; i++)
                {
                    // After CalcuScatterSpreadVec the list holds ScatterProNum entries, so every i
                    // finds a vector; an index past the end would reuse the previous direction.
                    if (i <= DecidedScatterVecList.Count - 1)
                    {
                        tempProSpreadToward = DecidedScatterVecList[i];
                    }
                    LaunchThePro(ProOriSpawnPos, tempProSpreadToward);
                }

                // The random slowdown runs over the whole list after spawning, so with a laser
                // prefab every chain segment is included too.
                for (int i = 0; i < SpawnedProList.Count; i++)
                {
                    RandomReduceProSpd(SpawnedProList[i]);
                }
                break;
        }
        AfterAllProLaunched();
    }

    /// <summary>
    /// Dispatches on the type chosen in CheckSpecificExtraCond; the default GeneralPro applies if
    /// that check never ran.
    /// </summary>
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
    /// Spawns one pooled projectile at launchPos, initialises it with this action, points it along
    /// toward, then applies the optional traits and render order. It returns the same object it
    /// adds to SpawnedProList.
    /// </summary>
    protected Projectile.BasicProjectile LaunchOneGeneralPro(Vector3 launchPos, Vector3 toward)
    {
        SpawnedPro = null;
        var SpawnedThePro = ProPool.Spawn(TheProPre);
        SpawnedThePro.transform.position = launchPos;
        SpawnedPro = SpawnedThePro.GetComponent<Projectile.BasicProjectile>();
        SpawnedPro.InitDataByEnemy(MyEnemy, this);
        SpawnedPro.SetTowardVec(toward);
        // The accuracy check applies only to single shots, so scatter directions from
        // CalcuScatterSpreadVec are left unchanged.
        if (IfDoAccuracyCheck && ProSpreadStyle == StyleOfProSpread.SinglePro)
        {
            MyEnemy.GeneralAccuracyCheck(SpawnedPro, toward);
        }

        SpawnedProList.Add(SpawnedPro);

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

        if (IfFlipProByEnemyToward)
        {
            switch (MyEnemy.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    SpawnedPro.FlipProByYAxis(-1);
                    break;
                case BasicAvatar.CharacterToward.Right:
                    SpawnedPro.FlipProByYAxis(1);
                    break;
            }
        }

        if (IfProFollowLaunchPos)
        {
            // Follow and toward-sync use AssignedLaunchPos directly, even when the spawn point
            // came from the enemy's target.
            SpawnedPro.StartFollowTargetTrans(AssignedLaunchPos);
        }

        if (IfProSyncTowardWithLaunchP)
        {
            SpawnedPro.StartSyncTowardWithATrans(AssignedLaunchPos);
        }

        // CoverOwner and BeCovered are relative to the owner sprite: with an owner sortingOrder of
        // 10 they give 15 and 5, while AtTop and AtBottom are fixed at 500 and 0.
        switch (OriginRenderSort)
        {
            case BasicAvatar.TypeOfEffectRenderSort.AtTop:
                oriRenderSort = 500;
                break;
            case BasicAvatar.TypeOfEffectRenderSort.AtBottom:
                oriRenderSort = 0;
                break;
            case BasicAvatar.TypeOfEffectRenderSort.CoverOwner:
                oriRenderSort = MyAvaOwner.BaseSprite.sortingOrder + 5;
                break;
            case BasicAvatar.TypeOfEffectRenderSort.BeCovered:
                oriRenderSort = MyAvaOwner.BaseSprite.sortingOrder - 5;
                break;
        }
        SpawnedPro.ChangeRenderSortIndex(oriRenderSort);
        if (IfProSyncRenderWithOwner)
        {
            SpawnedPro.SyncRenderSortWithTargetObj(MyAvaOwner, SyncWithObjSortType);
        }
        return SpawnedPro;
    }

    /// <summary>
    /// Builds the laser chain one segment at a time, each starting where the previous one ended.
    /// With CanBounce on and MaxBounceTimes 1, the counter goes -1 → 0 → 1, giving a head segment
    /// and one bounce. Without CanBounce the loop stops after the head. A false result from SetRay
    /// also ends the chain.
    /// </summary>
    protected List<Projectile.LaserRayPro> LaunchLaserRayPro(Vector3 rayStartPos, Vector3 towardVec)
    {
        var rayList = new List<Projectile.LaserRayPro>();
        m_RayBouncedTime = -1;
        bool IfMoveOn = true;
        int arrayIndex = 0;

        // The first segment starts at the launch point and heads along the launch direction.
        m_impactInfor.EndPosition = rayStartPos;
        m_impactInfor.NextJumpOrient = towardVec;
        m_impactInfor.LastImpactCenter = new Vector3(-1000f, -1000f, 0f);

        // Both conditions are checked before each new segment, so SetRay reporting no further
        // bounce stops the chain even when bounces remain.
        while (IfMoveOn && m_RayBouncedTime < MaxBounceTimes)
        {
            //spawn single beam section
            var beamSpawned = ProPool.Spawn(TheProPre);
            var beamSc = beamSpawned.GetComponent<Projectile.LaserRayPro>();

            //set beam properties pipeline
            beamSc.InitDataByEnemy(MyEnemy, this);
            rayList.Add(beamSc);
            SpawnedPro = beamSc;
            SpawnedProList.Add(beamSc);
            if (CanThroughTarget)
            {
                SpawnedPro.CanThrough = true;
            }

            if (CanBounce)
            {
                SpawnedPro.CanBounce = true;
                SpawnedPro.AssginBounceEffect(MaxBounceTimes);
            }

            if (IfProSyncRenderWithOwner)
            {
                SpawnedPro.SyncRenderSortWithTargetObj(MyAvaOwner, SyncWithObjSortType);
            }

            beamSc.SetRaySizeProperty(RayMaxDistance, RayWidth, RayImageWidth, 1f);
            rayList[arrayIndex].RayWidth = RayWidth;
            // SetRay works out this segment from the carried-over impact data. The next line
            // stores its result, which becomes the next segment's start.
            IfMoveOn = rayList[arrayIndex].SetRay(m_impactInfor.EndPosition, m_impactInfor.NextJumpOrient, m_impactInfor.LastImpactCenter);
            m_impactInfor = rayList[arrayIndex].CurrentImpactInfor;

            /*以下内容为射线部分效果（尤其关于弹跳射线）
             * -----------------
             */
            if (arrayIndex == 0)
            {
                rayList[0].AssignAsHeadRay();
                if (IfProFollowLaunchPos)
                {
                    SpawnedPro.StartFollowTargetTrans(AssignedLaunchPos);
                }
                if (IfProSyncTowardWithLaunchP)
                {
                    SpawnedPro.StartSyncTowardWithATrans(AssignedLaunchPos);
                }
            }
            else
            {
                rayList[0].GetMyDerivedBounceRay(rayList[arrayIndex]);
            }

            arrayIndex++;
            if (!CanBounce)
            {
                break;
            }
            m_RayBouncedTime++;
        }//end while

        return rayList;
    }

    /// <summary>
    /// Spreads ScatterProNum directions over ScatterAngle by rotating about the Z axis. With 35°
    /// and 2 projectiles the slice is 17.5° and the first vector is the base rotated -17.5°. The
    /// second starts at the base and is pushed by 8.75° times a random factor; at intensity 0.5
    /// that factor is in [0.6, 1.4], giving 5.25° to 12.25°.
    /// </summary>
    protected void CalcuScatterSpreadVec(Vector3 baseVec)
    {
        DecidedScatterVecList.Clear();

        Vector3 from = Quaternion.AngleAxis(-ScatterAngle / 2f, Vector3.forward) * baseVec;
        Vector3 to = Quaternion.AngleAxis(ScatterAngle / 2f, Vector3.forward) * baseVec;

        //单页扇形角度
        float pageAngle = ScatterAngle / (float)ScatterProNum;
        Vector3 scatterVec = from;
        Vector3 pointA = from;
        float perturb;
        // The random range grows linearly with intensity up to ±0.8, so even full intensity never
        // flips a push to negative.
        float pageProRandom = Mathf.Lerp(0f, 0.8f, ScatterAngleRandomIntensity); //0.8为最高值
        for (int i = 0; i < ScatterProNum; i++)
        {
            pointA = Quaternion.AngleAxis(pageAngle * i, Vector3.forward) * from;
            perturb = pageAngle * i / 2f;
            float pageRandom = UnityEngine.Random.Range(1f - pageProRandom, 1f + pageProRandom);
            perturb *= pageRandom;
            scatterVec = Quaternion.AngleAxis(perturb, Vector3.forward) * pointA;
            DecidedScatterVecList.Add(scatterVec);
        }
    }

    /// <summary>
    /// 设定了略微概率减速散射子弹
    /// </summary>

    protected void RandomReduceProSpd(Projectile.BasicProjectile pro)
    {
        // A 50% chance per projectile to cut its speed by a random rate between 0.05 and 0.12.
        float ifWork = Random.Range(0f, 1f);
        float speedReduce = Random.Range(0.05f, 0.12f);
        if (ifWork < 0.5f)
        {
            pro.UpdateProSpdByRate(Projectile.BasicProjectile.TypeOfProExtraRate.Reduce, speedReduce);
        }
    }

    /// <summary>
    /// 发射阶段末尾
    /// </summary>
    protected virtual void AfterAllProLaunched()
    {
        //pro类发射物
        if (IfAutoTrack)
        {
            SpawnRadarToSearchTrackObj();
        }
        if (LaunchEffectPre && EffectSpawnTrans)
        {
            // The effect points along the spawn transform's right axis and is then flipped by the
            // enemy's facing, so one right-facing setup serves both sides.
            LaunchEffectObj = SpawnEffectAtSpecPos(LaunchEffectPre, EffectSpawnTrans, BasicAbAction.TypeOfEffectRenderSort.CoverOwner);
            LaunchEffectObj.SetEffectToward(EffectSpawnTrans.right);
            switch (MyEnemy.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    LaunchEffectObj.FlipOnYAxis(2);
                    break;
                case BasicAvatar.CharacterToward.Right:
                    LaunchEffectObj.FlipOnYAxis(1);
                    break;
            }
        }
        if (LaunchSFXPre)
        {
            AudioManager.PlaySoundEffect(LaunchSFXPre, LaunchPos.position);
        }
        FireShake();

        if (IfProFollowLaunchPos)
        {
            AbActionState = StateOfAbAction.Running;
        }

        if (IfBreakToggleProAtkDuringWork)
        {
            // Each volley starts in the open phase with a fresh timer, matching the collision
            // state the projectiles were spawned with.
            m_JudgeOpenFlag = true;
            BreakTogglePassedTime = 0f;
            AbActionState = StateOfAbAction.Running;
        }
    }

    public enum ProTypeOfLaunch
    {
        GeneralPro,
        LaserRayPro
    }

    public enum StyleOfProSpread
    {
        SinglePro,
        Scatter
    }

    public enum TypeOfLaunchPos
    {
        ByRelativeTrans,
        AtEnemyTargetObjPos
    }

    public enum TypeOfLaunchVec
    {
        DefaultByEnemyAim,
        ByCharacterToward,
        ByAssignedVec,
        ByCharacterNegToward,
        ByAssignedTransToward
    }

    /// <summary>
    /// Shakes only when ShakeSpeed is non-zero. The shake follows the launch direction, or a random
    /// unit direction when IfRandomShakeToward is set.
    /// </summary>
    protected void FireShake()
    {
        if (ShakeSpeed != 0f)
        {
            Vector3 shakeVec = ProOriToward;
            if (IfRandomShakeToward)
            {
                shakeVec = Random.insideUnitCircle.normalized;
            }
            m_camCtrl.DoCameraShake(shakeVec, ShakeSpeed, ShakeDistance, ShakeNumber);

        }
    }

    /// <summary>
    /// The per-frame follow and toggle work runs only while the action is Running, which
    /// AfterAllProLaunched sets.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        switch (AbActionState)
        {
            case StateOfAbAction.Running:
                if (IfProFollowLaunchPos)
                {
                    CheckIfCanContinueFire();
                }

                if(IfBreakToggleProAtkDuringWork)
                {
                    BreakToggleMyProAtkJudge();
                }
                break;
        }
    }

    protected void CheckIfCanContinueFire()
    {
        if (IfNeedLaunchPosCanFire)
        {
        }
    }

    /// <summary>
    /// 间歇性开关发射物本身的攻击判定 --极端攻击
    /// </summary>

    protected void BreakToggleMyProAtkJudge()
    {
        if (SpawnedProList.Count == 0)
        {
            return;
        }

        BreakTogglePassedTime += Time.deltaTime;
        if (m_JudgeOpenFlag)
        {
            if (BreakTogglePassedTime >= ProJudgeOpenTime)
            {
                BreakTogglePassedTime = 0f;
                ToggleSpawnedProAtkJudge(false);
            }
        }
        else
        {
            if (BreakTogglePassedTime >= ProJudgeCloseTime)
            {
                BreakTogglePassedTime = 0f;
                ToggleSpawnedProAtkJudge(true);
            }
        }
    }

    /// <summary>
    /// Applies the new collision state to every projectile. When switching on, it counts those that
    /// report CanJudgeTrigger, and only if at least one does it shakes the camera and raises the
    /// enemy's attack trigger once for the whole list.
    /// </summary>
    protected virtual void ToggleSpawnedProAtkJudge(bool toggle)
    {
        m_JudgeOpenFlag = toggle;
        int atkJudgeTimeCount = 0;
        for (int i = 0; i < SpawnedProList.Count; i++)
        {
            SpawnedProList[i].ToggleProCollision(toggle);
            if (SpawnedProList[i].CanJudgeTrigger)
            {
                atkJudgeTimeCount++;
            }
        }
        if (toggle == true && atkJudgeTimeCount >= 1)
        {
            FireShake();
            MyEnemy.TriggerOnAtkPAb(SpawnedProList);
        }
    }

    /// <summary>
    /// Needs a prefab that carries a RadarDetecter, otherwise no tracking target is searched.
    /// Events are cleared before the two subscriptions, so only this action's handlers run for this
    /// spawn. The radar is placed at SpawnedPro, the last projectile spawned in this volley.
    /// </summary>
    protected void SpawnRadarToSearchTrackObj()
    {
        if (!TrackRadarPre)
        {
            return;
        }
        if (!TrackRadarPre.GetComponent<RadarDetecter>())
        {
            return;
        }

        SpawnedTrackRadar = (GPComponentPool.Spawn(TrackRadarPre)).GetComponent<RadarDetecter>();
        SpawnedTrackRadar.ClearMyEvent();
        SpawnedTrackRadar.UpdateTargetEvent += RecieveSearchedTrackAva;
        SpawnedTrackRadar.OnSearchEndExtraEvent += DespawnMyRadar;
        SpawnedTrackRadar.transform.position = SpawnedPro.transform.position;
        SpawnedTrackRadar.AssignSearchData(SearchLayerM, SearchRadius, 1);
        SpawnedTrackRadar.StartSearchingTarget();
    }

    /// <summary>
    /// Uses only the first reported target, and skips projectiles that already track something, so
    /// earlier assignments are kept.
    /// </summary>
    protected void RecieveSearchedTrackAva(List<GameObject> targetList, List<float> disList)
    {
        if (targetList.Count == 0)
        {
            return;
        }
        for (int i = 0; i < SpawnedProList.Count; i++)
        {
            if (!SpawnedProList[i].CurTrackObj)
            {
                SpawnedProList[i].AssignTrackData(targetList[0].transform, TrackRotSpd, DelayTimeForTrack);
            }
        }
    }

    /// <summary>
    /// Subscribed as the radar's search-end handler, so each radar stops searching and returns
    /// itself once its search finishes.
    /// </summary>
    protected void DespawnMyRadar(RadarDetecter radarToDespawn)
    {
        radarToDespawn.StopSearchingTarget();
        radarToDespawn.DespawnSelf();
    }

    /// <summary>
    /// Failure and suspension both end the volley's projectiles through EndThePro, after the base
    /// handling.
    /// </summary>
    public override void FailureAction()
    {
        base.FailureAction();
        EndThePro();
    }

    public override void SuspendAction()
    {
        base.SuspendAction();
        EndThePro();
    }

    /// <summary>
    /// Does nothing unless recycling is on, which InitAbActionProperty forces for following or
    /// toggling setups. Otherwise every listed projectile is ended as a natural end of life.
    /// </summary>
    public virtual void EndThePro()
    {
        if (!RecycleProWhenFailAction)
        {
            return;
        }
        for (int i = 0; i < SpawnedProList.Count; i++)
        {
            SpawnedProList[i].EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
        }
    }
}
