/*
 * Base for effects run when a projectile strikes a breakable bunker. InitProAction stores the
 * owning projectile in RelativePro, so it must be called before HitBunkerFunction.
 */
using UnityEngine;

namespace Projectile
{
    /// <summary>
    /// 发射物击中掩体时执行的行为（由BasicProjectile.TriggerActionByHitBunker调用）
    /// </summary>
    public abstract class BasicProHitBunkerAction : MonoBehaviour
    {
        [Tooltip("该行为是否工作")]
        public bool WorkFlag = true;
        [HideInInspector] public BasicProjectile RelativePro;

        public virtual void InitProAction(BasicProjectile pro)
        {
            RelativePro = pro;
        }

        /// <summary> 发射物击中掩体时执行 </summary>
        /// <param name="bunker">被击中的掩体</param>
        /// <param name="hitPos">击中位置</param>
        /// <param name="sortOrder">发射物当前的渲染层级</param>
        public abstract void HitBunkerFunction(IBreakableObj bunker, Vector3 hitPos, int sortOrder);
    }
}
