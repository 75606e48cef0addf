/*
 * Applies a movement or action lock to its target avatar and releases it when the buff ends, on
 * top of the Buff base lifecycle. The two ChangeBuffProperty overloads set the lock level, and
 * optionally the duration. They take these either from their arguments or by copying them from a
 * BehavLimitDebuff on SourceBuffPreSc. StartTheBuff decides whether the target may be locked at
 * all, and LimitBehaviour applies the lock chosen by BehavLimitType. EndTheBuffWork calls
 * RecoverBehaviour to undo the lock before the base ending runs.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;
using DG.Tweening;

using Debug = UnityEngine.Debug;

/// <summary>
/// debuff 限制行动大类，
/// </summary>
public class BehavLimitDebuff : Buff {

    /// <summary>
    /// Lv1 only bans movement through the avatar's can-move lock; Lv2 shuts the avatar down through
    /// ShutDownByBuff.
    /// </summary>
    public enum TypeOfBehavLimit
    {
        Lv1, Lv2
    }
    [Header("行动限制debuff 相关")]
    public TypeOfBehavLimit BehavLimitType = TypeOfBehavLimit.Lv1;

    public enum SubClassOfLv2BehavLim
    {
        NormalLv2Limit, ShutDownDebuff
    }
    [HideInInspector]//默认不可见
    public SubClassOfLv2BehavLim Lv2BehavLimSubClass = SubClassOfLv2BehavLim.NormalLv2Limit;

    /// <summary>
    /// The base call runs first. When IfGetPropertyFromOwner is true the arguments are used;
    /// otherwise level and duration are copied from the source buff's component and the arguments
    /// passed here are ignored.
    /// </summary>
    public override void ChangeBuffProperty<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit behavLimType, float durationTime)
    {
        base.ChangeBuffProperty(sourceObj, behavLimType, durationTime);
        if (IfGetPropertyFromOwner)
        {
            BehavLimitType = behavLimType;
            DurationTime = durationTime;
        }
        else
        {
            BehavLimitDebuff sourceBehavDebuff = SourceBuffPreSc.GetComponent<BehavLimitDebuff>();
            BehavLimitType = sourceBehavDebuff.BehavLimitType;
            DurationTime = sourceBehavDebuff.DurationTime;
        }
    }

    /// <summary>
    /// Follows the same rule as the overload above, but DurationTime is left unchanged.
    /// </summary>
    public override void ChangeBuffProperty<T>(T sourceObj, BehavLimitDebuff.TypeOfBehavLimit behavLimType)
    {
        base.ChangeBuffProperty(sourceObj, behavLimType);
        if (IfGetPropertyFromOwner)
        {
            BehavLimitType = behavLimType;
        }
        else
        {
            BehavLimitDebuff sourceBehavDebuff = SourceBuffPreSc.GetComponent<BehavLimitDebuff>();
            BehavLimitType = sourceBehavDebuff.BehavLimitType;
        }
    }

    public override void InitBuff(BasicAvatar targetAva)
    {
        base.InitBuff(targetAva);
        // Resets to NormalLv2Limit on every init, whatever value was set before.
        Lv2BehavLimSubClass = SubClassOfLv2BehavLim.NormalLv2Limit;
    }

    public override void StartTheBuff()
    {
        base.StartTheBuff();

        // Avatar class types other than Player and Enemy get no lock here.
        switch (TargetAvatar.ClassType)
        {
            case BasicAvatar.TypeOfClass.Player:
            {
                Player player = TargetAvatar.GetComponent<Player>();
                // A walking player is stopped first; per the note below, the lock only takes
                // effect from idle.
                if (player.PlayerMoveState == Player.StateOfPlayerMove.Walk)
                {
                    //行走状态下，要显示的进入idle状态，才能够有效施加buff...
                    player.EngineMode.PureStopMoving();
                }
                LimitBehaviour();
                break;
            }
            case BasicAvatar.TypeOfClass.Enemy:
            {
                Enemy enemy = TargetAvatar.GetComponent<Enemy>();
                switch (enemy.EnemyClass)
                {
                    case Enemy.TotalClassOfEnermy.Normal:
                        LimitBehaviour();
                        break;
                    case Enemy.TotalClassOfEnermy.Elite:
                        LimitBehaviour();
                        break;
                    case Enemy.TotalClassOfEnermy.Boss:
                        {
                            // Bosses are locked only by Forever buffs; a timed debuff on a boss
                            // starts but applies no lock.
                            if(this.DurationType == TypeOfDuration.Forever)
                            {
                                LimitBehaviour();
                            }

                            break;
                        }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Lv1 keys the ban on this buff's game object and Lv2 passes the buff itself, so the matching
    /// recover call releases exactly this buff's lock.
    /// </summary>
    public virtual void LimitBehaviour()
    {
        switch (BehavLimitType)
        {
            case TypeOfBehavLimit.Lv1:
                TargetAvatar.BanCanMoveByGo(this.gameObject);
                break;
            case TypeOfBehavLimit.Lv2:
                TargetAvatar.ShutDownByBuff(this);
                break;
        }
    }

    /// <summary>
    /// The lock to release is chosen from BehavLimitType at this moment, so that field must still
    /// hold the level used in LimitBehaviour. Returns quietly when the target is already gone.
    /// </summary>
    public virtual void RecoverBehaviour()
    {
        if (TargetAvatar == null)
        {
            return;
        }
        switch (BehavLimitType)
        {
            case TypeOfBehavLimit.Lv1:
                TargetAvatar.RecoverCanMoveByGo(this.gameObject);
                break;
            case TypeOfBehavLimit.Lv2:
                TargetAvatar.RecoverShutDownByBuff(this);
                break;
        }
    }

    public override void EndTheBuffWork(Buff.TypeOfEnding endingType)
    {
        RecoverBehaviour();//这个要晚于debuff计时 提前造成开始攻击的现象
        base.EndTheBuffWork(endingType);
    }

}
