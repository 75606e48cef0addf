using System.Collections.Generic;
using VIDE_Data;

namespace MetalMindStart
{
    // Hank's dialogue: the nodes that the tutorial starts at (TutorialManager, TutorialNPC, the tutorial rooms), and the
    // action nodes of the tutorial's steps that only his talk calls (on the tutorial's manager).
    public static partial class Dialogues
    {
        static partial void Tutorial()
        {
            const string Tutor = "TutorialManager";
            VD.Dialogues["Hank"] = new List<VD.NodeData>
            {
                Say("Hank", "Wake up, pilot. I'm Hank.", 2),                                     // 0: the greeting
                Say("Hank", "Back again, pilot?", 8),                                           // 1: the greeting once the tutorial is done
                Act("PhaseStartTalk_BaseIntro", -1, Tutor),                                      // 2
                Say("Hank", "This mech is yours now. Read about it first.", 4),                  // 3: the intro
                Act("ShowTutorBook_BaseIntro", -1, Tutor),                                       // 4
                Say("Hank", "Good. Your guns are in the warehouse next door.", 6),               // 5: the book closed
                Act("LetPlayerGoOn", -1, Tutor),                                                 // 6
                Say("Hank", "The boxes dropped two guns. Take both.", -1),                       // 7: in the warehouse
                Choose(("Train me again.", 2), ("I know it all.", 6)),                           // 8
                Say("Hank", "Now fit them in the lab next door.", -1),                           // 9: both guns taken
                Say("Hank", "Back in the lab: fit the armour and the core.", -1),                // 10: transported to the lab
                Say("Hank", "...", -1),                                                          // 11
                Say("Hank", "This is the lab. Fit both guns at its machine.", -1),               // 12: in the lab
                Say("Hank", "Both guns first, pilot.", -1),                                      // 13: left the lab without them
                Say("Hank", "Both guns fitted. On to the range.", -1),                           // 14
                Say("Hank", "Shoot down the targets. Read this first.", 18),                     // 15: in the range
                Say("Hank", "All targets down! Take the armour and the core.", 20),              // 16: the first fight won
                Say("Hank", "Now open the map and transfer to the lab.", 22),                    // 17: armour and core taken
                Act("ShowTutorBook_Weapon", -1, Tutor),                                          // 18
                Say("Hank", "You fell. Back to the range and try again.", -1),                   // 19: the first fight failed
                Act("DropArmorAndCoreLootBox", -1, Tutor),                                       // 20
                Say("Hank", "Need the book again?", 23),                                         // 21: when spoken to
                Act("ShowTutorBook_Transport", -1, Tutor),                                       // 22
                Choose(("Show me the book.", 24), ("No, thanks.", -1)),                          // 23
                Act("AloneShowTutorialBook", -1, Tutor),                                         // 24
                Say("Hank", "Armour and core on. Back to the range.", -1),                       // 25
                Say("Hank", "Well done. Here is an engine.", 30),                                // 26: the second fight won
                Say("Hank", "Let's change your gear.", -1),                                      // 27
                Say("Hank", "Fit the engine in the lab.", -1),                                   // 28: the engine taken
                Say("Hank", "Engine fitted. Now the real test.", 33),                            // 29
                Act("DropEngineLootBox", -1, Tutor),                                             // 30
                Say("Hank", "A ray comes behind you: reach the end before it.", 34),             // 31: in the trap room
                Say("Hank", "Ready? Run!", 35),                                                  // 32: the book closed
                Act("TransportToTrapRoom", -1, Tutor),                                           // 33
                Act("ShowTutorBook_Engine", -1, Tutor),                                          // 34
                Act("StartTrapRoomTask", -1, Tutor),                                             // 35
                Say("Hank", "The ray caught you. Once more.", 32),                               // 36: the ray won
                Say("Hank", "You made it! The training is over.", -1),                           // 37: the end
                Say("Hank", "...", -1),                                                          // 38
                Say("Hank", "You fell. Back to the range and try again.", -1),                   // 39: the second fight failed
            };
        }
    }
}
