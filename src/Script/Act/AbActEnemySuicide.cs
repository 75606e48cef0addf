/*
 * Calls Suicide on the owning enemy, but only when the enemy is already in the Dead state. The
 * action is marked as causing the OnOwnerDeath trigger.
 */
using UnityEngine;

public class AbActEnemySuicide : BasicAbAction
{
    //method part ---------------

    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDeath;
    }

    protected override bool CheckSpecificExtraCond()
    {
        if (MyEnemy.AvatarTotalState != BasicAvatar.TotalStateOfAvatar.Dead)
        {
            return false;

        }

        return true;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        MyEnemy.Suicide();
    }
}
