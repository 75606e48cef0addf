/*
 * Surround move for the mini AC jet. Its OnDistanceTarget override does not call the base; it
 * switches the jet to its FlyingToFlag state.
 */
using UnityEngine;
using static MiniACFlyingVehicle;

public class AmMoveAction_MiniACJet_Surround : AmMoveAction_SurroundTarget
{
    protected MiniACFlyingVehicle m_RelativeMiniACJet;

    public override void OnInitFunction()
    {
        m_RelativeMiniACJet = RelativeAutomata as MiniACFlyingVehicle;
        base.OnInitFunction();

    }


    public override void OnDistanceTarget()
    {
        m_RelativeMiniACJet.ChangeJetState(FlyVehicleState.FlyingToFlag);
    }
}
