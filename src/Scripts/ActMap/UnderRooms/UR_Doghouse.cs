/*
 * Runs a one-wave room quest: starting it opens Door and spawns the first specific wave 1.5
 * seconds later. Killing the last enemy completes the quest, shuts the room down and drops its
 * loot 0.8 seconds after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 狗窝房间，用来随机掉落身体的允许
/// </summary>
public class UR_Doghouse : UnderRoom
{
    [Tooltip("")]
    public BasicGizmos Door;

    protected override void QuestStartFunc()
    {
        base.QuestStartFunc();

        StartCoroutine(OpenTheDoor());
    }

    protected override void OnTheLastEnemyKilled()
    {
        base.OnTheLastEnemyKilled();

        RoomQuestComplete();
    }

    public override void RoomQuestComplete()
    {
        base.RoomQuestComplete();

        QuestState = StateOfQuest.Completed;

        SuspendSpawningEnemy();
        StopAllEnemyWorking();
        ClearThisRoom();

        // The room stops spawning, halts its enemies and is cleared before the delayed drop
        // starts, so no fight is running when the loot appears.
        StartCoroutine(DelayDropLoot());
    }

    protected IEnumerator OpenTheDoor()
    {
        Door.GizAnimator.SetBool("OpenDoor", true);
        yield return new WaitForSeconds(1.5f);
        SpawnSpecWaveEActList[0].SpawnTheWaveEnemyByEffect();
    }

    protected IEnumerator DelayDropLoot()
    {
        yield return new WaitForSeconds(0.8f);
        DecideAllLoot();
        DropAllLoot();
    }
}
