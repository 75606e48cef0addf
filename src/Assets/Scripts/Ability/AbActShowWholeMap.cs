/*
 * Reveals the whole map through the UI manager when executed, and on failure hides rooms not yet
 * explored.
 */
using UnityEngine;

using Pixeye.Unity;

public class AbActShowWholeMap : BasicAbAction
{
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        UIManager.UIMInstance.LMapManager.ShowWholeMap();
    }


    public override void FailureAction()
    {
        base.FailureAction();
        UIManager.UIMInstance.LMapManager.HideUnexploredRoom();
    }

}
