/*
 * Exposes runtime tuning as public fields: a black hole scale rate per level, a damage permit
 * granted only at level 3, and a lasting time that grows with ability strength up to a cap.
 * Activation only runs a ray from the owner toward the cursor, limited to the maximum launch
 * distance; the returned position is not kept in this class.
 */
using UnityEngine;

namespace BodyEqAAb
{//投出重力炸弹，重力炸弹生成重力黑洞
    public class AAb_GravityBreaker : BasicBEActiveAb
    {
        [Header("GravityBreaker")]
        public AbActBodyEqLaunchPro LaunchProAct;
        [Tooltip("最大投射距离")]
        public float MaxLaunchDis = 15f;
        [Tooltip("1级时黑洞半径")]
        public float OriBlackHoleRadius = 5;
        [Tooltip("2级时黑洞范围变化倍率")]
        public float ScaleRateOfLv2 = 1.5f;

        /// <summary>
        /// Written by the level hooks rather than the inspector; level 1 uses 1.0, levels 2 and 3
        /// use ScaleRateOfLv2.
        /// </summary>
        [HideInInspector]
        public float CurBlackHoleScaleRate = 1.0f;
        [HideInInspector]
        public float CurBlackHoleLastTime = 3f;
        [HideInInspector]
        public bool CauseDmgPermit = false;

        protected float OriBlackHoleLastTime = 3f;

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            GetCursorTargetPosByRay(MyBodyEqOwner.transform.position, MaxLaunchDis);
        }

        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Each 100 strength adds one more base duration: strength 100 gives 3 × 2 = 6 s,
            // strength 200 would give 9 s, which the clamp below cuts to 7 s.
            float cStrength = MyPlayerOwner.CurAAbStrength / 100;//每100强度增加 100%的持续时间
            CurBlackHoleLastTime = OriBlackHoleLastTime * (1 + (cStrength));
            CurBlackHoleLastTime = (CurBlackHoleLastTime <= 7f) ? CurBlackHoleLastTime : 7f;
        }

        protected override void ChangeAAbFuncByLv1()
        {
            CurBlackHoleScaleRate = 1.0f;
            CauseDmgPermit = false;
        }

        protected override void ChangeAAbFuncByLv2()
        {
            CurBlackHoleScaleRate = ScaleRateOfLv2;
            CauseDmgPermit = false;
        }

        protected override void ChangeAAbFuncByLv3()
        {
            CurBlackHoleScaleRate = ScaleRateOfLv2;
            CauseDmgPermit = true;
        }
    }
}
