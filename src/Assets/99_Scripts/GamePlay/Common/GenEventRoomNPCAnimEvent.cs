/*
 * Forwards the leave-complete animation event to the linked NPC.
 */
using UnityEngine;

public class GenEventRoomNPCAnimEvent : MonoBehaviour
{
    [Tooltip("")]
    public GenEventNPC RelNPC;
    //
    public void OnLeaveComplete()
    {
        RelNPC.OnLeaveComplete();
    }
}
