/*
 * Grants one of three boolean states to the target for the buff's duration. Each state has a list
 * on the avatar of the buffs currently granting it. StartTheBuff registers this buff in the
 * matching list and sets the flag. EndTheBuffWork removes the buff and clears the flag only once
 * that list is empty, so overlapping buffs of the same state keep the flag on until the last one
 * ends. ChangeBuffProperty takes the state and duration from the caller or from the source prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
/// <summary>
/// 状态类buff,短暂获得攻击优先度虚假目标状态
/// </summary>
public class SpecialStateBuff : Buff
{
    public TypeOfSpecialState SpecialStateType;
    public enum TypeOfSpecialState 
    { 
        Invincible,//虚假目标状态
        UnStoppable,//无法终止行动状态
        IgnoreForceMove,//忽视强制位移
    }
    public override void ChangeBuffProperty<T>(T sourceObj, TypeOfSpecialState ssType, float durationTime)
    {
        base.ChangeBuffProperty<T>(sourceObj, ssType, durationTime);
        // With IfGetPropertyFromOwner false, both the state type and the duration come from the
        // source prefab's SpecialStateBuff, and ssType and durationTime are ignored.
        if (IfGetPropertyFromOwner)
        {
            SpecialStateType = ssType;
            DurationTime = durationTime;
        }
        else
        {
            SpecialStateBuff sourceC= SourceBuffPreSc.GetComponent<SpecialStateBuff>();
            SpecialStateType = sourceC.SpecialStateType;
            DurationTime = sourceC.DurationTime;
        }
        // A zero or negative duration becomes half a second.
        if (DurationTime <= 0)
        {
            DurationTime = 0.5f;
        }
    }
    /// <summary>
    /// 自选加buff状态
    /// </summary>
    public override void StartTheBuff()
    {
        base.StartTheBuff();
        switch (SpecialStateType)
        {
            case TypeOfSpecialState.Invincible:
                // The Contains checks keep one buff from being counted twice if StartTheBuff runs
                // on it again, which would leave the flag stuck on after it ends.
                if (!TargetAvatar.MyInvincibleBuffList.Contains(this))
                {
                    TargetAvatar.MyInvincibleBuffList.Add(this);
                }
                break;
            case TypeOfSpecialState.UnStoppable:
                if(!TargetAvatar.MyUnstoppableBuffList.Contains(this))
                {
                    TargetAvatar.MyUnstoppableBuffList.Add(this);
                }
                break;
            case TypeOfSpecialState.IgnoreForceMove:
                if(!TargetAvatar.MyIgnoreFMBuffList.Contains(this))
                {
                    TargetAvatar.MyIgnoreFMBuffList.Add(this);
                }
                break;
            default:break;
        }
        UpdateTargetAvaProperty();
 
    }
    /// <summary>
    /// 刷新目标属性
    /// </summary>
    public override void UpdateTargetAvaProperty()
    {
        // Only sets flags; clearing them is left to RecoverTargetAvaProperty, which looks at how
        // many buffs still hold the state.
        switch (SpecialStateType)
        {
            case TypeOfSpecialState.Invincible:
                TargetAvatar.Invincible = true;
                break;
            case TypeOfSpecialState.UnStoppable:
                TargetAvatar.UnStoppable = true;
                break;
            case TypeOfSpecialState.IgnoreForceMove:
                TargetAvatar.IgnoreForceMovement = true;
                break;
            default: break;
        }
    }
    /// <summary>
    /// 还原目标变化属性
    /// </summary>
    public override void EndTheBuffWork(TypeOfEnding endingType)
    {
        base.EndTheBuffWork(endingType);
        // A missing target skips both the list removal and the flag reset.
        if (!TargetAvatar)
        {
            return;
        }
        switch (SpecialStateType)
        {
            case TypeOfSpecialState.Invincible:
                if(TargetAvatar.MyInvincibleBuffList.Contains(this))
                {
                    TargetAvatar.MyInvincibleBuffList.Remove(this);
                }
                break;
            case TypeOfSpecialState.UnStoppable:
                if (TargetAvatar.MyUnstoppableBuffList.Contains(this))
                {
                    TargetAvatar.MyUnstoppableBuffList.Remove(this);
                }
                break;
            case TypeOfSpecialState.IgnoreForceMove:
                if (TargetAvatar.MyIgnoreFMBuffList.Contains(this))
                {
                    TargetAvatar.MyIgnoreFMBuffList.Remove(this);
                }
                break;
            default: break;
        }
        RecoverTargetAvaProperty();


    }
    /// <summary>
    /// 还原目标属性
    /// </summary>
    public override void RecoverTargetAvaProperty()
    {
        int tempNum=0;
        switch (SpecialStateType)
        {
            case TypeOfSpecialState.Invincible:
                tempNum = TargetAvatar.MyInvincibleBuffList.Count;
                break;
            case TypeOfSpecialState.UnStoppable:
                tempNum = TargetAvatar.MyUnstoppableBuffList.Count;
                break;
            case TypeOfSpecialState.IgnoreForceMove:
                tempNum = TargetAvatar.MyIgnoreFMBuffList.Count;
                break;
            default:break;
        }
        // The count is taken after this buff was removed. For example, with two overlapping
        // Invincible buffs, the first to end sees a count of 1 and leaves Invincible true, while
        // the second sees 0 and clears it.
        if (tempNum == 0)
        {
            switch (SpecialStateType)
            {
                case TypeOfSpecialState.Invincible:
                    TargetAvatar.Invincible = false;
                    break;
                case TypeOfSpecialState.UnStoppable:
                    TargetAvatar.UnStoppable = false;
                    break;
                case TypeOfSpecialState.IgnoreForceMove:
                    TargetAvatar.IgnoreForceMovement = false;
                    break;
                default:break;
            }
        }
    }
}
