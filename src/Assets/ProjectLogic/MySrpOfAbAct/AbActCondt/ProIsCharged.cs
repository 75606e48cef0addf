/*
 * Passes when the projectile that hit the target matches NeedChargedPro: a charged projectile if
 * it is true, an uncharged one if it is false. With no such projectile, the condition fails.
 */
using UnityEngine;

namespace AbActCondt
{
    public class ProIsCharged : AbActCondition
    {
        [Tooltip("检测是否按蓄力发射物通过")]
        public bool NeedChargedPro;

        public override void CheckCondition()
        {
            base.CheckCondition();
            if (MyAbAct.ProWhichHitTarget)
            {
                IfPassCond = NeedChargedPro ? MyAbAct.ProWhichHitTarget.IsChargePro : !MyAbAct.ProWhichHitTarget.IsChargePro;
            }
            else
            {
                IfPassCond = false;
            }
        }
    }
}
