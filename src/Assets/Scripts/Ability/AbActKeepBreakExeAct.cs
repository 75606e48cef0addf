/*
 * Repeatedly readies a target action with a pause between runs, stopping after a duration, after a
 * target run count, or, in the outside-controlled mode, only when stopped from outside.
 * ExecuteAction resets the counters, starts a timer coroutine in the timed mode, then starts the
 * loop coroutine; the loop re-evaluates its continue flag after each run and calls CompleteAction
 * when it exits. Failure and suspension stop every coroutine on this component and forward the
 * call to the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pixeye.Unity;
public class AbActKeepBreakExeAct : BasicAbAction
{
    public enum TypeOfWork
    {
        [InspectorName("直到持续时间耗完")]
        UntilTimeUp,
        [InspectorName("直到运行到目标符合要求的次数")]
        UntilTargetNum,
        [InspectorName("外部控制")]
        ControlByOutside
    }

    [Header("持续 间歇性地执行一个act")]
    [Tooltip("运行方式")]
    public TypeOfWork WorkType;

    [Tooltip("持续时间")]
    public float ContinTime;

    protected int executedTimes;

    [Tooltip("目标执行次数")]
    public int TargetExeNum = 1;

    [Tooltip("间歇时间")]
    public float BreakTime;

    [Tooltip("是否随机间歇时间")]
    public bool IfRandomBreakTime;

    [Tooltip("")]
    public float MinBreakTime;

    [Tooltip("")]
    public float MaxBreakTime;

    protected float curBreakTime;

    [Tooltip("")]
    public BasicAbAction ActToBeExe;

    protected Coroutine BreakExeCoro;

    protected bool InContinTime;

    protected Coroutine TimerCoro;

    protected bool KeepExeCondition;


    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        //结果物体不为空的情况下，直接把结果物体的配置赋给此动作
        if (ActToBeExe)
        {
            TriggerTypeActWillDirectCause = ActToBeExe.TriggerTypeActWillDirectCause;
        }

    }


    protected override bool CheckSpecificExtraCond()
    {
        bool IfPassCheck = true;
        //执行次数检查
        if (TargetExeNum < 1)
        {
            // Run counts below 1 are raised to 1, so the count mode always performs at least one
            // run.
            TargetExeNum = 1;
        }
        //结果物体不为空，并符合动作属性
        if (ActToBeExe == null)
        {
            IfPassCheck = false;
            return IfPassCheck;
        }
        // Targets that are themselves delay or repeat actions fail the check, so these wrappers
        // cannot be nested inside this one.
        var indiPreAct = ActToBeExe.GetComponent<AbActDelayExeOrFailAnAct>();
        var indiNewAct = ActToBeExe.GetComponent<AbActKeepBreakExeAct>();
        if (indiPreAct || indiNewAct )
        {

            IfPassCheck = false;
        }

        return IfPassCheck;
    }


    protected override void ExecuteAction()
    {
        // Stops the loop and timer of any earlier execution before the counters are reset, so a
        // re-execution restarts instead of running beside the old loop.
        StopAllCoroutines();

        //初始化
        KeepExeCondition = true;
        executedTimes = 0;
        InContinTime = true;
        UpdateKeepExeCondition();
        //不同工作方式，开计时等
        switch (WorkType)
        {
            case TypeOfWork.UntilTimeUp:
                TimerCoro = StartCoroutine(Timer());
                break;
            case TypeOfWork.UntilTargetNum:

                break;
        }

        //开始执行间歇持续循环，此过程中检测执行条件
        BreakExeCoro = StartCoroutine(ContinBreakExeAct());

    }


    //更新循环条件
    protected void UpdateKeepExeCondition()
    {
        switch (WorkType)
        {
            case TypeOfWork.UntilTimeUp:
                KeepExeCondition = InContinTime;
                break;
            case TypeOfWork.UntilTargetNum:
                // Example with TargetExeNum 3: the count reaches 1, 2 and then 3, at which point
                // this sets the flag false, so the loop exits after the following wait having run
                // three times.
                if (executedTimes < TargetExeNum)
                {
                    KeepExeCondition = true;
                }
                else
                {
                    KeepExeCondition = false;
                }
                break;
        }

    }



    //间歇循环执行act
    protected IEnumerator ContinBreakExeAct()
    {
        // In the timed mode the flag is copied before each wait, so if the time runs out during a
        // pause one further run still happens.
        while (KeepExeCondition)
        {
            //执行act
            ActToBeExe.ReadyToExeAction();

            //更新间歇时间
            if (IfRandomBreakTime)
            {
                curBreakTime = Random.Range(MinBreakTime, MaxBreakTime);
            }
            else
            {
                curBreakTime = BreakTime;
            }
            //最低时长约束
            curBreakTime = curBreakTime < 0.05f ? 0.05f : curBreakTime;


            //执行过数加一
            executedTimes++;
            //重新检测条件
            UpdateKeepExeCondition();
            yield return new WaitForSeconds(curBreakTime);
        }
        //break循环，执行complete
        CompleteAction();

    }

    protected IEnumerator Timer()
    {
        InContinTime = true;
        yield return new WaitForSeconds(ContinTime);
        InContinTime = false;
    }


    public override void CompleteAction()
    {
        base.CompleteAction();
        StopAllCoroutines();
    }

    public override void FailureAction()
    {
        StopAllCoroutines();
        ActToBeExe.FailureAction();
    }

    public override void SuspendAction()
    {
        StopAllCoroutines();
        ActToBeExe.SuspendAction();
    }







}
