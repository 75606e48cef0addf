/*
 * Runs one active body-equipment skill through its whole life: the release check, the start, the
 * end or suspension, an optional wait on extra end conditions, and an optional two-way transform
 * animation cycle. ReadyToExeAAb runs CheckAAbExeCondition and, when that allows it,
 * ExecuteActiveAb, which pays electricity, fires the player event, places bans keyed by this
 * GameObject, and starts the skill animations and sounds. Animation callbacks
 * (OnEndSkillReleaseAnim and the switch enter/exit methods) lead to CompleteActiveAb and
 * GeneralFuncOnSkillEnd, which lift those bans, drop the skill buffs, stop the sounds and start
 * the cooldown. SkillReleaseState is the shared state that gates re-release. AssignRelativeObj
 * sets up the actions, the level and the origin-state buffs, so it comes before any release.
 */
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;

//主动技能基类
//注意---主动技能开技能状态时会使身体部件立即退出idle状态
public class BasicBEActiveAb : BasicAbility
{
    //技能当前等级
    public enum LevelOfAAb
    {
        Lv1 = 1,
        Lv2 = 2,
        Lv3 = 3
    };

    //释放技能是如何操作的
    public enum TypeOfReleaseSkillAct
    {
        OnceRelease,                       //单次触发
        ComfirmReleaseOnKeyUp,             //按键一松开，触发技能生效
        EndSkillOnKeyUp,                   //+技能结束逻辑,按键一松开，结束由技能持续而触发的行为
    }

    [Foldout("技能释放相关选项", true)]
    [Header("技能释放相关选项")]
    //技能释放操作类型
    [Tooltip("技能释放操作类型")]
    public TypeOfReleaseSkillAct ReleaseSkillActType = TypeOfReleaseSkillAct.OnceRelease;

    //释放技能时是否可旋转武器
    [Tooltip("释放技能时是否可旋转武器")]
    public bool CanRotWWhenSkill = true;
    //释放技能时是否可翻转身体
    [Tooltip("释放技能时是否可翻转身体")]
    public bool CanFlipBodyWhenSkill;
    //释放技能时可否移动
    [Tooltip("释放技能时可否移动")]
    public bool CanWalkInSkill;
    //释放技能时可否武器攻击
    [Tooltip("释放技能时可否武器攻击")]
    public bool CanAtkWhenSkill = true;
    //释放技能时是否不可阻挡
    [Tooltip("技能释放过程中是否不可阻挡")]
    public bool IfUnstoppableWhenSkill;
    //释放技能时是否无敌
    [Foldout("技能释放相关选项", false)]
    [Tooltip("技能释放过程中是否无敌")]
    public bool IfInvincWhenSkill;
    //不可阻挡状态buff实例引用
    protected Buff UnstopBuffWhenSkill;
    //无敌状态buff实例引用
    protected Buff InvincBuffWhenSkill;


    //释放技能时是否需要身体面向鼠标瞄准方向
    [Tooltip("释放技能时是否需要身体面向鼠标瞄准方向")]
    public bool IfBodyTowardAimVecOnSkill;


    //技能释放状态
    public enum StateOfSkillRelease
    {
        /// <summary>
        /// Lifecycle: ExecuteActiveAb moves NotWorking to InReleasing, and GeneralFuncOnSkillEnd
        /// moves InReleasing to InExtraSkillLogic. TotalCheckIfEndExtraLogicEnd or
        /// TotalFailureAbility then returns it to NotWorking. CheckAAbExeCondition only allows a
        /// release in NotWorking, so a skill still waiting on its extra end logic cannot be
        /// released again.
        /// </summary>
        NotWorking,
        InReleasing,
        InExtraSkillLogic,
    };

    [Foldout("基础相关", true)]
    public StateOfSkillRelease SkillReleaseState = StateOfSkillRelease.NotWorking;
    //技能释放 身体动画状态名
    [Tooltip("技能释放 身体动画状态名")]
    public string SkillBodyAnimStateName;

    //技能释放 独立部件动画状态名
    [Tooltip("技能释放 独立部件动画状态名")]
    public string IndiePSkillStateName;

    //技能额外判定 逻辑结束标志
    public enum TypeOfSkillLogicEnd
    {
        OnFinishAnim,                       //技能的释放动画结束时 就判定技能逻辑结束
        Custom,                             //自定义技能逻辑结束的判定条件
    }

    //技能额外判定 需要没有该技能召唤出的仍存活的无人机
    [Header("判定技能逻辑结束相关")]
    [Tooltip("需要没有该技能召唤出的仍存活的无人机")]
    public bool LogicEnd_NeedNoAliveAm;

    //技能额外判定 需要独立部件不为工作状态
    [Tooltip("需要独立部件不为工作状态")]
    public bool LogicEnd_IndiePartIdleState;



    //技能所有行为
    [Tooltip("技能所有行为")]
    public List<BasicAbAction> AllAbActList;

    //在技能被外界操作中止时，转置动画的act
    [Tooltip("在技能被外界操作中止时，转置动画的act(非必有)")]
    public Act_BodyEqPlayTargetAnim PlayEndAnimActByOutSide;

    //显示技能范围指示的act
    [Tooltip("显示技能范围指示的act(非必有)")]
    public AbActShowSkillAreaHUD ShowSkillAreaAbAct;
    /// <summary>
    /// Set by ShowSkillHUD and cleared by CloseSkillHUD, so repeated UpdateSkillHUD calls run the
    /// show action only once per open.
    /// </summary>
    protected bool HasShownSkillArea;

    //技能音效
    [Header("音效")]
    [Tooltip("身体部位音效")]
    public GameObject BodySFXPre;
    [Tooltip("独立部件音效")]
    public GameObject IndiePartSFXPre;

    /// <summary>
    /// Handles to the sounds started in ExecuteActiveAb. GeneralFuncOnSkillEnd stops and clears
    /// them, so each release holds at most one of each.
    /// </summary>
    protected SoundEffectObj BodySFX;
    protected SoundEffectObj IndiePartSFX;

    /// <summary>
    /// Coroutine started at skill end to bring this part back to idle together with the other body
    /// part. ExecuteActiveAb stops it so it does not keep running under a new skill animation.
    /// </summary>
    protected Coroutine syncIdleAnimCoro;



    #region 拆分变形子分类
    //变形动画状态
    public enum StateOfSwitchAnim
    {
        /// <summary>
        /// Cycle: Origin goes to PositiveSwitch on OnEnterPositiveSwitchAnim, then SwitchedState on
        /// its exit, then NegativeSwitch on OnEnterNegativeSwitchAnim, then back to Origin on its
        /// exit. TotalFailureAbility forces Origin from any point.
        /// </summary>
        Origin,
        PositiveSwitch,
        SwitchedState,
        NegativeSwitch,
    };

    [Foldout("变形类相关", true)]
    [Header("基础")]
    //正向变形动画状态名
    [Tooltip("正向变形动画状态名")]
    public string PosSwitchAnimStateName;
    //反向变形动画状态名
    [Tooltip("反向变形动画状态名")]
    public string NegSwitchAnimStateName;
    //独立部件正向变形动画名
    [Tooltip("独立部件正向变形动画名")]
    public string IndiePartPosSwitchAnimSName;
    //独立部件反向变形动画名
    [Tooltip("独立部件反向变形动画名")]
    public string IndiePartNegSwitchAnimSName;
    //当前变形状态
    [HideInInspector]
    public StateOfSwitchAnim SwitchAnimState;
    //原始状态下自动添加的buff
    [Tooltip("原始状态要添加的buff")]
    public List<AbActAddTimelessBuff> BuffActInOriginState;
    //变形后额外所添加的buff
    [Tooltip("进入变形状态后要添加的buff")]
    public List<AbActAddTimelessBuff> BuffActInSwitchedState;

    //变形音效 -- 在基类里生成、消灭，子类自己编内容
    [Header("音效")]
    [Tooltip("变形音效prefab")]
    public GameObject SwitchAnimSFXPre;
    /// <summary>
    /// Created by PlaySwitchAnimSFX when a switch animation starts. It is stopped on either switch
    /// exit and when a suspended skill resets its animation.
    /// </summary>
    [Foldout("变形类相关", false)]
    [HideInInspector]
    public SoundEffectObj SFX_SwitchAnim;
    #endregion


    #region 电力消耗
    //电量消耗
    [Foldout("电量消耗", true)]
    //技能是否需要消耗电力
    [Tooltip("技能是否需要消耗电力")]
    public bool IfCostElec;
    [Foldout("电量消耗", false)]
    //技能电力固定值消耗
    [Tooltip("技能电力固定值消耗")]
    public float ElecFixedCost;
    /// <summary>
    /// Recomputed by each CheckIfHasEnoughElec call. ExecuteActiveAb uses the value from the check
    /// that came just before it, both for the cost and for the player event.
    /// </summary>
    [HideInInspector]
    public float SkillElecCostV;
    //电量消耗减免固定比值
    protected float LocalElecCostVoidRate;
    #endregion


    #region 技能等级
    //技能等级
    [HideInInspector]
    public LevelOfAAb CurAAbLevel;
    /// <summary>
    /// Level held before the latest UpdateAAbLvByAAbStrength call, used only to tell whether the
    /// level changed.
    /// </summary>
    protected LevelOfAAb theLastAAbLv;
    #endregion




    #region 技能释放判定
    //技能当前是否可释放
    [Foldout("基础相关", false)]
    public bool CanReleaseSkill = true;

    /// <summary>
    /// The four after-switch flags are applied as bans on exiting the positive switch. They are
    /// lifted on exiting the negative switch, or by TotalFailureAbility while the skill is
    /// switched.
    /// </summary>
    [Tooltip("进入变形后是否可旋转武器")]
    public bool CanRotWAfterSwitch = true;
    [Tooltip("进入变形后是否可翻转身体")]
    public bool CanFlipBodyAfterSwitch = true;
    [Tooltip("进入变形后可否移动")]
    public bool CanWalkAfterSwitch = true;
    [Tooltip("进入变形后可否武器攻击")]
    public bool CanAtkAfterSwitch = true;

    //额外条件是否全部通过
    [HideInInspector]
    public bool ReleaseExtraCond = true;

    /// <summary>
    /// Every condition must pass for ReleaseExtraCond to be true. An empty list counts as passing.
    /// </summary>
    [Tooltip("执行该技能所需的额外条件(从各action上拉来)")]
    public List<AbActCondt.AbActCondition> ExtraCondition = new List<AbActCondt.AbActCondition>();
    #endregion


    #region 有效战斗状态下条件判定
    /// <summary>
    /// Written by CheckIfHasEnoughElec, both inside that method and through the assignment in
    /// CheckAAbExeCondition.
    /// </summary>
    [HideInInspector]
    public bool IfHasEnoughElec = true;//电力是否足够释放技能
    #endregion

    /// <summary>
    /// Last result of GetCursorTargetPosByRay, kept for subclasses that read it after the call.
    /// </summary>
    [HideInInspector]
    public Vector3 SkillOrderedTargetPos;

    private RaycastHit[] rayHitResults;

    private List<RaycastHit> rayHitGoList = new List<RaycastHit>();

    /// <summary>
    /// Bit 11 set, so the order-position ray only hits colliders on layer 11.
    /// </summary>
    protected LayerMask SkillOrderPosDetectLM = 1 << 11;

    protected int m_preLvAAbStrV = 100;

    #region 技能所加机器人
    //技能所加的robot列表
    public List<Automata> SummonedAliveAmList = new List<Automata>();
    #endregion

    #region 初始化
    protected override void InitOriginProp()
    {
        base.InitOriginProp();
        // Overrides the base cooldown values with a short fixed 0.1 for both the original and the
        // current time.
        OriCDTime = 0.1f;
        CurCDTime = 0.1f;
    }



    public override void AssignRelativeObj<T>(T abOwner)
    {
        base.AssignRelativeObj(abOwner);
        AbilityTotalType = TotalTypeOfAbility.BodyEqActiveAb;//体术 --绑硬件各技能类的总类型应当为体术
        // Each action is marked as a main action and bound to this skill before anything else
        // runs. Release and suspension later iterate this same list.
        for (int i = 0; i < AllAbActList.Count; i++)//预初始化action
        {
            AllAbActList[i].IsMainAction = true;
            AllAbActList[i].TotalInitAbAction(this);
        }
        // Unless it was set beforehand, CurAAbLevel starts at 0, which matches no LevelOfAAb
        // member. So this first sync always counts as a change and runs the handler for the
        // player's level.
        UpdateAAbLvByAAbStrength(MyPlayerOwner.CurAAbLevel);

        // SwitchAnimState starts at Origin, so the origin-state buffs are applied at setup.
        // ExtraFuncOnEnterSwitchState removes them later.
        for (int i = 0; i < BuffActInOriginState.Count; i++)
        {
            BuffActInOriginState[i].ReadyToExeAction();
        }
    }

    //技能将所持数据重指向给body，身体部位自己也绑这些数据
    protected virtual void PassDataToMyBodyEq()
    {
        // Only the release operation type is copied, so the body part reads the same key-press
        // behaviour as the skill.
        MyBodyEqOwner.ReleaseSkillActType = ReleaseSkillActType;
    }
    #endregion

    #region 显示、关闭技能HUD
    public virtual void ShowSkillHUD()
    {
        // Unity object comparison: a missing or destroyed HUD action makes all three HUD methods
        // do nothing.
        if (ShowSkillAreaAbAct == false)
            return;
        ShowSkillAreaAbAct.ReadyToExeAction();
        HasShownSkillArea = true;
    }

    public virtual void UpdateSkillHUD()
    {
        if (ShowSkillAreaAbAct == false)
            return;
        if (HasShownSkillArea == false)
            ShowSkillHUD();
    }
    public virtual void CloseSkillHUD()
    {
        if (ShowSkillAreaAbAct == false)
            return;
        ShowSkillAreaAbAct.FailureAction();

        HasShownSkillArea = false;
    }
    #endregion

    //各技能类建内部数据判定函数，传入条件数据
    public virtual void CheckAAbExeCondition()
    {
        // Returns without writing any flag, so CanReleaseSkill keeps whatever value it last had.
        if (MyBodyEqOwner == null)
        {
            return;
        }
        IfHasEnoughElec = CheckIfHasEnoughElec();

        // Runs every extra condition before the combined test, so each condition's CheckCondition
        // runs on every check even when another gate already fails.
        CheckExtraCondition();
        // All five gates are needed: the body part is not banned, the cooldown has finished, there
        // is enough electricity, the state is NotWorking, and the extra conditions pass.
        if (MyBodyEqOwner.CanReleaseSkillByGo && !IsInCD && IfHasEnoughElec && SkillReleaseState == StateOfSkillRelease.NotWorking && ReleaseExtraCond)
        {
            //判定技能释放条件
            CanReleaseSkill = true;

        }
        else
        {
            CanReleaseSkill = false;
        }
    }

    protected void CheckExtraCondition()
    {
        // Counts passes instead of stopping at the first failure. With three conditions and two
        // passing, passV is 2, not 3, so the result is false.
        int passV = 0;
        for (int i = 0; i < ExtraCondition.Count; i++)
        {
            ExtraCondition[i].CheckCondition();
            if (ExtraCondition[i].IfPassCond == true)
            {
                passV++;
            }
        }
        if (passV == ExtraCondition.Count)
        {
            ReleaseExtraCond = true;
        }
        else
        {
            ReleaseExtraCond = false;
        }
    }

    //ready to execute ActiveAbility
    public virtual void ReadyToExeAAb()
    {
        // Re-checking right before the release makes SkillElecCostV and the gates current for
        // ExecuteActiveAb.
        CheckAAbExeCondition();
        if (CanReleaseSkill)
        {
            ExecuteActiveAb();
        }
    }

    //实际执行技能


    #region 技能开始进程内部函数

    //技能开始的通用函数
    protected virtual void ExecuteActiveAb()
    {

        // The states are set before the cost and the event, so listeners of
        // TriggerOnReleaseSkillPAb already see the skill as releasing.
        MyPlayerOwner.ReleaseAAbState = Player.StateOfReleaseAAb.ReleasingSkill;
        SkillReleaseState = StateOfSkillRelease.InReleasing;
        SkillCost();//消耗额外电力，再trigger事件
        MyPlayerOwner.TriggerOnReleaseSkillPAb(MyBodyEqOwner, SkillElecCostV);

        // Only a left or right aim direction turns the avatar. Any other aim value leaves the
        // facing as it is.
        if (IfBodyTowardAimVecOnSkill == true)
        {
            switch (MyPlayerOwner.AimDirToward)
            {
                case AvaWithIndeWeapon.TowardOfAimDir.Left:
                    MyPlayerOwner.AssignAvaToward(BasicAvatar.CharacterToward.Left);
                    break;
                case AvaWithIndeWeapon.TowardOfAimDir.Right:
                    MyPlayerOwner.AssignAvaToward(BasicAvatar.CharacterToward.Right);
                    break;
                default:
                    break;
            }
        }

        // The null check keeps a second release from adding another buff while one from this skill
        // is still held.
        if (IfUnstoppableWhenSkill == true && UnstopBuffWhenSkill == null)
        {
            UnstopBuffWhenSkill = MyPlayerOwner.MakeMeUnstoppable();
        }

        if (IfInvincWhenSkill == true && InvincBuffWhenSkill == null)
        {
            InvincBuffWhenSkill = MyPlayerOwner.MakeMeInvincible();
        }

        // Armor and engine ban each other, so the other body part cannot start its skill while
        // this one runs. The owner itself is banned just below.
        switch (MyBodyEqOwner.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                MyPlayerOwner.EngineMode.BanSkillReleaseByGo(this.gameObject);

                break;
            case Equipment.EquipmentType.Engine:
                MyPlayerOwner.ArmorMode.BanSkillReleaseByGo(this.gameObject);
                break;
        }

        MyBodyEqOwner.BanSkillReleaseByGo(this.gameObject);
        // Each ban is keyed by this GameObject and is paired with a Recover call under the same
        // flag in GeneralFuncOnSkillEnd.
        if (CanRotWWhenSkill == false)
        {
            MyPlayerOwner.BanCanRotWByGo(this.gameObject);
        }
        if (CanFlipBodyWhenSkill == false)
        {
            MyPlayerOwner.BanCanFlipBodyByGo(this.gameObject);
        }
        if (CanWalkInSkill == false)
        {
            MyPlayerOwner.BanCanMoveByGo(this.gameObject);
        }
        if (CanAtkWhenSkill == false)
        {
            MyPlayerOwner.BanFireByGo(this.gameObject);
        }

        if (syncIdleAnimCoro != null)
        {
            StopCoroutine(syncIdleAnimCoro);
            syncIdleAnimCoro = null;
        }

        // An empty state name skips the animation, which suits skills that have no body or
        // independent-part animation.
        if (SkillBodyAnimStateName != string.Empty)
        {
            MyBodyEqOwner.PlayBodyTargetStateAnim(SkillBodyAnimStateName, 0);
        }
        if (IndiePSkillStateName != string.Empty)
        {
            MyBodyEqOwner.IndiePartPlayWorkStateAnim(IndiePSkillStateName);
        }

        if (BodySFXPre)
        {
            BodySFX = AudioManager.PlaySoundEffect(BodySFXPre, MyBodyEqOwner.transform.position);
        }
        if (IndiePartSFXPre)
        {
            IndiePartSFX = AudioManager.PlaySoundEffect(IndiePartSFXPre, MyBodyEqOwner.transform.position);
        }
    }


    public virtual void CompleteActiveAb()
    {
        // Subclasses override this to add their own end behaviour. It ends through the same
        // GeneralFuncOnSkillEnd path as suspension.
        GeneralFuncOnSkillEnd();
    }

    public override void SuspendAbility()
    {
        // Only a skill that is still releasing is cut short. A skill in its extra end logic, or
        // not working, is left alone.
        switch (SkillReleaseState)
        {
            case StateOfSkillRelease.NotWorking:
                break;
            case StateOfSkillRelease.InReleasing:
                // The animation is reset first, then each action is suspended. The shared end
                // cleanup and the subclass hook run last.
                AnimStateResetOnSuspended();
                for (int i = 0; i < AllAbActList.Count; i++)
                {
                    AllAbActList[i].SuspendAction();
                }
                GeneralFuncOnSkillEnd();
                SubFuncOnSkillSuspended();
                break;
            case StateOfSkillRelease.InExtraSkillLogic:
                break;
            default:
                break;
        }
    }

    protected void GeneralFuncOnSkillEnd()
    {
        MyPlayerOwner.ReleaseAAbState = Player.StateOfReleaseAAb.None;
        // Set before TotalCheckIfEndExtraLogicEnd so that check can move the state straight to
        // NotWorking when no extra end condition is pending.
        SkillReleaseState = StateOfSkillRelease.InExtraSkillLogic;


        TotalCheckIfEndExtraLogicEnd();
        // By now the state is no longer InReleasing, so the guard inside always lets the idle-sync
        // coroutine start here.
        SyncArmorAndEngineAnimWithIdle();
        if (CanWalkInSkill == false)
        {
            MyPlayerOwner.RecoverCanMoveByGo(this.gameObject);
        }
        if (CanRotWWhenSkill == false)
        {
            MyPlayerOwner.RecoverRotWByGo(this.gameObject);
        }
        if (CanFlipBodyWhenSkill == false)
        {
            MyPlayerOwner.RecoverFlipBodyByGo(this.gameObject);
        }
        if (CanAtkWhenSkill == false)
        {
            MyPlayerOwner.RecoverCanFireByGo(this.gameObject);
        }

        // The Unity object test skips removal when the buff no longer exists. The field is cleared
        // either way only inside this branch.
        if (IfUnstoppableWhenSkill == true && UnstopBuffWhenSkill)
        {
            MyPlayerOwner.RemoveBuffByIns(UnstopBuffWhenSkill, Buff.TypeOfEnding.NaturalEnding);
            UnstopBuffWhenSkill = null;
        }

        if (IfInvincWhenSkill == true && InvincBuffWhenSkill)
        {
            MyPlayerOwner.RemoveBuffByIns(InvincBuffWhenSkill, Buff.TypeOfEnding.NaturalEnding);
            InvincBuffWhenSkill = null;
        }

        var player = MyPlayerOwner;
        // Both modes are recovered whichever one the skill banned, which also lifts the owner ban
        // keyed by this GameObject when the owner is one of the two.
        player.ArmorMode.RecoverSkillReleaseByGo(this.gameObject);
        player.EngineMode.RecoverSkillReleaseByGo(this.gameObject);
        // Cooldown starts at every skill end, including suspension and TotalFailureAbility, since
        // all of them pass through here.
        EnterCoolDown();

        if (BodySFX)
        {
            BodySFX.StopAndDespawnSFX();
            BodySFX = null;
        }
        if (IndiePartSFX)
        {
            IndiePartSFX.StopAndDespawnSFX();
            IndiePartSFX = null;
        }
    }

    /// <summary>
    /// Empty hook that runs after the shared cleanup, only when a releasing skill is suspended.
    /// </summary>
    protected virtual void SubFuncOnSkillSuspended()
    {

    }
    #endregion


    #region 技能结束进程内部函数

    //技能结束后让身体部件动画与另一部件同步回到idle
    protected void SyncArmorAndEngineAnimWithIdle()
    {
        // Guards against returning to idle while the skill animation should still play.
        if (SkillReleaseState == StateOfSkillRelease.InReleasing)
        {
            return;
        }
        syncIdleAnimCoro = StartCoroutine(MyBodyEqOwner.SyncIdleStateWithAnotherBE());
    }
    #endregion


    #region 停止行为（如外界中断技能释放）

    protected virtual void AnimStateResetOnSuspended()
    {
        // Before the switch has finished, the body goes back to the normal idle. Once switched, or
        // while switching back, it goes to the switched idle.
        switch (SwitchAnimState)
        {
            case StateOfSwitchAnim.Origin:
            case StateOfSwitchAnim.PositiveSwitch:
                MyBodyEqOwner.RecoverBodyAnimStateToIdle();
                break;
            case StateOfSwitchAnim.SwitchedState:
            case StateOfSwitchAnim.NegativeSwitch:
                MyBodyEqOwner.RecoverBodyAnimStateToSwitchedIdle();
                break;
            default:
                break;
        }
        StopSwitchAnimSFX();
    }
    #endregion

        #region 切换技能动画类动画状态事件相关函数
    public virtual void ReplaceSkillBodyAnimSName(string stateName)
    {
        SkillBodyAnimStateName = stateName;
    }

    public virtual void ReplaceSkillIndiePAnimSName(string stateName)
    {
        IndiePSkillStateName = stateName;
    }

    /// <summary>
    /// After the names are stored, the skill animation is re-aimed at the next transition. From
    /// Origin or NegativeSwitch the next step is positive, and from PositiveSwitch or SwitchedState
    /// it is negative.
    /// </summary>
    public virtual void ReplaceBodySwitchAnimSName(string posSName, string negSName)
    {
        PosSwitchAnimStateName = posSName;
        NegSwitchAnimStateName = negSName;

        switch (SwitchAnimState)
        {
            case StateOfSwitchAnim.Origin:
                ReplaceSkillBodyAnimSName(PosSwitchAnimStateName);
                break;
            case StateOfSwitchAnim.PositiveSwitch:
                ReplaceSkillBodyAnimSName(NegSwitchAnimStateName);
                break;
            case StateOfSwitchAnim.SwitchedState:
                ReplaceSkillBodyAnimSName(NegSwitchAnimStateName);
                break;
            case StateOfSwitchAnim.NegativeSwitch:
                ReplaceSkillBodyAnimSName(PosSwitchAnimStateName);
                break;
            default:
                break;
        }
    }

    //外部让一个或多个技能进入释放结束状态
    public void EnterSkillEndByOutside()
    {
        // With an end-animation action, the skill ends through that action. Without one it ends at
        // once, as if the release animation had finished.
        if (PlayEndAnimActByOutSide)
        {
            PlayEndAnimActByOutSide.ReadyToExeAction();
        }
        else
        {
            OnEndSkillReleaseAnim();
        }
    }

    //在技能释放动画/或变形动画完事后的回执
    public void OnEndSkillReleaseAnim()
    {
        // Only in Origin does the body go back to idle here. In switched states the body keeps the
        // pose of its switched form.
        switch (SwitchAnimState)
        {
            case StateOfSwitchAnim.Origin:
                if (SkillBodyAnimStateName != string.Empty)
                {
                    MyBodyEqOwner.RecoverBodyAnimStateToIdle();
                }
                break;
            default:
                break;
        }
        CompleteActiveAb();
    }

    public void OnEnterPositiveSwitchAnim()
    {
        SwitchAnimState = StateOfSwitchAnim.PositiveSwitch;
        PlaySwitchAnimSFX();
    }

    public void OnExitPositiveSwitchAnim()
    {
        // The state changes before OnEndSkillReleaseAnim, so that method skips the idle reset and
        // the body stays in its switched pose.
        SwitchAnimState = StateOfSwitchAnim.SwitchedState;


        // Completing the skill lifts the in-skill bans first. The after-switch bans are then
        // placed and stay for the whole switched state.
        OnEndSkillReleaseAnim();
        if (CanWalkAfterSwitch == false)
        {
            MyPlayerOwner.BanCanMoveByGo(this.gameObject);
        }
        if (CanRotWAfterSwitch == false)
        {
            MyPlayerOwner.BanCanRotWByGo(this.gameObject);
        }
        if (CanFlipBodyAfterSwitch == false)
        {
            MyPlayerOwner.BanCanFlipBodyByGo(this.gameObject);
        }
        if (CanAtkAfterSwitch == false)
        {
            MyPlayerOwner.BanFireByGo(this.gameObject);
        }
        ExtraFuncOnEnterSwitchState();
        // The next release of this skill plays the reverse transform. With switch names A and B,
        // this sets the body skill name to B until the negative exit sets it back to A.
        ReplaceSkillBodyAnimSName(NegSwitchAnimStateName);
        // The independent-part name is only swapped when the body actually has an independent
        // part.
        if (MyBodyEqOwner.IndiePartObj)
        {
            ReplaceSkillIndiePAnimSName(IndiePartNegSwitchAnimSName);
        }
        StopSwitchAnimSFX();
    }

    public void OnEnterNegativeSwitchAnim()
    {
        SwitchAnimState = StateOfSwitchAnim.NegativeSwitch;
        PlaySwitchAnimSFX();
    }

    public void OnExitNegativeSwitchAnim()
    {
        // Origin is set first, so OnEndSkillReleaseAnim returns the body to idle whenever a skill
        // animation name is present, which the negative switch name provides here.
        SwitchAnimState = StateOfSwitchAnim.Origin;


        OnEndSkillReleaseAnim();
        // Lifts the same after-switch bans that OnExitPositiveSwitchAnim placed, under the same
        // flags and the same GameObject key.
        if (CanWalkAfterSwitch == false)
        {
            MyPlayerOwner.RecoverCanMoveByGo(this.gameObject);
        }
        if (CanRotWAfterSwitch == false)
        {
            MyPlayerOwner.RecoverRotWByGo(this.gameObject);
        }
        if (CanFlipBodyAfterSwitch == false)
        {
            MyPlayerOwner.RecoverFlipBodyByGo(this.gameObject);
        }
        if (CanAtkAfterSwitch == false)
        {
            MyPlayerOwner.RecoverCanFireByGo(this.gameObject);
        }
        ExtraFuncOnExitSwitchState();
        ReplaceSkillBodyAnimSName(PosSwitchAnimStateName);
        if (MyBodyEqOwner.IndiePartObj)
        {
            ReplaceSkillIndiePAnimSName(IndiePartPosSwitchAnimSName);
        }

        StopSwitchAnimSFX();
    }

    protected virtual void ExtraFuncOnEnterSwitchState()
    {
        // Swaps buff sets: the switched-form buffs go on and the origin buffs come off.
        // ExtraFuncOnExitSwitchState does the reverse.
        for (int i = 0; i < BuffActInSwitchedState.Count; i++)
        {
            BuffActInSwitchedState[i].ReadyToExeAction();
        }

        for (int i = 0; i < BuffActInOriginState.Count; i++)
        {
            BuffActInOriginState[i].FailureAction();
        }
    }

    protected virtual void ExtraFuncOnExitSwitchState()
    {
        for (int i = 0; i < BuffActInSwitchedState.Count; i++)
        {
            BuffActInSwitchedState[i].FailureAction();
        }

        for (int i = 0; i < BuffActInOriginState.Count; i++)
        {
            BuffActInOriginState[i].ReadyToExeAction();
        }
    }

    protected void PlaySwitchAnimSFX()
    {
        if (SwitchAnimSFXPre)
        {
            SFX_SwitchAnim = AudioManager.PlaySoundEffect(SwitchAnimSFXPre, MyBodyEqOwner.transform.position);
        }
    }

    protected void StopSwitchAnimSFX()
    {
        // Unity object test: does nothing when no switch sound is playing or it is already gone.
        if (SFX_SwitchAnim)
        {
            SFX_SwitchAnim.StopAndDespawnSFX();
            SFX_SwitchAnim = null;
        }
    }
    #endregion


    #region 技能点击条件
    //剩余能量值足够释放技能判定
    public virtual bool CheckIfHasEnoughElec()
    {
        if (IfCostElec == true)
        {
            // The cost is the fixed cost reduced by the reduction rate. With a cost of 20 and a
            // rate of 0.25, it gives 20 × 0.75 = 15, so 15 electricity passes and 14 fails.
            SkillElecCostV = ElecFixedCost;
            SkillElecCostV *= 1 - LocalElecCostVoidRate;
            if (MyPlayerOwner.ElectricityValue >= SkillElecCostV)
            {
                IfHasEnoughElec = true;
                return true;
            }
            else
            {
                IfHasEnoughElec = false;
                return false;
            }
        }
        else
        {
            // Skills that do not cost electricity report a cost of 0 and always pass this gate.
            SkillElecCostV = 0;
            IfHasEnoughElec = true;
            return true;
        }
    }


    //可以重写此方法以成功执行cost方法...如果需要对cost方法重置
    public virtual void SkillCost()
    {
        //扣除player的电力值
        if (IfCostElec == true)
        {
            // Uses the value from the last CheckIfHasEnoughElec, so a rate change between the
            // check and the release does not change the amount paid.
            MyPlayerOwner.CostElectricity(SkillElecCostV);
        }
    }

    //修改电力消耗减免比
    protected virtual void UpdateLocalElecCostVoidRate(float newRate)
    {
        // Clamped to the range 0 to 1. A rate of 1.3 becomes 1, which makes the cost 0, and -0.2
        // becomes 0, which keeps the full cost.
        if (newRate > 1)
        {
            LocalElecCostVoidRate = 1;
        }
        else if (newRate < 0)
        {
            LocalElecCostVoidRate = 0;
        }
        else
        {
            LocalElecCostVoidRate = newRate;
        }
    }

    //根据传入的技能等级改变技能等级，等级变化时调用对应等级的处理
    public virtual void UpdateAAbLvByAAbStrength(LevelOfAAb lv)
    {
        // The per-strength hook runs on every call, even when the level stays the same. The
        // per-level handlers below run only on a change.
        UpdateAAbFuncByEachAAbStrength();
        theLastAAbLv = CurAAbLevel;
        CurAAbLevel = lv;
        // The same level twice in a row, such as Lv2 then Lv2, runs ChangeAAbFuncByLv2 only once.
        if (theLastAAbLv != lv)
        {
            switch (CurAAbLevel)
            {
                case LevelOfAAb.Lv1:
                    ChangeAAbFuncByLv1();
                    break;
                case LevelOfAAb.Lv2:
                    ChangeAAbFuncByLv2();
                    break;
                case LevelOfAAb.Lv3:
                    ChangeAAbFuncByLv3();
                    break;
                default:
                    break;
            }
        }

    }

    protected virtual void UpdateAAbFuncByEachAAbStrength()
    {

    }



    protected virtual void ChangeAAbFuncByLv1()
    {

    }

    protected virtual void ChangeAAbFuncByLv2()
    {

    }

    protected virtual void ChangeAAbFuncByLv3()
    {

    }
    #endregion



    #region 技能结束行为判定相关
    public virtual void TotalCheckIfEndExtraLogicEnd()
    {
        var endLogic = false;

        // A condition that is switched off counts as met, so with both flags off the extra logic
        // ends at once.
        bool needAmLogic = true;
        if (LogicEnd_NeedNoAliveAm == true)
        {
            needAmLogic = CheckLogicEnd_AliveAmCondit();
        }

        bool indiePartLogic = true;
        if (LogicEnd_IndiePartIdleState == true)
        {
            indiePartLogic = CheckLogicEnd_IndiePartIdleState();
        }

        endLogic = (needAmLogic && indiePartLogic);

        // Only a skill waiting in its extra logic moves to NotWorking. Calls made while releasing
        // or idle change nothing.
        if (endLogic == true && SkillReleaseState == StateOfSkillRelease.InExtraSkillLogic)
        {
            SkillReleaseState = StateOfSkillRelease.NotWorking;
        }
    }

    public virtual void OnSummonedMyAm(Automata am)
    {
        // Avoids duplicates, so one summon recorded twice needs only one call-back to leave the
        // list.
        if (SummonedAliveAmList.Contains(am) == false)
        {
            SummonedAliveAmList.Add(am);
        }
    }

    public virtual void OnMyAmCalledBack(Automata am)
    {
        if (SummonedAliveAmList.Contains(am) == true)
        {
            SummonedAliveAmList.Remove(am);
        }

        // Calling back the last living summon can finish a skill that is waiting in
        // InExtraSkillLogic.
        if (LogicEnd_NeedNoAliveAm == true)
        {
            //检查是否需要逻辑结束
            TotalCheckIfEndExtraLogicEnd();
        }
    }

    protected virtual bool CheckLogicEnd_AliveAmCondit()
    {
        bool ok = true;

        if (LogicEnd_NeedNoAliveAm == true)
        {
            if (SummonedAliveAmList.Count == 0)
            {
                ok = true;
            }
            else
            {
                ok = false;
            }
        }

        return ok;
    }


    protected virtual bool CheckLogicEnd_IndiePartIdleState()
    {
        bool ok = false;
        // Returns false when the body has no independent part, as well as when the part is
        // working.
        if (MyBodyEqOwner.IndiePartObj && MyBodyEqOwner.IndiePartObj.WorkState == IndependentPartComp.StateOfWork.Idle)
        {
            ok = true;
        }

        return ok;
    }
    #endregion


    public virtual void OnPlayerEnterMachineLab()
    {

    }


    #region 取消能力释放统一函数
    public virtual void OnMyBodyEqBeUnload()
    {
        TotalFailureAbility();
    }

    public override void TotalFailureAbility()
    {
        // The shared end cleanup runs whatever the current state is, so this also starts the
        // cooldown. The state is then forced to NotWorking and skips any extra end logic.
        GeneralFuncOnSkillEnd();
        SkillReleaseState = StateOfSkillRelease.NotWorking;
        // After-switch bans exist only in SwitchedState or NegativeSwitch, so they are lifted only
        // there before the state resets to Origin.
        if (SwitchAnimState == StateOfSwitchAnim.SwitchedState || SwitchAnimState == StateOfSwitchAnim.NegativeSwitch)
        {
            if (CanWalkAfterSwitch == false)
            {
                MyPlayerOwner.RecoverCanMoveByGo(this.gameObject);
            }
            if (CanRotWAfterSwitch == false)
            {
                MyPlayerOwner.RecoverRotWByGo(this.gameObject);
            }
            if (CanFlipBodyAfterSwitch == false)
            {
                MyPlayerOwner.RecoverFlipBodyByGo(this.gameObject);
            }
            if (CanAtkAfterSwitch == false)
            {
                MyPlayerOwner.RecoverCanFireByGo(this.gameObject);
            }
        }
        SwitchAnimState = StateOfSwitchAnim.Origin;
        // Skill names go back to the positive switch only for skills that define both switch
        // names. Other skills keep their own release animation name.
        if (PosSwitchAnimStateName != string.Empty && NegSwitchAnimStateName != string.Empty)
        {
            ReplaceSkillBodyAnimSName(PosSwitchAnimStateName);
            if (MyBodyEqOwner.IndiePartObj)
            {
                ReplaceSkillIndiePAnimSName(IndiePartPosSwitchAnimSName);
            }
        }

        // Both buff sets are removed, unlike a normal switch exit, which restores the origin
        // buffs.
        for (int i = 0; i < BuffActInOriginState.Count; i++)
        {
            BuffActInOriginState[i].FailureAction();
        }

        for (int i = 0; i < BuffActInSwitchedState.Count; i++)
        {
            BuffActInSwitchedState[i].FailureAction();
        }

        // Every living summon is called back, and then the list is cleared in one step rather than
        // one entry at a time.
        for (int i = 0; i < SummonedAliveAmList.Count; i++)
        {
            SummonedAliveAmList[i].AMCalledBack();
        }
        SummonedAliveAmList.Clear();
    }
    #endregion

    #region 取命令位置相关
    //获得放在v射线上的命令位置
    protected virtual Vector3 GetCursorTargetPosByRay(Vector3 startPos, float maxDis)
    {
        SkillOrderedTargetPos = startPos;
        // The ray points from the start toward the cursor and is capped at maxDis. With a start of
        // (0,0,0), a cursor at (10,0,0) and a maxDis of 4, the target is (4,0,0), unless a
        // layer-11 collider is hit nearer.
        var rayDir = (MyPlayerOwner.MyCursorWorldPos - startPos).normalized;
        var rayRealDis = Vector3.Distance(MyPlayerOwner.MyCursorWorldPos, startPos);
        if (rayRealDis > maxDis)
        {
            rayRealDis = maxDis;
        }
        SkillOrderedTargetPos = startPos + rayDir * rayRealDis;

        RaycastHit hit;
        if (Physics.Raycast(startPos, rayDir, out hit, rayRealDis, SkillOrderPosDetectLM))
        {
            // A hit moves the target to the first surface along the ray, so the position stops in
            // front of obstacles on that layer.
            SkillOrderedTargetPos = hit.point;
        }

        return SkillOrderedTargetPos;
    }

    //命令位置  到了范围外的处理方式，再范围以外赋值position在范围去，很机械
    protected Vector3 GetCursorPosInMaxRange(float maxRange)
    {
        Vector3 cursorTargetPos;
        var cursorWorldPos = VirtualCursorManager.VCursorMngIns.GetCursorCurrentWorldPos();
        // Measured from this skill's transform and using the virtual cursor manager, not from the
        // start point that GetCursorTargetPosByRay uses.
        float worldPosCurDis = Vector3.Distance(cursorWorldPos, this.transform.position);
        if (worldPosCurDis <= maxRange)
        {
            cursorTargetPos = cursorWorldPos;
        }
        else
        {
            // Clamps onto the range circle without any raycast. With the object at the origin, a
            // cursor at (6,0,8) at distance 10 and a range of 5, the result is (3,0,4).
            var dis = cursorWorldPos - this.transform.position;
            var targetNormalize = dis.normalized;
            cursorTargetPos = this.transform.position + targetNormalize * maxRange;
        }

        return cursorTargetPos;
    }
    #endregion
}
