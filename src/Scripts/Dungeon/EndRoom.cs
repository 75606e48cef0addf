/*
 * Final room that marks itself cleared as soon as the player enters and shows its linked NPC. The
 * NPC is set up on spawn and deactivated again when the player leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndRoom : DungeonRoom
{
	[Header("运送节点相关")]
	[Tooltip("运送节点门动画")]
	public Animator DoorAnim;

	[Tooltip("运送节点动画")]
	public Animator RocketAnim;

	public int LaunchProcessIndex;

	public BasicNPC RelNPC;

	protected override void OnSpawned()
	{

		base.OnSpawned();
		RelNPC.InitTheNPC();
		RelNPC.AssignRelativeRoom(this);
	}

	public override void OnPlayerEnterRoom()
	{
		base.OnPlayerEnterRoom();
		// Runs on every entry, so this room never waits for enemies.
		ClearThisRoom();
		RelNPC.ActiveNPC();
	}

	public override void OnExitRoom()
	{
		base.OnExitRoom();
		RelNPC.InactiveNPC();
	}

	public void IntoLaunchProcess()
	{
	}

	protected IEnumerator LaunchProcess()
	{
		while (true)
		{
			switch (LaunchProcessIndex)
			{
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;

			}

			yield return null;
		}

	}
}
