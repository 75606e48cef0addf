/*
 * Empty MonoBehaviour base for gizmo movement actions; it has no behaviour yet.
 */
using UnityEngine;

public class GizmosAct_BasicMovement : MonoBehaviour
{
    public GizmosAct_BasicMovement()
    {
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
