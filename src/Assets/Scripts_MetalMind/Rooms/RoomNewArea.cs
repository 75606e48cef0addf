/*
 * Links one side of a dungeon room to the room next to it and runs the hand-over when the player
 * passes through. InitNewArea binds the area to its room and picks the door on the side given by
 * NewAreaDir. Start gives this area to its exit trigger. TransportIntoLinkedRoom, run as a
 * coroutine, covers the screen, moves the player to LinkedPos, tells LinkedRoom the player has
 * entered, and then restores the camera, aiming HUD and control. LinkedRoom and LinkedPos are not
 * set in this class and must be assigned before the transport runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class RoomNewArea : ChangableRoomArea {

    public enum DirOfNewArea
    {
        Up,
        Down,
        Left,
        Right
    }

    [Tooltip("该新区域对应的方向")] public DirOfNewArea NewAreaDir;
    [HideInInspector] public DungeonRoom RelativeRoom;
    [HideInInspector] public Door RelativeDoor;
    [Tooltip("触发离开该房间的区域")] public RoomExitTriggerArea ExitTriggerArea;
    [HideInInspector] public DungeonRoom LinkedRoom;
    [HideInInspector] public Transform LinkedPos;
    [Tooltip("进入该房间的点位")] public Transform PosForEnterRoom;

	protected override void OnSpawned()
    {
        base.OnSpawned();
    }

    public override void AssignRenderSortObj()
    {
        base.AssignRenderSortObj();   
    }

    protected override void Start()
    {
        base.Start();
        // The exit trigger is optional; when it is set, it is initialised with this area as its
        // owner.
        if(ExitTriggerArea)
        {
            ExitTriggerArea.InitExitTriggerArea(this);
        }
    }

    public void InitNewArea(DungeonRoom room)
    {
        RelativeRoom = room;
        // Only the door field that matches NewAreaDir is read; for example, Left picks
        // RelativeRoom.LeftDoor. RelativeRoom must not be null here.
        switch(NewAreaDir)
        {
            case DirOfNewArea.Up:
                RelativeDoor = RelativeRoom.UpDoor;
                break;
            case DirOfNewArea.Down:
                RelativeDoor = RelativeRoom.DownDoor;
                break;
            case DirOfNewArea.Left:
                RelativeDoor = RelativeRoom.LeftDoor;
                break;
            case DirOfNewArea.Right:
                RelativeDoor = RelativeRoom.RightDoor;
                break;
        }
    }

    /// <summary>
    /// 根据 LinkedRoom来设置进入该房间应当播放的BGM
    /// </summary>
    public void PlayBGMForLinkedRoom()
    {
        // Only an uncleared Normal room changes the music, queuing combat BGM to start when the
        // current loop ends. Cleared normal rooms and the other room classes leave the BGM as it
        // is.
        switch(LinkedRoom.RoomClass)
        {
            case DungeonRoom.ClassOfRoom.Normal:
                if(!LinkedRoom.IsCleared)
                {
                    AudioManager.AudioMngIns.PlayAssignedBGM
                        (AudioManager.TypeOfBGM.Combat_Normal, AudioManager.TypeOfBGMLinkUp.WaitForLoopEnd);
                }
                else
                {
                }
                break;
            case DungeonRoom.ClassOfRoom.BossRoom:
                break;
            case DungeonRoom.ClassOfRoom.UnderRoom:
                break;
            case DungeonRoom.ClassOfRoom.Origin:
                break;
        }
    }

    /// <summary>
    /// 当玩家穿过门走入下一个房间时的传送流程
    /// </summary>
    /// <param name="pl"></param>
    /// <returns></returns>
    public System.Collections.IEnumerator TransportIntoLinkedRoom(Player pl)
    {
        //暂停全部操作
        pl.SuspendAllBehaviour();
        //暂停跟随
        pl.TogglePlayerActionPermit(false, this.gameObject);
        
        //播放BGM
        PlayBGMForLinkedRoom();
        //暂停下一步中相机跟随目标
        MetalMindGameManager.GMInstance.MainCamControl.ToggleCamFollow(false, this.gameObject);
        //关闭瞄准方向指引
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, this.gameObject);

        // Every wait below is timed from the door fade time. With a fade time of 0.5 s the player
        // stays hidden for 0.7 s, the curtain then lifts, the camera snaps 0.1 s later, and
        // control returns after a further 0.4 s, 1.2 s in all.
        float curtainTime = SceneCurtainCtrl.CurtainCtrlIns.FadeTimeWhenPassDoor;
        //进入场景黑幕
        MetalMindGameManager.GMInstance.FadeCurtainCover(SceneCurtainCtrl.TypeForUse.PassRoomDoor);
        //等待黑幕状态
        yield return new WaitForSeconds(curtainTime + 0.2f);

        //重设玩家位置
        pl.AssignNewPosition(LinkedPos.position);
        //设置Room进入相关信息
        LinkedRoom.OnPlayerEnterRoom();
        //结束场景黑幕
        MetalMindGameManager.GMInstance.FadeCurtainRemove(SceneCurtainCtrl.TypeForUse.PassRoomDoor);
        // The camera is reset 0.1 s after the curtain starts lifting, using the player's position
        // at that moment.
        yield return new WaitForSeconds(0.1f);
        //重设相机位置
        MetalMindGameManager.GMInstance.MainCamControl.ResetCamPos(pl.transform.position);
        //重新指定相机跟随对象
        MetalMindGameManager.GMInstance.MainCamControl.ToggleCamFollow(true, this.gameObject);
        //重新打开瞄准方向指引
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(true, this.gameObject);
        // Player actions stay disabled for 80% of the fade time after the camera and HUD come
        // back. The same gameObject that was passed when switching them off is passed again when
        // switching them on.
        yield return new WaitForSeconds(curtainTime * 0.8f);
        //在条件满足的情况下解除动作限制
        pl.TogglePlayerActionPermit(true, this.gameObject);
    }
}
