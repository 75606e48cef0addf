/*
 * Lockable UI box that unlocks when the confirm button is held for HoldKeyTimeForUnlock seconds
 * while the box is locked and enough emblems are held. InitBox supplies the ID, image, cost and an
 * IUnlockFunction manager that receives progress, hover and unlock notices. Each ConfirmButtonDown
 * call adds unscaled frame time and reports progress as a fraction of the hold time. Reaching the
 * full time spends the cost, plays the unlock animation and resets progress, and then a 0.5 s
 * pause blocks further holds. A hold counts only after a click on this box and until the pointer
 * leaves it.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static BehaviorDesigner.Runtime.BehaviorTree;

/// <summary>
/// UI解锁框体,可以通过继承自由实现解锁逻辑
/// </summary>
public class UnlockBox : EventSingleButton
{
    /* 成员变量合集 */
    #region 成员
    [Tooltip("关联ID")]
    public int RelID;  //此ID一般指向解锁时要解锁的对象的ID
    [Tooltip("基础显示图片（不会被进行显隐操作）")]
    public Image BaseImage;
    [Tooltip("锁定状态图片")]
    public Image LockedImage;
    [Tooltip("解锁动画")]
    public BoxUIAnimEvent UnlockingAnim;

    [HideInInspector]
    public int UnlockCost = 10; //解锁一次所需的徽章数量
    /// <summary>
    /// Must be set through InitBox before pointer events arrive, because the hover, hold and
    /// release handlers call it without a null check.
    /// </summary>
    protected IUnlockFunction m_UnlockManager;
    #endregion 成员

    #region 状态参数
    public enum StateOfUnlock
    { Locked,  Unlocked }
    public StateOfUnlock UnlockState;

    protected float HoldActionPassedTime;

    [Tooltip("按键交互是否受解锁状况影响")]
    public bool InterEffectByLockState = true;

    protected bool m_ClickFromHere = false;

    /// <summary>
    /// With a hold of 1 s and a pause of m_TimeBreak = 0.5 s, holds are ignored for half a second
    /// after each unlock.
    /// </summary>
    protected float HoldKeyTimeForUnlock = 1f;
    protected bool m_IsInTimeBreak = false;
    protected float m_TimeBreak = 0.5f;

    protected Coroutine m_TimeBreakCoro;
    #endregion 状态参数

    #region 初始化方法
    /// <summary>
    /// Hides the unlock animation when the box returns to its pool.
    /// </summary>
    public override void OnDespawned()
    {
        base.OnDespawned();

        UnlockingAnim.gameObject.SetActive(false);
    }

    /* 对外接口 */
    public void InitBox(int boxID, Sprite baseImg, IUnlockFunction unlockManager, int unlockCost)
    {
        RelID = boxID;
        BaseImage.sprite = baseImg;
        m_UnlockManager = unlockManager;
        UnlockCost = unlockCost;
    }

    /// <summary>
    /// LockedImage is optional; when it is unassigned, only UnlockState changes.
    /// </summary>
    public void SetLockState(StateOfUnlock state)
    {
        UnlockState = state;
        switch (state)
        {
            case StateOfUnlock.Locked:
                if (LockedImage)
                {
                    LockedImage.gameObject.SetActive(true);
                }
                break;
            case StateOfUnlock.Unlocked:
                if (LockedImage)
                {
                    LockedImage.gameObject.SetActive(false);
                }

                break;
        }
    }
    #endregion 初始化方法

    #region 虚方法 由继承决定
    /// <summary>
    /// Order: spend the emblems, mark the box unlocked, play the animation, notify the manager,
    /// then reset hold progress through ConfirmButtonUp.
    /// </summary>
    protected virtual void UnlockIt()
    {
        //所有需要解锁的物品，使用徽章解锁
        CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.HammondEmblem, UnlockCost);//花费徽章解锁物品

        SetLockState(StateOfUnlock.Unlocked);

        //触发解锁动画
        UnlockingAnim.gameObject.SetActive(true);
        // Hides the animation again once it is recycled.
        UnlockingAnim.OnRecycleEvent += delegate
        {
            UnlockingAnim.gameObject.SetActive(false);
            UnlockingAnim.ClearRecycleEvent();
        };

        m_UnlockManager.UnlockIt(this);

        PointerFunc_ConfirmButtonUp();
    }
    #endregion 虚方法

    #region 交互功能函数
    public override void PointerFunc_ConfirmButtonClick()
    {
        m_ClickFromHere = true;
    }
    public override void PointerFunc_CancelButtonClick()
    {
        m_ClickFromHere = true;
    }
    public override void PointerFunc_ConfirmButtonDown()
    {
        // Guards in order: the pause after an unlock, a press started here, the locked state (when
        // InterEffectByLockState is set), an already full hold, and funds. The funds check also
        // shows a tip and resets the hold.
        if (m_IsInTimeBreak) { return; }

        if (!m_ClickFromHere) { return; }

        if (InterEffectByLockState && UnlockState != StateOfUnlock.Locked) { return; }

        if (HoldActionPassedTime >= HoldKeyTimeForUnlock) { return; }

        if (!CheckIfEnoughCurrency(true)) { return; }

        // Example: with 1 s needed and 0.016 s frames, about 63 calls reach the full hold.
        HoldActionPassedTime += Time.unscaledDeltaTime;
        m_UnlockManager.UpdateUnlockProcess(HoldActionPassedTime / HoldKeyTimeForUnlock);

        //满足解锁条件：按住达指定时长
        if (HoldActionPassedTime >= HoldKeyTimeForUnlock)
        {
            HoldActionPassedTime = HoldKeyTimeForUnlock;
            UnlockIt();

            // Only one pause coroutine runs at a time; m_TimeBreakCoro is cleared when it finishes
            // or when the box is disabled.
            if (m_TimeBreakCoro == null) { m_TimeBreakCoro = StartCoroutine(TimeBreak()); }
        }
    }
    public override void PointerFunc_ConfirmButtonUp()
    {
        // Zeroes progress and lifts the pause flag, so releasing the button during the pause
        // allows a new hold straight away.
        HoldActionPassedTime = 0;
        m_UnlockManager.UpdateUnlockProcess(0);
        m_IsInTimeBreak = false;
    }
    public override void PointerFunc_PEnter()
    {
        base.PointerFunc_PEnter();
        m_UnlockManager.OnPEnter(this);
    }
    public override void PointerFunc_PExit()
    {
        base.PointerFunc_PExit();
        m_UnlockManager.OnPExit(this);
        // Leaving the box stops hold counting until the next click here.
        m_ClickFromHere = false;
    }
    #endregion 交互功能函数

    #region 工具方法

    /// <summary>
    /// With displayTip set, a shortfall shows the no-cash tip and resets the hold, so progress
    /// never builds up without funds.
    /// </summary>
    protected bool CheckIfEnoughCurrency(bool displayTip)
    {
        var ret = CurrencyMng.CurrencyMngIns.CheckHasEnoughCurreny(CurrencyMng.TypeOfCurrency.HammondEmblem, UnlockCost);

        if (displayTip && !ret)
        {
            //当钱不够时提示弹窗，并强行断开长按交互
            UIManager.UIMInstance.ShowCustomTip(UITextManager.NoEnoughCash);
            PointerFunc_ConfirmButtonUp();
        }

        return ret;
    }

    protected IEnumerator TimeBreak()
    {
        m_IsInTimeBreak = true;
        yield return new WaitForSeconds(m_TimeBreak);
        m_IsInTimeBreak = false;
        m_TimeBreakCoro = null;
    }
    #endregion 工具方法

    #region 模块显隐
    /// <summary>
    /// Resets the click, pause and coroutine state so that a re-enabled box starts with no pending
    /// pause or hold permission.
    /// </summary>
    private void OnDisable()
    {
        m_ClickFromHere = false;
        m_IsInTimeBreak = false;

        if (m_TimeBreakCoro != null)
        {
            StopCoroutine(m_TimeBreakCoro);
            m_TimeBreakCoro = null;
        }

        UnlockingAnim.gameObject.SetActive(false);
    }
    #endregion 模块显隐
}
