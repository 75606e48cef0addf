/*
 * Launch action for a warden pillar that reshapes each launched projectile. It raises the
 * projectile's damage by the warden's current damage-up rate and sets the sprite and box collider
 * widths to RelativeDis. It then stores the projectile on the pillar.
 */
using System;
using UnityEngine;

public class AmAtkAction_WardenPillar : AutomataLaunchSinglePro
{
    [HideInInspector]
    public Single RelativeDis;

    [HideInInspector]
    public WardenPillar RelWardenPillar;

    public override void OnInitFunction()
    {
        base.OnInitFunction();
        RelWardenPillar = RelativeAutomata as WardenPillar;
    }

    //发射函数
    public override void LaunchPro()
    {
        base.LaunchPro();
        SpawnedProThisAtk.UpdateProDmgByRate(Projectile.BasicProjectile.TypeOfProExtraRate.Increase, RelWardenPillar.WardenAAb.CurrentDmgUpRate);
        SpawnedProThisAtk.MySpriteRenderer.size = new Vector2(RelativeDis * 1, 1);
        SpawnedProThisAtk.MyNormalCollider.GetComponent<BoxCollider>().size = new Vector2(RelativeDis, 0.5f);
        RelWardenPillar.RelativeCurrentPro = SpawnedProThisAtk;

    }

}
