/*
 * Enemy ability that makes every other living enemy in the owner's room take the owner's current
 * target. On suspension it recycles effects through the owner's animation-event component.
 */
using UnityEngine;

namespace EnemyAbility
{
    public class EnemyAbility_AlterOther : BasicEnemyAbility
    {
        [HideInInspector]
        public Transform SpawnedAlterEffect01;
        [HideInInspector]
        public Transform SpawnedAlterEffect02;

        public void ExecuteAlter()
        {
            // Without a room there is no enemy list to alter, so nothing happens.
            if (MyEnemyOwner.RelativeDungRoom)
            {
                foreach (Enemy zEnemy in MyEnemyOwner.RelativeDungRoom.CurRoomAliveEnemyList)
                {
                    if (zEnemy != MyEnemyOwner)
                    {
                        zEnemy.ForceToGetAvaAsTarget(MyEnemyOwner.TargetAvatar);
                    }
                }
            }
        }

        public override void SuspendAbility()
        {
            base.SuspendAbility();
            MyEnemyOwner.EnemyAnimEvent.GetComponent<Monitor01AnimEvent>().RecycleAllEffect();
        }

    }
}
