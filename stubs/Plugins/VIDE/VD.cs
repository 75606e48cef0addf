// Replaces VIDE Dialogues' VD runtime (namespace VIDE_Data): a small working replacement of the dialogue state that
// src/ drives (begin, next, end, current node, node-change and end events). A dialogue's nodes are
// held in VD.Dialogues per VIDE_Assign; the VIDE editor's dialogue files are not read.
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
        }

        public delegate void NodeChange(NodeData data);
        public static event NodeChange OnNodeChange;
        public static event NodeChange OnEnd;

        public static readonly Dictionary<VIDE_Assign, List<NodeData>> Dialogues = new Dictionary<VIDE_Assign, List<NodeData>>();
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
            int next = index < nodeData.nextNodes.Length ? nodeData.nextNodes[index] : -1;
            if (next < 0) OnEnd?.Invoke(nodeData);
            else GoTo(next);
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
            if (!Dialogues.TryGetValue(assigned, out List<NodeData> nodes) || node >= nodes.Count)
            {
                nodeData = new NodeData();
                OnEnd?.Invoke(nodeData);
                return;
            }
            nodeData = nodes[node];
            nodeData.commentIndex = 0;
            OnNodeChange?.Invoke(nodeData);
        }
    }
}
