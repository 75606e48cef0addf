/*
 * Relays launcher animation events to the land-mine automaton and its move module, covering the
 * spider transformation and mine setting.
 */
using UnityEngine;

public class LMLauncherAnimEvent : AutomataAnimEvent
{
    [Tooltip("关联无人机移动模块")]
    public AmMoveAction_LandMine RelMoveAct;
    [Tooltip("")]
    public LandMineAM RelLMAM;
    //
    public void CompleteToSpider()
    {
        RelMoveAct.ChangeMovement();
        // The transform flag is cleared after the movement switch so the animation does not run
        // again.
        RelLMAM.AmAnimator.SetBool("Transform", false);
    }
    //
    public void BeginToSetMine()
    {
        RelLMAM.BeginToShowRange();
    }
    //
    public void SetMineComplete()
    {
        RelLMAM.OnMoveEnd();
    }
}
