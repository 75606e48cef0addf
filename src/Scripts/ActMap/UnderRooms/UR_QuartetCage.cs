/*
 * Runs a timed quest. Starting it shows a progress bar and opens every cage door; 1.5 seconds
 * later it spawns the first decided wave and starts the timer. Each tick fills the bar by the
 * elapsed fraction. StopTiming ends the quest either when the timer stops or when the last enemy
 * dies, then completes the room and drops loot after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;

/// <summary>
/// 四面牢笼，随机掉装备罐头
/// </summary>
public class UR_QuartetCage : UnderRoom
{

    [Header("四面牢笼")]
    [Tooltip("")]
    public List<BasicGizmos> CageDoorList;
    protected ProcessBarUI m_CurProcessBar;

    protected override void OnTimerEveryTick()
    {
        base.OnTimerEveryTick();

        // The bar is created in QuestStartFunc before the timer starts; e.g. 15 of 60 seconds
        // shows 0.25.
        m_CurProcessBar.UpdateProcess(ProcessBarUI.ProcessbarType.LeftToRight, PassedTime / TimerTargetTime);
    }

    protected override void QuestStartFunc()
    {
        base.QuestStartFunc();

        m_CurProcessBar = BattleInfoShowMng.BIMInstance.ShowProcessBar(ProcessBarUI.ProcessbarType.LeftToRight, 0, -1, false);


        StartCoroutine(OpenDoorAndCallEnemy());
    }

    protected IEnumerator OpenDoorAndCallEnemy()
    {
        for (int i = 0; i < CageDoorList.Count; i++)
        {
            CageDoorList[i].GizAnimator.SetBool("OpenDoor", true);
        }
        yield return new WaitForSeconds(1.5f);
        DecidedSpawnWaveEActList[0].SpawnTheWaveEnemyByEffect();
        StartToTime();
    }

    protected override void StopTiming()
    {
        base.StopTiming();

        RoomQuestComplete();

        BattleInfoShowMng.BIMInstance.HideProcessBar(m_CurProcessBar);
    }

    public override void RoomQuestComplete()
    {
        base.RoomQuestComplete();

        QuestState = StateOfQuest.Completed;

        SuspendSpawningEnemy();
        StopAllEnemyWorking();
        ClearThisRoom();

        StartCoroutine(DelayDropAllLoot(1.5f));
    }


    protected override void OnTheLastEnemyKilled()
    {
        StopTiming();
    }
}
