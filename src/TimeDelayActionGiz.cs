/*
 * On spawn, readies its passive ability for the owner and starts a DelayTime-second countdown.
 * When the countdown ends, it either sets the animator bool ActAnimBoolName, or runs the ability
 * and breaks down. SpecialAnimAction also runs the ability. Breaking down early stops a countdown
 * that is still pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeDelayActionGiz : BreakAbleGizmos {

    [Tooltip ("是否通过动画来做出行动")]
    public bool IfActByAnim;

    [Tooltip ("对应的动画转换名")]
    public string ActAnimBoolName;

    [Tooltip ("要执行的功能")]
    public BasicPassiveAbility ThePAb;

    [Header ("延迟一段时间做出行动的gizmos")]

    [Tooltip ("延迟时间")]
    public float DelayTime = 3f;

    protected bool startTimingFlag = true;

    protected Coroutine m_DelayCoro;

    protected override void InitialGizOnSpawned () {
        base.InitialGizOnSpawned ();

        ThePAb.InitByLocPrefab<BasicAvatar> (MyOwner);

        if (startTimingFlag) {
            m_DelayCoro = StartCoroutine (DelayAct ());
        }
    }

    protected virtual IEnumerator DelayAct () {
        yield return new WaitForSeconds (DelayTime);

        // Cleared before OnBreakDown runs below, so OnBreakDown does not stop this coroutine while
        // it is executing.
        m_DelayCoro = null;

        // The animation route needs the flag, a non-empty bool name and an animator; failing any
        // of these, it acts directly.
        if (IfActByAnim && ActAnimBoolName != string.Empty && IfHasAnim) {
            GizAnimator.SetBool (ActAnimBoolName, true);
        }
        else {
            ThePAb.PAbReadyToWork ();
            OnBreakDown ();
        }
    }

    protected override void OnBreakDown () {
        base.OnBreakDown ();
        if (m_DelayCoro != null) {
            StopCoroutine (m_DelayCoro);
            m_DelayCoro = null;
        }
    }

    public override void SpecialAnimAction () {
        base.SpecialAnimAction ();
        ThePAb.PAbReadyToWork ();
    }
}
