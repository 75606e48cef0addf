/*
 * Engine body equipment that turns axis input into the mech's rigidbody velocity and tracks
 * whether the mech is moving or standing still. The player calls CheckMovementInput each frame to
 * switch between Walk and Idle, drive the run animations and flip the engine, and calls Movement
 * in fixed update to apply velocity from the stored input. Releasing input arms a delayed stop
 * check in Update, which after m_timeForStopMovingCheck seconds switches to Static and swaps the
 * keep-moving passive for the keep-static one. Starting to move from Static swaps them back at
 * once. UpdateMoveSpeed derives CurMoveSpeed from MaxSpeed and the player's rates and limits, and
 * the equip and unload hooks attach the engine to the mech, recalculate speed punishment and
 * notify the lab UI.
 */
using System.Globalization;
using UnityEngine;
using Random = UnityEngine.Random;

public class BasicEngine : BodyEquipment
{
    [HideInInspector]
    public int MaxCarryWeight;
    [HideInInspector]
    public float MaxSpeed;//指mach引擎全速数值（不考虑重量影响）
    [HideInInspector]
    public float MinSpeed;//指mach引擎至低速度数值（不考虑重量影响）
    [HideInInspector]
    public float ChangeableSpeedRate;
    [HideInInspector]
    public int FreeMassThresold;
    [HideInInspector]
    public float PercentPunishRate;
    /// <summary>
    /// Filled in InitData from the loot manager, and added to this engine's Mass to give
    /// FreeMassThresold.
    /// </summary>
    protected int OriginArmorMass;
    protected float tempMoveSpd;

    //当前移速
    [HideInInspector]
    public float CurMoveSpeed;

    [HideInInspector]
    public MachineLabUI.EngineDataForUI EDataForUI;
    #region VARIABLES
    // 状态
    public enum StateOfMovement
    {
        Static = 0,
        Moving = 1,
    }
    public enum TowardOfEngine
    {
        Right = 0,
        Left = 1
    }

    [HeaderAttribute("Engine")]
    [TooltipAttribute("输入量额外倍率值(默认1.0)")]
    public float InputMultiRate = 1.0f;
    protected float m_HorizonInput;
    protected float m_VerticalInput;

    //hv的合格验证变量
    [HideInInspector]
    public float m_hvMaxSpeed = 0.0f;
    [HideInInspector]
    public float m_hvMinSpeed = 0.0f;

    [HideInInspector]
    public Vector3 InputMoveVec;

    /// <summary>
    /// Axis values read even while the player cannot move or is in a state other than Idle or Walk,
    /// unlike m_HorizonInput and m_VerticalInput, which only update when movement is handled.
    /// </summary>
    protected float virtual_HInput = 0.0f;
    protected float virtual_VInput = 0.0f;

    [HideInInspector]
    public float virtual_hvMax;
    [HideInInspector]
    public float virtual_hvMin;

    [HideInInspector]
    public Vector3 VirtualInputVec;

    /// <summary>
    /// Set when input drops below MinEffectiveInputValue while walking; while it is set, Update
    /// calls CheckIfStoppedMoving every frame.
    /// </summary>
    protected bool StartStopMovingCheck = false;

    protected float m_passedSMCheckTime = 0f;
    //引擎底部中心基点物体的原初Pos算法
    protected Vector3 m_OriBasePointLocPos;

    [HideInInspector]
    public TowardOfEngine EngineToward;


    //当前受支援的速率
    [HideInInspector]
    public float b_SpeedRate = 0f;

    [HideInInspector]
    public float PassiveSpeedRate = 0f;
    protected float m_FinalSpeedRate;//和值

    [HideInInspector]
    public StateOfMovement MovementState;

    /// <summary>
    /// Seconds without effective input before the engine counts as Static.
    /// </summary>
    protected float m_timeForStopMovingCheck = 0.75f;
    protected float KeepMovingTime = 0f;
    protected float KeepStaticTime = 0f;
    /// <summary>
    /// Threshold compared against the larger absolute axis value, so input on either axis at or
    /// above 0.01 counts as movement.
    /// </summary>
    protected float MinEffectiveInputValue = 0.01f;//最低有效输入值，属于基本设定
    /// <summary>
    /// Vertical offset given to the sprite on spawn; OnBeUnloaded restores the same 0.73 as a
    /// literal.
    /// </summary>
    protected float m_SpriteAdjustLength = 0.73f;
    #endregion

    #region 特殊初始化、更改

    protected override void OnSpawned()
    {
        base.OnSpawned();
        TypeOfEquipment = EquipmentType.Engine;
        MyBodyESkillKeyCode = EngineSkillKeyCode;

        MySprite.transform.localPosition = new Vector3 (0.0f, m_SpriteAdjustLength,0.0f);
        //重置关键数据
        StartStopMovingCheck = false;
        m_passedSMCheckTime = 0f;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        //恢复sprite的局部Y位置
        MySprite.transform.localPosition = Vector3.zero;
    }

    //自定义覆写用于设定这个实例数据的
    protected override void InitData(string[] Data)
    {
        base.InitData(Data);
        // Columns 15 to 17 of the data row are parsed with the invariant culture, so a decimal
        // point is always read as '.'.
        MaxCarryWeight = int.Parse(Data[15], CultureInfo.InvariantCulture);
        MaxSpeed = float.Parse(Data[16], CultureInfo.InvariantCulture);
        MinSpeed = float.Parse(Data[17], CultureInfo.InvariantCulture);
        OriginArmorMass = LootManager.LootMngIns.OriginArmorMass;
        FreeMassThresold = OriginArmorMass + Mass;

        // MaxSpeed must be nonzero here. With MaxSpeed 10 and MinSpeed 4, ChangeableSpeedRate is 1
        // - 0.4 = 0.6 and PercentPunishRate is 0.006.
        ChangeableSpeedRate = 1.0f - (MinSpeed / MaxSpeed);
        PercentPunishRate = ChangeableSpeedRate / 100;
        CurMoveSpeed = MaxSpeed;
    }

    protected override void InitDescript(string[] Data)
    {
        base.InitDescript(Data);
    }

    protected override void Start()
    {
        base.Start();
    }

    //OnBeEquiped的目的是给mech赋值自己，给自己设定拥有者等
    public override void OnBeEquiped(Equipment.TypeOfEquipInstall actType)
    {
        base.OnBeEquiped(actType);

        //放在机甲的引擎位置下
        this.transform.parent = RelativePlayer.gameObject.transform.Find("EnginePos");

        //设定位置为(0,0,0)
        this.transform.localPosition = Vector3.zero;

        //重新设定BP位置
        if (BasePoint)
        {
            RelativePlayer.ResetBasePointPosition(BasePoint.position);
        }

        //设定Engine显现的sprite
        ShowSpriteAndInitAnim();

        //Player登记引擎
        RelativePlayer.EngineMode = this;
        RelativePlayer.BaseSprite = MySpriteRender;

        // Run after the engine registers as EngineMode, so the punishment calculation sees this
        // engine.
        RelativePlayer.CalculateMoveSpeedPunishment();

        //激活装备状态
        TotalState = EquipmentState.Active;

        // During game initialization the special init action and the idle-state sync coroutine are
        // skipped; afterwards they run on every equip.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Initialization)
        {
            SpecialInitAction();
            //加入对状态与另一Be的状态协调
            StartCoroutine(SyncIdleStateWithAnotherBE());
        }
        RelativePlayer.UpdatePropByEngine(this);

        if (MachineLabUI.Instance.MLabMode == MachineLabUI.ModeOfMLab.Normal)
        {
            // In the lab's Normal mode a newly equipped engine always faces left.
            FlipEngine(TowardOfEngine.Left);
        }

        //统筹装备完成
        MachineLabUI.Instance.OnEquipComplete(this, actType);
    }

    public override void OnBeUnloaded(Equipment.TypeOfEquipInstall actType)
    {
        //即刻重置MySprite的局部Y位置
        MySprite.transform.localPosition = new Vector3 (0, 0.73f, 0);
        base.OnBeUnloaded(actType);

        SpecialUnloadAction();

        RelativePlayer.BaseSprite = null;
        BeHidden(2);

        RelativePlayer.CalculateMoveSpeedPunishment();

        //统筹装备完成
        MachineLabUI.Instance.OnUnloadComplete(this, actType);
    }

    public override void ShowSpriteAndInitAnim()
    {
        base.ShowSpriteAndInitAnim();
        
        MySprite.transform.localPosition = Vector3.zero;

        //初始化引擎动画的赋值
        RelativePlayer.m_EngineAnim = EquipmentAnim;
        MySprite.GetComponent<BodyEquipAnimEvent>().InitAnimEvent(this);

        //解除lock
        EquipmentAnim.SetBool("EnterLocked", false);
    }

    /// <summary>
    /// Example: MaxSpeed 10, punish rate 0.2 and global rate 1 give 8, which stays 8 if the limits
    /// are 3 and 12. At 14 it clamps to 12, and at 2 it clamps to 3.
    /// </summary>
    public void UpdateMoveSpeed ()
    {
        tempMoveSpd = MaxSpeed * (1 - RelativePlayer.MoveSpeedPunishRate) * RelativePlayer.GlobalMoveSpeedRate;
        if (tempMoveSpd > RelativePlayer.MoveSpeedUpperLim)
        {
            CurMoveSpeed = RelativePlayer.MoveSpeedUpperLim;
        } 
        else if (tempMoveSpd <= RelativePlayer.MoveSpeedUpperLim && tempMoveSpd >= RelativePlayer.MoveSpeedLowerLim)
        {
            CurMoveSpeed = tempMoveSpd;
        } 
        else
        {
            CurMoveSpeed = RelativePlayer.MoveSpeedLowerLim;
        }

        //计算移速动画的比值
        var SpdRatio = CurMoveSpeed / MaxSpeed;
        // Animation speed never drops below 60 percent of normal; a CurMoveSpeed of 5 against a
        // MaxSpeed of 10 gives 0.5, which becomes 0.6.
        if (SpdRatio < 0.6f)
        {
            SpdRatio = 0.6f;
        }
        EquipmentAnim.SetFloat("MoveSpeedRate", SpdRatio );
        // The armor animator gets the same ratio so the two animations stay in step.
        RelativePlayer.ArmorMode.EquipmentAnim.SetFloat("MoveSpeedRate", SpdRatio);
    }

    #endregion

    #region FixedUpdate Unit

    //此处理机械移动相关
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    #endregion

    #region Update Unit

    protected override void Update()
    {
        base.Update();

        // Locked engines, modes other than fight mode and any open UI module all stop the state
        // timers and the stop check.
        if(TotalState == EquipmentState.Locked)
        {
            return;
        }

        if (MetalMindGameManager.GMInstance.GameActionMode != MetalMindGameManager.ActionModeOfGame.FightMode)
        {
            return;
        }

        if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null)
        {
            return;
        }
        //优先检查停止操作，同步代码系统牵扯的各个行为状态
        if (StartStopMovingCheck)
        {
            CheckIfStoppedMoving();
        }

        switch (MovementState)
        {
            case StateOfMovement.Static:
                CountKeepStaticTime();
                break;
            case StateOfMovement.Moving:
                CountKeepMovingTime();
                break;
        }
    }
    #endregion


    #region GamePlayer Controller Unit

    //在player动态单元里Update
    public  virtual void CheckMovementInput()
    {
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)
        {
            return;
        }

        if (RelativePlayer == null)
        {
            return;
        }

        if (RelativePlayer.PlayerTotalActPermitState == Player.PlayerTotalActPermit.BanAll)
        {
            return;
        }

        virtual_HInput = Input.GetAxis("Horizontal");
        virtual_VInput = Input.GetAxis("Vertical");

        // Normalizing keeps diagonal input from being faster; magnitude is restored later by
        // multiplying by the larger axis value.
        VirtualInputVec = new Vector3(virtual_HInput, virtual_VInput, 0.0f).normalized;
        VirtualInputVec *= InputMultiRate; ;//输入的矢量值

        virtual_hvMax = Mathf.Max(Mathf.Abs(virtual_HInput), Mathf.Abs(virtual_VInput));
        virtual_hvMin = Mathf.Min(Mathf.Abs(virtual_HInput), Mathf.Abs(virtual_VInput));

        // Past this point the real movement input is only read in Idle or Walk, so other player
        // states keep the last m_ values.
        if (!RelativePlayer.CanMove)
        {
            return;
        }

        if(RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Idle || RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Walk)
        {
            m_HorizonInput = Input.GetAxis("Horizontal");
            m_VerticalInput = Input.GetAxis("Vertical");

            InputMoveVec = new Vector3(m_HorizonInput, m_VerticalInput, 0.0f).normalized;
            InputMoveVec *= InputMultiRate;
            m_hvMaxSpeed = Mathf.Max(Mathf.Abs(m_HorizonInput), Mathf.Abs(m_VerticalInput));
            m_hvMinSpeed = Mathf.Min(Mathf.Abs(m_HorizonInput), Mathf.Abs(m_VerticalInput));

            if (m_hvMaxSpeed >= MinEffectiveInputValue)
            {
                // Only the Idle-to-Walk transition starts movement; input that stays high while
                // already walking changes nothing here.
                if (RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Idle)
                {
                    //状态1：读入指令玩家并未移动，则设定状态为 行走中，执行行走的开始相关
                    RelativePlayer.PlayerMoveState = Player.StateOfPlayerMove.Walk;

                    //将static状态变更为moving
                    if (MovementState == StateOfMovement.Static)
                    {
                        MovementState = StateOfMovement.Moving;  //操作1
                        KeepStaticTime = 0f;
                        KeepMovingTime = 0f;
                        OnStartToMove();
                    }

                    //003 mach动画
                    EquipmentAnim.SetBool("Run", true);
                    //004 armor动画
                    RelativePlayer.m_ArmorAnim.SetBool("Run", true);

                    //尝试调控
                    StartStopMovingCheck = false;
                }
            }
            else
            {
                if (RelativePlayer.PlayerMoveState == Player.StateOfPlayerMove.Walk)
                {
                    RelativePlayer.PlayerMoveState = Player.StateOfPlayerMove.Idle;
                    //002 mach动画
                    EquipmentAnim.SetBool("Run", false);
                    //003 armor动画
                    RelativePlayer.m_ArmorAnim.SetBool("Run", false);
                    //设定，开始检查是否持续静止
                    StartCheckIfStoppedMoving();
                }
            }
            //流程：检查是否能够在操作时转向，检查有关scale参数便可
            if (CanTurnToward)
            {
                // Zero horizontal input keeps the current facing.
                if (InputMoveVec.x > 0)
                {
                    FlipEngine(TowardOfEngine.Right);
                }
                else if (InputMoveVec.x < 0)
                {
                    FlipEngine(TowardOfEngine.Left);
                }
            }
            
        }
    }

    //在某些情况下被迫位移
    public virtual void BeForcedToMove(Vector3 vec, float velocity)
    {
        // Moves the rigidbody position directly, bypassing velocity; the step is velocity times
        // deltaTime along the normalized direction, so a zero vector moves nothing.
        RelativePlayer.m_rigid.position += vec.normalized * velocity * Time.deltaTime;
    }

    //在player动态单元里fixedUpdate
    public virtual void Movement()
    {
        //只要LockMovement，直接停止
        if (RelativePlayer.CanMove)
        {
            // Uses the m_hvMaxSpeed stored by CheckMovementInput, so this depends on that method
            // running first in the same frame.
            if (m_hvMaxSpeed >= MinEffectiveInputValue)
            {
                //碰撞任何物体时
                if (RelativePlayer.HasCollideObs)
                {
                    // A non-negative dot means the input points along or away from the contact
                    // normal, so it is applied unchanged.
                    var dotMultiflier = Vector3.Dot(InputMoveVec, RelativePlayer.OnColliNormal);
                    if (dotMultiflier >= 0)
                    {
                        RelativePlayer.AssignRigiVelocity(InputMoveVec * m_hvMaxSpeed * CurMoveSpeed);
                    }
                    else
                    {
                        // Input pushing into the obstacle is projected onto the contact plane so
                        // the mech slides along it instead of pressing in.
                        var projVec = Vector3.ProjectOnPlane(InputMoveVec, RelativePlayer.OnColliNormal);
                        RelativePlayer.AssignRigiVelocity(projVec * m_hvMaxSpeed * CurMoveSpeed);
                    }
                }
                else
                {
                    // Speed equals CurMoveSpeed times InputMultiRate times the larger axis; input
                    // (0.5, 0) normalizes to (1, 0) and gives half speed, and (1, 1) gives full
                    // speed.
                    RelativePlayer.AssignRigiVelocity(InputMoveVec * m_hvMaxSpeed * CurMoveSpeed);
                }

                //重要的判定
                DuringMovement();
            }
            //松开按键时
            else
            {
                // Below the threshold the velocity is zeroed each fixed step rather than left to
                // decay.
                RelativePlayer.AssignRigiVelocity(Vector3.zero);
            }
        }
    }
    #endregion
    #region In Movement Unit

    //代码: 当从0到1变化时 执行 on start move代码
    //手段: ->
    // ->设定player 的被动技能态 为开始走动的基础态
    // ->执行其他一些前置行为
    protected virtual void OnStartToMove()
    {
        RelativePlayer.StopOnKeepStaticPAb();
        RelativePlayer.StartOnKeepMovingPAb();
        PlayTrailEffect();
    }

    //在Player模块里的 FixedUpdate-under-movement单元里整合进去
    protected virtual void DuringMovement()
    {
    }

    //在movement()里设定 检查移动状态，以此确定引擎为持续moving还是持续静止的状态
    public void StartCheckIfStoppedMoving()
    {
        StartStopMovingCheck = true;
    }
    public virtual void CheckIfStoppedMoving()
    {
        // Resumed input cancels the check and restarts the timer at zero.
        if (m_hvMaxSpeed >= MinEffectiveInputValue)
        {
            StartStopMovingCheck = false ;
            m_passedSMCheckTime = 0f;
        }

        m_passedSMCheckTime += Time.deltaTime;
        if (m_passedSMCheckTime >= m_timeForStopMovingCheck)
        {
            //操作2
            MovementState = StateOfMovement.Static;
            KeepMovingTime = 0f;
            // Static time starts at the check length, since the mech has already been still for
            // that long.
            KeepStaticTime = m_timeForStopMovingCheck;

            StartStopMovingCheck = false;
            m_passedSMCheckTime = 0f;

            OnEnterStatic();
        }
    }
    //代码: 当进入静止时 执行 on enter static代码
    //手段: ->
    // ->设定player 的被动技能态 为开始静止的基础态
    // ->执行其他一些前置行为
    public virtual void OnEnterStatic()
    {
        RelativePlayer.StopOnKeepMovingPAb();
        RelativePlayer.StartOnKeepStaticPAb();
    }

    protected void CountKeepMovingTime()
    {
        KeepMovingTime += Time.deltaTime;
    }

    protected void CountKeepStaticTime()
    {
        KeepStaticTime += Time.deltaTime;
    }

    #endregion
    #region Quickly Stop Unit 停止

    #region 玩家原速清0操作

    /// <summary>
    /// 将执行指令时移动中的角色强迫停止，并停止走动动画
    /// </summary>
    public virtual void PureStopMoving()
    {
        // Zeroing m_hvMaxSpeed makes the next Movement call assign zero velocity, and keeps a
        // pending stop check from being cancelled.
        RelativePlayer.PlayerMoveState = Player.StateOfPlayerMove.Idle;
        RelativePlayer.m_rigid.velocity = Vector3.zero;
        m_hvMaxSpeed = 0;

        EquipmentAnim.SetBool("Run", false);
        //004 armor动画
        RelativePlayer.m_ArmorAnim.SetBool("Run", false);

        //其他相关联【游戏组件】的停止移动机制
        OnPlayerStopMoving();
        // The armor is always notified; the weapon only if one is equipped.
        RelativePlayer.ArmorMode.OnPlayerStopMoving();
        
        //条件判断，武器也调用一个
        if(RelativePlayer.CurrentWeapon)
        {
            RelativePlayer.CurrentWeapon.OnPlayerStopMoving();
        }
    }

    /// <summary>
    /// 只将一切与【玩家停止移动产生关联的状态改变】视为结果，做出相关的解释；同时视原因为：禁用移动
    /// </summary>
    public virtual void StopMovingOnBanMove()
    {
        // The stop check is always armed, so the engine reaches Static even when the player was
        // already Idle.
        StartCheckIfStoppedMoving();
        switch (RelativePlayer.PlayerMoveState)
        {
            case Player.StateOfPlayerMove.Idle:
                break;
            case Player.StateOfPlayerMove.Walk:
                PureStopMoving();
                break;
        }
    }
    #endregion

    #endregion

    #region Flip Unit

    /// <summary>
    /// 翻转机甲本体，并标出引擎转向
    /// </summary>
    /// <param name="toward"></param>
    public virtual void FlipEngine(TowardOfEngine toward)
    {
        switch (toward)
        {
            case TowardOfEngine.Left:
                // A negative x scale mirrors the engine and its children horizontally.
                this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                //reset
                OnFlipBody(BasicAvatar.CharacterToward.Left);
                EngineToward = TowardOfEngine.Left;
                break;
            case TowardOfEngine.Right:
                this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                //reset
                OnFlipBody(BasicAvatar.CharacterToward.Right);
                EngineToward = TowardOfEngine.Right;
                break;
        }
    }
    #endregion
    #region 显示

    //自定义覆写用于UI详情展示的
    public override void ShowDetailBox()
    {
        base.ShowDetailBox();
    }

    public override void PackageDataForUI()
    {
        MachineLabUI.EngineDataForUI DataForUIStru;
        DataForUIStru.Name = EquipmentName;
        DataForUIStru.Mass = Mass;
        DataForUIStru.Description = StoryInfo;
        DataForUIStru.CarryWeight = MaxCarryWeight;
        DataForUIStru.MaxSpeed = MaxSpeed;
        DataForUIStru.MinSpeed = MinSpeed;
        DataForUIStru.AbilityDescription = AbilityInfo;
        DataForUIStru.AbilityDescriptionUp1 = AbUpgradeInfo01;
        DataForUIStru.AbilityDescriptionUp2 = AbUpgradeInfo02;
        DataForUIStru.PerPointAbUpDesc = PerPointAbUpDescStr;

        EDataForUI = DataForUIStru;

        //重置dic的值
        if (MachineLabUI.Instance.EngineUIDataDic.ContainsKey(EquipmentID))
        {
            MachineLabUI.Instance.EngineUIDataDic[EquipmentID] = EDataForUI;
        }
    }
    #endregion
}
