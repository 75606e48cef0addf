using System.Collections.Generic;
using VIDE_Data;

namespace MetalMindStart
{
    // The born place's lab NPCs' dialogues.
    public static partial class Dialogues
    {
        static partial void Lab()
        {
            // the gear unlocker: a word, then the unlock panel of the locked gear
            VD.Dialogues["UnlockGearNPC"] = new List<VD.NodeData>
            {
                Say("Engineer", "Emblems open the locked gear to the drops.", 1),
                Act("ShowUnlockPanel", -1),
            };
            // the talent unlocker: a word, then the unlock panel of the advanced talents
            VD.Dialogues["UnlockTalentNPC"] = new List<VD.NodeData>
            {
                Say("Researcher", "Emblems teach the mech new talents.", 1),
                Act("ShowUnlockPanel", -1),
            };
        }
    }
}
