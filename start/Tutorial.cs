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
        // for Hank to stand and a transport machine: the first room with its way out to the born place, the warehouse
        // with the two guns' boxes, the lab with its machine, the range with its targets and its boxes, the trap room
        // with its ray and its end; Hank's prefab is the tutorial manager's.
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
            var warehouse = Place<TutorialWareHouse>();
            GearLoot(warehouse, 10100, new Vector3(-2f, 2f, 0f)); // the two guns, which fall when the player first comes in
            GearLoot(warehouse, 10101, new Vector3(2f, 2f, 0f));
            var lab = Place<TutorialLabRoom>();
            lab.Mlm = LabUI.Machine(lab);
            lab.IfClearedAtBegin = true; // no fight there: it closes its doors itself when the tutorial needs it
            // the range: a wave of targets for each of its fights; the armour, the core, then the engine that it drops
            var range = Place<TutorialRangeRoom>();
            var target = Target();
            gen.EnemyPrefabList.Add(target.gameObject);
            range.EnemyWave_Combat01 = Wave(range, "Combat01", 1000, new Vector3(3f, 2f, 0f), new Vector3(3f, -2f, 0f));
            range.EnemyWave_Combat02 = Wave(range, "Combat02", 1000, new Vector3(4f, 3f, 0f), new Vector3(2f, 0f, 0f), new Vector3(4f, -3f, 0f));
            GearLoot(range, 20100, new Vector3(-2f, 2f, 0f));
            GearLoot(range, 40100, new Vector3(-2f, -2f, 0f));
            GearLoot(range, 30100, new Vector3(0f, 2f, 0f));
            // the trap room: the player comes in at its left, the ray runs from behind him to its end at the right,
            // where he is safe
            var trapRoom = Place<TutorialTrapRoom>();
            trapRoom.PlayerStartPos.localPosition = new Vector3(-4f, 0f, 0f);
            trapRoom.StartPos.localPosition = new Vector3(-6f, 0f, 0f);
            trapRoom.EndPos.localPosition = new Vector3(5f, 0f, 0f);
            trapRoom.TrapTrail.SetActive(false);
            trapRoom.MyRayTrap = RayTrap(trapRoom);
            var end = Part<TurorialTrapRoomFinalArea>(trapRoom, "FinalArea");
            end.transform.localPosition = trapRoom.EndPos.localPosition;
            end.gameObject.AddComponent<BoxCollider>();
            trapRoom.TutorialGuideBrickList.Add(Part<EffectAnimObj>(trapRoom, "GuideBrick")); // to the end
            // Hank: the player talks to him with E; his dialogue is "Hank", on his own object
            var hank = NPC(Inactive<TutorialNPC>("Hank"), "Hank");
            Add<TutorialRobNPCAnimEvent>(hank.MyAnimator.gameObject).RelNPC = hank; // his idle clip's events: he dozes off
            tutorial.TutorialNPCPrefab = hank.gameObject;
        }

        // The range's target (row 1000 of the enemy table): it stands where it comes out and shoots at the player once he
        // is within its range. Its graph: the distance check, the attack's cool-down check and the attack.
        static TutorialTargetEnemy Target()
        {
            var target = Enemy<TutorialTargetEnemy>(1000);
            Attack(target, 25, 2f, 10f, Vector3.zero);
            return target;
        }

        // The trap room's ray, in its trap group but started by the tutorial: its ability, once the trap works, casts
        // the ray (a bullet of the trap that goes through what it hits and follows the trap) and plays its hum; its
        // third action, the ray's shut-down sound, is played when the tutorial stops it.
        static BasicTrap RayTrap(DungeonRoom room)
        {
            var ray = Mech.Bullet(1000);
            (ray.ExtraOriProSpd, ray.ExtraOriProLifeTime) = (0f, 60f);
            var (trap, ab, cast) = Trap(room, "RayTrap", Vector3.zero, "Ray", ray);
            trap.IfEnterWorkOnRoomActive = false;
            (ab.AbExeType, ab.IfWaitForFirstBreak) = (TrapAbility.BasicTrapAbility.TypeOfAbExecution.AutoLoop_Once, false);
            (cast.IfProFollowLaunchPos, cast.CanThroughTarget) = (true, true);
            foreach (string sound in new[] { "Hum", "ShutDown" })
            {
                var play = Add<AbActSpawnSoundEffect>(Child(sound, ab.transform));
                (play.SFXPrefab, play.SpawnPos) = (Sound(), trap.transform);
                ab.TrapActions.Add(play);
            }
            return trap;
        }

        // A gear box of the room's loot, which drops the gear given, at its place.
        static void GearLoot(DungeonRoom room, int id, Vector3 at)
        {
            var loot = Loot(room, LootManager.ClassOfLoot.Equipment, at);
            loot.LootDecisionType = RActSpawnLoot.TypeOfLootDecision.ByAssinedValue;
            loot.LootEquipmentIDList.Add(id);
        }
    }
}
