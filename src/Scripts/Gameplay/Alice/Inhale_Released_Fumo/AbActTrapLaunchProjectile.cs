/*
 * Fires a trap's projectiles from a launch point, either as one ordinary projectile or as a chain
 * of pooled laser-ray segments, one segment per bounce. CheckSpecificExtraCond caches the prefab's
 * script and picks the launch type from it. ExecuteAction takes a one-shot position and direction
 * if one was set, otherwise the LaunchPos values, and passes them to the matching launch method.
 * Every spawned projectile is added to SpawnedProListThisTime; Update's on/off collision cycle and
 * RecycleSpawnedPro both work on that list. AfterAllProLaunched plays the effect, sound and shake,
 * and can set the action back to Running so Update handles following and toggling.
 */
using DG.Tweening;
using Pixeye.Unity;
using Projectile;
using System.Collections.Generic;
using UnityEngine;

public class AbActTrapLaunchProjectile : BasicAbAction
{
    /// <summary>
    /// Gets one entry per spawned projectile, and one per laser segment. In this class it is
    /// emptied only by RecycleSpawnedPro, not at the start of each launch.
    /// </summary>
    [HideInInspector]
    public List< BasicProjectile> SpawnedProListThisTime = new();

    [Header("发射物预制体")]
    [Tooltip("发射物预制体")]
    public GameObject ProPre;
    /// <summary>
    /// Filled from ProPre in CheckSpecificExtraCond; the launch methods still spawn from ProPre
    /// itself.
    /// </summary>
    protected BasicProjectile theProPreSc;

    public enum ProTypeOfLaunch
    {
        GeneralPro,
        LaserRayPro,
    }

    /// <summary>
    /// CheckSpecificExtraCond overwrites this each time from the prefab's components, so the
    /// Inspector value does not survive that check.
    /// </summary>
    public ProTypeOfLaunch LaunchProType;

    [Tooltip("发射点位")]
    public Transform LaunchPos;

    /// <summary>
    /// InitAbActionProperty forces this on whenever following or intermittent toggling is enabled.
    /// </summary>
    [Tooltip("行为Fail或中断时是否回收pro")]
    public bool IfDespawnProOnFailOrSusp;

    public enum TypeOfSort
    {
        AtTop,
        AtBottom,
        FixedValue,
        CoverTrap,

        BehindTrap,
    }

    [Tooltip("渲染排序方式")]
    public TypeOfSort SortType;

    [Tooltip("发射物的阵营(默认中立)")]
    public BasicProjectile.CampOfProjectile ProCamp = BasicProjectile.CampOfProjectile.Unallied;

    [Tooltip("固定值默认渲染层级")]
    public int DefSortOrder = 300;

    [Tooltip("发射物是否要与Owner同步渲染层级")]
    public bool IfProSyncRenderWithOwner;

    [Tooltip("发射物与Owner同步渲染层级 方式")]
    public EffectAnimObj.TypeOfSyncWithObjSort SyncWithObjSortType;

    /// <summary>
    /// After a laser launch this holds the last segment spawned, not the head.
    /// </summary>
    [HideInInspector]
    public BasicProjectile SpawnedPro;
    /// <summary>
    /// Set by SetPosAndOriThisTime and cleared at the end of ExecuteAction, so an override applies
    /// to one launch only.
    /// </summary>
    protected bool m_AssignLaunchDataThisTime;
    protected Vector3 m_LaunchPos;
    protected Vector3 m_ProOir;

    #region 激光类计算
    protected LaserRayPro m_LaserRayPreSc;
    #region 激光类数据
    [Foldout("激光发射物相关", true)]
    [Tooltip("射线最大长度")]
    public float RayMaxDistance = 50f;

    [Tooltip("射线判定宽度")]
    public float RayWidth = 0.25f;

    [Tooltip("激光表现图片宽度")]
    public float RayImageWidth = 0.5f;
    #endregion
    [Foldout("激光发射物相关")]
    [HideInInspector]
    public int m_RayBouncedTime;
    /// <summary>
    /// Carries each segment's end position, next direction and last impact center into the next
    /// segment's SetRay call.
    /// </summary>
    protected LaserRayPro.ImpactInfor m_impactInfor;
    #endregion

    #region 发射物特性相关
    [Foldout("发射物基础特性设定", true)]
    [Tooltip("可否穿透")]
    public bool CanThroughTarget;

    [Tooltip("可否弹跳(laserRay型若要弹跳，需要此处开启)")]
    public bool CanBounce;

    [Foldout("发射物基础特性设定")]
    [Tooltip("重新指定最大可弹跳次数")]
    public int MaxBounceTimes = 1;
    #endregion

    #region 发射时特性
    [Foldout("发射物跟随trap相关", true)]
    [Tooltip("生成的pro是否跟随发射点位(与发射点同步位置与朝向)")]
    public bool IfProFollowLaunchPos;

    [Tooltip("是否需要trap一直处于可开火状态（否则中断开火技能）")]
    public bool IfNeedTrapKeepCanFire = true;



    [Header("间歇开关攻击判定")]
    [Tooltip("act生效期间是否间歇开关pro攻击判定")]
    public bool IfBreakToggleProAtkDuringWork;

    [Tooltip("pro判定开启时间")]
    public float ProJudgeOpenTime = 0.25f;

    [Tooltip("pro判定关闭时间")]
    public float ProJudgeCloseTime = 0.25f;

    [Foldout("发射物跟随trap相关")]
    [HideInInspector]
    public bool m_JudgeOpenFlag = true;

    /// <summary>
    /// Time spent in the current open or closed phase. It is reset to 0 at each switch.
    /// </summary>
    protected float BreakTogglePassedTime;
    #endregion

    #region 特效
    [Foldout("发射特效/音效相关", true)]
    [Tooltip("发射特效")]
    public GameObject LaunchEffectPre;
    protected EffectAnimObj LaunchEffectObj;

    [Tooltip("特效点位(右方向为正方向)")]
    public Transform EffectSpawnTrans;

    [Tooltip("特效是否跟随点位")]
    public bool IfEffectFollowSpawnPos;
    #endregion

    #region 音效
    [Foldout("发射特效/音效相关")]
    [Tooltip("发射音效")]
    public GameObject LaunchSFXPre;
    #endregion

    #region 震屏
    [Foldout("屏幕震动相关", true)]
    [Tooltip("震动速度")]
    public float ShakeSpeed;

    [Tooltip("震动距离")]
    public float ShakeDistance;

    [Foldout("屏幕震动相关")]
    [Tooltip("震动次数")]
    public int ShakeNumber;
    #endregion

    protected CameraController m_camCtrl;

    #region 初始化准备
    /// <summary>
    /// Clamps settings once at startup: at least one bounce, and each toggle phase at least 0.05 s,
    /// so the cycle cannot switch every frame.
    /// </summary>
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        m_camCtrl = MetalMindGameManager.GMInstance.MainCamControl;

        //二次矫正
        if (MaxBounceTimes < 1)
            MaxBounceTimes = 1;

        if (ProJudgeOpenTime < 0.05f)
            ProJudgeOpenTime = 0.05f;
        if (ProJudgeCloseTime < 0.05f)
            ProJudgeCloseTime = 0.05f;


        //倘若Trap结束失效时(performend)，当前子动作执行中，如果结束子动作，会讲正在跟随trap的pro回收
        if (IfProFollowLaunchPos || IfBreakToggleProAtkDuringWork)
            IfDespawnProOnFailOrSusp = true;
    }

    /// <summary>
    /// Passes only when a trap is linked and ProPre carries a BasicProjectile. A prefab that also
    /// has LaserRayPro is launched as a laser chain; any other is launched as a general projectile.
    /// </summary>
    protected override bool CheckSpecificExtraCond()
    {
        #region 确认是否存在弹道预制体
        bool PreExist = false;
        if (RelativeTrap && ProPre)
        {
            theProPreSc = ProPre.GetComponent<BasicProjectile>();
            if (theProPreSc)
            {
                PreExist = true;
            }
        }
        #endregion
        if (PreExist)
        {
            //确认发射物类型
            m_LaserRayPreSc = theProPreSc.gameObject.GetComponent<LaserRayPro>();
            if (m_LaserRayPreSc)
                LaunchProType = ProTypeOfLaunch.LaserRayPro;
            else
                LaunchProType = ProTypeOfLaunch.GeneralPro;
        }

        return PreExist;
    }
    #endregion

    /// <summary>
    /// Stores a position and direction for the next ExecuteAction only.
    /// </summary>
    public void SetPosAndOriThisTime(Vector3 newPos, Vector3 newOri)
    {
        m_LaunchPos = newPos;
        m_ProOir = newOri;
        m_AssignLaunchDataThisTime = true;
    }

    /// <summary>
    /// Keeps LaunchPos's current position but uses the given direction. For example, turning a shot
    /// left while it still leaves the muzzle.
    /// </summary>
    public void SetOriThisTime(Vector3 newOri)
    {
        SetPosAndOriThisTime(LaunchPos.position, newOri);
    }

    /// <summary>
    /// Uses the given position with LaunchPos's current right vector as the direction.
    /// </summary>
    public void SetPosThisTime(Vector3 newPos)
    {
        SetPosAndOriThisTime(newPos, LaunchPos.right);
    }

    protected override void ExecuteAction()
    {
        // Without a one-shot override, the launch reads LaunchPos at execution time, so the shot
        // follows that point's current pose.
        if (m_AssignLaunchDataThisTime == false)
        {
            m_LaunchPos = LaunchPos.position;
            m_ProOir = LaunchPos.right;
        }

        switch (LaunchProType)
        {
            case ProTypeOfLaunch.GeneralPro:
                LaunchOneGeneralPro(m_LaunchPos, m_ProOir);
                break;
            case ProTypeOfLaunch.LaserRayPro:
                LaunchLaserRayPro(m_LaunchPos, m_ProOir);
                break;
        }

        // Cleared after the launch so the next execution goes back to LaunchPos unless a new
        // override is set.
        m_AssignLaunchDataThisTime = false;
    }

    //生成一个通用pro
    protected BasicProjectile LaunchOneGeneralPro(Vector3 launchPos, Vector3 toward)
    {
        // Spawns one pooled projectile and sets it up before it is returned. InitDataByTrap runs
        // before the direction, render order and flags are applied.
        SpawnedPro = null;

        Transform thePro = ProPool.Spawn(ProPre);

        thePro.transform.position = launchPos;
        SpawnedPro = thePro.GetComponent<BasicProjectile>();

        SpawnedPro.InitDataByTrap(ProCamp, RelativeTrap, this);
        SpawnedPro.SetTowardVec(toward);
        SetTrapProRenderSort(SpawnedPro);
        SpawnedProListThisTime.Add(SpawnedPro);

        if (CanThroughTarget)
            SpawnedPro.CanThrough = true;

        if (CanBounce)
        {
            SpawnedPro.CanBounce = true;
            SpawnedPro.AssginBounceEffect(MaxBounceTimes);
        }

        //跟随发射点位
        if (IfProFollowLaunchPos)
        {
            SpawnedPro.StartFollowTargetTrans(LaunchPos);
            SpawnedPro.StartSyncTowardWithATrans(LaunchPos);
        }

        return SpawnedPro;
    }

    #region 激光专用函数
    /// <summary>
    /// Builds the ray one segment at a time. Each SetRay call starts from the previous segment's
    /// impact data, and the loop ends when SetRay returns false, when the bounce count is used up,
    /// or after the first segment if bouncing is off.
    /// </summary>
    protected List<LaserRayPro> LaunchLaserRayPro(Vector3 rayStartPos, Vector3 towardVec)
    {
        List<LaserRayPro> listToReturn = new List<LaserRayPro>();

        m_RayBouncedTime = -1;
        bool IfContinue = true;
        int CurRayIndex = 0;


        m_impactInfor.EndPosition = rayStartPos;
        m_impactInfor.NextJumpOrient = towardVec;
        m_impactInfor.LastImpactCenter = new Vector3(-1000, -1000, 0);

        while (IfContinue && m_RayBouncedTime < MaxBounceTimes)
        {
            //生成弹道
            Transform thePro = ProPool.Spawn(ProPre);

            LaserRayPro theProSc = thePro.GetComponent<LaserRayPro>();
            // Each segment is its own pooled projectile with full trap data, so each one hits,
            // sorts and is recycled on its own.
            theProSc.InitDataByTrap(ProCamp, RelativeTrap, this);

            listToReturn.Add(theProSc);

            SpawnedPro = theProSc;

            SpawnedProListThisTime.Add(theProSc);

            if (CanThroughTarget)
                SpawnedPro.CanThrough = true;

            if (CanBounce)
            {
                SpawnedPro.CanBounce = true;
                SpawnedPro.AssginBounceEffect(MaxBounceTimes);
            }

            //指定渲染层级
            SetTrapProRenderSort(SpawnedPro);

            //初始化位置数据
            theProSc.SetRaySizeProperty(RayMaxDistance, RayWidth, RayImageWidth, 1f);

            //确认渲染碰撞判定线与图片写入数据
            listToReturn[CurRayIndex].RayWidth = RayWidth;
            // The returned flag reports whether this segment's cast allows another segment to
            // follow.
            IfContinue = listToReturn[CurRayIndex].SetRay(m_impactInfor.EndPosition,
                m_impactInfor.NextJumpOrient, m_impactInfor.LastImpactCenter);
            // Read back from the segment just set, so the next loop pass starts at this segment's
            // end point and bounce direction.
            m_impactInfor = listToReturn[CurRayIndex].CurrentImpactInfor;

            if (CurRayIndex == 0)
            {
                // Only the first segment is marked as the head and can follow LaunchPos. Later
                // segments are registered with the head through GetMyDerivedBounceRay.
                listToReturn[0].AssignAsHeadRay();

                //跟随发射点位
                if (IfProFollowLaunchPos)
                {
                    theProSc.StartFollowTargetTrans(LaunchPos);
                    theProSc.StartSyncTowardWithATrans(LaunchPos);
                }
            }
            else
            {
                listToReturn[0].GetMyDerivedBounceRay(listToReturn[CurRayIndex]);
            }

            CurRayIndex += 1;


            // Without bouncing, exactly one segment is made, whatever SetRay returned.
            if (CanBounce == false)
                break;

            m_RayBouncedTime += 1;
        }

        return listToReturn;
    }
    #endregion

    #region 特效部分
    /// <summary>
    /// The launch effect is spawned at EffectSpawnTrans facing its right vector, then flipped by
    /// the avatar's facing; the two facings pass different values to FlipOnYAxis. The screen shakes
    /// only when ShakeSpeed is not zero. In follow or toggle mode the state is set to Running so
    /// Update's per-frame handling runs.
    /// </summary>
    protected virtual void AfterAllProLaunched()
    {
        #region 特效展示
        //确认并启动额外特效，挂载到SpawnTrans生成的Effect，Effect方向指向与Trans正方向保持一致
        if (LaunchEffectPre && EffectSpawnTrans)
        {
            LaunchEffectObj = SpawnEffectAtSpecPos(LaunchEffectPre, EffectSpawnTrans, TypeOfEffectRenderSort.CoverOwner);
            LaunchEffectObj.SetEffectToward(EffectSpawnTrans.right);
            switch (RelativeWeapon.RelativeAvatar.CharaToward)
            {
                case BasicAvatar.CharacterToward.Left:
                    LaunchEffectObj.FlipOnYAxis(2);
                    break;
                case BasicAvatar.CharacterToward.Right:
                    LaunchEffectObj.FlipOnYAxis(1);
                    break;
            }
        }
        #endregion

        #region 音效部分
        //启动额外音效
        if (LaunchSFXPre && EffectSpawnTrans)
            AudioManager.PlaySoundEffect(LaunchSFXPre, EffectSpawnTrans.position);
        #endregion

        #region 镜头震动部分
        if (ShakeSpeed != 0)
        {
            //震屏
            m_camCtrl.DoCameraShake(RelativeWeapon.RelativePlayer.WeaponAimDir, ShakeSpeed, ShakeDistance, ShakeNumber);
        }
        #endregion

        //跟随trap一段时间结束act恢复可中止状态
        if (IfProFollowLaunchPos)
        {
            //act恢复可中止状态
            AbActionState = StateOfAbAction.Running;
        }

        //间歇开关攻击判定
        if (IfBreakToggleProAtkDuringWork)
        {
            // Each cycle starts in the open phase with a fresh timer.
            m_JudgeOpenFlag = true;
            BreakTogglePassedTime = 0;

            //act恢复可中止状态
            AbActionState = StateOfAbAction.Running;
        }
    }
    #endregion

    #region 渲染处理
    /// <summary>
    /// Either copies the owner's sort through SyncRenderSortWithTargetObj or sets a fixed order.
    /// For example, a trap sprite at order 100 gives 105 for CoverTrap and 95 for BehindTrap. The
    /// starting 500 matches AtTop.
    /// </summary>
    protected void SetTrapProRenderSort(BasicProjectile pro)
    {
        if (IfProSyncRenderWithOwner)
        {
            pro.SyncRenderSortWithTargetObj(MyAvaOwner, SyncWithObjSortType);
        }
        else
        {
            int CurSort = 500;
            switch (SortType)
            {
                case TypeOfSort.AtTop:
                    CurSort = 500;
                    break;
                case TypeOfSort.AtBottom:
                    CurSort = 0;
                    break;
                case TypeOfSort.FixedValue:
                    CurSort = DefSortOrder;
                    break;
                case TypeOfSort.CoverTrap:
                    CurSort = RelativeTrapAb.MyTrapOwner.BaseSprite.sortingOrder + 5;
                    break;
                case TypeOfSort.BehindTrap:
                    CurSort = RelativeTrapAb.MyTrapOwner.BaseSprite.sortingOrder - 5;
                    break;
            }
            pro.ChangeRenderSortIndex(CurSort);
        }
    }
    #endregion

    #region 间歇开关攻击判定处理
    /// <summary>
    /// Following and toggling are handled only while the action is in the Running state.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        switch (AbActionState)
        {
            //正在工作时，处理跟随
            case StateOfAbAction.Running:
                #region 在工作状态下允许随时中断
                if (IfProFollowLaunchPos)
                {
                    CheckIfCanContinueFire();
                }
                //开关pro，被判定不利的将其关闭，对于激光射线来说尤为重要
                if (IfBreakToggleProAtkDuringWork)
                {
                    BreakToggleMyProAtkJudge();
                }
                #endregion

                break;
        }
    }

    //判定是否能继续
    protected void CheckIfCanContinueFire()
    {
        if (IfNeedTrapKeepCanFire)
        {
        }
    }

    //反复处理攻击启停
    protected void BreakToggleMyProAtkJudge()
    {
        // Nothing is toggled while no projectiles have been spawned. With the default times of
        // 0.25 and 0.25, collision is on for 0.25 s and then off for 0.25 s. Each switch resets
        // the timer to 0, so time beyond the threshold is not carried over.
        if (SpawnedProListThisTime.Count == 0)
            return;

        BreakTogglePassedTime += Time.deltaTime;

        if (m_JudgeOpenFlag)
        {
            //开启判定
            if (BreakTogglePassedTime >= ProJudgeOpenTime)
            {
                BreakTogglePassedTime = 0;

                ToggleSpawnedProAtkJudge(false);
            }
        }
        else
        {
            //关闭判定
            if (BreakTogglePassedTime >= ProJudgeCloseTime)
            {
                BreakTogglePassedTime = 0;

                ToggleSpawnedProAtkJudge(true);
            }
        }
    }

    /// <summary>
    /// Applies the new collision state to every listed projectile. When collision is turned on and
    /// ShakeSpeed is not zero, a camera shake is started once per listed projectile in that same
    /// pass.
    /// </summary>
    protected virtual void ToggleSpawnedProAtkJudge(bool toggle)
    {
        m_JudgeOpenFlag = toggle;

        for (int i = 0; i < SpawnedProListThisTime.Count; i += 1)
        {
            SpawnedProListThisTime[i].ToggleProCollision(toggle);

            if (toggle)
            {
                //如果是开启pro判定，那么1s1次1块震动
                if (ShakeSpeed != 0)
                {
                    //震屏 一点点，不要通过具体脚本文件持续播放
                    m_camCtrl.DoCameraShake(RelativeWeapon.RelativePlayer.WeaponAimDir, ShakeSpeed, ShakeDistance, ShakeNumber);
                }
            }
            else
            {
            }
        }
    }
    #endregion

    #region 行为失败或中断
    /// <summary>
    /// Only toggle mode puts the state back to ReadyOrFinished here. Projectiles are recycled only
    /// when IfDespawnProOnFailOrSusp is set.
    /// </summary>
    public override void FailureAction()
    {
        //如果是间歇开关攻击判定,重置act的工作状态
        if (IfBreakToggleProAtkDuringWork)
        {
            AbActionState = StateOfAbAction.ReadyOrFinished;
        }
        if (IfDespawnProOnFailOrSusp)
            RecycleSpawnedPro();
    }

    /// <summary>
    /// A suspend is handled exactly like a failure.
    /// </summary>
    public override void SuspendAction()
    {
        FailureAction();
    }

    /// <summary>
    /// Ends each listed projectile with the natural end type, then empties the list and clears
    /// SpawnedPro so later toggles and recycles start with none.
    /// </summary>
    protected void RecycleSpawnedPro()
    {
        //清除所有生成的pro
        for (int i = 0; i < SpawnedProListThisTime.Count; i++)
        {
            SpawnedProListThisTime[i].EnterTheEndOfPro(BasicProjectile.TypeOfProEndLife.Naturally);
        }
        SpawnedProListThisTime.Clear();
        SpawnedPro = null;
    }
    #endregion
}
