/*
 * Quest room for side areas, with an optional countdown. StartRoomQuest moves QuestState from
 * Inactived to OnGoing, closes the portal and blocks the minimap. RoomQuestComplete or
 * RoomQuestFail then reopens the portal, grants the out-of-battle speed buff and restores the map
 * and teleporters. Killed enemies count only while the quest is OnGoing. The last-kill hook does
 * nothing, so something else must call RoomQuestComplete or RoomQuestFail. StartToTime drives a
 * timer that Update advances and StopTiming ends by firing OnTimeOverEvent once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnderRoom : DungeonRoom
{
	#region 变量
	public enum StateOfQuest
	{
		Inactived,
		OnGoing,
		Completed,
		Failed
	}
	public StateOfQuest QuestState; 
	[Tooltip("开始任务时是否移除非战斗状态速度buff")]
	public bool RemoveSpdExtrBuffWhenQS = true;

	[Tooltip("")]
	public bool IfHasTimer = false;
	[HideInInspector]
	public float PassedTime;
	[Tooltip("倒计时目标时间")]
	public float TimerTargetTime = 30;
	public float RemainTime;
	[HideInInspector]
	public bool TimerFlag;
	public delegate void OnTimeOverHandle();
	/// <summary>
	/// One-shot callback: StopTiming clears it after invoking it, so it has to be subscribed again
	/// before each timed run.
	/// </summary>
	public OnTimeOverHandle OnTimeOverEvent;

	[Header("UnderRoom")]
	[Tooltip("进入房间后是否直接启用房间（同时决定了进入房间后是否关闭小地图传送器）")]
	public bool IfDirectStart = true;

	[Tooltip("任务完成后是否改变小地图传送器图标为completed")]
	public bool ChangeIconOnceComplete = true;

	[Tooltip("原住民NPC")]
	public List<BasicNPC> RelativeNPCList;
	#endregion

	protected override void OnSpawned()
	{
		base.OnSpawned();

		RoomClass = ClassOfRoom.UnderRoom;//保险起见，设置一遍
	}

	public override void InitRoomData()
	{
		base.InitRoomData();
		for (int i = 0; i < RelativeNPCList.Count; i++)
		{
			RelativeNPCList[i].InitTheNPC();
			RelativeNPCList[i].AssignRelativeRoom(this);
		}
	}

	public override void OnPlayerEnterRoom()
	{
		base.OnPlayerEnterRoom();

		// The teleporters stay on when the quest doesn't start on entry or the room was cleared at
		// the start; with IfDirectStart true and uncleared, they are switched off.
		ToggleTPM((!IfDirectStart)|| (IfClearedAtBegin));
		MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM((!IfDirectStart) || (IfClearedAtBegin));
		for (int i = 0; i < RelativeNPCList.Count; i++)
		{
			RelativeNPCList[i].ActiveNPC();
		}
		// A room cleared at the start completes on its first entry; the state then becomes
		// Completed, so later entries don't repeat this.
		if(IfClearedAtBegin && QuestState == StateOfQuest.Inactived)
		{
			RoomQuestComplete();
		}
	}

	public override void OnExitRoom()
	{
		base.OnExitRoom();
		for (int i = 0; i < RelativeNPCList.Count; i++)
		{
			RelativeNPCList[i].InactiveNPC();
		}
	}


	protected override void Update()
	{
		base.Update();

		if(TimerFlag)
		{
			PassedTime += Time.deltaTime;
			RemainTime = TimerTargetTime - PassedTime;

			// Example: with a target of 30 and PassedTime reaching 30.02, StopTiming clamps
			// PassedTime to 30 and RemainTime to 0.
			if(PassedTime >= TimerTargetTime)
			{
				StopTiming();
			}

			// Still runs on the frame the timer stops, and sees the clamped values.
			OnTimerEveryTick();
		}
	}

	public void StartToTime()
	{
		TimerFlag = true;
		PassedTime = 0;
		RemainTime = TimerTargetTime;
	}

	protected virtual void OnTimerEveryTick()
	{

	}

	protected virtual void StopTiming()
	{
		TimerFlag = false;

		PassedTime = TimerTargetTime;

		RemainTime = 0;

		if(OnTimeOverEvent != null)
		{
			OnTimeOverEvent();
			OnTimeOverEvent = null;
		}
	}

	protected override void AddKilledEnemyCount(Enemy theEnemy)
	{
		// Kills before the start or after the end of the quest are not counted.
		if (QuestState != StateOfQuest.OnGoing)
		{
			return;
		}
		base.AddKilledEnemyCount(theEnemy);

	}

	public virtual void StartRoomQuest()
	{
		// Works only from Inactived, so repeated calls and calls after completion or failure do
		// nothing.
		if (QuestState == StateOfQuest.Inactived)
		{
			QuestState = StateOfQuest.OnGoing;
			DecideTotalEnemyWaveByCurWaveLv();
			QuestStartFunc();
			// The BGM is restored only in rooms with special wave actions.
			if(SpawnSpecWaveEActList.Count > 0)
			{
				AudioManager.AudioMngIns.RecoverCurBGMToOrigin();
			}
		}
	}

	protected virtual void QuestStartFunc()
	{
		URPortal.ClosePortal();

		//清除非战斗状态下获得的移动速度buff（平时跑的时候帅一点
		if (MetalMindGameManager.PlayerSc.SpdUpAfterClear && RemoveSpdExtrBuffWhenQS && BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff != null)
		{
			MetalMindGameManager.PlayerSc.RemoveBuffByIns(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff, Buff.TypeOfEnding.NaturalEnding);
			// Clearing the reference lets completion or failure grant a fresh buff later.
			BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = null;
		}

		UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);
	}

	public virtual void RoomQuestComplete()
	{
		QuestState = StateOfQuest.Completed;

		URPortal.OpenThePortal();

		//给予战外玩家移动速度buff
		if (MetalMindGameManager.PlayerSc.SpdUpAfterClear && BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff == null)
		{
			BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = MetalMindGameManager.PlayerSc.SpawnAndAssignBuff<Player>(OutBattleSpdBuffPre, MetalMindGameManager.PlayerSc, OutBattleSpdBuffV);
			MetalMindGameManager.PlayerSc.CheckBuffAndAdd(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff);
		}

		UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
		if (SpawnSpecWaveEActList.Count > 0)
		{
			// The completion tip appears only in rooms with special wave actions; RoomQuestFail
			// never shows it.
			UIManager.ShowRoomCompTip();
		}

		MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM(true);

		if (ChangeIconOnceComplete)
		{
			LittleMapManager.ChangeMapIcon(URPortal.LinkedRoom,LittleMapManager.RoomIconType.UnderRoom_Complete,LittleMapManager.ActionType.Add);
		}
		AudioManager.AudioMngIns.SetCurBGMLFPass_AfterBattle();
	}

	

	public virtual void RoomQuestFail()
	{
		QuestState = StateOfQuest.Failed;

		// Failure gets the same portal, buff, map and icon handling as success; only the state
		// differs, and no tip is shown.
		URPortal.OpenThePortal();

		//给予战外玩家移动速度buff
		if (MetalMindGameManager.PlayerSc.SpdUpAfterClear && BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff == null)
		{
			BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff = MetalMindGameManager.PlayerSc.SpawnAndAssignBuff<Player>(OutBattleSpdBuffPre, MetalMindGameManager.PlayerSc, OutBattleSpdBuffV);
			MetalMindGameManager.PlayerSc.CheckBuffAndAdd(BuffPrefabBase.Instance.m_SpawnedOutBattleSpdBuff);
		}

		UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);

		MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM(true);
		
		if (ChangeIconOnceComplete)
		{
			LittleMapManager.ChangeMapIcon(URPortal.LinkedRoom, LittleMapManager.RoomIconType.UnderRoom_Complete, LittleMapManager.ActionType.Add);
		}
		AudioManager.AudioMngIns.SetCurBGMLFPass_AfterBattle();
	}

	

	/// <summary>
	/// Left empty so that killing the last enemy does not end the quest by itself.
	/// </summary>
	protected override void OnTheLastEnemyKilled()
	{
	}

	/// <summary>
	/// 用于boss下限，在Boss战结束后再给玩家返回视角，与恢复操作权限
	/// </summary>
	/// <param name="camBackTime"></param>
	public void BackCameraAndRecoverPlayerAction(float camBackTime)
    {
		StartCoroutine(CamBackAndRecoverPlayerActPermission(camBackTime));
    }
	protected IEnumerator CamBackAndRecoverPlayerActPermission(float camBackTime)
    {
		MetalMindGameManager.GMInstance.MainCamControl.ReturnToPlayerPos(camBackTime);
		// An extra 0.2 s passes after the camera's return time before the player can act again.
		yield return new WaitForSeconds(camBackTime + 0.2f);
		ThePlayer.TogglePlayerActionPermit(true, gameObject);
		MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
    }

	/// <summary>
	/// Drops all loot after a delay of time seconds, and only while this component can run
	/// coroutines.
	/// </summary>
	protected IEnumerator DelayDropAllLoot(float time)
    {
		yield return new WaitForSeconds(time);
		DecideAndDropAllLoot();
    }
}
