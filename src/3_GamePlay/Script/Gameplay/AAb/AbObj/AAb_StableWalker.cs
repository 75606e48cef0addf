/*
 * Provides a fortress mode whose damage-reduction buff scales with the owner's ability strength,
 * and picks the switch animation names by ability level. A strength update recomputes the rate and
 * writes it into the buff action. Only while in the switched state does it then reapply the buff
 * by failing and readying it. Entering the switch state readies the fourth listed action at level
 * 3 only, and exiting always fails it.
 */
using BodyEqAAb;
using UnityEngine;

namespace BodyEqAAb
{
    public class AAb_StableWalker : BasicBEActiveAb
    {
        [Header("Stable Walker")]

        [Tooltip("堡垒模式下 初始伤害减免率")]
        public float OriDmgVDRate = 0.35f;
        [Tooltip("每点技能强度提升的伤害减免率")]
        public float DmgVoidRateByEachStrength = 0.0012f;

        [Tooltip("伤害减免buff act")]
        public AbActAddTimelessBuff DmgVDBuffAct;

        protected float curDmgVDRate;

        protected override void ExtraFuncOnEnterSwitchState()
        {
            base.ExtraFuncOnEnterSwitchState();
            switch (CurAAbLevel)
            {
                case (LevelOfAAb.Lv3):
                    AllAbActList[3].ReadyToExeAction();
                    break;
            }

        }
        protected override void ExtraFuncOnExitSwitchState()
        {
            base.ExtraFuncOnExitSwitchState();
            AllAbActList[3].FailureAction();
        }

        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Example: strength 100 gives 0.35 + 100 × 0.0012 = 0.47.
            curDmgVDRate = OriDmgVDRate + MyPlayerOwner.CurAAbStrength * DmgVoidRateByEachStrength;

            DmgVDBuffAct.BuffEffectValue = curDmgVDRate;

            switch (SwitchAnimState)
            {
                case (StateOfSwitchAnim.SwitchedState):
                    DmgVDBuffAct.FailureAction();
                    DmgVDBuffAct.ReadyToExeAction();
                    break;
            }
        }

        protected override void ChangeAAbFuncByLv1()
        {
            ReplaceBodySwitchAnimSName("EnterFortress_Lv1", "ExitFortress");
        }

        protected override void ChangeAAbFuncByLv2()
        {
            ReplaceBodySwitchAnimSName("EnterFortress_Lv2", "ExitFortress");
        }

        protected override void ChangeAAbFuncByLv3()
        {
            ReplaceBodySwitchAnimSName("EnterFortress_Lv2", "ExitFortress");
        }

    }
}
