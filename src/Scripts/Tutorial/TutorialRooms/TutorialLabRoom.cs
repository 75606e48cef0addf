/*
 * Drives the tutorial's equipment lab room. It registers itself with the TutorialManager and
 * reacts to player entry and exit according to the current tutorial phase. It also offers two
 * coroutines: one locks the player and camera onto the lab machine, the other later hands control
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLabRoom : BasicTutorialRoom
{

    [Header("教程换装房")]
    [Tooltip("玩家进入点")]
    public Transform PlayerEnterTrans;
    [Tooltip("")]
    public MachineLabMachine Mlm;


    public override void InitRoomData()
    {
        base.InitRoomData();

        TutorialManager.TutorialMngIns.AssignMyLabRoom(this);

        UpdateNeedRenderSortObjList(Mlm, true);
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();

        switch (TutorialManager.TutorialMngIns.TutorialPhase)
        {
            case TutorialManager.PhaseOfTutorial.MLab_W:
                // The opening talk plays only while HasEnterLabFirstTime is false; this method
                // does not set that flag.
                if (!TutorialManager.TutorialMngIns.HasEnterLabFirstTime)
                {
                    TutorialManager.TutorialMngIns.PhaseStartTalk_MLab();
                }
                break;
            case TutorialManager.PhaseOfTutorial.MLab_AC:
                // The flag is set first, so this arrival setup (robot talk from node 10, all doors
                // closed) happens once.
                if (!TutorialManager.TutorialMngIns.HasTransportToLab)
                {
                    TutorialManager.TutorialMngIns.HasTransportToLab = true;
                    TutorialRob.AssignStartNodeToTalk(10);
                    TutorialRob.ConvertToIdleTalkNode();

                    CloseRoomAllDoors();
                }
                break;
        }
    }

    public override void OnExitRoom()
    {
        base.OnExitRoom();

        switch (TutorialManager.TutorialMngIns.TutorialPhase)
        {
            case TutorialManager.PhaseOfTutorial.Combat01:
            case TutorialManager.PhaseOfTutorial.Combat02:
                // During the combat phases, leaving the lab moves the tutorial robot to the range
                // room's first NPC stand point.
                TutorialRob.transform.position = TutorialManager.TutorialMngIns.MyRangeRoom.TutoNPCStandPosList[0].position;
                break;
        }
    }

    /// <summary>
    /// 开始换武器的阶段
    /// </summary>
    /// <returns></returns>
    public IEnumerator StartTransformWeaponPhase()
    {
        // Pairs with ReadyForUseMlm, which restores camera follow and player action with the same
        // gameObject; the 1.2 second wait outlasts the 1 second camera move before talk node 27
        // starts.
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(false, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);

        MetalMindGameManager.GMInstance.MainCamControl.MoveToAssignedPos(Mlm.transform.position, 1.0f);

        yield return new WaitForSeconds(1.2f);

        TutorialRob.AssignStartNodeToTalk(27);
    }

    /// <summary>
    /// 更换完武器，准备加工的流程
    /// </summary>
    /// <returns></returns>
    public IEnumerator ReadyForUseMlm()
    {
        MetalMindGameManager.GMInstance.MainCamControl.ReturnToPlayerPos(1f);

        yield return new WaitForSeconds(1.0f);

        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
        MetalMindGameManager.GMInstance.TogglePlayerActionPermit(true, gameObject);


    }
}
