/*
 * Passes only while the player's current weapon is in the OverHeat heat state; otherwise
 * IfPassCond keeps whatever value it had.
 */
using UnityEngine;

namespace AbActCondt
{
    public class WeaponMustOH : AbActCondition
    {
        public override void CheckCondition()
        {
            base.CheckCondition();
            if (MyAbAct.MyPlayer && MyAbAct.MyPlayer.CurrentWeapon && MyAbAct.MyPlayer.CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat)
            {
                IfPassCond = true;
            }
        }
    }
}
