/*
 * Base for gizmo behaviour scripts; Awake finds the BasicGizmos on the same GameObject, leaving it
 * null if none exists.
 */
using UnityEngine;

/// <summary>
/// Gizmos行为脚本的基类，挂在Gizmos物体上，RelativeGizmos为所属的Gizmos
/// </summary>
public class BasicGizmosAction : MonoBehaviour
{
    [HideInInspector] public BasicGizmos RelativeGizmos;

    protected virtual void Awake()
    {
        RelativeGizmos = GetComponent<BasicGizmos>();
    }
}
