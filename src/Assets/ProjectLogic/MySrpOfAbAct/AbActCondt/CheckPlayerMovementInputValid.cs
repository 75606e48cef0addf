/*
 * Passes when the player engine mode's virtual_hvMax value reaches MinEffectiveInputValue (0.01 by
 * default), and explicitly sets IfPassCond to false otherwise.
 */
using UnityEngine;

namespace AbActCondt
{
    public class CheckPlayerMovementInputValid : AbActCondition
    {
        [Tooltip("玩家移动最小有效输入量")]
        public float MinEffectiveInputValue = .01f;
        public override void CheckCondition()
        {
            base.CheckCondition();

            if (MyAbAct.MyPlayer.EngineMode.virtual_hvMax >= MinEffectiveInputValue)
            {
                IfPassCond = true;
            }
            else
            {
                IfPassCond = false;
            }
        }
    }
}
