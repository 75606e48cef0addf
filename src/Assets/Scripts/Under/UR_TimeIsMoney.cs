/*
 * Runs a room whose reward is a currency loot box holding SyntheticMetal. The starting amount
 * scales with the dungeon's enemy wave level and drains by SMDeltaNum per second while the timer
 * runs. On first entry the box spawns locked and non-interactable. Quest start shows the timer UI,
 * spawns a wave and then starts timing. Killing the last enemy unlocks the box with whatever
 * amount remains. When StopTiming runs instead, the room is cleared, the quest fails and the box
 * is recycled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UR_TimeIsMoney : UnderRoom
{
    [Header("")]
    [Tooltip("")]
    public GameObject TimerObj;
    [Tooltip("")]
    public Transform TimerPos;
    [Tooltip("")]
    public CurrencyLootBox RoomLootBox;

    /// <summary>
    /// 剩余货币数量
    /// </summary>
    protected float RemainSMNum;

    [Tooltip("WaveLv1初始货币量")]
    public float OriginSMNum = 500;
    /// <summary>
    /// Base value kept apart because DecideOriginSMValue overwrites OriginSMNum each time it runs.
    /// </summary>
    protected float OriWaveLv1SMValue = 500;
    [Tooltip("每波次等级 初始货币量提升比率")]
    public float SMUpRateByWaveLv = 0.25f;
    [Tooltip("每秒货币减少量")]
    public float SMDeltaNum = 5;

    /// <summary>
    /// Ensures the box and timer are set up only once per spawn of the room; it is reset on
    /// despawn.
    /// </summary>
    protected bool m_IsSpawned;

    protected TimerUI m_SpawnedTimerUI;

    protected override void OnDespawned()
    {
        base.OnDespawned();
        m_IsSpawned = false;
    }

    protected override void OnTimerEveryTick()
    {
        base.OnTimerEveryTick();
        // Shown as a truncated integer; for example 123.8 displays as "123".
        RemainSMNum -= (SMDeltaNum * Time.deltaTime);
        if (m_SpawnedTimerUI)
        {
            m_SpawnedTimerUI.UpdateTimer(((int)RemainSMNum).ToString());
        }
    }

    public override void OnPlayerEnterRoom()
    {
        base.OnPlayerEnterRoom();
        if (!m_IsSpawned)
        {
            m_IsSpawned = true;

            DecideOriginSMValue();

            //设置剩余时间
            TimerTargetTime = (int)(OriginSMNum / SMDeltaNum);
            RemainSMNum = OriginSMNum;
            //生成箱子
            RoomLootActList[0].OverrideCurrencyNum(CurrencyMng.TypeOfCurrency.SyntheticMetal, (int)RemainSMNum);
            RoomLootActList[0].SpawnDecidedLoot();
            RoomLootBox = RoomLootActList[0].SpawnedLootBox as CurrencyLootBox;
            // Box stays locked until RoomQuestComplete unlocks it.
            RoomLootBox.CanInteractAfterAppear = false;
            RoomLootBox.ToggleActionPermit(false);
            RoomLootBox.SpawnMyLockEffect();
        }
    }

    protected void DecideOriginSMValue()
    {
        int calWaveLv = (int)MMDungeonGenerator.MMDGIns.CurEnemyWaveLevel;
        // Example: wave level 2 gives 500 + 500 * 0.25 * 2 = 750.
        OriginSMNum = Mathf.RoundToInt(OriWaveLv1SMValue + (OriWaveLv1SMValue * SMUpRateByWaveLv * calWaveLv));
    }

    protected override void QuestStartFunc()
    {
        base.QuestStartFunc();
        Debug.Log("显示UI");
        m_SpawnedTimerUI = BattleInfoShowMng.BIMInstance.
            ShowTimer(TimerPos.position, -1, true, TimerObj);
        m_SpawnedTimerUI.UpdateTimer(((int)RemainSMNum).ToString());
        StartCoroutine(OpenDoorAndCallEnemy());
    }

    protected IEnumerator OpenDoorAndCallEnemy()
    {
        // Draining only begins 3.5 seconds after the quest starts: 1.5 s before the wave, then 2 s
        // more.
        yield return new WaitForSeconds(1.5f);
        SpawnSpecWaveEActList[0].SpawnTheWaveEnemyByEffect();
        yield return new WaitForSeconds(2);
        StartToTime();
    }

    public override void OnPlayFailedInTheRoom()
    {
        base.OnPlayFailedInTheRoom();
        BattleInfoShowMng.BIMInstance.HideTimer(m_SpawnedTimerUI);
        m_SpawnedTimerUI = null;
    }

    /// <summary>
    /// 停止计时
    /// </summary>
    protected override void StopTiming()
    {
        base.StopTiming();
        BattleInfoShowMng.BIMInstance.HideTimer(m_SpawnedTimerUI);
        m_SpawnedTimerUI = null;
        ClearThisRoom();
        RoomQuestFail();
    }

    public override void RoomQuestComplete()
    {
        base.RoomQuestComplete();
        SuspendSpawningEnemy();
        StopAllEnemyWorking();
        //延续SpawnedCurrencyBox的状态， 解锁，可交互
        RoomLootActList[0].OverrideCurrencyNum(CurrencyMng.TypeOfCurrency.SyntheticMetal, (int)RemainSMNum);
        RoomLootBox.InitLootBox(RoomLootActList[0]);
        RoomLootBox.ToggleActionPermit(true);
        RoomLootBox.SetLockEffectUnlocked();
        //交互后隐藏UI
        RoomLootBox.OnActInterFunEvent += ()=> {
            BattleInfoShowMng.BIMInstance.HideTimer(m_SpawnedTimerUI);
            m_SpawnedTimerUI = null;
        };
        //防止UI在钱数为0时还存在
        base.StopTiming();
    }

    public override void RoomQuestFail()
    {
        Debug.Log("RoomQuestFail");
        base.RoomQuestFail();
        SuspendSpawningEnemy();
        StopAllEnemyWorking();

        LittleMapManager.ChangeMapIcon(URPortal.LinkedRoom,
            LittleMapManager.RoomIconType.LootBox, LittleMapManager.ActionType.Remove);

        //把现有箱子回收
        RoomLootBox.OnRecycled();
        RoomLootBox = null;

        Debug.Log("如需要则在此添加失败提示");
    }

    /// <summary>
    /// Completes the quest without calling the base handler.
    /// </summary>
    protected override void OnTheLastEnemyKilled()
    {
        Debug.Log("完成最后击杀");
        RoomQuestComplete();
    }
}
