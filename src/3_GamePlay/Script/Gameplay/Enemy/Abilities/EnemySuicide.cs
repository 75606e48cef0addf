/*
 * Self-destruct ability that replaces the base start entirely. It makes the owner unstoppable,
 * optionally faces the target and stops moving, then triggers the owner's suicide. Suspension does
 * nothing. Ending notifies the behaviour-tree task and removes the unstoppable buff, clearing the
 * reference so it is removed only once.
 */
using UnityEngine;


namespace EnemyAbility
{
    /// <summary>
    /// 自爆
    /// </summary>
    public class EnemySuicide : BasicEnemyAbility
    {

        public override void ReadyToExeAbility()
        {
            BeFailedFlag = false;

            m_UnstoppableBuff = MyEnemyOwner.MakeMeUnstoppable();

            if (IfForceFaceToTarget)
            {
                MyEnemyOwner.FaceToMyTargetVec();
            }
            if (NeedStopMoving)
            {
                MyEnemyOwner.StopMoving();
            }
            MyEnemyOwner.Suicide();
        }

        public override void SuspendAbility()
        {
        }

        public override void EndAbility()
        {
            if (MyBtTask != null)
            {
                MyBtTask.OnAbilityEnd();
            }
            if (m_UnstoppableBuff)
            {
                MyEnemyOwner.RemoveBuffByIns(m_UnstoppableBuff, Buff.TypeOfEnding.NaturalEnding);
                m_UnstoppableBuff = null;
            }
        }
    }

}
