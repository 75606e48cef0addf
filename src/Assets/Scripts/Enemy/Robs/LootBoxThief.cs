/*
 * Drives a thief enemy that opens a room's loot boxes one at a time, in list order. The room
 * supplies boxes and matching unlock points through GetLootBoxList, which publishes the current
 * point to the behaviour tree. The unlock ability then calls EnterUnlocking, followed by either
 * CompleteUnlock or ExitUnlocking. m_CurBoxIndex is the shared cursor: it advances only on a
 * completed unlock, and each advance republishes the next point. After the last box, it tells the
 * room every box is gone. m_IsUnlocking guards the exit paths so each unlock closes the progress
 * bar once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 开锁小偷：在补给箱争夺房间（UR_LootBoxFight01）中依次撬开补给箱，撬开的箱子被偷走；
/// 开锁过程由技能LootThiefUnlock驱动，被打断则开锁失败，被击杀时通知房间检查任务
/// </summary>
public class LootBoxThief : Enemy
{
    [Header("开锁小偷")]
    [Tooltip("登场演出：假开锁动画状态名")]
    public string FakeUnlockStateName = "FakeUnlock";
    [Tooltip("登场演出：假开锁持续时间")]
    public float FakeUnlockShowTime = 2f;
    [Tooltip("开锁失败动画状态名")]
    public string UnlockFailStateName = "UnlockFail";

    protected List<RoomLootBox> m_TargetBoxList = new List<RoomLootBox>();
    protected List<Transform> m_UnlockPosList = new List<Transform>();
    protected int m_CurBoxIndex;
    protected bool m_IsUnlocking;
    protected UR_LootBoxFight01 m_FightRoom;

    /// <summary> 取得要偷的补给箱和对应的开锁点位（顺序一一对应） </summary>
    public void GetLootBoxList(List<RoomLootBox> boxList, List<Transform> unlockPosList)
    {
        // Copies both lists so later edits to the caller's lists do not change the targets. The
        // cast leaves m_FightRoom null when the room is another type, and every room call below is
        // then skipped.
        m_TargetBoxList = new List<RoomLootBox>(boxList);
        m_UnlockPosList = new List<Transform>(unlockPosList);
        m_CurBoxIndex = 0;
        m_FightRoom = RelativeDungRoom as UR_LootBoxFight01;
        UpdateUnlockPosToBT();
    }

    protected void UpdateUnlockPosToBT()
    {
        // Once the index passes the last point, the BT variable keeps the previous point.
        if (MyBT && m_CurBoxIndex < m_UnlockPosList.Count)
        {
            MyBT.SetVariableValue("CurUnlockPos", m_UnlockPosList[m_CurBoxIndex].gameObject);
        }
    }

    #region 登场演出
    /// <summary> 登场时对演出用的假箱子开锁 </summary>
    public void DoFakeUnlockAction()
    {
        StartCoroutine(FakeUnlockShow());
    }

    protected IEnumerator FakeUnlockShow()
    {
        PlayPerformanceAnim(FakeUnlockStateName);
        FakeLootBox showBox = m_FightRoom ? m_FightRoom.TheLootBoxForShow : null;
        if (showBox)
        {
            showBox.SetLockEffectUnlocking(true);
        }

        yield return new WaitForSeconds(FakeUnlockShowTime);

        if (showBox)
        {
            showBox.SetLockEffectUnlocked();
            showBox.BeOpened();
        }
        OnEndPerformanceAnim();
        if (m_FightRoom)
        {
            m_FightRoom.AfterThiefFakeUnlockShow();
        }
    }
    #endregion

    #region 开锁过程（由LootThiefUnlock调用）
    protected RoomLootBox CurTargetBox
    {
        // Null once every box has been handled; with three boxes, index 3 yields null.
        get { return m_CurBoxIndex < m_TargetBoxList.Count ? m_TargetBoxList[m_CurBoxIndex] : null; }
    }

    public void EnterUnlocking()
    {
        if (CurTargetBox == null)
        {
            return;
        }
        m_IsUnlocking = true;
        CurTargetBox.SetLockEffectUnlocking(true);
        if (m_FightRoom)
        {
            m_FightRoom.ShowUnlockProcessBar(GetUnlockAbDuration());
        }
    }

    //开锁进度条按开锁技能自身的维持时间显示
    protected float GetUnlockAbDuration()
    {
        // The progress bar length comes from the first LootThiefUnlock ability's DurationTime, or
        // 0 when the thief has none.
        for (int i = 0; i < MyAbilityList.Count; i++)
        {
            if (MyAbilityList[i] is EnemyAbility.LootThiefUnlock)
            {
                return MyAbilityList[i].DurationTime;
            }
        }
        return 0;
    }

    /// <summary> 开锁完成，当前补给箱被偷走 </summary>
    public void CompleteUnlock()
    {
        if (!m_IsUnlocking)
        {
            return;
        }
        // The box is captured before the index advances, because CurTargetBox changes after
        // m_CurBoxIndex++.
        RoomLootBox stolenBox = CurTargetBox;
        StopUnlocking();
        stolenBox.SetLockEffectUnlocked();
        stolenBox.DespawnBoxByEffect();

        m_CurBoxIndex++;
        if (m_FightRoom)
        {
            m_FightRoom.FightLootBoxList.Remove(stolenBox);
            // Checked after the increment: with two boxes, completing the second makes the index
            // 2, CurTargetBox null, and triggers OnAllLootBoxHasBeenStolen.
            if (CurTargetBox == null)
            {
                m_FightRoom.OnAllLootBoxHasBeenStolen();
            }
        }
        UpdateUnlockPosToBT();
    }

    /// <summary> 开锁被打断，播放开锁失败动画 </summary>
    public void ExitUnlocking()
    {
        if (!m_IsUnlocking)
        {
            return;
        }
        StopUnlocking();
        CurTargetBox.SetLockEffectUnlocking(false);
        // An exit during death skips the fail animation.
        if (AvatarTotalState != TotalStateOfAvatar.Dead)
        {
            PlayPerformanceAnim(UnlockFailStateName);
        }
    }

    //开锁失败动画结束（LootThiefAnimEvent）
    public void AfterFailAnimEnd()
    {
        OnEndPerformanceAnim();
    }

    protected void StopUnlocking()
    {
        m_IsUnlocking = false;
        if (m_FightRoom)
        {
            m_FightRoom.CloseUnlockProcessBar();
        }
    }
    #endregion

    public override void EnterDyingInLogic()
    {
        // The room is kept locally because m_FightRoom is cleared at the end. An unlock in
        // progress is cancelled before the base death flow, and the room is checked after it.
        UR_LootBoxFight01 fightRoom = m_FightRoom;
        if (m_IsUnlocking)
        {
            StopUnlocking();
            CurTargetBox.SetLockEffectUnlocking(false);
        }
        base.EnterDyingInLogic();
        if (fightRoom)
        {
            fightRoom.OnThiefDieCheck();
        }
        m_FightRoom = null;
    }
}
