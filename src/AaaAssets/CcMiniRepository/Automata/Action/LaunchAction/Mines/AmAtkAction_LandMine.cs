/*
 * After the base class positions the projectile, this readies the linked explosion effect's
 * action.
 */
using UnityEngine;

public class AmAtkAction_LandMine : AutomataLaunchSinglePro
{
    [Tooltip("")]
    public AbActBlowPieceGizFly ExplosionEffect;
    public override void CorrectProjPosAndRot(Transform trans)
    {
        
        base.CorrectProjPosAndRot(trans);

        ExplosionEffect.ReadyToExeAction();

    }
}
