using UnityEngine;
using static MetalMindStart.Inspector;
using static MetalMindStart.MainLevel;
using static MetalMindStart.Rooms;

namespace MetalMindStart
{
    // The tutorial: its level, as the generator's inspector holds it, and Hank.
    public static class Tutorial
    {
        // The tutorial level as the generator's inspector holds it: its five rooms in a row from (0,0), each with a place
        // for Hank to stand and a transport machine; Hank's prefab is the tutorial manager's.
        public static void TutorialLevel(MMDungeonGenerator gen, TutorialManager tutorial)
        {
            T Place<T>() where T : BasicTutorialRoom
            {
                var room = Room<T>(DungeonRoom.ClassOfRoom.TutorialRoom);
                room.TutoNPCStandPosList.Add(Child("HankStand", room.transform).transform);
                room.MyTPM = Transporter(room, "TPM");
                gen.TutorialRoomInfoList.Add(new MMDungeonGenerator.TutorialRoomInfo { RoomPrefab = room.gameObject, Coordinate = new Vector2Int(gen.TutorialRoomInfoList.Count, 0) });
                return room;
            }
            var pre = Place<TutorialPreRoom>();
            pre.ExitArea = Entrance(pre, "ExitArea", LevelEntranceTriggerArea.TargetLevelOfEnter.BornPlace, new Vector3(-4f, 0f, 0f));
            pre.PlayerStopPos.localPosition = new Vector3(3f, 0f, 0f); // the player walks in from its entry
            pre.TutorialGuideBrickList.Add(Part<EffectAnimObj>(pre, "GuideBrick")); // to the warehouse
            Place<TutorialWareHouse>();
            var lab = Place<TutorialLabRoom>();
            lab.Mlm = LabUI.Machine(lab);
            lab.IfClearedAtBegin = true; // no fight there: it closes its doors itself when the tutorial needs it
            Place<TutorialRangeRoom>();
            Place<TutorialTrapRoom>();
            var hank = Wire(Inactive<TutorialNPC>("Hank"));
            hank.InteractAreaSprite.AddComponent<SpriteCustomRender>();
            tutorial.TutorialNPCPrefab = hank.gameObject;
        }
    }
}
