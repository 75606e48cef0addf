/*
 * Extends the single button with code-bound events. A confirm click raises OnClickEvent and can
 * clear its subscribers afterwards. If OnHoldClickEvent has subscribers, the click also starts a
 * HoldTimer coroutine that waits HoldTriggerTime in real time and then fires the hold event while
 * m_IsHold is set. Button down sets m_IsHold, and button up stops the timer through CancleTimer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 自定义的，类似Unity UI Button组件，用于自定义事件触发条件与事件绑定
/// 主要用于在宝箱中（因为宝箱是用预组件有点麻烦）
/// </summary>
public class EventSingleButton : BasicSingleButton
{
    public delegate void OnClickFunHandle();
    public event OnClickFunHandle OnClickEvent;

    public event OnClickFunHandle OnHoldClickEvent;

    /// <summary>
    /// When true, OnClickEvent subscribers are removed after the first click that runs them.
    /// </summary>
    public bool ClearFunAfterRun;

    /// <summary>
    /// Seconds of real time between the click and the start of hold checks.
    /// </summary>
    public float HoldTriggerTime = 0.25f;


    protected Coroutine m_CurTimer = null;

    protected bool m_IsHold = false;

    /// <summary>
    /// HoldTimer uses this both as the first threshold and as the gap added after each fire.
    /// </summary>
    protected float m_HoldEventBreak = 0.2f;

    public EventSingleButton() : base() { }

    public override void PointerFunc_ConfirmButtonClick()
    {  
        base.PointerFunc_ConfirmButtonClick();

        if (OnClickEvent != null)
        {
            OnClickEvent();

            if (ClearFunAfterRun)
            {
                OnClickEvent = null;
            }
        }

        // Stops a previous timer so that repeated clicks do not run several hold timers at once.
        if (m_CurTimer != null)
        {
            StopCoroutine(m_CurTimer);
        }

        if (OnHoldClickEvent != null)
        {
            m_CurTimer = StartCoroutine(HoldTimer());
        }

    }

    public override void PointerFunc_ConfirmButtonUp()
    {
        base.PointerFunc_ConfirmButtonUp();

        CancleTimer();
    }

    public override void PointerFunc_ConfirmButtonDown()
    {
        base.PointerFunc_ConfirmButtonDown();

        m_IsHold = true;
    }

    protected IEnumerator HoldTimer()
    {
        // realtimeSinceStartup keeps the wait independent of Time.timeScale.
        float passedBreak = Time.realtimeSinceStartup + HoldTriggerTime;

        while (Time.realtimeSinceStartup < passedBreak)
        {
            yield return null;
        }

        passedBreak = m_HoldEventBreak;

        while (m_IsHold)
        {
            if (Time.realtimeSinceStartup >= passedBreak)
            {
                if (OnHoldClickEvent != null)
                {
                    OnHoldClickEvent();
                }

                // Clearing m_IsHold ends the loop after this fire, so another button down is
                // needed to set it again.
                m_IsHold = false;

                passedBreak = Time.realtimeSinceStartup + m_HoldEventBreak;
                
            }

            yield return null;
        }

        // This is reached only when the loop ends by itself; a stopped coroutine leaves the
        // clearing to CancleTimer.
        m_CurTimer = null;
    }

    public void CancleTimer()
    {
        if (m_CurTimer != null)
        {
            StopCoroutine(m_CurTimer);
            m_CurTimer = null;
        }

    }

    /// <summary>
    /// Only the click event is cleared here; hold subscribers stay.
    /// </summary>
    public void ClearEvent()
    {
        OnClickEvent = null;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        // Drops click subscribers so a pooled instance does not keep old handlers; hold
        // subscribers are kept.
        if (OnClickEvent != null)
        {
            OnClickEvent = null;
        }


    }
}
