using UnityEngine;

/// <summary>
/// Empty Start and Update, so this adds no movement yet.
/// </summary>
public class GizmosAct_ShellMovement : GizmosAct_BasicMovement
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
