/*
 * Runs one configurable enemy ability. Setup clamps the cooldown and initialises the action list,
 * then ReadyToExeAbility runs ExeAbilityFunc only when every action's condition passes.
 * ExeAbilityFunc applies optional buffs, animations, facing and stopping, and can arm a
 * fixed-duration timer that Update advances. The ability leaves its running state through
 * EndAbility (normal finish) or SuspendAbility (interruption). Both fire the one-shot end event,
 * notify the behaviour-tree task and drop the buffs. BeFailedFlag is cleared on execution and set
 * by both exits, which gates ExecuteAssignedMyAct.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace EnemyAbility
{
    /// <summary>技能抽象基类</summary>
    public class BasicEnemyAbility : BasicAbility
    {
        [Header("EnemyAbility")]
        [Tooltip("对象本身目标动画状态名")]
        public string TargetBodyAnimStateName;

        [Tooltip("对象持有武器目标动画状态名")]
        public string TargetIndiWeaponAnimStateName;

        [Tooltip("技能结束时是否重新指定播放动画状态（默认回到Idle）")]
        public bool IfAssignNewAnimStateOnEnd;

        [Tooltip("结束时 本体指定动画状态名")]
        public string NewBodyAnimStateOnEnd;

        [Tooltip("结束时 独立武器指定动画状态名")]
        public string NewIndieWAnimStateOnEnd;

        [Tooltip("释放技能时是否立刻面对目标方向")]
        public bool IfForceFaceToTarget;

        [Tooltip("释放时是否需要停止移动")]
        public bool NeedStopMoving = true;

        [Tooltip("技能维持时间")]
        public float DurationTime = 1.0f;

        [Tooltip("所包含的Action")]
        public List<BasicAbAction> EnemyAbActionList = new List<BasicAbAction>();

        /// <summary>
        /// Behaviour-tree task told about the ending or interruption; null means no task is
        /// notified.
        /// </summary>
        [HideInInspector] public BehaviorDesigner.Runtime.Tasks.ExeEnemyAbility MyBtTask;

        [Tooltip("技能过程中 是否不可阻挡")]
        public bool UnStoppableDuringAb;

        /// <summary>
        /// Buff instance kept only while the ability runs, so the exit paths can remove exactly
        /// this instance and then null it.
        /// </summary>
        protected Buff m_UnstoppableBuff;

        [Tooltip("技能过程中 是否无敌")]
        public bool InvincibleDuringAb;

        protected Buff m_InvincibleBuff;

        public delegate void OnAbEndHandle();

        /// <summary>结束时触发</summary>
        public event OnAbEndHandle OnAbEndEvent;

        [Tooltip("技能是否按固定时间结束")]
        public bool IfEndByFixedTime;

        /// <summary>
        /// Armed by ExeAbilityFunc when IfEndByFixedTime is set; cleared when the timer expires or
        /// the ability is suspended.
        /// </summary>
        protected bool CheckEndTimerFlag;

        protected float passedTime;

        /// <summary>
        /// Result of the last CheckAllActCondition pass, read by ReadyToExeAbility.
        /// </summary>
        [HideInInspector] public bool IfPassExeCondt;

        /// <summary>
        /// False while a run is active; true after EndAbility or SuspendAbility, which makes
        /// ExecuteAssignedMyAct ignore requests.
        /// </summary>
        [HideInInspector] public bool BeFailedFlag;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void InitOriginProp()
        {
            base.InitOriginProp();

            // An ability with either animation state name different from string.Empty gets a
            // cooldown floor of 0.1 seconds, e.g. OriCDTime 0 becomes 0.1; the current cooldown
            // then starts equal to the original.
            if (this.TargetBodyAnimStateName != string.Empty ||
                this.TargetIndiWeaponAnimStateName != string.Empty)
            {
                if (this.OriCDTime < 0.1f)
                {
                    this.CurCDTime = 0.1f;
                    this.OriCDTime = 0.1f;
                }
            }

            this.CurCDTime = this.OriCDTime;
        }

        public override void AssignRelativeObj<T>(T abOwner)
        {
            // The total type is set before the base call runs.
            this.AbilityTotalType = BasicAbility.TotalTypeOfAbility.EnemyAbility;

            base.AssignRelativeObj(abOwner);

            // Here the 0.1 second floor applies whether or not animation names are set.
            if (this.OriCDTime < 0.1f)
            {
                this.CurCDTime = 0.1f;
                this.OriCDTime = 0.1f;
            }

            this.CurCDTime = this.OriCDTime;

            // Every action receives this ability as its owner, so actions can call back into
            // ExecuteAssignedMyAct and FailAssignedMyAct.
            for (int i = 0; i < this.EnemyAbActionList.Count; i++)
            {
                EnemyAbActionList[i].TotalInitAbAction(this);
            }
        }

        public virtual void OnMyEnemyDie()
        {
        }

        protected override void Update()
        {
            base.Update();

            if (this.IfEndByFixedTime)
            {
                this.AbContinTimer();
            }
        }

        /// <summary>
        /// Example: DurationTime 1.0 with frames of 0.4 seconds gives 0.4, 0.8, then 1.2, which is
        /// clamped to 1.0; the flag is cleared before EndAbility so the timer cannot fire twice.
        /// </summary>
        protected virtual void AbContinTimer()
        {
            if (CheckEndTimerFlag)
            {
                passedTime += Time.deltaTime;

                if (this.passedTime >= this.DurationTime)
                {
                    this.passedTime = this.DurationTime;
                    this.CheckEndTimerFlag = false;

                    this.EndAbility();
                }
            }
        }

        /// <summary>
        /// Counts actions whose condition holds and passes only when all of them do; an empty list
        /// gives 0 == 0 and therefore passes.
        /// </summary>
        protected virtual void CheckAllActCondition()
        {
            int fulfillIndex = 0;
            for (int i = 0; i < this.EnemyAbActionList.Count; i++)
            {
                this.EnemyAbActionList[i].CheckExeCondition();

                if (EnemyAbActionList[i].ConditionOfExe)
                {
                    fulfillIndex++;
                }
            }

            if (fulfillIndex == this.EnemyAbActionList.Count)
            {
                this.IfPassExeCondt = true;
            }
            else
            {
                this.IfPassExeCondt = false;
            }
        }

        public virtual void ReadyToExeAbility()
        {
            CheckAllActCondition();

            //全部满足即用
            if (this.IfPassExeCondt)
            {
                ExeAbilityFunc();
            }
        }

        /// <summary>
        /// Resetting BeFailedFlag first reopens ExecuteAssignedMyAct for this run; the timer
        /// restarts from zero each time.
        /// </summary>
        protected virtual void ExeAbilityFunc()
        {
            this.BeFailedFlag = false;

            if (this.UnStoppableDuringAb)
            {
                this.m_UnstoppableBuff = MyEnemyOwner.MakeMeUnstoppable();
            }

            if (this.InvincibleDuringAb)
            {
                this.m_InvincibleBuff = MyEnemyOwner.MakeMeInvincible();
            }

            // Animation states are played with a 0 argument.
            if (this.TargetBodyAnimStateName != string.Empty)
            {
                this.MyEnemyOwner.PlayBodyTargetAnimState(this.TargetBodyAnimStateName, 0f);
            }

            if (this.TargetIndiWeaponAnimStateName != string.Empty)
            {
                this.MyEnemyOwner.PlayIndieWeaponTargetAnimState(this.TargetIndiWeaponAnimStateName, 0f);
            }

            if (this.IfForceFaceToTarget)
            {
                MyEnemyOwner.FaceToMyTargetVec();
            }

            if (this.NeedStopMoving)
            {
                MyEnemyOwner.StopMoving();
            }

            if (this.IfEndByFixedTime)
            {
                this.CheckEndTimerFlag = true;
                this.passedTime = 0.0f;
            }
        }

        /// <summary>
        /// Ends a run normally. Order: the end event is invoked and then cleared, so each
        /// subscriber fires once per run and must subscribe again; the animation states are reset;
        /// the tree task is told; then the buffs are removed.
        /// </summary>
        public virtual void EndAbility()
        {
            this.BeFailedFlag = true;

            if (this.OnAbEndEvent != null)
            {
                this.OnAbEndEvent.Invoke();
                this.OnAbEndEvent = null;
            }

            // Without a new end state, the owner returns to its default idle state only for the
            // parts (body or independent weapon) whose target state this ability played.
            if (!this.IfAssignNewAnimStateOnEnd)
            {
                if (this.TargetBodyAnimStateName != string.Empty)
                {
                    this.MyEnemyOwner.RecoverBodyAnimToDefaultIdleState();
                }

                if (this.TargetIndiWeaponAnimStateName != string.Empty)
                {
                    this.MyEnemyOwner.RecoverIndieWAnimToDefaultIdleState();
                }
            }
            else
            {
                if (this.NewBodyAnimStateOnEnd != string.Empty)
                {
                    this.MyEnemyOwner.PlayBodyTargetAnimState(this.NewBodyAnimStateOnEnd, 0f);
                }

                if (this.NewIndieWAnimStateOnEnd != string.Empty)
                {
                    this.MyEnemyOwner.PlayIndieWeaponTargetAnimState(this.NewIndieWAnimStateOnEnd, 0f);
                }
            }

            if (this.MyBtTask != null)
            {
                //通知放置技能的节点 本技能结束
                this.MyBtTask.OnAbilityEnd();
            }

            // Buffs are removed with NaturalEnding and the field is cleared, so a second call does
            // not try to remove them again.
            if (this.m_UnstoppableBuff)
            {
                this.MyEnemyOwner.RemoveBuffByIns(this.m_UnstoppableBuff, Buff.TypeOfEnding.NaturalEnding);
                this.m_UnstoppableBuff = null;
            }

            if (this.m_InvincibleBuff)
            {
                this.MyEnemyOwner.RemoveBuffByIns(this.m_InvincibleBuff, Buff.TypeOfEnding.NaturalEnding);
                this.m_InvincibleBuff = null;
            }
        }

        /// <summary>
        /// Interrupts a run. Unlike EndAbility, it skips the animation reset when the owner
        /// IsShutDown, it calls OnAbilitySuspended on the task, and it suspends every action.
        /// </summary>
        public override void SuspendAbility()
        {
            this.BeFailedFlag = true;

            if (this.m_UnstoppableBuff)
            {
                this.MyEnemyOwner.RemoveBuffByIns(this.m_UnstoppableBuff, Buff.TypeOfEnding.NaturalEnding);
                this.m_UnstoppableBuff = null;
            }

            if (this.InvincibleDuringAb)
            {
                this.MyEnemyOwner.RemoveBuffByIns(this.m_InvincibleBuff, Buff.TypeOfEnding.NaturalEnding);
                this.m_InvincibleBuff = null;
            }

            if (this.TargetBodyAnimStateName != string.Empty)
            {
                if (!this.MyEnemyOwner.IsShutDown)
                {
                    this.MyEnemyOwner.RecoverBodyAnimToDefaultIdleState();
                }
            }

            if (this.TargetIndiWeaponAnimStateName != string.Empty)
            {
                if (!this.MyEnemyOwner.IsShutDown)
                {
                    this.MyEnemyOwner.RecoverIndieWAnimToDefaultIdleState();
                }
            }

            if (this.OnAbEndEvent != null)
            {
                this.OnAbEndEvent.Invoke();
                this.OnAbEndEvent = null;
            }

            if (this.MyBtTask != null)
            {
                //通知放置技能的节点 本技能被打断
                this.MyBtTask.OnAbilitySuspended();
            }

            for (int i = 0; i < this.EnemyAbActionList.Count; i++)
            {
                this.EnemyAbActionList[i].SuspendAction();
            }

            // Disarming the timer stops a suspended ability from later calling EndAbility through
            // AbContinTimer.
            this.CheckEndTimerFlag = false;
        }

        /// <summary>
        /// An action only runs if this ability is still active and the action belongs to its own
        /// list; any other request is dropped silently.
        /// </summary>
        public virtual void ExecuteAssignedMyAct(BasicAbAction theAct)
        {
            if (BeFailedFlag)
            {
                return;
            }

            if (!this.EnemyAbActionList.Contains(theAct))
            {
                return;
            }

            theAct.ReadyToExeAction();
        }

        /// <summary>
        /// Unlike ExecuteAssignedMyAct, failure is not gated by BeFailedFlag, so owned actions can
        /// still be failed after the ability has ended.
        /// </summary>
        public virtual void FailAssignedMyAct(BasicAbAction theAct)
        {
            if (!this.EnemyAbActionList.Contains(theAct))
            {
                return;
            }

            theAct.FailureAction();
        }
    }
}
