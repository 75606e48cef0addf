using UnityEngine;
namespace Projectile
{
    /// <summary>
    /// Lens-手雷
    /// </summary>
    public class ProjectileOfGrenaderLauncher : BasicProjectile
    {

    }
}
