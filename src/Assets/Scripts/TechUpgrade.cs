/*
 * Multi-level tech upgrade box shown as a row of level points, driven by a manager implementing
 * IUnlockFunction. Holding confirm raises the level through the base UnlockBox flow, and holding
 * cancel lowers it one step with a refund of UnlockCost. Each change is reported to the manager,
 * which stores and saves the count. EffectUpgrade applies a buff for the current level and records
 * a dismiss handler, which DismissUpgrade later invokes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechUpgrade : UnlockBox
{
    [Header("")]
    [Tooltip("")]
    public RectTransform LvPointRootNode;
    [Tooltip("")]
    public GameObject LvPointPre;
    [Tooltip("")]
    public GameObject LvPointPreBottom;
    [Tooltip("")]
    public BoxUIAnimEvent LockAnimEvent;

    public int MaxLv;
    /// <summary>
    /// Current level, from 0 up to MaxLv. It is also the number of lit level points.
    /// </summary>
    protected int m_CurLv;

    [Tooltip("NormalProperty参数对应 效果值\n 其他再定")]
    public TypeOfUpgrade UpgradeType;
    public SUpgradeParam[] UpgradeParam;
    public GameObject UpgradeEffectPre;

    protected List<Image> m_LvPointsList = new List<Image>();
    /// <summary>
    /// Spawns MaxLv slot-and-point pairs under LvPointRootNode. Point i is visible only when i &lt;
    /// curLevel; for example, MaxLv 5 and curLevel 2 light points 0 and 1. Each call appends to
    /// m_LvPointsList.
    /// </summary>
    public void InitBox(IUnlockFunction unlockManager, int curLevel)
    {
        m_UnlockManager = unlockManager;
        m_CurLv = curLevel;
        for (int i = 0; i < MaxLv; i++)
        {
            var _t = MetalMindGameManager.GMInstance.UIPool.Spawn(LvPointPreBottom, LvPointRootNode);
            var m_Image = MetalMindGameManager.GMInstance.UIPool.Spawn(LvPointPre, _t).GetComponent<Image>();
            m_Image.gameObject.SetActive(m_CurLv == 0 ? false : (m_CurLv > i ? true : false));
            m_LvPointsList.Add(m_Image);
        }
    }
    /// <summary>
    /// Hides every point and resets the level to 0 without refunding currency or notifying the
    /// manager.
    /// </summary>
    public void LockAllInLvPoint()
    {
        for (int i = 0; i < m_LvPointsList.Count; i++)
        {
            m_LvPointsList[i].gameObject.SetActive(false);
        }
        m_CurLv = 0;
    }
    /// <summary>
    /// The level rises before its point is shown, so the point at the new level minus one lights
    /// up; for example, level 2 becomes 3 and lights index 2. Level is kept below MaxLv by the
    /// check in PointerFunc_ConfirmButtonDown.
    /// </summary>
    protected override void UnlockIt()
    {
        m_CurLv++;
        m_LvPointsList[m_CurLv-1].gameObject.SetActive(true);

        base.UnlockIt();
    }

    /// <summary>
    /// Refunds UnlockCost, then lowers the level and hides the point that was the topmost lit one.
    /// Level 0 is blocked earlier in PointerFunc_CancelButtonDown.
    /// </summary>
    protected void LockIt()
    {
        //返还货币
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.HammondEmblem, UnlockCost);

        m_CurLv--;

        m_LvPointsList[m_CurLv].gameObject.SetActive(false);
        if(m_CurLv != 0)
        {
            m_LvPointsList[m_CurLv - 1].gameObject.SetActive(true);
        }

        //播放锁定动画
        LockAnimEvent.gameObject.SetActive(true);
        // The handler hides the animation and then clears the recycle event, so handlers don't
        // pile up across repeated locks.
        LockAnimEvent.OnRecycleEvent += () =>
        {
            LockAnimEvent.gameObject.SetActive(false);
            LockAnimEvent.ClearRecycleEvent();
        };
        // The manager decrements its stored count, refreshes the detail panel and saves.
        m_UnlockManager.LockIt(this);
        // Ends the hold, which resets the timer and empties the lock bar.
        PointerFunc_CancelButtonUp();
    }

    public override void PointerFunc_ConfirmButtonDown()
    {
        if (m_IsInTimeBreak)
            return;

        // At max level a tip is shown and the base unlock flow is never entered.
        if (MaxLv <= m_CurLv)
        {
            UIManager.UIMInstance.ShowCustomTip(UITextManager.Tech_MaxLv);
            return;
        }

        base.PointerFunc_ConfirmButtonDown();
    }
    public override void PointerFunc_ConfirmButtonUp()
    {
        base.PointerFunc_ConfirmButtonUp();
    }
    public override void PointerFunc_CancelButtonDown()
    {
        // The min-level tip is checked before the click guard, so it appears even without a prior
        // click on this box.
        if (m_CurLv == 0)
        {
            UIManager.UIMInstance.ShowCustomTip(UITextManager.Tech_MinLv);
            return;
        }

        if (!m_ClickFromHere)
            return;

        if (InterEffectByLockState && UnlockState != StateOfUnlock.Locked)
            return;

        // Same hold scheme as unlocking, but progress goes to the manager's lock bar; once full,
        // LockIt runs once and the timer stays at the threshold until release.
        if (HoldActionPassedTime >= HoldKeyTimeForUnlock)
            return;

        HoldActionPassedTime += Time.unscaledDeltaTime;
        m_UnlockManager.UpdateLockProcess(HoldActionPassedTime / HoldKeyTimeForUnlock);
        if (HoldActionPassedTime >= HoldKeyTimeForUnlock)
        {
            HoldActionPassedTime = HoldKeyTimeForUnlock;
            LockIt();
        }

        // The base handler still runs after the hold logic on every call that passes the guards
        // above.
        base.PointerFunc_CancelButtonDown();
    }
    public override void PointerFunc_CancelButtonUp()
    {
        base.PointerFunc_CancelButtonUp();
        HoldActionPassedTime = 0f;
        m_UnlockManager.UpdateLockProcess(0f);
    }

    /// <summary>
    /// Converts the level to a 0-based index into UpgradeParam; level 0 applies nothing. For
    /// example, level 3 uses UpgradeParam[2].value[0] as the buff's effect value.
    /// </summary>
    public void EffectUpgrade()
    {
        int temp = m_CurLv - 1;
        if (temp < 0)
            return;

        switch (UpgradeType)
        {
            case TypeOfUpgrade.NormalProperty:
                var effectbuff = MetalMindGameManager.PlayerSc.SpawnAndAssignBuff(UpgradeEffectPre, this, UpgradeParam[temp].value[0]);
                MetalMindGameManager.PlayerSc.CheckBuffAndAdd(effectbuff);
                // Each call adds another handler to OnDismiss.
                OnDismiss += () => { Debug.Log(effectbuff.name); };
                break;
            default:
                break;
        }
    }

    protected event OnDismissHandle OnDismiss;
    /// <summary>
    /// Invokes every handler collected by earlier EffectUpgrade calls; the handlers stay
    /// subscribed.
    /// </summary>
    public void DismissUpgrade()
    {
        if (OnDismiss != null)
        {
            OnDismiss();
        }
    }

    //------------------------------LocalStruct
    protected delegate void OnDismissHandle();

    /// <summary>
    /// Per-level parameters; for NormalProperty, only value[0] is read.
    /// </summary>
    [Serializable]
    public struct SUpgradeParam
    {
        public float[] value;
    }

    public enum TypeOfUpgrade
    {
        NormalProperty,
    }
}
