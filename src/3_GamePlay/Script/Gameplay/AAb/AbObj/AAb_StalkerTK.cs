/*
 * Extends a warp without animation. Ability strength scales the maximum warp distance, and level 3
 * passes a configured electricity cost reduction. At levels 2 and 3, completing the ability also
 * readies a buff action. The level handlers set the flag that completion reads.
 */
using BodyEqAAb;
using UnityEngine;

namespace BodyEqAAb
{
    public class AAb_StalkerTK : AAb_WarpWithoutAnim
    {
        [Header("")]
        [Tooltip("每级传送距离增加量")]
        public float DisEffectInEachLvPoint;

        protected float m_OriWarpDis;

        [Tooltip("三级消耗减少百分比")]
        public float CostReduceInLv3;

        protected float m_OriCost;

        [Tooltip("")]
        public AbActAddOneBuff AddAAbStBuff;

        protected bool m_CanAddAAbSt;




        protected override void InitOriginProp()
        {
            base.InitOriginProp();

            m_OriWarpDis = WarpAct.MaxTransportDis;

            m_OriCost = ElecFixedCost;
        }

        public override void CompleteActiveAb()
        {
            base.CompleteActiveAb();
            // This is false at level 1, so the buff is added only at levels 2 and 3.
            if (m_CanAddAAbSt)
            {
                AddAAbStBuff.ReadyToExeAction();
            }
        }

        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // The warp action gets a rate, not a distance. Example: strength 50 at 0.01 per point
            // gives 50 × 0.01 + 1 = 1.5.
            WarpAct.UpdateTransMaxDisByRate(MyPlayerOwner.CurAAbStrength * DisEffectInEachLvPoint + 1);
        }

        protected override void ChangeAAbFuncByLv1()
        {
            base.ChangeAAbFuncByLv1();
            UpdateLocalElecCostVoidRate(0);
            m_CanAddAAbSt = false;
        }

        protected override void ChangeAAbFuncByLv2()
        {
            base.ChangeAAbFuncByLv2();
            UpdateLocalElecCostVoidRate(0);
            m_CanAddAAbSt = true;
        }
        protected override void ChangeAAbFuncByLv3()
        {
            base.ChangeAAbFuncByLv3();
            UpdateLocalElecCostVoidRate(CostReduceInLv3);
            m_CanAddAAbSt = true;
        }

    }
}
