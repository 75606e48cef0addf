/*
 * Shop room that sets up its merchant NPC with the room data, activates it on entry and
 * deactivates it on exit.
 */
using UnityEngine;
public class MerchantRoom : DungeonRoom
{
	[Header("商店房相关")]
	[Tooltip("商店NPC")]
	public MerchantNPC MyMerchantNPC;

	public override void InitRoomData()
	{
		base.InitRoomData();

		MyMerchantNPC.InitTheNPC();
		MyMerchantNPC.AssignRelativeRoom(this);
	}

	public override void OnPlayerEnterRoom()
	{
		base.OnPlayerEnterRoom();
		MyMerchantNPC.ActiveNPC();
	}

	public override void OnExitRoom()
	{
		base.OnExitRoom();
		MyMerchantNPC.InactiveNPC();
	}
}
