using System.Collections.Generic;
using System.Linq;
using VIDE_Data;

namespace MetalMindStart
{
    // The NPCs' dialogues, as the VIDE assets of the project hold them, each under the name that its NPC's VIDE_Assign
    // gives: the nodes the scripts start at (overrideStartNode), the choices, and the action nodes that call the game's
    // steps. The lines are plain placeholders.
    public static partial class Dialogues
    {
        public static void Register()
        {
            Lab();
            Rooms();
            Tutorial();
        }

        // Each part of the game gives its NPCs' dialogues in a file of its own (Dialogues.<part>.cs).
        static partial void Lab();
        static partial void Rooms();
        static partial void Tutorial();

        // A line of the NPC, going on to the next node (-1: the end).
        static VD.NodeData Say(string talker, string line, int next) =>
            new VD.NodeData { tag = talker, comments = new[] { line }, nextNodes = new[] { next } };

        // A node that calls the method on the scripts of the object named (the dialogue's own when empty), then goes on.
        static VD.NodeData Act(string method, int next, string onObject = "") =>
            new VD.NodeData { actionMethod = method, actionObject = onObject, nextNodes = new[] { next } };

        // The player's choice: his lines, each going on to its node.
        static VD.NodeData Choose(params (string line, int next)[] choices) =>
            new VD.NodeData { isPlayer = true, comments = choices.Select(c => c.line).ToArray(), nextNodes = choices.Select(c => c.next).ToArray() };
    }
}
