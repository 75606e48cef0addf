/*
 * Triggers the explosion of an orbital attack area from an animation event.
 */
using UnityEngine;
using Projectile;

public class OrbitalMarkProAnimEvent : ProjectileAnimEvent
{
    public void ExecuteExplosion()
    {
        (RelativeProjectile as OrbitalAttackArea).ExecuteExplode();
    }
}
