/*
 * Base for hooks a projectile runs before its own Update work. InitProAction must bind RelativePro
 * first, as this class offers no other link to the projectile.
 */
using UnityEngine;

namespace Projectile
{
    /// <summary>
    /// 发射物每次Update方法工作前执行的行为
    /// </summary>
    public abstract class ProActOnUpdateBegin : MonoBehaviour
    {
        [Tooltip("该行为是否工作")]
        public bool WorkFlag = true;
        [HideInInspector] public BasicProjectile RelativePro;

        public virtual void InitProAction(BasicProjectile pro)
        {
            RelativePro = pro;
        }

        /// <summary> 发射物Update工作前执行 </summary>
        public abstract void OnUpdateBegin();
    }
}
