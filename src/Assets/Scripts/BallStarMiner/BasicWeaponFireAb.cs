/*
 * Runs a weapon's fire ability as a small state machine driven by key callbacks, per-frame updates
 * and public calls from outside. Holding the key goes through ReadyToStartFireAb, which checks
 * CheckStartFireAbCondition, loads the current combo segment if combos are on, then either plays a
 * one-shot fire animation or starts a charge. OnLvChargeCompleted raises the charge level, and key
 * release either fires at that level, fires automatically at Max, or rolls the charge back. The
 * attack itself runs only through ExeFireAct, which calls CurrentFireAct. That act is chosen by
 * charge level or combo segment, except while external switch acts are listed, which block both.
 * Every end path meets in CompleteFireAb, which resets work state, charge state, animation and
 * rotation lock and then decides whether the combo chain continues.
 */
using Pixeye.Unity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Uses inherited members such as MyWeaponOwner, MyPlayerOwner, OriCDTime and AbilityTotalType.
/// Update and FixedUpdate skip all fire logic while the owning weapon is missing or InActive.
/// </summary>
public class BasicWeaponFireAb : BasicAbility
{
    //武器开火类型
    #region 技能类型
    public enum ActTypeOfFire
    {
        OnceRelease,//单次释放
        /// <summary>
        /// On key up ReleaseChargeFire plays the animation for the level reached. If no level was
        /// reached, or the owner cannot fire, the charge falls back instead.
        /// </summary>
        ChargeWithPhaseThenRelease,//蓄力释放(多阶段)至可射击状态后释放以发射
        /// <summary>
        /// On reaching Max while still rising, OnReachChargeLvMax fires at once, and the next key
        /// up stops the fire. Releasing below Max takes the same ReleaseChargeFire path as the
        /// phased type.
        /// </summary>
        ChargeMaxAutoAtkThenStop,//蓄力释放直至可射击状态后进入自动射击模式(直至松开按键时停止)
    }
    public enum WorkStateOfFire
    {
        NotWorking,
        /// <summary>
        /// Set when a once-release fire or a charge starts, and cleared only in
        /// GeneralFuncOnFireEnd.
        /// </summary>
        Working
    }
    #endregion

    #region 蓄力过程信息
    //蓄力过程
    public enum ProcessOfCharge
    {
        /// <summary>
        /// StartCharge goes ahead only from this state, so a charge that is still running cannot be
        /// restarted.
        /// </summary>
        Null,
        /// <summary>
        /// Only in this state do CountChargeRiseTime and the rising sound pitch advance.
        /// </summary>
        Rise,//即蓄力上升阶段
        ChargeIdle,//蓄力保持(包括蓄力完成后和蓄力中保持两个anim，且都是可转武器的)
        /// <summary>
        /// Set on release with a level, or on auto-fire at Max. ReleaseChargeFire ignores any later
        /// key up while in this state.
        /// </summary>
        ChargeFire,//蓄力后开火
        /// <summary>
        /// Entered through FallBackCharge. OnFallBackChargeEnd returns to Null and ends the ability
        /// as Suspend.
        /// </summary>
        FallBack,//回退
    }
    //蓄力等级状态
    public enum StateOfChargeLv
    {
        /// <summary>
        /// OnLvChargeCompleted maps level 1, 2 and 3 to Lv1, Lv2 and Max, and clamps any value
        /// above 3 to Max.
        /// </summary>
        Null,
        Lv1,
        Lv2,
        Max,
    }
    #endregion

    #region combo相关信息
    //单次combo的攻击信息
    [System.Serializable]
    public struct SingleComboFireData
    {
        /// <summary>
        /// One combo segment. ActiveCurComboData copies every field except NormalFireAct onto the
        /// matching top-level fields; NormalFireAct is read by SwitchCurFireActByCombo instead.
        /// </summary>
        [Tooltip("该combo操作类型")]
        public ActTypeOfFire ComboActionType;
        [Tooltip("普通开火的动画状态名")]
        public string NormalFireAnimSName;
        [Tooltip("普通开火对应的开火act")]
        public BasicAbAction NormalFireAct;
        [Tooltip("该combo中是否可转动武器")]
        public bool Combo_CanRotWeapon;
        //蓄力相关
        [Header("蓄力相关")]
        [Tooltip("蓄力动画状态名")]
        public string Combo_ChargeAnimSName;
        [Tooltip("回退动画状态名")]
        public string Combo_FallBackAnimSName;
        [Tooltip("Lv1开火动画状态名")]
        public string Combo_ChaLv1FireAnimSName;
        [Tooltip("Lv2开火动画状态名")]
        public string Combo_ChaLv2FireAnimSName;
        [Tooltip("LvMax开火动画状态名")]
        public string Combo_ChaLvMaxFireAnimSName;
        [Tooltip("Lv1开火Act")]
        public BasicAbAction Combo_ChaLv1FireAct;
        [Tooltip("Lv2开火Act")]
        public BasicAbAction Combo_ChaLv2FireAct;
        [Tooltip("LvMax开火Act")]
        public BasicAbAction Combo_ChaLvMaxFireAct;
        [Tooltip("max攻击是否存在后摇动画")]
        public bool HasEndAnimAfterLvMaxFire;
        [Tooltip("max攻击后摇动画状态名")]
        public string Combo_LvMaxFireEndAnimSName;
    }
    //攻击完成方式
    public enum TypeOfFinishFire
    {
        /// <summary>
        /// In CheckNextCombo, Naturally and Suspend send the chain back to its head, while
        /// CancelByNextCombo sets AutoEnterNextComboFlag so the next activation advances one
        /// segment.
        /// </summary>
        Naturally,//通过自然完成
        Suspend,//通过其他方式从外部中断(如姿态切换)
        CancelByNextCombo,//通过下一段连招取消
    }
    #endregion

    /// <summary>
    /// With combos enabled, FireActionType, CanRotateWeapon and the max end-animation fields are
    /// overwritten from the active segment each time it activates. Their inspector values therefore
    /// matter only without combos.
    /// </summary>
    [Space(10)][Header("武器开火技能")]
    [Foldout("基础", true)]
    //开火操作类型
    [Tooltip("开火操作类型")] public ActTypeOfFire FireActionType;
    //武器技能工作状态
    [Tooltip("开火工作状态")] public WorkStateOfFire FireWorkState;
    //所有行为
    [Tooltip("包含的所有行为")] public List<BasicAbAction> AllAbActList;
    //当前技能行为，主要为实时切换行为类型做准备
    [Tooltip("当前的开火act(如果为空则为默认开火act)")] public BasicAbAction CurrentFireAct;
    //默认技能行为(要在编辑器)
    [Tooltip("默认的开火act(如果为空则默认是所有act中的第一个)")] public BasicAbAction DefaultFireAct;
    //执行该技能所需的额外条件(从各action上拉来)
    [Tooltip("执行该技能所需的额外条件(从各action上拉来)")] public List<AbActCondt.AbActCondition> ExtraCondition = new List<AbActCondt.AbActCondition>();
    //是否可转动武器
    [Tooltip("该次开火过程中可否转动武器")] public bool CanRotateWeapon = true;
    //显示技能区域的act(主要为武器管节点)
    [Tooltip("显示技能范围区域的act")] public AbActShowSkillAreaHUD ShowAbAreaAct;
    //max攻击是否存在后摇动画
    [Tooltip("max攻击是否存在后摇动画")] public bool HasEndAnimAfterLvMaxFire = false;
    //max攻击后摇动画状态名
    [Tooltip("max攻击后摇动画状态名")] public string LvMaxFireEndAnimSName;

    //是否可开火
    [Foldout("基础", true)]
    [HideInInspector] public bool CanExeFire = true;
    //额外条件是否达成
    [HideInInspector] public bool FireExtraCond = true;
    //闲置状态tag
    protected string IdleAnimTag = "Idle";
    //开火状态tag
    protected string FireAnimTag = "Fire";
    //正在改变该技能行为的场景外化对象
    [HideInInspector] public List<AbActSwitchWFireAbFireAct> EffectingSwitchFireActList = new List<AbActSwitchWFireAbFireAct>();

    /// <summary>
    /// Empty animation names are compared against string.Empty so that no state is played.
    /// passedChargeRiseTime grows only during Rise, and is reset at charge start, on release and
    /// when level effects are removed.
    /// </summary>
    [Space(10)]
    //普通开火动画状态名
    [Tooltip("普通开火状态名")] public string NormalFireAnimSName = "Fire";
    //当前蓄力过程时间
    public float passedChargeRiseTime;
    //当前蓄力过程
    public ProcessOfCharge CurChargeProcess;
    //当前蓄力等级状态
    public StateOfChargeLv CurChargeLvState;
    //蓄力动画状态名(在charge状态保持前都为该动画状态)
    [Foldout("蓄力相关", true)]
    [Tooltip("蓄力动画状态名")] public string ChargeAnimSName = "Charge";
    //回退动画状态名
    [Tooltip("回退动画状态名")] public string FallBackAnimSName = "FallBackCharge";
    //蓄力等级1开火时状态名
    [Tooltip("1级蓄力开火动画状态名")] public string Lv1ChargeFireSName = "Lv1Fire";
    //蓄力等级2开火时状态名
    [Tooltip("2级蓄力开火动画状态名")] public string Lv2ChargeFireSName = "Lv2Fire";
    //蓄力等级max开火时状态名
    [Tooltip("max级蓄力开火动画状态名")] public string LvMaxChargeFireSName = "LvMaxFire";
    //达成蓄力等级1后执行的行为
    [Tooltip("1级蓄力的开火Act")] public BasicAbAction Lv1ChargeFireAct;
    //达成蓄力等级2后执行的行为
    [Tooltip("2级蓄力的开火Act")] public BasicAbAction Lv2ChargeFireAct;
    //达成蓄力等级3后执行的行为
    [Tooltip("Max级蓄力的开火Act")] public BasicAbAction LvMaxChargeFireAct;

    //蓄力上升状态tag
    protected string ChargeRiseAnimTag = "ChargeRise";
    //蓄力保持状态tag
    protected string ChargeIdleAnimTag = "ChargeIdle";

    [Space(10)]
    [Foldout("蓄力相关", false)]
    [HideInInspector] public int TestIndex;

    /// <summary>
    /// ChargeSEPitchDownSpd is set to three times ChargeSEPitchUpSpd in AssignRelativeObj, and back
    /// to ChargeSEPitchUpSpd in StartCharge. At the default 1.3 per second, a rise of 2.0 pitch
    /// units takes about 1.54 s before the cap of 3 is reached.
    /// </summary>
    [Space(10)]
    [Header("特效/音效")]
    //是否使用通用蓄力音效
    [Tooltip("是否采用通用蓄力音效")] public bool IfUseGeneralChargeSE = true;
    //蓄力过程音效
    [Tooltip("蓄力阶段音效(该音效持续至保持阶段结束)")] public GameObject ChargeRiseSoundPre;
    //蓄力阶段音效
    protected SoundEffectObj m_ChargeRiseSE;
    //当前的蓄力阶段音效音高(主要是用于蓄力上升阶段的音效变化)
    protected float curChargeRiseSEPitch;
    //蓄力阶段音效音高提升速度
    [Tooltip("蓄力音效音高提升速度")] public float ChargeSEPitchUpSpd = 1.3f;
    //蓄力过程音效最高音高
    protected float maxChargeRiseSEPitch = 3f;
    //回退过程音效下降速度
    protected float ChargeSEPitchDownSpd = 1.3f;//后面需要初始化赋值为比上升userSE快三倍的值
    //蓄力过程完成后播放的特效
    [Tooltip("蓄力完成时的特效(不填则使用默认通用特效)")] public GameObject ChargeCompleteEffectPre;
    //对应的特效object
    protected EffectAnimObj ChargeCompEffect;

    /// <summary>
    /// CurrentComboIndex is 0 at the head of the chain. NextComboTriggerFlag is set by
    /// JudgeNextComboFlag and is honoured only while the ability is Working.
    /// </summary>
    [Space(10)]
    [Foldout("Combo相关", true)]
    //是否应用连招
    [Tooltip("是否启用连招")] public bool EnableCombo;
    //combo队列
    [Tooltip("开火连招信息队列")] public List<SingleComboFireData> FireComboQueue;
    //当前的combo索引
    public int CurrentComboIndex;
    //当前的combo攻击数据
    [HideInInspector] public SingleComboFireData CurComboFireData;
    //下个攻击进行连招触发标志(在外部时会被修改)
    [Foldout("Combo相关", false)]
    public bool NextComboTriggerFlag;
    //是否自动进入下一combo
    protected bool AutoEnterNextComboFlag;
    //超时监测时间
    protected Coroutine CurComboTriggerTimerCoro;

    /// <summary>
    /// Zeroes both cooldown values. It also turns combos off when the queue is empty, the same
    /// check InitComboStuff repeats.
    /// </summary>
    protected override void InitOriginProp()
    {
        base.InitOriginProp();
        OriCDTime = 0;
        CurCDTime = 0;
        //若不存在FireComboQueue则视作不启用连招
        if (FireComboQueue.Count == 0)
        {
            EnableCombo = false;
        }
    }

    /// <summary>
    /// Sets up the ability for its owner. It calls the base first, then resets the work and charge
    /// states, initialises every act, picks the default and current acts, and finally loads the
    /// combo head.
    /// </summary>
    public override void AssignRelativeObj<T>(T abOwner)
    {
        base.AssignRelativeObj(abOwner);

        AbilityTotalType = TotalTypeOfAbility.WeaponFireAb;

        FireWorkState = WorkStateOfFire.NotWorking;

        CurChargeProcess = ProcessOfCharge.Null;
        CurChargeLvState = StateOfChargeLv.Null;

        for (int i = 0; i < AllAbActList.Count; i++)
        {
            // Every listed act is marked as main and initialised with this ability as its owner
            // before any of them can be executed.
            AllAbActList[i].IsMainAction = true;
            AllAbActList[i].TotalInitAbAction(this);
        }

        //确定默认的当前行为
        if (DefaultFireAct == null)
        {
            if (AllAbActList.Count > 0)
            {
                // Example: with DefaultFireAct unset and AllAbActList holding [A, B], A becomes
                // the default. With an empty list both stay null, and ExeFireAct then does
                // nothing.
                DefaultFireAct = AllAbActList[0];
            }
        }
        //赋值
        if (CurrentFireAct == null)
        {
            // An act already assigned in the inspector is kept as the starting act.
            CurrentFireAct = DefaultFireAct;
        }
        ChargeSEPitchDownSpd = ChargeSEPitchUpSpd * 3f;

        // Runs last, so the head segment's data is in place once the acts are initialised.
        InitComboStuff();
    }

    protected virtual void FixedUpdate()
    {
        // Same owner guard as Update, so subclass fixed-step logic never runs for a missing or
        // inactive weapon.
        if (MyWeaponOwner==null)
        {
            return;
        }
        if (MyWeaponOwner.TotalState == Equipment.EquipmentState.InActive)
        {
            return;
        }
        FuncOnFixedUpdate();
    }
    protected override void Update()
    {
        // The base Update runs before the guard, so base logic still runs when no weapon owner is
        // set.
        base.Update();
        //判定载体，防止未初始化赋值或已去除该武器时依旧在执行武器相关逻辑
        if (MyWeaponOwner == null)
        {
            return;
        }
        if (MyWeaponOwner.TotalState == Equipment.EquipmentState.InActive)
        {
            return;
        }
        FuncOnUpdate();
    }

    protected virtual void FuncOnFixedUpdate()
    {

    }

    protected virtual void FuncOnUpdate()
    {
        // Both calls do nothing outside their relevant charge states, so running them every frame
        // is harmless.
        CountChargeRiseTime();
        UpdateRiseSEPitch();
    }


    #region 对外接口
    public virtual void OnNormalKeyClick()
    {

    }
    //按住普通开火键
    public virtual void OnHoldNormalKey()
    {
        // Only tries to start. The NotWorking requirement in CheckStartFireAbCondition and the
        // Null guard in StartCharge keep a repeated call from restarting a running fire.
        ReadyToStartFireAb();
    }
    //抬起普通开火键
    public virtual void OnNormalKeyUp()
    {
        // OnceRelease ignores key up; that fire ends through OnFireAnimEnd or StopCurrentFire.
        switch (FireActionType)
        {
            case ActTypeOfFire.ChargeWithPhaseThenRelease:
                FuncOnChargeKeyUp();
                break;
            case ActTypeOfFire.ChargeMaxAutoAtkThenStop:
                FuncOnChargeKeyUp();
                break;
        }
    }
    #endregion


    public virtual void CheckStartFireAbCondition()
    {
        // Cleared first so that a true value from an earlier check never carries over.
        CanExeFire = false;

        //当non-combo且 
        //1.是空闲状态(闲置且可工作)
        //时可自由开火
        if (EnableCombo == false)
        {
            // Without combos, a fire can start only from an idle animation, while not working and
            // while the owner can fire.
            if (FireWorkState == WorkStateOfFire.NotWorking && MyWeaponOwner.AbleToFire() && MyWeaponOwner.CheckWAnimInTargetTag(IdleAnimTag))
            {
                CanExeFire = true;
            }
        }
        //当combo且
        //1.是空闲状态时
        else
        {
            //若技能在工作中
            if (FireWorkState == WorkStateOfFire.Working)
            {
                //且已经触发下连标志并且可开火时执行下一段连招
                if (NextComboTriggerFlag && MyWeaponOwner.AbleToFire())
                {
                    // The flag is cleared in ActiveCurComboData, which runs right after this
                    // returns true. No idle-animation check is made here, so the next segment can
                    // cut into a running one.
                    CanExeFire = true;//NextComboTriggerFlag = false;在exe中重置
                }
            }
            //若技能不工作
            else
            {
                //且处于行为起始段，可开火
                if (CurrentComboIndex == 0 && MyWeaponOwner.AbleToFire() && MyWeaponOwner.CheckWAnimInTargetTag(IdleAnimTag))
                {
                    // A stopped chain can start only at segment 0. BackToComboHead resets the
                    // index whenever a chain ends naturally or is suspended.
                    CanExeFire = true;
                }
            }
        }
    }

    protected void CheckExtraCondition()
    {

    }

    public virtual void ReadyToStartFireAb()
    {
        //检验各种前提条件
        CheckStartFireAbCondition();

        //若符合开火条件则开火
        if (CanExeFire)
        {
            //若结构为连招时技能执行前的前置处理(用于切换combo设置)
            if (EnableCombo)
            {
                // Its StopCurrentFire(CancelByNextCombo) ends a running segment and sets
                // AutoEnterNextComboFlag, so this same call advances the index. Example: segment 0
                // working with the flag set leads to cancel, then AutoEnter true, then index 1.
                // This must run before the switch below because it overwrites FireActionType.
                ActiveCurComboData();//在检查开火前提之后，同时确保下连之前切换至正确的下连属性
            }

            switch (FireActionType)
            {
                case ActTypeOfFire.OnceRelease:
                    ExeOnceReleaseFire();
                    break;
                case ActTypeOfFire.ChargeWithPhaseThenRelease:
                    StartCharge();
                    break;
                case ActTypeOfFire.ChargeMaxAutoAtkThenStop:
                    StartCharge();
                    break;
            }

            //确定攻击后显示技能范围区域(主要为武器管节点)
            ShowFireAbArea();

            //是否可转动武器
            if (CanRotateWeapon == false)
            {
                // The ban is keyed by this gameObject and lifted by RecoverRotWByGo in
                // GeneralFuncOnFireEnd.
                MyPlayerOwner.BanCanRotWByGo(this.gameObject);
            }
        }
    }

    #region 单次释放型
    /// <summary>
    /// Only marks the ability as working and plays the animation. ExeFireAct and OnFireAnimEnd are
    /// public entry points that must be called afterwards to run the act and end the fire.
    /// </summary>
    public virtual void ExeOnceReleaseFire()
    {
        switch (FireActionType)
        {
            case ActTypeOfFire.OnceRelease:
                FireWorkState = WorkStateOfFire.Working;
                //改变Animator状态
                if (NormalFireAnimSName != string.Empty)
                {
                    MyWeaponOwner.PlayAnimByStateName(NormalFireAnimSName, 0);
                }
                break;
        }
    }
    #endregion

    #region 蓄力释放型
    protected virtual void StartCharge()
    {
        // A charge already in Rise, ChargeIdle, ChargeFire or FallBack blocks a new start.
        if (CurChargeProcess != ProcessOfCharge.Null)
        {
            return;
        }

        //若处于空闲状态才可
        if (MyWeaponOwner.CheckWAnimInTargetTag(IdleAnimTag) == false)
        {
            return;
        }

        // Working is set only after both guards pass, so a rejected start leaves the work state
        // unchanged.
        FireWorkState = WorkStateOfFire.Working;

        //初始化蓄力状态
        CurChargeProcess = BasicWeaponFireAb.ProcessOfCharge.Rise;
        CurChargeLvState = BasicWeaponFireAb.StateOfChargeLv.Null;
        passedChargeRiseTime = 0;

        // For this charge, the fall-back pitch slope equals the rise slope, replacing the tripled
        // value set in AssignRelativeObj.
        ChargeSEPitchDownSpd = ChargeSEPitchUpSpd;
        //改变Animator状态
        if (ChargeAnimSName != string.Empty)
        {
            MyWeaponOwner.PlayAnimByStateName(ChargeAnimSName, 0);
        }
        //play蓄力音效
        PlayChargeRiseSE();

        //开始蓄力粒子效果(武器和玩家身体)
        MyWeaponOwner.StartOnWeaponChargeLocPAb();
        MyWeaponOwner.RelativePlayer.StartOnWeaponChargePAb();
    }

    /// <summary>
    /// Adds one frame's time only while rising. At 60 fps that is about 0.0167 per frame, so one
    /// second of Rise gives about 1.0. It keeps counting through Lv1 and Lv2 until the process
    /// leaves Rise.
    /// </summary>
    protected void CountChargeRiseTime()
    {
        //判断是否在蓄力上升中
        if (CurChargeProcess != ProcessOfCharge.Rise)
        {
            return;
        }
        passedChargeRiseTime += Time.deltaTime;
    }


    /// <summary>
    /// Takes a level number from the caller. Values above 3 become Max; values of 0 or below leave
    /// CurChargeLvState unchanged but still re-run the act switch and the hook for the current
    /// state. Example: lv 5 is clamped to 3, giving Max, LvMaxChargeFireAct and OnReachChargeLvMax.
    /// The charge process itself is not checked.
    /// </summary>
    public void OnLvChargeCompleted(int lv)
    {
        if (lv > 3)
        {
            lv = 3;
        }
        switch (lv)
        {
            case 1:
                CurChargeLvState = BasicWeaponFireAb.StateOfChargeLv.Lv1;
                break;
            case 2:
                CurChargeLvState = BasicWeaponFireAb.StateOfChargeLv.Lv2;
                break;
            case 3:
                CurChargeLvState = BasicWeaponFireAb.StateOfChargeLv.Max;
                break;
        }
        // The act is switched before the hooks run, so the ExeFireAct call in OnReachChargeLvMax
        // fires with the Max-level act.
        SwitchCurFireActByChargeLv();
        switch (CurChargeLvState)
        {
            case StateOfChargeLv.Lv1:
                OnReachChargeLv1();
                break;
            case StateOfChargeLv.Lv2:
                OnReachChargeLv2();
                break;

            case StateOfChargeLv.Max:
                OnReachChargeLvMax();
                break;
        }
    }

    protected virtual void OnReachChargeLv1()
    {

    }
    protected virtual void OnReachChargeLv2()
    {

    }
    /// <summary>
    /// Only the Max level triggers the completion effect; the Lv1 and Lv2 hooks are empty here for
    /// subclasses. Both branches act only while still rising and in an animation tagged ChargeRise.
    /// </summary>
    protected virtual void OnReachChargeLvMax()
    {
        switch (FireActionType)
        {
            case ActTypeOfFire.ChargeWithPhaseThenRelease:
                if (CurChargeProcess == ProcessOfCharge.Rise
                    && MyWeaponOwner.CheckWAnimInTargetTag(ChargeRiseAnimTag))
                {
                    // Leaving Rise stops both the rise timer and the pitch climb; the pitch is
                    // then held at its current value.
                    CurChargeProcess = ProcessOfCharge.ChargeIdle;
                }
                break;
            case ActTypeOfFire.ChargeMaxAutoAtkThenStop:
                if (CurChargeProcess == ProcessOfCharge.Rise
                    && MyWeaponOwner.CheckWAnimInTargetTag(ChargeRiseAnimTag))
                {
                    // ExeFireAct needs Working, which StartCharge has already set.
                    ExeFireAct();//进入Max级蓄力后立刻开火，改变process状态
                    CurChargeProcess = ProcessOfCharge.ChargeFire;

                    if (LvMaxChargeFireSName != string.Empty)
                    {
                        MyWeaponOwner.PlayAnimByStateName(LvMaxChargeFireSName, 0);
                    }

                    // The rising phase is over, so its sound ends here rather than at key up.
                    StopChargeRiseSE();
                }
                break;
        }
        ShowChargeCompletedEffect();
    }


    //蓄力回退
    protected float m_CurChargeNormalizedTime;
    /// <summary>
    /// Starts the reverse animation from the mirror of the charge progress. Example: a rise
    /// animation at normalized time 0.3 starts the fallback at 0.7. In ChargeIdle it starts at
    /// 0.05; with neither tag it starts at 0.95. The ability is not ended here but in
    /// OnFallBackChargeEnd.
    /// </summary>
    public virtual void FallBackCharge()
    {
        //改变过程状态
        CurChargeProcess = ProcessOfCharge.FallBack;
        //按蓄力上升阶段的normalizedTime(如果无则默认为0.05，蓄力保持时为0.95)反向执行fallbackAnimClip
        m_CurChargeNormalizedTime = 0.05f;
        if (MyWeaponOwner.CheckWAnimInTargetTag(ChargeRiseAnimTag))
        {
            m_CurChargeNormalizedTime = MyWeaponOwner.AnimStateInfo.normalizedTime;
        }
        else if (MyWeaponOwner.CheckWAnimInTargetTag(ChargeIdleAnimTag))
        {
            m_CurChargeNormalizedTime = 0.95f;
        }
        MyWeaponOwner.PlayAnimByStateName(FallBackAnimSName, 1 - m_CurChargeNormalizedTime);
        DecideChargeRiseSEFallBackSpd();
        //remove所有蓄力等级效果
        RemoveAllChargeLvEffect();
        //结束蓄力粒子效果(武器和玩家身体)
        MyWeaponOwner.StopOnWeaponChargeLocPAb();
        MyWeaponOwner.RelativePlayer.StopOnWeaponChargePAb();
    }
    //当回退结束时
    public virtual void OnFallBackChargeEnd()
    {
        // The charge sound is kept through the fallback so UpdateRiseSEPitch can lower its pitch,
        // and it is stopped only here. Ending as Suspend sends a combo chain back to its head.
        CurChargeProcess = ProcessOfCharge.Null;//状态回投蓄力前
        StopChargeRiseSE();
        CompleteFireAb(TypeOfFinishFire.Suspend);
    }


    protected virtual void RemoveAllChargeLvEffect()
    {
        // passedChargeRiseTime is also reset, so a new charge's timing starts from zero.
        CurChargeLvState = BasicWeaponFireAb.StateOfChargeLv.Null;
        passedChargeRiseTime = 0;

        SwitchCurFireActByChargeLv();
    }

    //切换当前开火act
    protected void SwitchCurFireActByChargeLv()
    {
        //若存在外部切换行为比如buff则不再根据蓄力等级切换
        if (EffectingSwitchFireActList.Count > 0)
        {
            return;
        }
        // Level Null restores DefaultFireAct, replacing any combo act. An unset act for a reached
        // level keeps the current act, so reaching Lv2 with no Lv2ChargeFireAct keeps the Lv1 act.
        // The checks use Unity's object truth test, which is false for null or destroyed objects.
        switch (CurChargeLvState)
        {
            case StateOfChargeLv.Null:
                CurrentFireAct = DefaultFireAct;
                break;
            case StateOfChargeLv.Lv1:
                if (Lv1ChargeFireAct)
                {
                    CurrentFireAct = Lv1ChargeFireAct;
                }
                break;
            case StateOfChargeLv.Lv2:
                if (Lv2ChargeFireAct)
                {
                    CurrentFireAct = Lv2ChargeFireAct;
                }
                break;
            case StateOfChargeLv.Max:
                if (LvMaxChargeFireAct)
                {
                    CurrentFireAct = LvMaxChargeFireAct;
                }
                break;
        }
    }

    public virtual void FuncOnChargeKeyUp()
    {
        switch (FireActionType)
        {
            case ActTypeOfFire.ChargeWithPhaseThenRelease:
                ReleaseChargeFire();
                break;
            case ActTypeOfFire.ChargeMaxAutoAtkThenStop:
                // Auto type: at Max the key up stops the ongoing fire naturally, and below Max it
                // releases like the phased type.
                switch (CurChargeLvState)
                {
                    case StateOfChargeLv.Null:
                    case StateOfChargeLv.Lv1:
                    case StateOfChargeLv.Lv2:
                        ReleaseChargeFire();
                        break;
                    case StateOfChargeLv.Max:
                        StopCurrentFire(TypeOfFinishFire.Naturally);
                        break;
                }
                break;
        }
    }
    protected void ReleaseChargeFire()
    {
        //开火工作时
        if (FireWorkState != WorkStateOfFire.Working)
        {
            // Key up outside an active fire is ignored.
            return;
        }

        //在蓄力上升阶段且当前动画状态为charge时松开开火建
        if (CurChargeProcess != ProcessOfCharge.Rise
            && CurChargeProcess != ProcessOfCharge.ChargeIdle)
        {
            return;
        }
        if (FireActionType == ActTypeOfFire.OnceRelease)
        {
            return;
        }

        //按键松开时，立刻根据当前蓄力等级切出对应动画
        if (MyWeaponOwner.AbleToFire())
        {
            // A reached level commits to ChargeFire and stops the rise sound. The second switch
            // then plays the matching level animation, or falls back when no level was reached.
            switch (CurChargeLvState)
            {
                case BasicWeaponFireAb.StateOfChargeLv.Lv1:
                case BasicWeaponFireAb.StateOfChargeLv.Lv2:
                case BasicWeaponFireAb.StateOfChargeLv.Max:
                    StopChargeRiseSE();//终止蓄力音效
                    CurChargeProcess = BasicWeaponFireAb.ProcessOfCharge.ChargeFire;
                    break;
            }
            switch (CurChargeLvState)
            {
                case StateOfChargeLv.Null://当蓄力等级为null时松手直接进入fallback
                    FallBackCharge();
                    break;
                case StateOfChargeLv.Lv1:
                    if (Lv1ChargeFireSName != string.Empty)
                    {
                        MyWeaponOwner.PlayAnimByStateName(Lv1ChargeFireSName, 0);
                    }
                    break;
                case StateOfChargeLv.Lv2:
                    if (Lv2ChargeFireSName != string.Empty)
                    {
                        MyWeaponOwner.PlayAnimByStateName(Lv2ChargeFireSName, 0);
                    }
                    break;
                case StateOfChargeLv.Max:
                    if (LvMaxChargeFireSName != string.Empty)
                    {
                        MyWeaponOwner.PlayAnimByStateName(LvMaxChargeFireSName, 0);
                    }
                    break;
            }
            //结束蓄力粒子效果(武器和玩家身体)
            MyWeaponOwner.StopOnWeaponChargeLocPAb();
            MyWeaponOwner.RelativePlayer.StopOnWeaponChargePAb();
        }
        //未处于可开火状态下直接回退
        else
        {
            // An owner that cannot fire always falls back, whatever level was reached.
            FallBackCharge();
        }

        //重置每次上升时间
        passedChargeRiseTime = 0f;
    }
    #endregion


    #region act释放触发型(武器行动切换)
    //外部act触发改变开火act
    public void SwitchCurFireActByOutsideAct(AbActSwitchWFireAbFireAct switchAct)
    {
        //将其加到queue顶部防止顺序颠倒
        if (this.EffectingSwitchFireActList.Contains(switchAct))
        {
            // Removing and then re-adding moves the act to the end of the list, so the list never
            // holds duplicates and its last entry is the most recent activation. Example: [A, B]
            // with A switching again becomes [B, A].
            EffectingSwitchFireActList.Remove(switchAct);
        }

        // Once any act is listed, SwitchCurFireActByChargeLv and SwitchCurFireActByCombo stop
        // changing CurrentFireAct.
        SwitchCurFireActByIndex(switchAct.TargetFireActSortIndex);
        EffectingSwitchFireActList.Add(switchAct);
    }

    //外部act共取消时改变开火act
    public void RecoverFireActByOutsideAct(AbActSwitchWFireAbFireAct switchAct)
    {
        //比list最后一个先成功执行时，将后一个提前执行
        if (EffectingSwitchFireActList.Count > 0
            && EffectingSwitchFireActList[EffectingSwitchFireActList.Count - 1] == switchAct
            && EffectingSwitchFireActList.Count > 1)
        {
            // Only when the ending act is the newest and another remains is the previous one
            // re-executed. Example: in [A, B], B ending calls A.ReadyToExeAction. If A ends
            // instead, it is just removed and B's act stays current.
            EffectingSwitchFireActList[EffectingSwitchFireActList.Count - 2].ReadyToExeAction();
        }

        EffectingSwitchFireActList.Remove(switchAct);
        if (EffectingSwitchFireActList.Count == 0)
        {
            // With the list empty, the combo act is applied and then the level act, so with level
            // Null the default act is what remains.
            SwitchCurFireActByCombo();
            SwitchCurFireActByChargeLv();
        }
    }
    protected void SwitchCurFireActByIndex(int actIndex)
    {
        // Negative indices are clamped to 0 and indices past the end are ignored. Example: with 3
        // acts, index -2 selects act 0 and index 5 changes nothing.
        if (actIndex < 0)
        {
            actIndex = 0;
        }
        if (AllAbActList.Count < actIndex + 1)
        {
            return;
        }
        CurrentFireAct = AllAbActList[actIndex];
    }
    #endregion

    #region 行为结束及各项终止相关
    //中断结束当前收集
    public virtual void StopCurrentFire(TypeOfFinishFire stopType)
    {
        // Does nothing unless Working. The rise sound is stopped for every stop type before the
        // type-specific handling.
        if (FireWorkState != WorkStateOfFire.Working)
        {
            return;
        }
        //打断蓄力过程
        StopChargeRiseSE();
        switch (FireActionType)
        {
            case ActTypeOfFire.OnceRelease:
                CompleteFireAb(stopType);
                break;
            case ActTypeOfFire.ChargeWithPhaseThenRelease:
                CompleteFireAb(stopType);
                break;
            case ActTypeOfFire.ChargeMaxAutoAtkThenStop:
                switch (stopType)
                {
                    case TypeOfFinishFire.Naturally:
                        //生成条件：具有后摇动画状态、当前是lvMax状态，当前拥有后摇动画之外的动画状态
                        bool conbool = false;
                        // Plays the end animation only when it is configured, the LvMax fire state
                        // is active and the end state is not already playing. A second stop during
                        // the end animation therefore fails this test and completes the ability
                        // directly.
                        if (HasEndAnimAfterLvMaxFire
                            && LvMaxFireEndAnimSName != string.Empty
                            && MyWeaponOwner.CheckWAnimInTargetState(LvMaxChargeFireSName)
                            && !MyWeaponOwner.CheckWAnimInTargetState(LvMaxFireEndAnimSName))
                        {
                            conbool = true;
                        }

                        if (conbool)
                        {
                            if (CurrentFireAct)
                            {
                                // Only the current act is failed here. The ability stays Working
                                // until a later completion, when GeneralFuncOnFireEnd fails every
                                // act.
                                CurrentFireAct.FailureAction();//若超时执行failure则不会触发结束代码
                            }
                            MyWeaponOwner.PlayAnimByStateName(LvMaxFireEndAnimSName, 0);
                        }
                        else
                        {
                            CompleteFireAb(stopType);
                        }
                        break;
                    case TypeOfFinishFire.Suspend:
                    case TypeOfFinishFire.CancelByNextCombo:
                        CompleteFireAb(stopType);
                        break;
                }
                break;
            default:
                break;
        }
    }

    //完成ability
    public virtual void CompleteFireAb(TypeOfFinishFire endType)
    {
        // Shared cleanup runs first, then the subclass hook, then the combo decision, so
        // CheckNextCombo sees the state already reset.
        GeneralFuncOnFireEnd();
        SubFuncOnFireEnd();
        if (EnableCombo)
        {
            CheckNextCombo(endType);
        }
    }

    //通用的fireEnd执行方法(强制打断用)
    protected void GeneralFuncOnFireEnd()
    {
        // Every act in AllAbActList is failed, not just the current one. RemoveAllChargeLvEffect
        // then restores the default act unless external switch acts are listed.
        FireWorkState = WorkStateOfFire.NotWorking;//工作结束
        //终止当前act
        for (int i = 0; i < AllAbActList.Count; i++)
        {
            AllAbActList[i].FailureAction();
        }
        MyWeaponOwner.RecoverAnimToIdleState();

        CurChargeProcess = ProcessOfCharge.Null;
        RemoveAllChargeLvEffect();

        //播放1秒定时器动画(start/stop的timer时长会自动切换)
        MyWeaponOwner.StartNonFireAnimTimer();

        //攻击后消除范围显示区域
        HideFireAbArea();

        //确认可转动武器
        MyPlayerOwner.RecoverRotWByGo(this.gameObject);
    }
    //子类的call
    protected virtual void SubFuncOnFireEnd()
    {

    }
    #endregion

    //外部化停止ability
    public override void SuspendAbility()
    {
        // Does nothing when the ability is not Working.
        StopCurrentFire(TypeOfFinishFire.Suspend);
    }

    #region 与Combo相关
    //初始化combo数据
    protected void InitComboStuff()
    {
        //不存在FireComboQueue则视作不启用连招
        if (FireComboQueue.Count == 0)
        {
            // The combo head below is loaded only when the queue has at least one segment.
            EnableCombo = false;
        }

        //若连招技能，则初始默认为第0段
        if (EnableCombo)
        {
            // A fresh chain starts at segment 0 with both flags cleared.
            CurrentComboIndex = 0;
            CurComboFireData = FireComboQueue[0];
            NextComboTriggerFlag = false;
            AutoEnterNextComboFlag = false;
        }
    }
    //为当前过程读取队列连招数据
    protected void ActiveCurComboData()
    {
        //若出现Index为-1或者溢出队列Count时中断
        if (CurrentComboIndex < 0)
        {
            // An out-of-range index returns before anything changes, so the previous segment's
            // settings stay in force.
            return;
        }
        if (CurrentComboIndex > FireComboQueue.Count - 1)
        {
            return;
        }

        //连招标识归为零，避免误导
        NextComboTriggerFlag = false;

        //若在行为中的咋执行下一连招则直接打断，直接进入下一连招执行       
        StopCurrentFire(TypeOfFinishFire.CancelByNextCombo);

        //确定目标连招数据
        if (AutoEnterNextComboFlag && CurrentComboIndex + 1 < FireComboQueue.Count)
        {
            // Advances only when the last end was a cancel by the next combo and another segment
            // exists. Example: with 3 segments at index 2, the index stays 2 and the last segment
            // repeats.
            CurComboFireData = FireComboQueue[CurrentComboIndex + 1];
            CurrentComboIndex += 1;
        }
        else
        {
            CurComboFireData = FireComboQueue[CurrentComboIndex];
        }

        CurComboFireData = FireComboQueue[CurrentComboIndex];

        // From here the top-level fields always reflect the active segment; the later start and
        // release logic reads only these fields.
        FireActionType = CurComboFireData.ComboActionType;
        NormalFireAnimSName = CurComboFireData.NormalFireAnimSName;
        CanRotateWeapon = CurComboFireData.Combo_CanRotWeapon;

        ChargeAnimSName = CurComboFireData.Combo_ChargeAnimSName;
        FallBackAnimSName = CurComboFireData.Combo_FallBackAnimSName;
        Lv1ChargeFireSName = CurComboFireData.Combo_ChaLv1FireAnimSName;
        Lv2ChargeFireSName = CurComboFireData.Combo_ChaLv2FireAnimSName;
        LvMaxChargeFireSName = CurComboFireData.Combo_ChaLvMaxFireAnimSName;
        Lv1ChargeFireAct = CurComboFireData.Combo_ChaLv1FireAct;
        Lv2ChargeFireAct = CurComboFireData.Combo_ChaLv2FireAct;
        LvMaxChargeFireAct = CurComboFireData.Combo_ChaLvMaxFireAct;
        HasEndAnimAfterLvMaxFire = CurComboFireData.HasEndAnimAfterLvMaxFire;
        LvMaxFireEndAnimSName = CurComboFireData.Combo_LvMaxFireEndAnimSName;

        //切换至combo的first属性对应的攻击行为
        SwitchCurFireActByCombo();
    }
    //根据连招切换act
    protected void SwitchCurFireActByCombo()
    {
        //若存在外部切换行为比如buff则不再根据combo行为属性切换
        if (EffectingSwitchFireActList.Count > 0)
        {
            return;
        }

        // An empty NormalFireAct leaves CurrentFireAct as it is, which after a completion is the
        // default act.
        if (CurComboFireData.NormalFireAct)
        {
            CurrentFireAct = CurComboFireData.NormalFireAct;
        }
    }
    //检查两攻击间存在的间隙(若ability被中断)
    protected virtual void CheckNextCombo(TypeOfFinishFire finishType)
    {
        //若未开启combo返回
        if (EnableCombo == false)
        {
            // EnableCombo is also checked in CompleteFireAb; this check covers direct calls from
            // subclasses.
            return;
        }
        //若符合连招则连招标识归零且不自动进入下一段
        NextComboTriggerFlag = false;
        //连招总线
        switch (finishType)
        {
            //若因为过程结束自然结束或者外部终止
            case TypeOfFinishFire.Naturally:
            // A natural end or a suspension breaks the chain, so the next start must begin again
            // at segment 0.
            case TypeOfFinishFire.Suspend:
                AutoEnterNextComboFlag = false;
                BackToComboHead();
                break;
            //若因为连击取消结束
            case TypeOfFinishFire.CancelByNextCombo:
                // The index is not changed here; ActiveCurComboData advances it on the same
                // activation that caused the cancel.
                AutoEnterNextComboFlag = true;
                break;
        }
    }
    //回到连招exe起始段处
    protected void BackToComboHead()
    {
        // FireActionType and the other copied fields keep the last segment's values until
        // ActiveCurComboData runs at the next start.
        if (FireComboQueue.Count > 0)
        {
            CurComboFireData = FireComboQueue[0];
        }

        //state归零
        CurrentComboIndex = 0;
        NextComboTriggerFlag = false;
        AutoEnterNextComboFlag = false;
    }

    //连招标识flag值切至true
    public void JudgeNextComboFlag()
    {
        // Effective only while Working. The flag is cleared again at activation, at every
        // completion and at a head reset.
        NextComboTriggerFlag = true;
    }
    #endregion

    //执行当前行为，这是exe的关键句！！！
    public virtual void ExeFireAct()
    {
        // The act runs only during an active fire; an unset CurrentFireAct makes this do nothing.
        if (FireWorkState != WorkStateOfFire.Working)
        {
            return;
        }
        if (CurrentFireAct)
        {
            CurrentFireAct.ReadyToExeAction();
        }
    }
    //action最后一个event，会调用的方法
    public void OnFireAnimEnd()
    {
        //通过自然结束结束exe
        this.CompleteFireAb(TypeOfFinishFire.Naturally);
    }
    //play蓄力音效
    protected virtual void PlayChargeRiseSE()
    {
        //若目标音效为空且开启通用蓄力音效则提取通用蓄力音效
        if (ChargeRiseSoundPre == null && IfUseGeneralChargeSE)
        {
            // The general sound is stored in ChargeRiseSoundPre, so later charges skip this
            // lookup. With both unset, no sound plays and the pitch updates stay idle.
            ChargeRiseSoundPre = AudioManager.AudioMngIns.ChargeRise;
        }
        if (ChargeRiseSoundPre == null)
        {
            return;
        }
        m_ChargeRiseSE = AudioManager.PlaySoundEffect(ChargeRiseSoundPre, this.transform.position);
        // The sound follows this object, so it moves with the weapon while the charge lasts.
        m_ChargeRiseSE.StartToFollowTargetObj(this.gameObject);
        curChargeRiseSEPitch = m_ChargeRiseSE.OriginSEPitch;
    }
    //终结蓄力音效
    protected void StopChargeRiseSE()
    {
        if (m_ChargeRiseSE)
        {
            // Clearing the reference makes repeated stops and UpdateRiseSEPitch no-ops until the
            // next charge.
            m_ChargeRiseSE.StopAndDespawnSFX();
            m_ChargeRiseSE = null;
        }
    }

    //决定回退过程的音效速度
    protected void DecideChargeRiseSEFallBackSpd()
    {
        if (m_ChargeRiseSE == null)
        {
            return;
        }
    }

    //更新蓄力阶段的音高
    protected virtual void UpdateRiseSEPitch()
    {
        if (m_ChargeRiseSE==null)
        {
            return;
        }
        // Example: at 1.3 per second, half a second of Rise adds 0.65, up to the cap of 3. Once
        // Max is reached the pitch is frozen. During FallBack it drops by ChargeSEPitchDownSpd per
        // second but never below OriginSEPitch. In ChargeIdle or ChargeFire it is held and
        // re-applied each frame.
        switch (CurChargeProcess)
        {
            case ProcessOfCharge.Rise:
                //但升至Max级时即使还在蓄力过程中也应该保持Max级音高
                if (CurChargeLvState != StateOfChargeLv.Max)
                {
                    curChargeRiseSEPitch += ChargeSEPitchUpSpd * Time.deltaTime;
                    if (curChargeRiseSEPitch > maxChargeRiseSEPitch)
                    {
                        curChargeRiseSEPitch = maxChargeRiseSEPitch;
                    }
                }
                break;
            case ProcessOfCharge.FallBack:
                curChargeRiseSEPitch -= ChargeSEPitchDownSpd * Time.deltaTime;
                if (curChargeRiseSEPitch < m_ChargeRiseSE.OriginSEPitch)
                {
                    curChargeRiseSEPitch = m_ChargeRiseSE.OriginSEPitch;
                }
                break;
        }
        //实际调整音源回音频
        m_ChargeRiseSE.UpdateSEPitch(curChargeRiseSEPitch);
    }
    //播放等级蓄满时的特效
    protected void ShowChargeCompletedEffect()
    {
        //若特效为空则使用默认的等级蓄满特效
        if (ChargeCompleteEffectPre == null)
        {
            // The player's fallback effect is stored in this field, so later completions reuse it.
            ChargeCompleteEffectPre = MyPlayerOwner.WChargeCompleteEffectPre;
        }

        //实例化
        if (ChargeCompleteEffectPre)
        {
            // Each completion spawns a new effect from the pool; ChargeCompEffect refers only to
            // the latest one. Its sort order is 20 above the player's base sprite, and it follows
            // the weapon.
            ChargeCompEffect = EffectPool.Spawn(ChargeCompleteEffectPre).GetComponent<EffectAnimObj>();
            ChargeCompEffect.transform.position = MyWeaponOwner.transform.position;
            ChargeCompEffect.AssignSpriteRenderSort(MyPlayerOwner.BaseSprite.sortingOrder + 20);//基于玩家设置优先度
            ChargeCompEffect.StarttoFollowTrans(MyWeaponOwner.transform);
        }
    }


    #region 连招相关
    #endregion

    #region 攻击范围显示区域控制
    //攻击出现时显示武器技能对应的范围区域
    public void ShowFireAbArea()
    {
        if (ShowAbAreaAct)
        {
            // Paired with HideFireAbArea, which GeneralFuncOnFireEnd calls, so the area is shown
            // from the fire's start until its completion.
            ShowAbAreaAct.ReadyToExeAction();
        }
    }
    //攻击结束后隐藏武器技能
    public void HideFireAbArea()
    {
        if (ShowAbAreaAct)
        {
            // Called at every completion, so it also runs when no area was shown.
            ShowAbAreaAct.FailureAction();
        }
    }
    //改变武器技能区域的射程数据
    public void ChangeFireAbAreaData()
    {

    }

    #endregion



    #region 武器状态时的声明周期方法
    //武器被装备上，具体属于刚换上并使用时
    public virtual void OnWeaponEquiped()
    {

    }
    //武器从装备上脱下/被卸载，对应weapon command中的武器卸载
    public virtual void OnWeaponUnloaded()
    {

    }
    //在装备后打开状态下刚被使用时(即使用时，如果是启用状态的武器则会进入启用的装备进入使用状态)
    public virtual void OnWeaponOpenIntoUsing()
    {

    }
    //武器被收回时(即收回时至少处于启用状态且未使用中)
    public virtual void OnWeaponBeStored()
    {
        //回到连招首处
        BackToComboHead();
    }
    //进入Fire状态时
    public virtual void OnWeaponEnterFireState()
    {

    }
    //武器进入OH状态时
    public virtual void OnWeaponEnterOH()
    {

    }

    //武器退出OH状态时
    public virtual void OnWeaponExitOH()
    {

    }
    #endregion



    //每次bLaser计算结束后处理相关数据
    public virtual void OnUpdateAimLaserEnd(bool isAimLaserInfoCorrect, RaycastHit aimLaserInfo)
    {

    }
}
