/*
 * Its CheckCondition override does nothing and does not call the base.
 */
using UnityEngine;

namespace AbActCondt
{
    public class WeaponChargeComplete : AbActCondition
    {
        public override void CheckCondition()
        {

        }
    }
}
