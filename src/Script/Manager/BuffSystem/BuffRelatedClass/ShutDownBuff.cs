/*
 * Puts the target into a shut-down state as a level-2 behaviour-limit debuff. Both
 * ChangeBuffProperty overloads force Lv2 whatever limit type is passed. InitBuff scales the
 * duration by the target's shut-down time rate and clamps it, StartTheBuff fires the target's
 * shut-down trigger, and LimitBehaviour and RecoverBehaviour hand this buff to the target to enter
 * and leave the state.
 */
using UnityEngine;
/// <summary>
///debuff行为限制buff,陷入超载
/// </summary>
public class ShutDownBuff : BehavLimitDebuff
{
    /// <summary>
    /// Clamp range for the scaled duration: 1 to 4 for targets without a TargetPlayer, 0.5 to 3
    /// when TargetPlayer is set.
    /// </summary>
    protected float DurTimeUpperLimForE=4;
    protected float DurTimeLowerLimForE=1;
    protected float DurTimeUpperLimForP=3;
    protected float DurTimeLowerLimForP=0.5f;
    public override void ChangeBuffProperty<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit behavLimType, float durationTime)
    {
        base.ChangeBuffProperty<T>(sourceObj, behavLimType, durationTime);
        BehavLimitType = TypeOfBehavLimit.Lv2;
    }
    public override void ChangeBuffProperty<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit behavLimType)
    {
        base.ChangeBuffProperty<T>(sourceObj, behavLimType);
        BehavLimitType = TypeOfBehavLimit.Lv2;
    }
    public override void InitBuff(BasicAvatar targetAva)
    {
        base.InitBuff(targetAva);
        Lv2BehavLimSubClass = SubClassOfLv2BehavLim.ShutDownDebuff;
        // For example, a duration of 2 at a rate of 2.5 becomes 5, which is clamped to 4 on a
        // non-player target or 3 on the player; at a rate of 0.2 it becomes 0.4, which is raised
        // to 1 or 0.5.
        DurationTime *= TargetAvatar.CurShutDownTimeRate;
        float upperLim = DurTimeUpperLimForE;
        float lowerLim = DurTimeLowerLimForE;
        if (TargetPlayer)
        {
            upperLim = DurTimeUpperLimForP;
            lowerLim = DurTimeLowerLimForP;
        }
        if (DurationTime > upperLim)
        {
            DurationTime = upperLim;
        }
        else if (DurationTime < lowerLim)
        {
            DurationTime = lowerLim;
        }
    }
    public override void StartTheBuff()
    {
        base.StartTheBuff();
        TargetAvatar.TriggerEnterShutDownPAb();
    }
    public override void LimitBehaviour()
    {
        TargetAvatar.ShutDownByBuff(this);
    }
    public override void RecoverBehaviour()
    {
        if (TargetAvatar == null)
        {
            return;
        }
        TargetAvatar.RecoverShutDownByBuff(this);
    }
}
