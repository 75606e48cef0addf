/*
 * Base for effects run when a projectile hits an avatar. InitProAction stores the owning
 * projectile in RelativePro, so it must run before HitAvatarFunction.
 */
using UnityEngine;

namespace Projectile
{
    /// <summary>
    /// 发射物击中角色时执行的行为（挂在发射物上，由BasicProjectile的TriggerByHit...List调用）
    /// </summary>
    public abstract class BasicProAction : MonoBehaviour
    {
        [Tooltip("该行为是否工作")]
        public bool WorkFlag = true;
        [HideInInspector] public BasicProjectile RelativePro;

        public virtual void InitProAction(BasicProjectile pro)
        {
            RelativePro = pro;
        }

        /// <summary> 发射物击中角色时执行 </summary>
        public abstract void HitAvatarFunction(BasicAvatar ba, Vector3 hitPos);
    }
}
