/*
 * Runs a trap's ability by driving a list of actions, either when called from outside or on an
 * automatic loop while the owning trap is not inactive. Each frame the loop types wait out a break
 * timer, then check every action's condition and, if all pass and the trap is active, fire every
 * action and set the trap's animator bool. AutoLoop_HasKeepTime also starts a coroutine that ends
 * the ability after the keep time. Ending or suspending clears the running flags, resets the
 * animator bool and, for loop types, re-arms the break timer, so a typical cycle is: break, run,
 * end, break again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TrapAbility
{
    public class BasicTrapAbility : BasicAbility
    {
        #region 类型型变量区
        
        // 用于判断技能的执行方式
        public enum TypeOfAbExecution {TriggerByOutside, AutoLoop_Once, AutoLoop_HasKeepTime};
        
        #endregion
        
        #region 设置型变量区

        [Tooltip("技能执行方式")] public TypeOfAbExecution AbExeType;
        
        [Tooltip("自动循环型的执行间隔时间")] public float BreakTime_AutoLoopExe = 1f;
        // 自动循环间隔时间相关
        protected bool AutoLoopBreakTimeFlag = false;
        [Tooltip("第一个间隔是否等待")] public bool IfWaitForFirstBreak = true;
        protected float passedTime_AutoLoopExe = 0;
        
        [Tooltip("AutoLoop_HasKeepTime型的持续时间")] public float KeepTime_AutoLoopHasKeepT = 3.0f;
        /// <summary>
        /// Handle to the pending auto-end coroutine, kept so a re-run can stop it and restart the
        /// keep-time window.
        /// </summary>
        protected Coroutine EndAbCoroByLoopKeepTime;
        
        [Tooltip("对应trap要播放的目标动画bool名")] public string TrapTargetAnimBName;
        
        #endregion
        
        #region 行为型变量区

        [Tooltip("")] public List<BasicAbAction> TrapActions;
        [Tooltip("")] public BasicAbAction CoreAction;
        [HideInInspector] public bool IfPassExeCondt = false;
        [HideInInspector] public bool IsAbRunning = false;
        /// <summary>
        /// Every write in this class sets it to the opposite of IsAbRunning.
        /// </summary>
        [HideInInspector] public bool NotRunningFlag = true;
        #endregion
        
        protected override void Awake()
        {
            base.Awake();
        }

        public override void AssignRelativeObj<T>(T abOwner)
        {
            AbilityTotalType = TotalTypeOfAbility.TrapAbility;
            
            base.AssignRelativeObj(abOwner);
            
            // Actions are initialised here, so this must run before any tick or execution touches
            // them.
            for (int i = 0 ; i < TrapActions.Count; i++)
            {
                TrapActions[i].TotalInitAbAction(this);
            }

            // Non-positive settings are replaced, e.g. a break of -2 becomes 0.5 and a keep time
            // of 0 becomes 1.5.
            if (BreakTime_AutoLoopExe <= 0f)
            {
                BreakTime_AutoLoopExe = 0.5f;
            }
            
            if (KeepTime_AutoLoopHasKeepT <= 0f)
            {
                KeepTime_AutoLoopHasKeepT = 1.5f;
            }

            IsAbRunning = false;
            NotRunningFlag = true;
            // If IfWaitForFirstBreak is false, the first tick after setup tries to run
            // immediately.
            AutoLoopBreakTimeFlag = IfWaitForFirstBreak;
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();
            if ((MyTrapOwner.TrapState == BasicTrap.StateOfTrap.Inactived))
            {
                return;
            }
            TrapAbInEveryTick();
        }

        protected virtual void TrapAbInEveryTick()
        {
            switch (AbExeType)
            {
                case TypeOfAbExecution.AutoLoop_Once:
                case TypeOfAbExecution.AutoLoop_HasKeepTime:
                    // While the ability is running and no break is pending, nothing happens until
                    // something ends it. If the conditions fail, the attempt repeats every frame.
                    if (AutoLoopBreakTimeFlag == false)
                    {
                        if (IsAbRunning == false)
                        {
                            ReadyToExeTrapAb();
                        }
                    }
                    else
                    {
                        passedTime_AutoLoopExe += Time.deltaTime;
                        // With a break of 1 second at 60 frames per second, about 60 ticks pass
                        // before the next run is attempted.
                        if (passedTime_AutoLoopExe >= BreakTime_AutoLoopExe)
                        {
                            AutoLoopBreakTimeFlag = false;
                            passedTime_AutoLoopExe = 0;
                        }
                        else
                        {
                            AutoLoopBreakTimeFlag = true;
                        }
                    }
                    break;
            }
        }

        protected virtual void CheckAllActCondition()
        {
            IfPassExeCondt = false;
            int _totalNum = 0;
            // Every action is checked, even after one has failed.
            for (int i = 0 ; i < TrapActions.Count; i++)
            {
                TrapActions[i].CheckExeCondition();
                if (TrapActions[i].ConditionOfExe)
                {
                    _totalNum++;
                }
            }
            // An empty action list gives 0 == 0, so it passes whenever the trap is active.
            if ((_totalNum == TrapActions.Count) && 
                (MyTrapOwner.TrapState == BasicTrap.StateOfTrap.Actived))
            {
                IfPassExeCondt = true;
            }
        }

        public virtual void ReadyToExeTrapAb()
        {
            CheckAllActCondition();
            if (IfPassExeCondt == true)
            {
                ExeTrapAb();
            }
        }

        protected virtual void ExeTrapAb()
        {
            switch (AbExeType)
            {
                case TypeOfAbExecution.AutoLoop_Once:
                case TypeOfAbExecution.AutoLoop_HasKeepTime:
                    // Re-running a loop ability suspends the current run first. Suspending also
                    // re-arms the break timer, so the next tick starts a new break.
                    if (IsAbRunning)
                    {
                        SuspendAbility();
                    }
                    break;
            }
            IsAbRunning = true;
            NotRunningFlag = false;
            
            // An empty name skips the animator.
            if (TrapTargetAnimBName != string.Empty)
            {
                MyTrapOwner.MyAnimator.SetBool(TrapTargetAnimBName, true);
            }
            
            for (int i = 0; i < TrapActions.Count; i++)
            {
                TrapActions[i].ReadyToExeAction();
            }

            switch (AbExeType)
            {
                case TypeOfAbExecution.AutoLoop_HasKeepTime:
                    // Stopping the old coroutine means only the latest run's keep time can end the
                    // ability. With a keep time of 3, ending comes 3 seconds after the last run.
                    if (EndAbCoroByLoopKeepTime != null)
                    {
                        StopCoroutine(EndAbCoroByLoopKeepTime);
                    }
                    EndAbCoroByLoopKeepTime = StartCoroutine(AutoEndAbAfterExeAb());
                    break;
            }
        }

        public virtual void EndTrapAb()
        {
            // Shared state is reset before each action gets its own FailureAction, while
            // SuspendAbility calls SuspendAction instead.
            GeneralFuncOnFailAb();
            for (int i = 0; i < TrapActions.Count; i++)
            {
                TrapActions[i].FailureAction();
            }
        }
        
        public override void SuspendAbility()
        {
            GeneralFuncOnFailAb();
            for (int i = 0; i < TrapActions.Count; i++)
            {
                TrapActions[i].SuspendAction();
            }
        }

        protected virtual void GeneralFuncOnFailAb()
        {
            IsAbRunning = false;
            NotRunningFlag = true;
            
            if (TrapTargetAnimBName != string.Empty)
            {
                MyTrapOwner.MyAnimator.SetBool(TrapTargetAnimBName, false);
            }

            switch (AbExeType)
            {
                case TypeOfAbExecution.AutoLoop_Once:
                case TypeOfAbExecution.AutoLoop_HasKeepTime:
                    // After a loop ability stops, the next run waits a full break interval.
                    AutoLoopBreakTimerAfterEndAb();
                    break;
            }
        }

        /// <summary>
        /// Fires every action with no condition check and no change to the running flags or
        /// animator.
        /// </summary>
        public void ExecuteAllAction()
        {
            for (int i = 0; i < TrapActions.Count; i++)
            {
                TrapActions[i].ReadyToExeAction();
            }
        }
        
        public bool FindAndExecute(BasicAbAction action)
        {
            // Actions can only be fired singly while the ability is running.
            if (NotRunningFlag == true)
            {
                return false;
            }
            
            if (TrapActions.Contains(action) == true)
            {
                action.ReadyToExeAction();
                return true;
            }
            else
            {
                return false; // 没找到action意味着是不对的类型
            }
        }

        public bool FindAndFailAction(BasicAbAction action)
        {
            if (TrapActions.Contains(action) == true)
            {
                // Failing the core action ends the whole ability and fails every action. Any other
                // action fails alone.
                if (action == CoreAction)
                {
                    EndTrapAb();
                }
                else
                {
                    action.FailureAction();
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        
        #region 自动循环执行型所用功能相关函数区
        
        // auto loop相关
        protected virtual IEnumerator AutoEndAbAfterExeAb()
        {
            // Ends the ability once the keep time has passed, unless ExeTrapAb stops this
            // coroutine first.
            yield return new WaitForSeconds(KeepTime_AutoLoopHasKeepT);
            EndTrapAb();
        }
        
        protected virtual void AutoLoopBreakTimerAfterEndAb()
        {
            AutoLoopBreakTimeFlag = true;
        }
        #endregion
    }
}
