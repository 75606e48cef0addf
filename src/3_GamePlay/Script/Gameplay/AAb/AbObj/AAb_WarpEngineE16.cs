/*
 * Warp ability that scales the maximum jump distance with ability strength. From level 2 it fires
 * an EMP launch when the warp starts, and at level 3 it fires it again on completion, so level 3
 * fires it twice per use.
 */
using UnityEngine;

namespace BodyEqAAb
{
    public class AAb_WarpEngineE16 : AAb_WarpWithoutAnim
    {
        [Header("WarpEngineE16")]
        [Tooltip("每一点强度提升最大跳跃距离比率")]
        public float WarpMaxDisRateByEachPoint = 0.002f;

        [Tooltip("释放EMP的act")]
        public AbActBodyEqLaunchPro EMPAct;

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            if (CurAAbLevel >= LevelOfAAb.Lv2)
            {
                EMPAct.ReadyToExeAction();
            }
        }

        public override void CompleteActiveAb()
        {
            base.CompleteActiveAb();
            if (CurAAbLevel == LevelOfAAb.Lv3)
            {
                EMPAct.ReadyToExeAction();
            }
        }

        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            float tempMaxDisRate = MyPlayerOwner.CurAAbStrength * WarpMaxDisRateByEachPoint;
            // Example: strength 50 gives 1 + 50 × 0.002 = 1.1.
            WarpAct.UpdateTransMaxDisByRate(1 + tempMaxDisRate);
        }

    }
}
