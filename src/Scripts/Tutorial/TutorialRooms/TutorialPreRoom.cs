/*
 * Walks the player into the tutorial's starting room on every entry and starts the tutorial if it
 * has not begun. Only after that does it enable the exit area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPreRoom : BasicTutorialRoom
{
    [Header("教程预备房")]
    [Tooltip("离开区域")]
    public LevelEntranceTriggerArea ExitArea;
    [Tooltip("玩家进入点")]
    public Transform PlayerEnterTrans;
    public Transform PlayerStopPos;
    public float PlayerMoveTime = 1.5f;

    public override void InitRoomData()
    {
        base.InitRoomData();

        TutorialManager.TutorialMngIns.AssignMyPrepareRoom(this);

        // The exit stays unusable until PlayerAutoWalkThenBeginTalk finishes its walk.
        ExitArea.ToggleActionPermit(false);
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();

        StartCoroutine(PlayerAutoWalkThenBeginTalk());
    }

    protected IEnumerator PlayerAutoWalkThenBeginTalk()
    {
        TutorialManager.TutorialMngIns.MyPlayer.AutoMove(PlayerStopPos.position, PlayerMoveTime,
            BasicAvatar.CharacterToward.Right);

        // Waits exactly the auto-move time, so the phase check runs after the player reaches
        // PlayerStopPos; only the NotReady phase starts the tutorial.
        yield return new WaitForSeconds(PlayerMoveTime);

        switch (TutorialManager.TutorialMngIns.TutorialPhase)
        {
            case TutorialManager.PhaseOfTutorial.NotReady:
                TutorialManager.TutorialMngIns.OnPlayerEnterTutorial();
                break;
        }

        ExitArea.ToggleActionPermit(true);
    }
}
