/*
 * Runs a loot-box fight. On the first entry one locked, non-interactable box is spawned per
 * position, each from a randomly picked loot act, and starting the quest pans the camera to a lone
 * thief who is handed those boxes and their unlock points. After the thief's opening show the
 * player gets control back and the first wave follows WaitingTimeForFirstWave seconds later. The
 * quest completes when the last enemy dies, or when the thief dies with no enemies left, and
 * completion unlocks every fight box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单个抢夺任务的房间
/// </summary>
public class UR_LootBoxFight01 : UnderRoom
{
    [Header("补给箱争夺")]
    [Tooltip("单独生成开锁怪的Act")]
    public RoomActions.SpawnSpecificWaveEnemy SpawnThiefAct;
    /// <summary>
    /// Taken from the first enemy of the thief wave; it stays unset if that wave spawned nothing.
    /// </summary>
    protected LootBoxThief MyThief;
    protected float PassedWaitingTime;
    /// <summary>
    /// Set while the first-wave wait runs; clearing it makes a pending wait end without spawning.
    /// </summary>
    protected bool WaitingFirstWaveFlag;
    [Tooltip("三个箱子摆放位置")]
    public List<Transform> LootBoxPosList;
    [Tooltip("争夺的三个补给箱")]
    public List<RoomLootBox> FightLootBoxList;
    [Tooltip("三个开锁点位(顺序需和箱子位置对应)")]
    public List<Transform> UnlockPosList;
    [Tooltip("开锁进度条预制体")]
    public GameObject UnlockProcessBarPre;
    protected ProcessBarUI m_UnlockProcessBar;
    [Tooltip("演出用的假箱子")]
    public FakeLootBox TheLootBoxForShow;
    /// <summary>
    /// Keeps SpawnAllLootFightBox to a single run per spawn of this room; it is reset on despawn.
    /// </summary>
    protected bool m_IsBoxSpawned;

    [Tooltip("生成第一波敌人的等待时间")]
    public float WaitingTimeForFirstWave = 5f;

    protected override void OnDespawned()
    {
        base.OnDespawned();

        m_IsBoxSpawned = false;
    }

    public override void InitRoomData()
    {
        base.InitRoomData();

        SpawnThiefAct.InitRoomAction(this);
        // OnThiefSpawned hands the boxes to the thief once the thief wave finishes spawning.
        SpawnThiefAct.OnSpawnCompletedEvent += OnThiefSpawned;

        TheLootBoxForShow.AssignRelativeRoom(this);
        TheLootBoxForShow.SpawnMyLockEffect();
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();

        if (!m_IsBoxSpawned)
        {
            SpawnAllLootFightBox();
            m_IsBoxSpawned = true;
        }
    }

    // 通过LootAct列表加载所有箱子。
    protected void SpawnAllLootFightBox()
    {
        FightLootBoxList.Clear();

        List<int> failIndexList = new List<int>();
        for (int i = 0; i < LootBoxPosList.Count; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so any act can be picked, and
            // the same act can serve several positions.
            var rnd = UnityEngine.Random.Range(0, RoomLootActList.Count);
            var lootAct = RoomLootActList[rnd];

            lootAct.LootBoxDropPos = LootBoxPosList[i];
            lootAct.DecideTheLoot();
            lootAct.SpawnDecidedLoot();

            // A position whose act yields no box is recorded so that its unlock point can be
            // dropped.
            if (lootAct.SpawnedLootBox)
            {
                lootAct.SpawnedLootBox.CanInteractAfterAppear = false;
                FightLootBoxList.Add(lootAct.SpawnedLootBox);
                lootAct.SpawnedLootBox.SpawnMyLockEffect();
            }
            else
                failIndexList.Add(i);

        }

        // Removing from the highest failed index down keeps the lower indices valid; e.g. with
        // three positions and a failure at 1, UnlockPosList keeps points 0 and 2, matching the two
        // boxes in FightLootBoxList.
        for (int i = failIndexList.Count - 1; i >= 0; i--)
            UnlockPosList.RemoveAt(failIndexList[i]);

    }

    protected override void QuestStartFunc()
    {
        base.QuestStartFunc();

        StartCoroutine(SpawnTheThief());
    }

    protected virtual IEnumerator SpawnTheThief()
    {
        // Player input and camera follow stay off until AfterThiefFakeUnlockShow gives them back;
        // the 1.3 second wait lets the 1.25 second camera move finish before the thief appears.
        ThePlayer.TogglePlayerActionPermit(false, gameObject);
        MetalMindGameManager.GMInstance.ToggleCameraFollow(false, gameObject);
        MetalMindGameManager.GMInstance.MainCamControl.
            MoveToAssignedPos(SpawnThiefAct.SpawnInfoByWaveLv[0].SpawnPos.position, 1.25f);

        yield return new WaitForSeconds(1.3f);

        SpawnThiefAct.SpawnTheWaveEnemyByEffect();
    }

    protected void OnThiefSpawned()
    {
        // With no spawned enemy there is no thief to hand the boxes to.
        if(SpawnThiefAct.SpawnedEnemyThisWave.Count == 0)
        {
            return;
        }

        MyThief = SpawnThiefAct.SpawnedEnemyThisWave[0].GetComponent<LootBoxThief>();
        MyThief.GetLootBoxList(FightLootBoxList, UnlockPosList);

        MyThief.DoFakeUnlockAction();
    }

    public void AfterThiefFakeUnlockShow()
    {
        // Starts the first-wave countdown and gives the camera and player control back over one
        // second, undoing the lock set in SpawnTheThief.
        StartCoroutine(WaitToSpawnFirstWaveEnemy());

        BackCameraAndRecoverPlayerAction(1f);
    }

    protected IEnumerator WaitToSpawnFirstWaveEnemy()
    {
        WaitingFirstWaveFlag = true;
        yield return new WaitForSeconds(WaitingTimeForFirstWave);
        if (WaitingFirstWaveFlag)
        {
            WaitingFirstWaveFlag = false;
            SpawnSpecWaveEActList[0].SpawnTheWaveEnemyByEffect();
        }
    }

    protected override void OnTheLastEnemyKilled()
    {
        base.OnTheLastEnemyKilled();

        RoomQuestComplete();
    }

    /// <summary>
    /// 检查开锁小偷是否已经死亡
    /// </summary>
    public void OnThiefDieCheck()
    {
        // The thief's death stops further spawning; if enemies remain, completion waits for
        // OnTheLastEnemyKilled.
        SuspendSpawningEnemy();

        if (CurRoomAliveEnemyList.Count == 0)
            RoomQuestComplete();
    }

    public void OnAllLootBoxHasBeenStolen()
    {
        SuspendSpawningEnemy();
    }

    public override void RoomQuestComplete()
    {
        base.RoomQuestComplete();

        // Clearing the flag stops a first-wave wait that is still running from spawning enemies
        // after completion.
        WaitingFirstWaveFlag = false;
        StopCoroutine(WaitToSpawnFirstWaveEnemy());

        // Each box, made uninteractable at spawn, becomes usable again and shows its unlocked lock
        // effect.
        for (int i = 0; i < FightLootBoxList.Count; i++)
        {
            FightLootBoxList[i].ToggleActionPermit(true);
            FightLootBoxList[i].SetLockEffectUnlocked();
        }
    }

    public void ShowUnlockProcessBar(float maxTime)
    {
        // Only the latest bar handle is kept, so CloseUnlockProcessBar hides the bar from the most
        // recent call.
        m_UnlockProcessBar = BattleInfoShowMng.BIMInstance.ShowProcessBar(ProcessBarUI.ProcessbarType.LeftToRight,
            UnlockProcessBarPre, 0, maxTime, false);
    }

    public void CloseUnlockProcessBar()
    {
        BattleInfoShowMng.BIMInstance.HideProcessBar(m_UnlockProcessBar);
    }
}
