/*
 * Adds a melee projectile launch to the wire-drag dash. The launch action is readied when the dash
 * toward the destination starts and failed when that movement stops.
 */
using UnityEngine;

namespace BodyEqAAb
{
    public class AAb_Marauder : AAb_DragToDesByWire
    {
        [Header("掠夺者")]
        [Tooltip("")]
        public AbActBodyEqLaunchPro LaunchMeleeAct;

        protected override void StartToDashToDestination()
        {
            base.StartToDashToDestination();
            LaunchMeleeAct.ReadyToExeAction();
        }
        protected override void StopMovingToDest()
        {
            base.StopMovingToDest();
            LaunchMeleeAct.FailureAction();
        }

    }
}
