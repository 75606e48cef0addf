/*
 * Forwards the animation event for counting "Z" to the tutorial NPC, and skips it when no NPC is
 * linked.
 */
using UnityEngine;

public class TutorialRobNPCAnimEvent : MonoBehaviour
{
    public TutorialNPC RelNPC;
    //
    public void AddZCount()
    {
        if (RelNPC == null)
        {
            return;
        }
        RelNPC.AddupZ();
    }
}
