/*
 * Counts layer-8 trigger hits and stops plain bullets that cannot pass through by ending them
 * naturally. The hit count returns to zero when the bunker is despawned back to its pool.
 */
using UnityEngine;

public class Bunker : BreakAbleGizmos {

    [Header("掩体相关")]
    [Tooltip("可承受的攻击次数")]
    public float BunkerHp;

    protected float m_GainedDmg;

    protected override void OnTriggerEnter (Collider other) {

        if(other.gameObject.layer == 8) {
            m_GainedDmg++;

            //*****针对特定子弹的block效果
            Projectile.BasicProjectile tempPro = other.GetComponent<Projectile.BasicProjectile> ();

            // Only active bullets with neither CanThrough nor an outside pass-through permit are
            // ended; other projectiles continue.
            if (tempPro.gameObject.activeInHierarchy && tempPro.ProjectileType == Projectile.BasicProjectile.TypeOfProjectile.Bullet && !tempPro.CanThrough && !tempPro.ThroughPermitByOutside) {
                tempPro.EnterTheEndOfPro (Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
            }
        }
    }

    protected override void OnDespawned () {
        m_GainedDmg = 0f;
        base.OnDespawned ();
    }
}
