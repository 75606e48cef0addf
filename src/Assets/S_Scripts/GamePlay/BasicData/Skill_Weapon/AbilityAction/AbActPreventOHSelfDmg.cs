/*
 * Adds RelativePAb to the player's overheat self-damage prevention entries on execute;
 * FailureAction removes it again.
 */
using UnityEngine;

public class AbActPreventOHSelfDmg : BasicAbAction
{



    protected override void ExecuteAction()
    {
        MyPlayer.AddNewElementToPreventOHDmg(RelativePAb);
    }

    public override void FailureAction()
    {
        MyPlayer.RemoveElementOfPreventOHDmg(RelativePAb);

    }




}
