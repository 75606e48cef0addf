/*
 * Runs the tutorial shooting range. When the player enters during Combat01 or Combat02 it starts
 * that phase's combat coroutine, and on request it spawns the phase's wave and tracks the
 * TutorialTargetEnemy targets until all are gone. The base wave and clear checks are bypassed, and
 * the room reports the clear to the manager itself. It also drops fixed loot acts and advances the
 * robot's talk once every dropped gear ID is picked up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialRangeRoom : BasicTutorialRoom
{

    [Header("靶场房相关")]
    [Tooltip("第一次战斗生成的敌人act")]
    public RoomActions.SpawnSpecificWaveEnemy EnemyWave_Combat01;
    [Tooltip("第二次战斗生成的敌人act")]
    public RoomActions.SpawnSpecificWaveEnemy EnemyWave_Combat02;
    protected RoomActions.SpawnSpecificWaveEnemy curEnemyWaveAct;
    /// <summary>
    /// Rebuilt from the current wave's enemies each time a spawn completes; emptied as targets die
    /// or when the player fails.
    /// </summary>
    public List<TutorialTargetEnemy> TargetEList_Combat = new List<TutorialTargetEnemy>();

    /// <summary>
    /// 判定是否捡完掉落装备用到的变量
    /// </summary>
    protected List<int> AllLootGearIDList = new List<int>();
    protected List<int> CurGotGearIDList = new List<int>();


    public override void InitRoomData()
    {
        base.InitRoomData();

        TutorialManager.TutorialMngIns.AssignMyRangeRoom(this);

        
        curEnemyWaveAct = EnemyWave_Combat01;

        TargetEList_Combat.Clear();
        IfAutoOpenDoorOnCleared = false;


        EnemyWave_Combat01.OnSpawnCompletedEvent += OnEnemySpawnCompleted;
        EnemyWave_Combat02.OnSpawnCompletedEvent += OnEnemySpawnCompleted;
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();

        bool hasEntered = false;
        switch (TutorialManager.TutorialMngIns.TutorialPhase)
        {
            case TutorialManager.PhaseOfTutorial.Combat01:
                hasEntered = TutorialManager.TutorialMngIns.HasEnterRangeRoomInCombat01P;
                // The combat coroutine runs on the first entry in the phase, or again on a later
                // entry after the current task has failed, which allows a retry.
                if (!hasEntered || (hasEntered && 
                    TutorialManager.TutorialMngIns.CurTaskExeState == TutorialManager.ExeStateOfCurTask.Fail))
                {
                    StartCoroutine(TutorialManager.TutorialMngIns.OnEnterRangeRoomInCombat01P());
                }
                break;
            case TutorialManager.PhaseOfTutorial.Combat02:
                hasEntered = TutorialManager.TutorialMngIns.HasEnterRangeRoomInCombat02P;
                if (!hasEntered || (hasEntered &&
                    TutorialManager.TutorialMngIns.CurTaskExeState == TutorialManager.ExeStateOfCurTask.Fail))
                {
                    StartCoroutine(TutorialManager.TutorialMngIns.OnEnterRangeRoomInCombat02P());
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
                TutorialRob.transform.position = TutorialManager.TutorialMngIns.MyLabRoom.TutoNPCStandPosList[0].position;
                break;
        }
    }

    protected void OnEnemySpawnCompleted()
    {
        // Both wave acts feed this handler, but it reads curEnemyWaveAct, so the act chosen in
        // SpawnEnemyForCombat decides which enemies become targets.
        TargetEList_Combat.Clear();

        for (int i = 0; i < curEnemyWaveAct.SpawnedEnemyThisWave.Count; i++)
        {
            TargetEList_Combat.Add(curEnemyWaveAct.SpawnedEnemyThisWave[i].GetComponent<TutorialTargetEnemy>());
        }

    }

    public void RemoveTargetFromList(TutorialTargetEnemy target, List<TutorialTargetEnemy> eList)
    {
        if (eList.Contains(target))
        {
            eList.Remove(target);
        }
    }

    /// <summary>
    /// Left empty so the base wave and clear check does nothing here; clearing is detected in
    /// CheckIfCleanAllEnemy instead.
    /// </summary>
    protected override void CheckIfNextWaveOrCleared()
    {
        
    }

    /// <summary>
    /// 生成怪物用于战斗阶段
    /// </summary>
    public void SpawnEnemyForCombat()
    {
        SpawnNewEnemyPermission = true;

        // The decided list is replaced by the single act for the phase; outside Combat01 and
        // Combat02 the previously chosen act spawns again.
        DecidedSpawnWaveEActList.Clear();

        switch (TutorialManager.TutorialMngIns.TutorialPhase)
        {
            case TutorialManager.PhaseOfTutorial.Combat01:
                curEnemyWaveAct = EnemyWave_Combat01;
                break;
            case TutorialManager.PhaseOfTutorial.Combat02:
                curEnemyWaveAct = EnemyWave_Combat02;
                break;
        }

        DecidedSpawnWaveEActList.Add(curEnemyWaveAct);
        //生成完毕的事件触发一次后即清空，每次生成前重新登记
        curEnemyWaveAct.OnSpawnCompletedEvent -= OnEnemySpawnCompleted;
        curEnemyWaveAct.OnSpawnCompletedEvent += OnEnemySpawnCompleted;
        curEnemyWaveAct.SpawnTheWaveEnemyByEffect();

        MMDungeonGenerator.MMDGIns.ToggleAllDiscoveredRoomTPM(false);
    }

    public void CheckIfCleanAllEnemy(TutorialTargetEnemy enemy)
    {
        // Kills reported while the task is not Running are ignored, so targets are only counted
        // during an active fight.
        if (TutorialManager.TutorialMngIns.CurTaskExeState != TutorialManager.ExeStateOfCurTask.Running ) return;

        TargetEList_Combat.Remove(enemy);

        if (TargetEList_Combat.Count == 0)
            OnTheLastEnemyKilled();
    }

    protected override void OnTheLastEnemyKilled()
    {
        // Does not call the base method; it clears the room and tells the manager that all targets
        // are down.
        ClearThisRoom();

        TutorialManager.TutorialMngIns.OnClearAllTargetEnemy();
    }


    /// <summary>
    /// 掉落护甲和核心的箱子用
    /// </summary>
    public void DropArmorAndCoreLootBox()
    {
        DecideAndDropLootByIndex(0);
        DecideAndDropLootByIndex(1);

        AllLootGearIDList.Clear();
        // The expected set is the first equipment ID of acts 0 and 1, read after they are decided
        // and dropped; progress from any earlier drop is reset.
        AllLootGearIDList.Add(RoomLootActList[0].LootEquipmentIDList[0]);
        AllLootGearIDList.Add(RoomLootActList[1].LootEquipmentIDList[0]);

        CurGotGearIDList.Clear();
    }

    public void CheckIfGetTheGear(int eid)
    {
        bool hasLootAll = false;

        if(!CurGotGearIDList.Contains(eid))
            CurGotGearIDList.Add(eid);

        // IDs are matched only once the collected count equals the expected count; e.g. with
        // expected {5, 9}, picking 5 gives one of two, and picking 9 gives two, both matching.
        if (CurGotGearIDList.Count == AllLootGearIDList.Count)
        {
            int sameCount = 0;
            for (int i = 0; i < AllLootGearIDList.Count; i++)
            {
                for (int j = 0; j < CurGotGearIDList.Count; j++)
                {
                    if (CurGotGearIDList[j] == AllLootGearIDList[i])
                    {
                        sameCount++;
                        break;
                    }
                }
            }

            if (sameCount == AllLootGearIDList.Count)
                hasLootAll = true;
        }

        if (hasLootAll)
        {
            switch (TutorialManager.TutorialMngIns.TutorialPhase)
            {
                // Only the MLab_AC and MLab_E phases react: each sets its loot flag and, after 1.5
                // seconds, starts the robot's talk at node 17 or 28.
                case TutorialManager.PhaseOfTutorial.MLab_AC:
                    TutorialManager.TutorialMngIns.HasLootAandC = true;
                    StartCoroutine(DelayTalkAfterLootGears(17));
                    break;
                case TutorialManager.PhaseOfTutorial.MLab_E:
                    TutorialManager.TutorialMngIns.HasLootE = true;
                    StartCoroutine(DelayTalkAfterLootGears(28));
                    break;
            }

        }
    }

    protected IEnumerator DelayTalkAfterLootGears(int talkNode)
    {
        yield return new WaitForSeconds(1.5f);

        TutorialRob.AssignStartNodeToTalk(talkNode);
        TutorialRob.ConvertToIdleTalkNode();
    }

    /// <summary>
    /// 生成引擎战利品用
    /// </summary>
    public void DropEngineLootBox()
    {
        DecideAndDropLootByIndex(2);

        AllLootGearIDList.Clear();
        AllLootGearIDList.Add(RoomLootActList[2].LootEquipmentIDList[0]);

        CurGotGearIDList.Clear();
    }

    public void OnPlayerFailedInCombat()
    {
        for (int i = 0; i < TargetEList_Combat.Count; i++)
        {
            // Each remaining target is killed and the list emptied, so a retry starts with no
            // stale targets.
            TargetEList_Combat[i].Death();
        }

        TargetEList_Combat.Clear();

    }

}
