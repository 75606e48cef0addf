using UnityEngine;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The dungeon as the generator's inspector and the rooms' prefabs hold it: the first level's rooms, their enemies,
    // the roads between them.
    public static class Rooms
    {
        // The first level as the dungeon generator's inspector holds it: the origin room with its landing cabin and lab
        // machine, one normal room with a wave of the enemy of row 1001, the boss room and the end room, the roads.
        public static void FirstLevel(MMDungeonGenerator gen)
        {
            var level = Wire(Inactive<PropertyForPlacingRoom>("Level1"));
            level.NormalRoomPreNumInfo.Add(new PropertyForPlacingRoom.DunRoomNumInfo { RoomCount = 1 });
            level.BossRoomPreList.Add(Room<BasicBossRoom>(DungeonRoom.ClassOfRoom.BossRoom).gameObject);
            var end = Room<EndRoom>(DungeonRoom.ClassOfRoom.EndRoom);
            level.EndRoomPrefab = end.gameObject;
            end.RelNPC = Part<BasicNPC>(end, "NPC");
            end.RelNPC.InteractAreaSprite.AddComponent<SpriteCustomRender>();
            (level.MainPath1Length, level.NormalRoomTargetNum) = (2, 1);
            gen.LevelPropList.Add(level);
            Roads(gen);
            var normal = Room<NormalDungRoom>(DungeonRoom.ClassOfRoom.Normal); // one wave of one enemy (row 1001)
            var wave = Part<RoomActions.SpawnSpecificWaveEnemy>(normal, "Wave");
            Child("SpawnPoint", wave.transform);
            wave.BaseWaveEnemyInfoList.Add(new RoomActions.SpawnSpecificWaveEnemy.SpawnEnemyInfo { IfFixedEnemyPrefab = true, EnemyID = 1001 });
            normal.SpawnSpecWaveEActList.Add(wave);
            gen.NormalRoomPreGroupList.Add(new MMDungeonGenerator.RoomPreGroup { RoomPreList = { normal.gameObject } });
            gen.EnemyPrefabList.Add(Enemy<global::Enemy>(1001).gameObject);
            gen.EnemySpawnEffectPre = Wire(Inactive<EnemySpawnEffect>("SpawnEffect")).gameObject;
            var origin = Room<OriginDungRoom>(DungeonRoom.ClassOfRoom.Origin);
            gen.OriginRoomPrefab = origin.gameObject;
            origin.PlayerCabin = Part<OriRoomCabin>(origin, "Cabin");
            origin.PlayerCabin.MyOriRoom = origin;
            origin.PoorRobot.AddComponent<OriRoomPoorRobAnimEvent>().MyOriRoom = origin;
            origin.Mlm = LabUI.Machine(origin);
        }

        // An enemy of the enemy table's row `id`, with the parts its avatar finds by name, on the enemy layer.
        public static T Enemy<T>(int id) where T : global::Enemy
        {
            var e = Inactive<T>("Rob" + id);
            e.gameObject.layer = 12;
            e.gameObject.AddComponent<Rigidbody>();
            e.EnermyID = id;
            foreach (string n in new[] { "BuffGroup", "AbilityInstGroup" }) Part<Transform>(e, n);
            e.BodyPart = Part<Transform>(e, "BodyPart").gameObject;
            e.BaseSprite = Part<SpriteRenderer>(e.BodyPart.transform, "BodySprite");
            e.BaseSprite.gameObject.AddComponent<Animator>();
            e.BaseSprite.gameObject.AddComponent<SpriteCustomRender>();
            e.BaseSprite.gameObject.AddComponent<EnemyAnimEvent>();
            e.BasePoint = Part<AvaSelfCollDetecter>(e, "BasePoint").transform;
            e.LogicCollider = Part<AvaSelfCollDetecter>(e, "LogicCollider").gameObject;
            e.LogicCollider.layer = 12;
            e.LogicCollider.AddComponent<SphereCollider>();
            e.HPBarPos = Part<Transform>(e, "HPBarPos");
            e.MyAgent = e.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            e.MyBT = Wire(e.gameObject.AddComponent<BehaviorDesigner.Runtime.BehaviorTree>());
            return Wire(e, 0);
        }

        // A transport machine, with its animators' event receiver.
        public static TransportMachine Transporter(Component owner, string name)
        {
            var tpm = Part<TransportMachine>(owner, name);
            tpm.PillarPart.AddComponent<BasicObj>();
            tpm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
            tpm.BottomAnim.gameObject.AddComponent<TPMachineAnimEvent>();
            return tpm;
        }

        // A room as the level's prefab holds it: four original and four new door areas (each with its exit trigger).
        public static T Room<T>(DungeonRoom.ClassOfRoom roomClass, int depth = 2) where T : DungeonRoom
        {
            var room = Inactive<T>(typeof(T).Name);
            room.RoomClass = roomClass;
            room.DoorOriAreaParent = Part<Transform>(room, "OriArea");
            room.DoorNewAreaParent = Part<Transform>(room, "NewArea");
            for (int i = 0; i < 4; i++)
            {
                Part<ChangableRoomArea>(room.DoorOriAreaParent, "Ori" + i);
                var area = Part<RoomNewArea>(room.DoorNewAreaParent, "New" + i);
                area.NewAreaDir = (RoomNewArea.DirOfNewArea)i;
                area.PosForEnterRoom = area.transform;
                area.ExitTriggerArea = Part<RoomExitTriggerArea>(area, "Exit" + i);
            }
            return Wire(room, depth);
        }

        static GameObject RoadUnit(Vector3 toward)
        {
            var unit = Wire(Inactive<RoadUnit>("RoadUnit"));
            unit.AnchorPos.localPosition = toward * 4f;
            return unit.gameObject;
        }

        public static void Roads(MMDungeonGenerator gen)
        {
            (gen.HorRoadGroupPre, gen.VerRoadGroupPre) = (Wire(Inactive<RoadGroup>("HorRoad")).gameObject, Wire(Inactive<RoadGroup>("VerRoad")).gameObject);
            (gen.HorRoadUnitPre, gen.VerRoadUnitPre) = (RoadUnit(Vector3.right), RoadUnit(Vector3.up));
        }
    }
}
