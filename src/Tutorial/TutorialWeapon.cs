/*
 * Weapon.BasicWeapon subclass whose overheat and open-animation overrides only call the base
 * versions.
 */
using UnityEngine;

public class TutorialWeapon : Weapon.BasicWeapon
{
    protected override void FuncOnEnterOverHeat()
    {
        base.FuncOnEnterOverHeat();
    }

    public override void ExitOpenAnimation()
    {
        base.ExitOpenAnimation();
    }
}
