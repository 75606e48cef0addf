/*
 * Two-dash enemy attack. The first dash records its direction, and the second turns from that
 * direction toward the target by a partly random angle. The two dashes are triggered by separate
 * public calls. The first must run before the second for the stored direction to be current;
 * otherwise the default right vector is used.
 */
using UnityEngine;

namespace EnemyAbility
{
    public class DoubleSwingDash : BasicEnemyAbility
    {
        [Header("2连挥击")]

        [Tooltip("第一次Dash Act")]
        public AbActDashOnce DashAct01;

        [Tooltip("第二次Dash Act")]
        public AbActDashOnce DashAct02;

        [Tooltip("第二次Dash偏转基础比率")]
        public float SecondDashTurnRate = 0.6f;

        protected Vector3 FirstDashVec = Vector3.right;

        protected Vector3 SecondDashVec;
        protected float FinalOffsetAngle;



        public void FirstDash()
        {
            DashAct01.ReadyToExeAction();
            FirstDashVec = DashAct01.TheDashVec;
        }

        public void SecondDash()
        {
            Vector3 tempToTargetVec = (MyEnemyOwner.TargetAvatar.transform.position - MyEnemyOwner.transform.position).normalized;
            int tempCrossZValSign = 1;

            tempCrossZValSign = Vector3.Cross(FirstDashVec, tempToTargetVec).z > 0 ? -1 : 1;

            float tempOriFirstToSecAngle = Vector3.Angle(FirstDashVec, tempToTargetVec);
            if (tempOriFirstToSecAngle < 120f)
            {
                // Example: a 100° gap gives a turn of 65° to 100°. Gaps of 120° or more are capped
                // at 120°.
                FinalOffsetAngle = tempOriFirstToSecAngle * Random.Range(0.65f, 1f);
            }
            else
            {
                FinalOffsetAngle = 120f;
            }

            SecondDashVec = Quaternion.AngleAxis(FinalOffsetAngle * tempCrossZValSign, -Vector3.forward) * FirstDashVec;

            DashAct02.AssignTheDashVec(SecondDashVec);
            DashAct02.ReadyToExeAction();
        }

    }
}
