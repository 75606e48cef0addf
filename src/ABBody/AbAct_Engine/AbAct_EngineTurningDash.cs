/*
 * Runs a dash as a timed speed profile. ExecuteAction ends any running dash, marks the action
 * Running and calls StartDash, which sets the start direction, spawns effects and sounds and, for
 * fixed-time dashes, starts a coroutine that later calls EnterBrakeStage. While Running, Update
 * calls KeepDashing and then DashInput each frame. KeepDashing advances the SpdUp, ConstantSpd and
 * SpdDown stages by their timers and writes the velocity to the player, and DashInput turns
 * m_CurDashVec toward stick input. Braking is entered from the coroutine, FailureAction or
 * SuspendAction, and when it runs out DashCompleted stops motion, trails and the loop sound and
 * sets ReadyOrFinished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;

// 引擎转向型dash
public class AbAct_EngineTurningDash : BodyEqAbAction
{
    // 运行的阶段
    public enum StageOfDash
    {
        /// <summary>
        /// Set only by DashCompleted; EnterBrakeStage ignores calls while in this stage, so there
        /// is nothing to brake.
        /// </summary>
        Null, // 未开始
        SpdUp, // 加速提速阶段
        ConstantSpd, // 保持最高速阶段
        SpdDown, // 减速刹车阶段
    }
    // dash维持持续类型
    public enum TypeOfDashContin
    {
        AutoLastForFixTime, // 自动刹车_持续固定时间
        LastUntilBeFailedByOutside, // 一直持续_直到被外部中止
    }
    // dash初始方向类型
    public enum TypeOfDashOriginVec
    {
        AnyVec, // 任意方向
        NotBehind, // 前方或者两侧
        OnlyFront, // 只有飞机正面方向
        CursorVec, // 鼠标方向
        TowardBESkillTargetPos, // 存储的技能目标点的方向
        SameAsAnotherDashAct, // 和另一个Dash Artifact 的方向保持一致
    }
    [HideInInspector]
    public bool IsDashing; // 位于冲刺过程中

    // 相关参数
    [Header("引擎转向Dash相关")]
    [Tooltip("Dash持续类型")]
    public TypeOfDashContin DashContinType; // dash持续类型
    protected Vector3 m_CurDashVec;
    /// <summary>
    /// Target direction that m_CurDashVec rotates toward. It keeps the last input above the 0.1
    /// threshold when the stick is released.
    /// </summary>
    protected Vector3 m_InputDashVec; // 用于冲刺的输入移动方向（不受剧烈变化影响）
    protected float RisePassedTime; // 提速阶段过的时间
    protected float BrakePassedTime; // 减速阶段过的时间
    [Tooltip("提速所需时间")]
    public float RiseNeedTime = 0.3f;
    [Tooltip("刹车所需时间")]
    public float BrakeNeedTime = 0.3f;
    [Tooltip("Dash固定持续时间（包含了提速阶段时间）")]
    public float DashFixedLastTime = 1f;
    protected Coroutine AutoBrakeCoro;
    [Tooltip("在刹车阶段关闭尾迹的时间点（百分比）")]
    public float TimeRate_CloseTrail = 0.85f;

    // 相关速度控制
    [Tooltip("开始dash时是否对准引擎朝向")]
    public bool IfCorrectEngineToward = true;
    [Tooltip("冲刺最高速度")]
    public float DashMaxSpeed;
    protected float OriginDashMaxSpd;
    protected float DashSpdOnEnterBrake; // 开始刹车时的速度
    public StageOfDash DashStage;
    [Tooltip("加速曲线")]
    public AnimationCurve SpdUpCurve;
    [Tooltip("减速曲线")]
    public AnimationCurve SpdDownCurve;
    protected float CurDashSpd;

    // 相关转向控制
    [Tooltip("是否可操作转弯")]
    public bool CanTurn = true;
    [Tooltip("冲刺转向速度")]
    public float DashRotateSpd = 3f;
    /// <summary>
    /// Zero when CanTurn is false at init, so rate scaling then yields the clamped minimum of 1.
    /// </summary>
    protected float OriDashRotateSpd;
    [Tooltip("冲刺中是否可翻转身体")]
    public bool CanFlipBodyWhenDash = false;

    // 起始方向设定
    [Tooltip("冲刺初始方向类型")]
    public TypeOfDashOriginVec DashOriginVecType;
    [Tooltip("用来决定初始方向有关的act")]
    public AbAct_EngineTurningDash RelatedActToDecidedDashVec;
    [Tooltip("是否取反初始方向")]
    public bool IfOppositeOriginVec;
    protected Vector3 m_curFrontVec; // 飞机正面当前方向

    protected Coroutine m_DashTimerCoro;

    // Effects _ dash
    [Foldout("特效相关", true)]
    [Tooltip("启动dash时背后喷射特效")]
    public GameObject BackFlameEffectPre;
    [Tooltip("背后喷射特效位置")]
    public Transform BackFlameEffectTrans;
    [Tooltip("背后喷射特效初始方向是否朝向dash方向")]
    public bool BackEffectIfTowardDashVec;
    [Tooltip("背后喷射特效是否跟随engine")]
    public bool BackEffectIfFollow = true;
    [Tooltip("背后特效是否置于位置的子节点下")]
    public bool IfSetBackEffectParent;
    protected EffectAnimObj BackFlameEffect;
    [Tooltip("尾迹粒子prefab")]
    public List<GameObject> TrailParticleEffectPreList;
    [Tooltip("尾迹粒子生成位置")]
    public List<Transform> TrailEffectPosList;
    protected List<EffectAnimObj> TrailPartiEffectList = new List<EffectAnimObj>();
    [Tooltip("尾迹粒子是否保持dash朝向")]
    public bool IfTrailEffectSyncDashVec;
    [Tooltip("是否需要翻转")]
    public bool NeedFlipIt = false;
    protected EffectAnimObj TrailPartiEffect;
    [Tooltip("冲刺过程中持续存在型特效")]
    public GameObject OnDashEffect;
    [Tooltip("减速阶段时的刹车烟尘特效Prefab")]
    public GameObject BrakeEffectPrefab;
    protected EffectAnimObj BrakeEffect;
    [Foldout("特效相关", false)]
    [Tooltip("刹车特效位置")]
    public Transform BrakeEffectSpawnTrans;


    // Sound Effect _ dash
    [Foldout("冲刺音效相关", true)]
    [Tooltip("开始冲刺的喷气音效")]
    public GameObject StartDashJetSEPre;
    [Tooltip("Dash过程中循环音效")]
    public GameObject DashLoopSEPre;
    protected SoundEffectObj DashLoopSE;
    [Tooltip("循环音效的初始音高")]
    public float DashLoopSEOriPitch = 0.7f;
    [Foldout("冲刺音效相关", false)]
    [Tooltip("循环音效的最大音高")]
    public float DashLoopSEMaxPitch = 1.3f;
    [Tooltip("刹车音效")]
    public GameObject BrakeSEPre;
    protected SoundEffectObj BrakeSE;

    public override void TotalInitAbAction(BasicAbility ab)
    {
        base.TotalInitAbAction(ab);

        CheckDashMaxSpd();
        // Clamped to 1 to 30 before the copy, so OriginDashMaxSpd also lies in that range.
        OriginDashMaxSpd = DashMaxSpeed;

        CheckDashRotateSpd();
        if (CanTurn)
        {
            OriDashRotateSpd = DashRotateSpd;
        }
        else
        {
            OriDashRotateSpd = 0f;
        }

        CheckStageNeedTime();
    }

    // 激活能力时，额外的判断场合，比如开启浮空状态可冲刺，之类的
    protected override bool CheckSpecificExtraCond()
    {
        // The flag is never changed, so the result equals the base check.
        bool _extraCompare = true;


        return _extraCompare && base.CheckSpecificExtraCond();
    }

    protected void CheckDashMaxSpd()
    {
        if (DashMaxSpeed > 30f)
        {// 数值初步修正
            DashMaxSpeed = 30f;
        }
        if (DashMaxSpeed < 1f)
        {// 数值初步修正
            DashMaxSpeed = 1f;
        }
    }

    protected void CheckDashRotateSpd()
    {
        if (DashRotateSpd < 1f)
        {// 数值初步修正
            DashRotateSpd = 1f;
        }
    }

    protected void CheckStageNeedTime()
    {
        if (RiseNeedTime < 0.2f)
        {// 数值初步修正
            RiseNeedTime = 0.2f;
        }
        if (BrakeNeedTime < 0.2f)
        {// 数值初步修正
            BrakeNeedTime = 0.2f;
        }

        // Floors the trail cut-off at 85% of brake time; larger settings are kept.
        TimeRate_CloseTrail = (TimeRate_CloseTrail < 0.85f) ? 0.85f : TimeRate_CloseTrail;
    }
    /// <summary>
    /// 根据速度变化程度，修改dash最高速  
    /// </summary>
    public void UpdateDashMaxSpdByRate(float rate)
    {
        // Example: original 20 at rate 2 gives 40, clamped to 30; a rate of 0.01 gives 0.2, raised
        // to 1.
        DashMaxSpeed = OriginDashMaxSpd * rate;
        CheckDashMaxSpd();
    }
    public void UpdateDashRotateSpdByRate(float rate)
    {
        DashRotateSpd = OriDashRotateSpd * rate;
        CheckDashRotateSpd();
    }
    public void RecoverDashMaxSpdToOrigin()
    { 
        DashMaxSpeed = OriginDashMaxSpd;
    }
    public void RecoverDashRotSPdToOrigin()
    { 
        DashRotateSpd = OriDashRotateSpd;
    }
    // 执行冲刺动作
    protected override void ExecuteAction()
    {
        // Ends any dash still running. Because the state is still Running in that case,
        // DashCompleted also plays the brake sound before the new dash begins.
        DashCompleted(); // 强制中止dash冲刺
        AbActionState = StateOfAbAction.Running;

        IsDashing = true;

        StartDash();
    }


    protected override void Update()
    {
        switch (AbActionState)
        {
            case StateOfAbAction.Running:
                // Moves with the current direction before DashInput rotates it, so a turn affects
                // velocity from the next frame.
                KeepDashing(m_CurDashVec);
                DashInput();
                break;
            default:
                break;
        }
    }

    protected virtual void UpdateDashStage_Rise()
    {
        // Example: RiseNeedTime 0.3 with 0.15 s passed gives 0.5, so speed is SpdUpCurve(0.5)
        // times DashMaxSpeed.
        float _stayRate = RisePassedTime / RiseNeedTime;

        if (_stayRate < 1f)
        {
            CurDashSpd = SpdUpCurve.Evaluate(_stayRate) * DashMaxSpeed;
            DashStage = StageOfDash.SpdUp;

            // update dash loop SE
            UpdateDashLoopSEPitch(SpdUpCurve.Evaluate(_stayRate));
        }
        else if(_stayRate >= 1f)
        {
            // KeepDashing keeps adding time in ConstantSpd, so this branch repeats each frame
            // until braking begins.
            CurDashSpd = DashMaxSpeed;
            DashStage = StageOfDash.ConstantSpd;

            // update dash loop SE
            UpdateDashLoopSEPitch(1f);
        }
    }

    protected virtual void UpdateDashStage_Brake()
    {
        float _stayRate = BrakePassedTime / BrakeNeedTime;

        if (_stayRate < 1f)
        {
            // Scales from the speed held when braking started, so braking during spin-up starts
            // from that lower speed.
            CurDashSpd = SpdDownCurve.Evaluate(_stayRate) * DashSpdOnEnterBrake;
            DashStage = StageOfDash.SpdDown;

            // update dash loop SE
            UpdateDashLoopSEPitch(SpdDownCurve.Evaluate(_stayRate));

            // Once despawned the trail list is empty, so later frames past the cut-off do nothing
            // more.
            if (_stayRate > TimeRate_CloseTrail)
            { 
                DespawnDashTrail();
            }
        }
        else
        {
            // DashCompleted zeroes CurDashSpd, so the velocity KeepDashing assigns later in this
            // same frame is zero.
            DashCompleted();            
        }
    }
    // loop sound effect
    protected virtual void UpdateDashLoopSEPitch(float rate)
    { 
        if(DashLoopSE == null)
        { return; }

        // Example: max pitch 1.3 at rate 0.5 gives 0.65, raised to the 0.7 floor; rate 1 gives
        // 1.3.
        float _curPitch = DashLoopSEMaxPitch * rate;
        if (_curPitch < DashLoopSEOriPitch)
        {
            _curPitch = DashLoopSEOriPitch;
        }

        DashLoopSE.UpdateSEPitch(_curPitch);
    }
    // 开始dash
    public virtual void StartDash()
    {
        DashStage = StageOfDash.SpdUp;

        RisePassedTime = 0f;
        BrakePassedTime = 0f;


        // 获取角色当前朝向
        if (MyEngine.EngineToward == BasicEngine.TowardOfEngine.Left)
        {
            m_curFrontVec = Vector3.left;
        }
        else
        {
            m_curFrontVec = Vector3.right;
        }

        switch (DashOriginVecType)
        {
            case TypeOfDashOriginVec.AnyVec:
                {
                    m_InputDashVec = MyEngine.InputMoveVec;
                }
                break;
            case TypeOfDashOriginVec.NotBehind:
                {
                    // A non-negative dot means the input points ahead or to the side; input
                    // pointing behind is replaced by the facing direction.
                    float _dotValue = Vector3.Dot(MyEngine.InputMoveVec, m_curFrontVec);
                    // 不为背后
                    if (_dotValue >= 0f)
                    {
                        m_InputDashVec = MyEngine.InputMoveVec;
                    }
                    else
                    {
                        m_InputDashVec = m_curFrontVec;
                    }
                }
                break;
            case TypeOfDashOriginVec.OnlyFront:
                { 
                    m_InputDashVec = m_curFrontVec;
                }
                break;

            case TypeOfDashOriginVec.CursorVec:
                {
                    m_InputDashVec = (MyPlayer.MyCursorWorldPos - MyPlayer.transform.position).normalized;
                }
                break;

            case TypeOfDashOriginVec.TowardBESkillTargetPos:
                {
                    m_InputDashVec = (RelativeBEAAb.SkillOrderedTargetPos - RelativeBodyEq.transform.position).normalized;
                }
                break;

            case TypeOfDashOriginVec.SameAsAnotherDashAct:
                {
                    // With no linked act, the direction left from the previous dash is reused.
                    if (RelatedActToDecidedDashVec)
                    {
                        m_InputDashVec = RelatedActToDecidedDashVec.m_CurDashVec;
                    }                  
                }
                break;

            default:
                break;
        }
        // Z is dropped so the dash stays in the XY plane.
        m_InputDashVec = new Vector3(m_InputDashVec.x, m_InputDashVec.y, 0f);

        if (IfOppositeOriginVec)
        {
            m_InputDashVec *= -1f;
        }
        m_CurDashVec = m_InputDashVec;

        if (IfCorrectEngineToward)
        {
            // An x of exactly 0 counts as facing right.
            if (m_CurDashVec.x >= 0f)
            {
                MyEngine.FlipEngine(BasicEngine.TowardOfEngine.Right);             
            }
            else 
            {
                MyEngine.FlipEngine(BasicEngine.TowardOfEngine.Left);
            }
        }

        if (!CanFlipBodyWhenDash)
        {
            // Released by RecoverFlipBodyByGo in DashCompleted with the same GameObject.
            MyPlayer.BanCanFlipBodyByGo(this.gameObject);
        }

        // spawn effects
        SpawnDashStartEffect();

        if (OnDashEffect)
        {
            OnDashEffect.SetActive(true);
        }

        // sound Effect 
        if (StartDashJetSEPre)
        {
            AudioManager.PlaySoundEffect(StartDashJetSEPre, this.transform.position);
        }
        if (DashLoopSEPre)
        {
            DashLoopSE = AudioManager.PlaySoundEffect(DashLoopSEPre, this.transform.position);
            DashLoopSE.StartToFollowTargetObj(this.gameObject);
            DashLoopSE.UpdateSEPitch(DashLoopSEOriPitch);
        }

        // Stops a pending auto-brake from an earlier dash so it cannot cut this dash short.
        if (AutoBrakeCoro != null)
        {
            StopCoroutine(AutoBrakeCoro);
        }

        switch (DashContinType)
        {
            case TypeOfDashContin.AutoLastForFixTime:
                {
                    AutoBrakeCoro = StartCoroutine(AutoBrakeAfterFixTime());
                }
                break;
            case TypeOfDashContin.LastUntilBeFailedByOutside:
                { 
                
                }
                break;
            default:
                break;
        }
    }

    protected virtual void SpawnDashStartEffect()
    {
        if (BackFlameEffectPre && BackFlameEffectTrans)
        {
            BackFlameEffect = SpawnEffectAtSpecPos(BackFlameEffectPre, BackFlameEffectTrans, TypeOfEffectRenderSort.CoverOwner);

            if (BackEffectIfTowardDashVec)
            {
                BackFlameEffect.SetEffectToward(m_CurDashVec);
                BackFlameEffect.CorrectYAxisFlipByToward();
            }
            else 
            {
                // Without aligning to the dash, the flame follows the engine's facing, with a
                // different argument passed for each side.
                switch(MyEngine.EngineToward)
                {
                    case BasicEngine.TowardOfEngine.Right:
                        BackFlameEffect.FlipOnXAxis(1);
                        break;
                    case BasicEngine.TowardOfEngine.Left:
                        BackFlameEffect.FlipOnXAxis(2);
                        break;
                }
            }

            if (BackEffectIfFollow)
            {
                BackFlameEffect.StarttoFollowTrans(BackFlameEffectTrans);
            }
            if (IfSetBackEffectParent)
            {
                BackFlameEffect.transform.SetParent(BackFlameEffectTrans);
            }
        }

        TrailPartiEffectList.Clear();
        // Prefabs and spawn points pair by index. A null prefab, a missing index or a null point
        // skips that entry, so the two lists may differ in length.
        for(int i=0; i< TrailParticleEffectPreList.Count; i++)
        {
            if(TrailParticleEffectPreList[i] == null)
            {
                continue;
            }
            if (TrailEffectPosList.Count < i + 1)
            {// 避免未设置对应生成位置 导致报错
                continue;
            }
            if (TrailEffectPosList[i] == null)
            {
                continue;
            }

            TrailPartiEffect = SpawnEffectAtSpecPos(TrailParticleEffectPreList[i], TrailEffectPosList[i], TypeOfEffectRenderSort.CoverOwner);

            if (NeedFlipIt)
            {
                switch (MyEngine.EngineToward)
                {
                    case BasicEngine.TowardOfEngine.Right:
                        TrailPartiEffect.FlipOnXAxis(1);
                        break;
                    case BasicEngine.TowardOfEngine.Left:
                        TrailPartiEffect.FlipOnXAxis(2);
                        break;
                }
            }
            TrailPartiEffect.StarttoFollowTrans(TrailEffectPosList[i]);
            TrailPartiEffect.SetEffectToward(m_CurDashVec);

            TrailPartiEffectList.Add(TrailPartiEffect);
        }
    }

    protected virtual void DespawnDashTrail()
    {
        foreach (EffectAnimObj _efTrail in TrailPartiEffectList)
        {
            _efTrail.DisappearSelf();
        }
        TrailPartiEffectList.Clear();
        TrailPartiEffect = null;
    }

    protected void SpawnBrakeSoundEffect()
    {
        // Plays only while no brake sound is held in BrakeSE.
        if (BrakeSE == null)
        {
            BrakeSE = AudioManager.PlaySoundEffect(BrakeSEPre,this.transform.position);
        }
    }
       
    /// <summary>
    /// 保持冲刺状态中，具体内容在此处
    /// </summary>
    public virtual void KeepDashing(Vector3 vec)
    {
        if (!IsDashing)
        { 
            return;
        }

        // 根据不同阶段，进行变化
        switch (DashStage)
        {
            case StageOfDash.SpdUp:
            case StageOfDash.ConstantSpd:
                {
                    RisePassedTime += Time.deltaTime;
                    UpdateDashStage_Rise();
                }
                break;
            case StageOfDash.SpdDown:
                {
                    BrakePassedTime += Time.deltaTime;

                    UpdateDashStage_Brake();
                }
                break;
            default:
                break;
        }


        if (MyPlayer.HasCollideObs)
        {
            // Example: dash (1,0,0) against normal (-0.707,0.707,0) gives a dot of -0.707, and the
            // projection (0.5,0.5,0) slides along the surface at reduced speed. A head-on normal
            // projects to zero, which stops the player.
            float _dotValue = Vector3.Dot(vec, MyPlayer.OnColliNormal);
            // 背向碰撞方向
            if (_dotValue >= 0f)
            {
                MyPlayer.AssignRigiVelocity(vec * CurDashSpd);
            }
            else
            {              
                Vector3 _tunedVec = Vector3.ProjectOnPlane(vec, MyPlayer.OnColliNormal);
                MyPlayer.AssignRigiVelocity(_tunedVec * CurDashSpd);
            }
        }
        else
        {
            MyPlayer.AssignRigiVelocity(vec * CurDashSpd);
        }


        if (IfTrailEffectSyncDashVec)
        {
            for (int i=0; i< TrailPartiEffectList.Count; i++)
            {
                TrailPartiEffectList[i].SetEffectToward(m_CurDashVec);
            }
        }
    }

    public virtual void DashInput()
    {
        if (!CanTurn)
        {
            return;
        }
        if (!IsDashing)
        {
            return;
        }

        // 输入超出摇杆，反馈给引擎
        float _inputMoveAb = MyEngine.virtual_hvMin;
        // Stick input below 0.1 leaves the previous target direction in place.
        if (_inputMoveAb >= 0.1f)
        {
            m_InputDashVec = MyEngine.VirtualInputVec;
        }
        else
        {
            // 无输入就是沿着原本方向
        }

        // The step is in radians with magnitude change 0. For example, DashRotateSpd 3 at 60 fps
        // turns at most 0.05 radians per frame.
        m_CurDashVec = Vector3.RotateTowards(m_CurDashVec, m_InputDashVec, DashRotateSpd * Time.deltaTime, 0.0f);
    }

    protected virtual void EnterBrakeStage()
    {
        // Makes repeated calls from the coroutine, FailureAction or SuspendAction harmless, and
        // does nothing when no dash is running.
        if (DashStage == StageOfDash.SpdDown || DashStage == StageOfDash.Null)
        { return; }

        DashStage = StageOfDash.SpdDown;
        RisePassedTime = 0f;
        BrakePassedTime = 0f;
        // Saved so the brake curve scales from the speed at this moment.
        DashSpdOnEnterBrake = CurDashSpd;

        // single action brake effect
        if (BrakeEffectPrefab && BrakeEffectSpawnTrans)
        {
            BrakeEffect = SpawnEffectAtSpecPos(BrakeEffectPrefab, BrakeEffectSpawnTrans, TypeOfEffectRenderSort.CoverOwner);
            BrakeEffect.StarttoFollowTrans(BrakeEffectSpawnTrans);
            // The effect outlives the brake by 0.15 seconds.
            BrakeEffect.LastTime = (BrakeNeedTime + 0.15f);
            BrakeEffect.SyncRenderSortWithAnObj(MyEngine, EffectAnimObj.TypeOfSyncWithObjSort.CoverTarget);
        }
    }

    protected void StopDashLoopSE()
    {
        if (DashLoopSE)
        {
            DashLoopSE.StopAndDespawnSFX();
            // Cleared so UpdateDashLoopSEPitch skips until the next StartDash creates a new loop
            // sound.
            DashLoopSE = null;
        }
    }

    // Dash完成
    public virtual void DashCompleted()
    {
        IsDashing = false;

        DashStage = StageOfDash.Null; // 置空
        RisePassedTime = 0;
        BrakePassedTime = 0;

        CurDashSpd = 0f;
        MyPlayer.AssignRigiVelocity(Vector3.zero); // 清空速度

        if (!CanFlipBodyWhenDash)
        {
            MyPlayer.RecoverFlipBodyByGo(this.gameObject);
        }

        if (m_DashTimerCoro != null)
        {
            StopCoroutine(m_DashTimerCoro);
            m_DashTimerCoro = null;
        }

        DespawnDashTrail();


        // 刹车声音
        if (AbActionState == StateOfAbAction.Running)
        {
            BrakeSE = AudioManager.PlaySoundEffect(BrakeSEPre, this.transform.position);
        }

        // 持续冲刺循环音效的结束
        StopDashLoopSE();

        if (OnDashEffect)
        {
            OnDashEffect.SetActive(false);
        }

        AbActionState = StateOfAbAction.ReadyOrFinished;
    }

    // Dashing TimeCount Coroutine 与行动动作持续挂钩
    protected IEnumerator AutoBrakeAfterFixTime()
    {
        // Counts from StartDash, so the fixed time includes the rise stage; braking then adds
        // BrakeNeedTime more.
        yield return new WaitForSeconds(DashFixedLastTime);

        EnterBrakeStage();
    }

    // 按照具体情况，进行变化
    public override void FailureAction()
    {      
        // Failure and suspension both start the normal brake instead of stopping at once. The
        // action finishes only when the brake timer runs out.
        EnterBrakeStage();        
    }

    public override void SuspendAction()
    {    
        EnterBrakeStage();
    }


}
