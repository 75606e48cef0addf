/*
 * Declares a projectile type that adds nothing to BasicProjectile.
 */
using UnityEngine;

public class CrossFirePro : Projectile.BasicProjectile
{
}
