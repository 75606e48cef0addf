/*
 * Animation event receiver: keyframes call these methods to move the bound UnderRoomPortal into
 * its idle or closed state.
 */
using UnityEngine;

public class URPortalAnimEvent : MonoBehaviour
{
    [HideInInspector]
    public UnderRoomPortal MyPortal;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void EnterIdleState()
    {
        MyPortal.EnterIdleState();
    }

    /// <summary>
    /// The event name differs from the portal method it calls, EnterClosedState.
    /// </summary>
    public void EnterCloseState()
    {
        MyPortal.EnterClosedState();
    }
}
