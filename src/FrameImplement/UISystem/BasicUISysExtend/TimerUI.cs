using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//计时类描述类UI 描述的是限时 通常在战斗中特定单位拥有的计时器上展示
//这个类表示的是 单个的计时器条


/// <summary>
/// 单个计时器UI
/// </summary>
public class TimerUI : BasicUI
{

    /// <summary>
    /// 文本组件
    /// </summary>
    [Tooltip("")]
    public Text TextComponent;

    /// <summary>
    /// 最大计数时间
    /// </summary>
    [HideInInspector]
    public float MaxTime;

    /// <summary>
    /// 自动隐藏
    /// </summary>
    [HideInInspector]
    public bool AutoHide;

    /// <summary>
    /// 关联的管理器
    /// </summary>
    [HideInInspector]
    public BattleInfoShowMng RelMng;

    /// <summary>
    /// 自身的计时协程
    /// </summary>
    protected Coroutine m_CurCountCoro;

    /// <summary>
    /// 定时器结束时候 触发计时结束事件 这样定时结束后就可以执行相关操作了
    /// </summary>
    public delegate void OnTimeOverHandle();
    public event OnTimeOverHandle OnTimeOverEvent;

    /// <summary>
    /// 初始化计时器 每个Timer里面所有的操作都应该放到这个Initial方法里 
    /// 如果是需要流失计时最大值等操作 则maxTime 赋值为-1
    /// </summary>
    public void InitialTimer(float maxTime,bool autoHideWhenFinish,BattleInfoShowMng relMng)
    {
        // -1 means no internal countdown; the caller drives the display with UpdateTimer.
        MaxTime = maxTime;
        AutoHide = autoHideWhenFinish;
        RelMng = relMng;

        if (MaxTime != -1)
        {
            // Restarts the countdown by stopping any earlier one on this component first. This is
            // skipped for -1.
            StopAllCoroutines();
            m_CurCountCoro = StartCoroutine(TimerForUITimer(autoHideWhenFinish));
        }
    }


    public void UpdateTimer(string times)
    {
        // The countdown never writes text; what is shown comes only from this call.
        TextComponent.text = times;
    }



    //------------持续计时类战斗UI协程

    protected IEnumerator TimerForUITimer(bool callHideFun)
    {
        float timer = 0f;

        // Scaled time. A MaxTime of 0 or less ends inside InitialTimer, firing the event
        // immediately.
        while (timer < MaxTime)
        {
            yield return null;

            timer += Time.deltaTime;
        }

        // The event is emptied after it fires, so listeners run once per countdown.
        m_CurCountCoro = null;

        //结束后触发事件
        if (OnTimeOverEvent != null) { OnTimeOverEvent(); OnTimeOverEvent = null; }

        // Uses the flag captured at start, which matches AutoHide unless AutoHide changes mid-run.
        // Needs RelMng.
        if (callHideFun) { RelMng.HideTimer(this); }
    }

    //------------
}
