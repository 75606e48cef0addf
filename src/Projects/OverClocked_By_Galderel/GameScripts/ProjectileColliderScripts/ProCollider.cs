/*
 * Holds a reference to a BasicProjectile and a HaveRigOnParent flag, with no behavior of its own.
 */
using UnityEngine;
using Projectile;

public class ProCollider : MonoBehaviour
{
    //碰撞器关联的子弹
    //碰撞器激活时 子弹被激活
    [Tooltip("")]public BasicProjectile RelativePro;
    
    [Tooltip("")]
    public bool HaveRigOnParent;
}
