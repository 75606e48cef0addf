/*
 * Runs the tutorial warehouse. On a visit in the BaseIntro phase it starts the manager's warehouse
 * flow. It spawns every loot act's decided gear, records one expected ID per act, and counts the
 * gear IDs the player picks up; once all expected IDs are held in the LootWeapons phase, the
 * manager is told and the right door opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialWareHouse : BasicTutorialRoom
{

    [Header("教程 仓库房")]

    /// <summary>
    /// 用于判定捡满装备的逻辑
    /// </summary>
    public List<int> AllLootGearIDList = new List<int>() ;
    /// <summary>
    /// Filled by CheckIfGotAllGears without duplicates and cleared only in InitRoomData.
    /// </summary>
    public List<int> CurGotGearIDList = new List<int>();

    public override void InitRoomData()
    {
        base.InitRoomData();

        TutorialManager.TutorialMngIns.AssignMyWareHouse(this);

        AllLootGearIDList.Clear();
        CurGotGearIDList.Clear();
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();
        switch (TutorialManager.TutorialMngIns.TutorialPhase)
        {
            case TutorialManager.PhaseOfTutorial.BaseIntro:
                StartCoroutine(TutorialManager.TutorialMngIns.OnEnterWarehouseFirstly());
                TutorialRob.CanInteract = false; //第一次来的时候 使第一次不交谈，由流程控制之后交谈.后面再进入就能交谈了。
                break;
        }
    }

    /// <summary>
    /// 演出的时候，每开完一个箱子要调用的函数
    /// </summary>
    /// <param name="lootIndex"></param>
    /// <param name="camTime"></param>
    /// <returns></returns>
    private IEnumerator MoveCamThenSpawnLoot (int lootIndex, float camTime)
    {
        // Pans to the act's drop point, spawns its loot when the pan ends, raises OnLootSpawned
        // 0.3 seconds later, then returns the camera and restores follow after the return pan.
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);
        MetalMindGameManager.GMInstance.MainCamControl.MoveToAssignedPos(RoomLootActList[lootIndex].LootBoxDropPos.position, camTime);

        yield return new WaitForSeconds(camTime);

        //在演出的时候，假设掉落武器。
        RoomLootActList[lootIndex].SpawnDecidedLoot();

        yield return new WaitForSeconds(0.3f);

        // The private event is null when nothing has subscribed, and invoking it then would throw.
        if (OnLootSpawned != null)
            OnLootSpawned();

        MetalMindGameManager.GMInstance.MainCamControl.ReturnToPlayerPos(camTime) ;

        yield return new WaitForSeconds(camTime);

        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, gameObject);
    }

    public void SpawnAllGearLoot()
    {
        AllLootGearIDList.Clear();

        for (int i = 0; i < RoomLootActList.Count; i++)
        {
            RoomLootActList[i].SpawnDecidedLoot();
            // The first equipment ID of each act becomes the expected set; CurGotGearIDList is not
            // reset here.
            AllLootGearIDList.Add(RoomLootActList[i].LootEquipmentIDList[0]);
        }
    }

    /// <summary>
    /// 每拿到一件武器就调用的函数，
    /// </summary>
    /// <param name="eid"></param>
    public void CheckIfGotAllGears (int eid)
    {
        bool hasLootAll = false;
        if(!CurGotGearIDList.Contains(eid))
            CurGotGearIDList.Add(eid);

        // Matching starts only when as many distinct IDs are held as are expected; e.g. with
        // expected {3, 8}, picking 3 then 8 gives two of two matched.
        if (CurGotGearIDList.Count == AllLootGearIDList.Count)
        {
            int sameCount = 0;
            for (int i =0; i< AllLootGearIDList.Count; i++)
            {
                for ( int j = 0; j< CurGotGearIDList.Count; j ++ )
                {
                    if (CurGotGearIDList[j] == AllLootGearIDList[i])
                    {
                        sameCount++;
                        break;
                    }
                }
            }

            if (sameCount == AllLootGearIDList.Count) hasLootAll = true;
        }

        if (hasLootAll)
        {
            if (TutorialManager.TutorialMngIns.TutorialPhase == TutorialManager.PhaseOfTutorial.LootWeapons)
            {
                TutorialManager.TutorialMngIns.OnLootAllWeapons();
                OpenRoomDirectionDoor(Door.DirOfDoor.Right);
            }
        }
    }

    private delegate void AfterLootSpawned(); 
    private event AfterLootSpawned OnLootSpawned;
}
