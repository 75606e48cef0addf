/*
 * Starting room where the player arrives by drop cabin. StartOriRoomShow either shows PoorRobot
 * or, when there is none, lands the cabin at once through ShowCabinLand, which activates the cabin
 * and runs its fall coroutine on this room. The room also sets up, activates and deactivates its
 * list of NPCs with the room's data, entry and exit, and it registers the lab machine for render
 * sorting on entry. Its sound prefabs are played by the cabin's events.
 */
using System.Collections.Generic;
using UnityEngine;

public class OriginDungRoom : DungeonRoom
{
	#region 变量
	[Header("OriginRoom")]
   	[Tooltip("改装设备")]
	public MachineLabMachine Mlm;

	[Tooltip("空投舱")]
	public OriRoomCabin PlayerCabin;

	[Tooltip("小机器人")]
	public GameObject PoorRobot;

	[Tooltip("空投舱降落中音效")]
	public GameObject CabinFallingSEPre;

	[Tooltip("空投舱砸地音效")]
	public GameObject CabinLandSEPre;

	[Tooltip("")]
	public List<BasicNPC> RelativeNPCList;
	#endregion

	protected override void OnSpawned()
	{
		base.OnSpawned();
	
		RoomClass = ClassOfRoom.Origin;//保险起见，设置一遍

		// The room mask is turned off on spawn and again when the show starts.
		ToggleRoomMask(false);
	}
	protected override void InitWhenSpawned()
	{
		base.InitWhenSpawned();
	}

	public override void InitRoomData()
	{
		base.InitRoomData();
		for(int i = 0;i < RelativeNPCList.Count;i++)
		{
			RelativeNPCList[i].InitTheNPC();
			RelativeNPCList[i].AssignRelativeRoom(this);
		}
	}

	public virtual void StartOriRoomShow()
	{
		if(PoorRobot == null)
		{
			ShowCabinLand();
		}
		else
		{
			PoorRobot.SetActive(true);
		}

		ToggleRoomMask(false);
		
	}

	public void PlayCabinFallingSE()
    {
		AudioManager.PlaySoundEffect(CabinFallingSEPre, PlayerCabin.transform.position);
	}

	public void ShowCabinLand()
	{
		PlayerCabin.gameObject.SetActive(true);	
		// The coroutine runs on this room's component, not the cabin's, so it stops if the room's
		// object is deactivated.
		StartCoroutine(PlayerCabin.StartFallCabin());
	}

	public override void OnPlayerEnterRoom()
	{
		base.OnPlayerEnterRoom();


		// Adds the modification machine to the list of objects that get render sorting when the
		// player enters.
		UpdateNeedRenderSortObjList(Mlm, true);

		for(int i = 0;i < RelativeNPCList.Count;i++)
		{
			RelativeNPCList[i].ActiveNPC();
		}

	}

	public override void OnExitRoom()
	{
		base.OnExitRoom();
		for(int i = 0; i < RelativeNPCList.Count; i++)
		{
			RelativeNPCList[i].InactiveNPC();
		}
	}

	public void PlayPreHeatBGM()
	{
		AudioManager.AudioMngIns.PlayAssignedBGM(AudioManager.TypeOfBGM.PreHeat, AudioManager.TypeOfBGMLinkUp.Immediately);
	}

}
