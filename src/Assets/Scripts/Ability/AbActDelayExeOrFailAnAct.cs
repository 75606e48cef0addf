/*
 * Waits a delay and then either readies another action for execution or fails it, depending on the
 * chosen mode. The delay runs as a stored coroutine, so FailureAction and SuspendAction can cancel
 * it before passing the same call on to the target action. Targets carrying this same component
 * are rejected, and the trigger type this action causes is copied from the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pixeye.Unity;

public class AbActDelayExeOrFailAnAct : BasicAbAction
{
    public enum TypeOfAct
    {
        [InspectorName("执行")]
        Execute,
        [InspectorName("停止")]
        Failure
    }

    [Header("延迟一段时间 执行/停止 一个指定的Act")]
    [Tooltip("执行还是停止")]
    public TypeOfAct ActType;

    [Tooltip("")]
    public float DelayTime = 0f;

    [Tooltip("")]
    public BasicAbAction ActToBeExe;

    protected Coroutine DelayCoro;

    protected bool IfPassLastCheck = true;

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        //時間上限
        if (DelayTime > 10f)
        {
            DelayTime = 10f;
        }
    }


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
        //结果物体不为空，并符合动作属性
        if (ActToBeExe == null)
        {
            IfPassCheck = false;
            return IfPassCheck;
        }
       
        // A target that also has this component fails the check, so one delay action cannot point
        // at another.
        var indiNewAct = ActToBeExe.GetComponent<AbActDelayExeOrFailAnAct>();
        if (indiNewAct)
        {
            IfPassCheck = false;
        }
        return IfPassCheck;
    }


    //最终的条件检测方式，确认执行动作
    protected void LastCheckCondt() {
        IfPassLastCheck = true;
        //随附情况，检测owner是否存在
        if (RelativeAb && RelativeAb.MyAvaOwner == null)
        {
            IfPassLastCheck = false;
        }
    }

    protected override void ExecuteAction()
    {
        DelayCoro = StartCoroutine(DelayExecute());
    }

    protected virtual IEnumerator DelayExecute()
    {
        // The owner check runs after the wait, so it reflects the state when the delay ends rather
        // than when execution began.
        yield return new WaitForSeconds(DelayTime);
        LastCheckCondt();
        if (IfPassLastCheck)
        {
            switch (ActType)
            {
                case TypeOfAct.Execute:
                    ActToBeExe.ReadyToExeAction();
                    
                    break;
                case TypeOfAct.Failure:
                    ActToBeExe.FailureAction();

                    break;
            }
        }


    }


    public override void FailureAction()
    {
        if (DelayCoro != null)
        {
            StopCoroutine(DelayCoro);//终止延迟
        }
        ActToBeExe.FailureAction();
    }

    public override void SuspendAction()
    {
        if (DelayCoro != null)
        {
            StopCoroutine(DelayCoro);//终止延迟
        }
        ActToBeExe.SuspendAction();
    }

}
