using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// The dungeon generator of issue 5, run through the game's own room classes.
public class DungeonTests
{
    [Fact]
    public void GeneratedLevelJoinsItsRoomsOnCoordinatesAndIsClearedAfterwards()
    {
        UnityHost.Reset();
        MetalMindGameManager.GMInstance = new GameObject("gm").AddComponent<MetalMindGameManager>();
        BuffPrefabBase.Instance = new GameObject("buffs").AddComponent<BuffPrefabBase>();
        Doors();

        var propGo = new GameObject("level1");
        propGo.SetActive(false);
        var prop = propGo.AddComponent<PropertyForPlacingRoom>();
        prop.NormalRoomPreNumInfo = new List<PropertyForPlacingRoom.DunRoomNumInfo> { new PropertyForPlacingRoom.DunRoomNumInfo { RoomCount = 2 } };
        prop.BossRoomPreList = new List<GameObject> { RoomPrefab<BasicBossRoom>("boss", DungeonRoom.ClassOfRoom.BossRoom) };
        prop.EndRoomPrefab = RoomPrefab<DungeonRoom>("end", DungeonRoom.ClassOfRoom.EndRoom);
        prop.LvSpecURPreList = new List<GameObject>();
        prop.MainPath1Length = 5;
        prop.NormalRoomTargetNum = 8;

        var genGo = new GameObject("generator");
        genGo.SetActive(false);
        var gen = genGo.AddComponent<MMDungeonGenerator>();
        gen.LevelPropList = new List<PropertyForPlacingRoom> { prop };
        gen.OriginRoomPrefab = RoomPrefab<OriginDungRoom>("origin", DungeonRoom.ClassOfRoom.Origin);
        gen.NormalRoomPreGroupList = new List<MMDungeonGenerator.RoomPreGroup> { new MMDungeonGenerator.RoomPreGroup {
            RoomPreList = new List<GameObject> { RoomPrefab<NormalDungRoom>("normalA", DungeonRoom.ClassOfRoom.Normal),
                RoomPrefab<NormalDungRoom>("normalB", DungeonRoom.ClassOfRoom.Normal) } } };
        gen.GeneralURPreList = new List<GameObject>();
        gen.EnemyPrefabList = new List<GameObject>();
        UnityEngine.Random.InitState(7);
        genGo.SetActive(true);

        gen.SelectLevelIndex(1);
        gen.GenerateTheDungeon();

        var rooms = gen.PlaceSituationDict.Values.ToList();
        Assert.Equal(1 + 8 + 2, rooms.Count); // origin, normal rooms, boss room, end room
        Assert.Same(gen.OriginDungRoom, gen.GetARoomByCoordinate(new[] { 0, 0 }));
        Assert.Equal(5, gen.CurBossRoom.PathCostToOriginRoom);

        // every door leads to the room on the next coordinate, which leads back; all rooms reachable from the origin
        var reached = new HashSet<DungeonRoom> { gen.OriginDungRoom };
        var toVisit = new Queue<DungeonRoom>(reached);
        while (toVisit.Count > 0) {
            var room = toVisit.Dequeue();
            Assert.Same(room, gen.GetARoomByCoordinate(room.Coordinate));
            var around = new[] { room.Coord_Up, room.Coord_Down, room.Coord_Left, room.Coord_Right };
            for (int t = 0; t < 4; t++) {
                var linked = room.LinkedDungRoomArray[t];
                if (linked == null) continue;
                Assert.Same(linked, gen.GetARoomByCoordinate(around[t]));
                Assert.Same(room, linked.LinkedDungRoomArray[t % 2 == 0 ? t + 1 : t - 1]);
                if (reached.Add(linked)) toVisit.Enqueue(linked);
            }
        }
        Assert.Equal(rooms.Count, reached.Count);

        gen.DestroyAllDungeonObj();
        gen.CleanFormerLevelData();
        Assert.Empty(gen.PlaceSituationDict);
        Assert.False(gen.IfTheCoordHasARoom(new[] { 0, 0 }));
        Assert.Null(gen.OriginDungRoom);
    }
}
