using UnityEngine;

/// <summary>
/// MyTPM is hidden from the inspector, so it has to be assigned in code before these events fire.
/// </summary>
public class TPMachineAnimEvent : MonoBehaviour
{
    [HideInInspector]
    public TransportMachine MyTPM;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void EnterIdleState()
    {
        MyTPM.EnterIdleState();
    }
    
    public void EnterArrivedState()
    {
        MyTPM.EnterArrivedState();
    }
}
