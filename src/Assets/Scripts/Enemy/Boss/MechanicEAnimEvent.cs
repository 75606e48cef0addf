/*
 * Maps animation events to two abilities. Turret placement runs action 0 for the effect, then
 * action 1 for the placement, then ends the ability, while a death event readies the first action
 * of a separate EMP ability.
 */
using UnityEngine;

public class MechanicEAnimEvent : EnemyAnimEvent
{
    [Tooltip("放置炮台技能")]
    public EnemyAbility.BasicEnemyAbility PlaceTurretAb;
    [Tooltip("死亡时释放Pro技能")]
    public EnemyAbility.BasicEnemyAbility DeathEMPAb;

    public void SpawnTurretEffect()
    {
        PlaceTurretAb.ExecuteAssignedMyAct(PlaceTurretAb.EnemyAbActionList[0]);
    }

    public void OnPlaceTurret()
    {
        PlaceTurretAb.ExecuteAssignedMyAct(PlaceTurretAb.EnemyAbActionList[1]);
    }


    public void OnEndPlaceTurret()
    {
        PlaceTurretAb.EndAbility();
    }

    public void TriggerDeathEMP()
    {
        DeathEMPAb.EnemyAbActionList[0].ReadyToExeAction();
    }
}
