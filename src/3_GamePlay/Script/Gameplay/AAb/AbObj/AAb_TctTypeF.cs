/*
 * Active ability whose electricity cost reduction grows with ability strength, with extra
 * projectiles by level. From level 2, executing readies a heat wave launch. At level 3, completing
 * launches a flame ring. Before each new ring, the previously tracked ring is told to end
 * naturally, and the newly spawned one replaces it.
 */
using UnityEngine;

namespace BodyEqAAb
{
    public class AAb_TctTypeF : BasicBEActiveAb
    {
        [Header("涡轮增压F")]

        [Tooltip("每一点强度减少耗电量比率")]
        public float PerPointElecCostReduRate = 0.002f;

        [Tooltip("")]
        public AbActBodyEqLaunchPro HeatWaveAct;

        [Tooltip("")]
        public AbActBodyEqLaunchPro FlameRingAct;

        protected Projectile.BasicProjectile FlameRingPro;

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            if (CurAAbLevel >= LevelOfAAb.Lv2)
            {
                HeatWaveAct.ReadyToExeAction();
            }
        }

        public override void CompleteActiveAb()
        {
            base.CompleteActiveAb();
            if (CurAAbLevel >= LevelOfAAb.Lv3)
            {
                if (FlameRingPro)
                {
                    FlameRingPro.EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
                }
                FlameRingAct.ReadyToExeAction();
                // Read right after readying, so it holds whatever the launch action last spawned.
                FlameRingPro = FlameRingAct.SpawnedPro;
            }
        }

        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Example: strength 100 gives 100 × 0.002 = 0.2.
            float tempCostReduRate = MyPlayerOwner.CurAAbStrength * PerPointElecCostReduRate;
            UpdateLocalElecCostVoidRate(tempCostReduRate);
        }

        protected override void ChangeAAbFuncByLv1()
        {
        }

        protected override void ChangeAAbFuncByLv2()
        {
        }

        protected override void ChangeAAbFuncByLv3()
        {
        }
    }

}
