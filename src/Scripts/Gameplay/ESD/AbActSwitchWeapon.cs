/*
 * Swaps the player's current and unused weapons. It stops the current weapon firing, then polls
 * every frame until that weapon's animator is in an Idle-tagged state before calling
 * ExchangeWeapon.
 */
using UnityEngine;
using System.Collections;

public class AbActSwitchWeapon : BasicAbAction
{
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        // This overrides whatever trigger type the base method set.
        base.TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnPlayerStoreWeapon;
    }

    protected override bool CheckSpecificExtraCond()
    {
        if(MyPlayer.CurrentWeapon && MyPlayer.UnuseWeapon)
        {
            return true;
        }

        return false;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        MyPlayer.CurrentWeapon.InterruptFire();
        // While a poll is running, further executions do not start a second one.
        if(m_OnlineChecker == null)
        {
            m_OnlineChecker = StartCoroutine(Per2ChangeWeapon());
        }
    }

    protected Coroutine m_OnlineChecker;
    public IEnumerator Per2ChangeWeapon()
    {
        while (true)
        {
            // The handle is cleared before the coroutines are stopped, so a later execution can
            // start a new poll.
            if (MyPlayer.CurrentWeapon.AnimStateInfo.IsTag("Idle"))
            {
                MyPlayer.ExchangeWeapon();
                m_OnlineChecker = null;
                StopAllCoroutines();
            }
            yield return null;
        }
    }
}
