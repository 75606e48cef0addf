/*
 * Melee area attack that spawns its projectile once at init from the game manager's player
 * projectile pool and parents it to FirePos with zero local offset and rotation, so it moves with
 * the automata. End despawns it if the pool still holds it as spawned, while suspend does so only
 * when IfNeedRecycleProOnSuspended is set.
 */
using UnityEngine;

public class AutomataOnSpawnMeleeAreaAction : BasicAutomataAtkAction
{
    [Tooltip("")]
    public bool IfNeedAssignMeleeRadius;

    [Tooltip("")]
    public float ColliderRadius;

    [Tooltip("")]
    public bool IfNeedRecycleProOnSuspended;

    public override void OnInitFunction() {
        ProPool = MetalMindGameManager.GMInstance.PlayerProjectilePool;

        SpawnedProThisAtk = ProPool.Spawn(RelativePro).GetComponent<Projectile.BasicProjectile>();
        SpawnedProThisAtk.InitDataByAutomata(RelativeAutomata);
        if (IfNeedAssignMeleeRadius) {
            SpawnedProThisAtk.AssignColliderRadius(ColliderRadius);
        }
        SpawnedProThisAtk.IsMeleeAmType = true;
        SpawnedProThisAtk.transform.SetParent(RelativeAutomata.FirePos);
        SpawnedProThisAtk.transform.localPosition = Vector3.zero;
        SpawnedProThisAtk.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public override void OnEndFunction() {
        // The IsSpawned check keeps an already-despawned projectile from being despawned twice.
        if (ProPool.IsSpawned(SpawnedProThisAtk.transform)) {
            ProPool.Despawn(SpawnedProThisAtk.transform);
        }
    }

    public override void OnSuspendFunction() {
        if (IfNeedRecycleProOnSuspended) {
            if (ProPool.IsSpawned(SpawnedProThisAtk.transform)) {
                ProPool.Despawn(SpawnedProThisAtk.transform);
            }
        }
    }
}
