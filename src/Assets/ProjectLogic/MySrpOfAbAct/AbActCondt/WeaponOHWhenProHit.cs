/*
 * Mirror of the non-overheat check: passes when a player exists and the projectile that hit the
 * target was spawned with overheat.
 */
using UnityEngine;

namespace AbActCondt
{
    public class WeaponOHWhenProHit : AbActCondition
    {
        public override void CheckCondition()
        {
            base.CheckCondition();
            if (MyAbAct.MyPlayer && MyAbAct.ProWhichHitTarget && MyAbAct.ProWhichHitTarget.SpawnWithOverHeat)
            {
                IfPassCond = true;
            }
        }
    }
}
