// Replaces VIDE Dialogues' VD runtime (namespace VIDE_Data): a small working replacement of the dialogue state that
// src/ drives (begin, next, end, current node, node-change and end events). A dialogue is a list of nodes held in
// VD.Dialogues under its name, which a VIDE_Assign names; the start gives the game's dialogues, the VIDE editor's files
// are not read, and their languages are the editor's: SetCurrentLanguage changes no text here.
using System.Collections.Generic;
using UnityEngine;

namespace VIDE_Data
{
    public static class VD
    {
        public class NodeData
        {
            public bool isPlayer;
            public string[] comments = new string[0];
            public int commentIndex;
            public string tag = "";
            public Sprite sprite;
            // Node that each comment leads to; -1 (or none) ends the dialogue.
            public int[] nextNodes = new int[0];
            // An action node: it calls this method on the scripts of the object named actionObject (the dialogue's own
            // object when empty), then goes on to its first next node without showing anything.
            public string actionMethod = "";
            public string actionObject = "";
        }

        public delegate void NodeChange(NodeData data);
        public static event NodeChange OnNodeChange;
        public static event NodeChange OnEnd;

        public static readonly Dictionary<string, List<NodeData>> Dialogues = new Dictionary<string, List<NodeData>>();
        public static bool isActive { get; private set; }
        public static NodeData nodeData { get; private set; }
        public static VIDE_Assign assigned { get; private set; }

        public static void BeginDialogue(VIDE_Assign diagToLoad)
        {
            assigned = diagToLoad;
            isActive = true;
            GoTo(diagToLoad.overrideStartNode < 0 ? 0 : diagToLoad.overrideStartNode);
        }

        public static void Next()
        {
            if (!isActive) return;
            int index = nodeData.commentIndex;
            if (!nodeData.isPlayer && index + 1 < nodeData.comments.Length)
            {
                nodeData.commentIndex++;
                OnNodeChange?.Invoke(nodeData);
                return;
            }
            GoTo(index < nodeData.nextNodes.Length ? nodeData.nextNodes[index] : -1);
        }

        public static void EndDialogue()
        {
            isActive = false;
            nodeData = null;
            assigned = null;
        }

        public static void SetCurrentLanguage(string language) { }

        static void GoTo(int node)
        {
            VIDE_Assign dialogue = assigned;
            if (node < 0 || !Dialogues.TryGetValue(dialogue.assignedDialogue, out List<NodeData> nodes) || node >= nodes.Count)
            {
                nodeData = nodeData ?? new NodeData();
                OnEnd?.Invoke(nodeData);
                return;
            }
            nodeData = nodes[node];
            nodeData.commentIndex = 0;
            if (nodeData.actionMethod == "")
            {
                OnNodeChange?.Invoke(nodeData);
                return;
            }
            GameObject target = nodeData.actionObject == "" ? dialogue.gameObject
                : System.Array.Find(Object.FindObjectsOfType<MonoBehaviour>(), mb => mb.name == nodeData.actionObject)?.gameObject;
            NodeData action = nodeData;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) PlayerLoop.CallMessage(mb, action.actionMethod);
            if (isActive && assigned == dialogue && nodeData == action) GoTo(action.nextNodes.Length > 0 ? action.nextNodes[0] : -1);
        }
    }
}
