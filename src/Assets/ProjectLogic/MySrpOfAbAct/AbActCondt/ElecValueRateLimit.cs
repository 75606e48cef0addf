/*
 * Passes when the player owner's electricity, taken as a fraction of the core mode's
 * ExtraElecMaxLim, is at or above (HigherThan) or at or below (LowerThan) RateOfElec. A failed
 * comparison leaves IfPassCond unchanged.
 */
using UnityEngine;

namespace AbActCondt
{
    public class ElecValueRateLimit : AbActCondition
    {
        public enum TypeOfLim {HigherThan,LowerThan}
        [Header("电力值必须高于/低于 某个百分比")]
        [Tooltip("限制方式")]
        public TypeOfLim LimType;
        [Tooltip("")]
        public float RateOfElec;

        public override void CheckCondition()
        {
            base.CheckCondition();

            // Example: 30 electricity over a limit of 120 gives 0.25, so HigherThan with a
            // RateOfElec of 0.2 passes.
            float _elecRate = MyPAb.MyPlayerOwner.ElectricityValue / MyPAb.MyPlayerOwner.CoreMode.ExtraElecMaxLim;

            switch (LimType)
            {
                case TypeOfLim.HigherThan:
                    if(_elecRate >= RateOfElec)
                    {
                        IfPassCond = true;
                    }
                    break;

                case TypeOfLim.LowerThan:
                    if(_elecRate <= RateOfElec)
                    {
                        IfPassCond = true;
                    }
                    break;
            }
        }
    }
}
