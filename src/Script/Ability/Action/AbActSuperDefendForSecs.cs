/*
 * Opens a super-defend judging window through SuperDefendHelper for LastTime seconds. After that
 * time the timer coroutine calls FailureAction, which stops judging. IfInSDTimer blocks a new
 * execution while a window is open. InitAbActSDForSecs sets the chance and duration beforehand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbActSuperDefendForSecs : BasicAbAction
{
    [Tooltip("盾反判定协助者")]
    public SuperDefendHelper SDH;

    protected float LastTime;
    
    public void InitAbActSDForSecs(float exeChance,float lastTime)
    {
        ExecuteChance = exeChance;
        LastTime = lastTime;
    }


    protected override bool CheckSpecificExtraCond()
    {
        if (IfInSDTimer)
        {
            return false;
        }
        return true;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        SDH.StartSuperDefendJudge(MyPlayer);
        SDH.SuperDefendEvent += SDTest;

        StartCoroutine(SuperDefendTimer());
    }
    //注销事件等在FailureAction中实现
    public override void FailureAction()
    {
        base.FailureAction();
        SDH.StopSuperDefendJudge();
    }

    public override void SuspendAction()
    {
        base.SuspendAction();
        SDH.StopSuperDefendJudge();
    }

    protected bool IfInSDTimer;
    IEnumerator SuperDefendTimer()
    {
        IfInSDTimer = true;
        yield return new WaitForSeconds(LastTime);
        // FailureAction runs before the flag drops, so judging has stopped before the action can
        // execute again.
        FailureAction();
        IfInSDTimer = false;
    }

    void SDTest(Vector3 hitFromVec,Vector3 hitPos) //事件在注册后，外部调用SDH的函数
    {
    }
}
