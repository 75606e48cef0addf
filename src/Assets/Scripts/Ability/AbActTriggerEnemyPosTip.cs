/*
 * Turns on the enemy position tip through the battle info manager when executed, and turns it off
 * on failure.
 */
using UnityEngine;

using Pixeye.Unity;
public class AbActTriggerEnemyPosTip : BasicAbAction
{
    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        BattleInfoShowMng.SOEnemyPosTip();
    }


    public override void FailureAction()
    {
        base.FailureAction();
        BattleInfoShowMng.SOffEnemyPosTip();
    }

}
