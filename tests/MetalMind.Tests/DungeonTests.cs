using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// The dungeon's generation: the first level laid out from the rocket's launch, and cleared when the player leaves it.
public class DungeonTests
{
    [Fact]
    public void TheFirstLevelJoinsItsRoomsOnCoordinatesAndIsClearedWhenThePlayerGivesUp()
    {
        Dungeon();
        var gen = MMDungeonGenerator.MMDGIns;
        var rooms = gen.PlaceSituationDict.Values.ToList();
        Assert.Equal(1 + 5 + 1 + 1 + 1, rooms.Count); // origin, normal rooms, merchant's room, boss room, end room
        // The origin room sits on coordinate (0, 0).
        Assert.Same(gen.OriginDungRoom, gen.GetARoomByCoordinate(new[] { 0, 0 }));
        // The boss room lies five rooms' path away from the origin.
        Assert.Equal(5, gen.CurBossRoom.PathCostToOriginRoom);
        Assert.Contains(gen.TheMerchantRoom, rooms);

        // every door leads to the room on the next coordinate, which leads back; all rooms reachable from the origin
        var reached = new HashSet<DungeonRoom> { gen.OriginDungRoom };
        var toVisit = new Queue<DungeonRoom>(reached);
        while (toVisit.Count > 0)
        {
            var room = toVisit.Dequeue();
            Assert.Same(room, gen.GetARoomByCoordinate(room.Coordinate));
            var around = new[] { room.Coord_Up, room.Coord_Down, room.Coord_Left, room.Coord_Right };
            for (int t = 0; t < 4; t++)
            {
                var linked = room.LinkedDungRoomArray[t];
                if (linked == null) continue;
                Assert.Same(linked, gen.GetARoomByCoordinate(around[t]));
                // Doors pair by index: 0 with 1 and 2 with 3, so a door at index 2 must be
                // answered by the linked room's door at index 3.
                Assert.Same(room, linked.LinkedDungRoomArray[t % 2 == 0 ? t + 1 : t - 1]);
                if (reached.Add(linked)) toVisit.Enqueue(linked);
            }
        }
        // Every room on the coordinates was reached through doors, so none is cut off from the
        // origin.
        Assert.Equal(rooms.Count, reached.Count);
        var dog = Object.FindObjectOfType<UR_Doghouse>(); // the level's under room, off the coordinates, by a normal room's portal
        Assert.Contains(dog.URPortal.LinkedRoom, rooms);
        // The portal leads both ways: from the doghouse to the room and back again.
        Assert.Equal(dog, dog.URPortal.LinkedRoom.URPortal.LinkedRoom);

        Press(KeyCode.Escape); // the pause menu: give up, and confirm
        Click("GiveUpButton");
        Click("LeftButton");
        // Leaving the level takes time; the checks below depend on it being over.
        Wait(5f);
        Assert.Empty(gen.PlaceSituationDict);
        Assert.False(gen.IfTheCoordHasARoom(new[] { 0, 0 }));
        Assert.Null(gen.OriginDungRoom);
        Assert.Null(Object.FindObjectOfType<DungeonRoom>());
        // Giving up returns the player to the born place.
        Assert.Equal(MetalMindGameManager.PartOfGame.AtBornPlace, MetalMindGameManager.GMInstance.GamePart);
        NoErrors();
    }
}
