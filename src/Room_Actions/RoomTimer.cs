/*
 * Counts down TimerTargetTime seconds of frame time once StartTiming is called, then invokes
 * OnTimeOverEvent a single time.
 */
using UnityEngine;

/// <summary>
/// 房间计时器
/// </summary>
public class RoomTimer : RoomActions.BasicRoomAction {

    public delegate void OnTimeOverHandle();
    public OnTimeOverHandle OnTimeOverEvent;

    protected float passedTime;
    protected float remainTime;
    protected bool TimerFlag;

    /// <summary>
    /// 倒计时目标时间
    /// </summary>
    [Tooltip("倒计时目标时间")] public float TimerTargetTime = 30;

    protected override void Update()
    {
        base.Update();

        if(TimerFlag)
        {
            passedTime += Time.deltaTime;
            remainTime = TimerTargetTime - passedTime;
            // Stopping pins passedTime and remainTime to exact end values; for example, a 30 s
            // timer that overshoots to 30.02 reports 0 remaining. A target of 0 or less stops on
            // the first Update.
            if(passedTime >= TimerTargetTime)
            {
                StopTiming();
            }
        }
    }

    public void StartTiming()
    {
        TimerFlag = true;
        passedTime = 0;
        remainTime = TimerTargetTime;
    }

    protected virtual void StopTiming()
    {
        TimerFlag = false;
        passedTime = TimerTargetTime;
        remainTime = 0;
        if (OnTimeOverEvent != null)
        {
            OnTimeOverEvent();
            // Handlers are cleared after firing, so they must be added again before the next
            // StartTiming if they are to be called.
            OnTimeOverEvent = null;
        }
    }
}
