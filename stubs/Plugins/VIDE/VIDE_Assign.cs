// Replaces VIDE Dialogues' VIDE_Assign component: a small working replacement naming the dialogue of its object, and
// holding the dialogue's start node that src/ sets.
using UnityEngine;

public class VIDE_Assign : MonoBehaviour
{
    // The name of the dialogue, under which VD.Dialogues holds its nodes.
    public string assignedDialogue = "";
    // The node a dialogue begins at instead of its first one; -1 when not overridden.
    public int overrideStartNode = -1;
}
