/*
 * Lets animation events resize a collider to one of several preset sizes. ChangeColliderScale
 * takes an index into NewColliderScale. It casts TargetCollider to the type named by ColliderType
 * and overwrites only the components that are not negative. If the cast does not match, nothing
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColliderSizeAnimEvent : MonoBehaviour
{
    /// <summary>
    /// This must match the real type of TargetCollider, or the cast returns null and the call does
    /// nothing.
    /// </summary>
    public enum ECOLLIDER_TYPE
    {
        Sphere,
        Box,
        Capsule,
    }
    [Tooltip("")]
    public Collider TargetCollider;
    [Tooltip("")]
    public ECOLLIDER_TYPE ColliderType;
    [Tooltip("")]
    public List<Vector3> NewColliderScale;
    //
    protected BoxCollider m_BoxCollider;
    protected CapsuleCollider m_CapsuleCollider;
    protected SphereCollider m_SphereCollider;
    //
    public void ChangeColliderScale(int index)
    {
        // index must be within NewColliderScale.
        switch (ColliderType)
        {
            case ECOLLIDER_TYPE.Box:
                m_BoxCollider = TargetCollider as BoxCollider;
                if (m_BoxCollider == null)
                {
                    return;
                }
                // For example, a size of (1,1,1) with a preset of (-1,2,-1) becomes (1,2,1).
                m_BoxCollider.size =
                    new Vector3(
                        NewColliderScale[index].x < 0f ? m_BoxCollider.size.x : NewColliderScale[index].x,
                        NewColliderScale[index].y < 0f ? m_BoxCollider.size.y : NewColliderScale[index].y,
                        NewColliderScale[index].z < 0f ? m_BoxCollider.size.z : NewColliderScale[index].z
                        );
                break;
            case ECOLLIDER_TYPE.Capsule:
                m_CapsuleCollider = TargetCollider as CapsuleCollider;
                if (m_CapsuleCollider == null)
                {
                    return;
                }
                // For capsules, x is the radius and y is the height. z is ignored.
                m_CapsuleCollider.radius = NewColliderScale[index].x < 0f ? m_CapsuleCollider.radius : NewColliderScale[index].x;
                m_CapsuleCollider.height = NewColliderScale[index].y < 0f ? m_CapsuleCollider.height : NewColliderScale[index].y;
                break;
            case ECOLLIDER_TYPE.Sphere:
                m_SphereCollider = TargetCollider as SphereCollider;
                if (m_SphereCollider == null)
                {
                    return;
                }
                // For spheres, only x is used, as the radius.
                m_SphereCollider.radius = NewColliderScale[index].x < 0f ? m_SphereCollider.radius : NewColliderScale[index].x;
                break;
            default:
                break;
        }
    }
}
