using UnityEngine;
public class NormalDungRoom : DungeonRoom
{

	protected override void OnSpawned()
	{
		base.OnSpawned();

		RoomClass = ClassOfRoom.Normal;//保险起见，设置一遍
	}

	public override void InitRoomData()
	{
		base.InitRoomData();
		// Set after base initialization so that a base value doesn't overwrite it.
		IfAutoOpenDoorOnCleared = true;
	}

	public override void OnPlayerEnterRoom()
	{
		base.OnPlayerEnterRoom();
		// Enemies spawn only while the room is uncleared, so returning to the room spawns nothing.
		if(!IsCleared)
		{
			SpawnFirstWaveEnemy();
		}
	}
}
