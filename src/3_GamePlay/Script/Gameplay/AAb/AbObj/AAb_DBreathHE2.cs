/*
 * Runs a heat-dissipation action while the active ability executes, and polls a heat condition
 * once per frame in a coroutine. When the owner holds a weapon and that condition fails, the poll
 * ends the ability from outside. Execute starts the poll and readies the action, Complete fails
 * the action, and Suspend fails it and stops the poll. The stored coroutine handle keeps at most
 * one poll running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AAb_DBreathHE2 : BasicBEActiveAb
{
    [Tooltip("执行行为的最低热量需求")]
    public float MinHeatValue;
    [Tooltip("每秒热量减少量")]
    public float DissHeatPreSec;


    [Tooltip("散热行为")]
    public AbActKeepBreakExeAct DissHeatAct;
    [Tooltip("热量条件检测")]
    public AbActCondt.AbActCondition HeatCheck;
    [Tooltip("行为终止行为")]
    public Act_BodyEqPlayTargetAnim ActEndAct;


    protected Coroutine m_OnCheckCor;





    protected override void ExecuteActiveAb()
    {
        base.ExecuteActiveAb();
        // A poll left running from an earlier execution is reused rather than doubled, because the
        // handle is cleared only when the poll is stopped.
        if (m_OnCheckCor == null)
        {
            m_OnCheckCor = StartCoroutine(OnWorkingCheck());
        }
        DissHeatAct.ReadyToExeAction();
       
    }

    public override void CompleteActiveAb()
    {
        base.CompleteActiveAb();
        DissHeatAct.FailureAction();
    }

    public override void SuspendAbility()
    {
        base.SuspendAbility();
        DissHeatAct.FailureAction();

        if (m_OnCheckCor != null)
        {
            StopCoroutine(m_OnCheckCor);
            m_OnCheckCor = null;
        }
    }

    protected IEnumerator OnWorkingCheck()
    {
        while (true)
        {
            yield return null;
            if (MyPlayerOwner.CurrentWeapon)
            {
                if (!HeatCheck.IfPassCond)
                {
                    EnterSkillEndByOutside();
                    DissHeatAct.FailureAction();
                    if (m_OnCheckCor != null)
                    {
                        StopCoroutine(m_OnCheckCor);
                        m_OnCheckCor = null;
                    }
                }

            }
        }

    }
}
