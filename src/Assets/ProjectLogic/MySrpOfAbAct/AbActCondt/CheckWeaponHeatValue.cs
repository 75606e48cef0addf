/*
 * Compares the player's current weapon heat with TargetValue using a strict greater-than or
 * less-than and assigns the result to IfPassCond. When the action, the player or the weapon is
 * missing, the flag is left untouched.
 */
using UnityEngine;

namespace AbActCondt
{
    public class CheckWeaponHeatValue : AbActCondition
    {
        public enum CheckType { Bigger, Less}
        [Tooltip("目标数值")]
        public float TargetValue;

        [Tooltip("对比方式")]
        public CheckType CheckFunc;

        public override void CheckCondition()
        {
            base.CheckCondition();
            switch (CheckFunc)
            {
                case CheckType.Bigger:
                    if (MyAbAct && MyAbAct.MyPlayer && MyAbAct.MyPlayer.CurrentWeapon)
                    {
                        // Strict comparison: heat exactly equal to TargetValue fails both Bigger
                        // and Less.
                        IfPassCond = MyAbAct.MyPlayer.CurrentWeapon.CurHeatValue > TargetValue;
                    }
                    break;

                case CheckType.Less:
                    if (MyAbAct && MyAbAct.MyPlayer && MyAbAct.MyPlayer.CurrentWeapon)
                    {
                        IfPassCond = MyAbAct.MyPlayer.CurrentWeapon.CurHeatValue < TargetValue;
                    }
                    break;
            }
        }
    }
}
