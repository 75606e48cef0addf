/*
 * Scales the owner's GlobalPassiveAbCDRate by the factor set in InitPAbData when the passive
 * starts working, and divides by it when the passive fails. Each change is followed by asking
 * every passive in the owner's trigger lists to recompute its CD time. InitPAbData must run before
 * PAbReadyToWork.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 长期工作的PAb，使PAb的CD变短或变长
/// </summary>
public class LTWReducePAbCDPAb : BasicPassiveAbility
{
    public enum TypeOfEffect
    {
        Reduce,
        Increase
    }

    protected TypeOfEffect EffectType;
    protected float EffectRate;
    protected float ActualEffectRate;

    public LTWReducePAbCDPAb() { }

    public virtual void InitPAbData(TypeOfEffect effectType, float effectCDRate)
    {
        switch (effectType)
        {
            case TypeOfEffect.Reduce:
                // Reduce 0.2 gives a factor of 0.8, and Increase 0.2 gives 1.2.
                EffectRate = -effectCDRate;
                break;
            case TypeOfEffect.Increase:
                EffectRate = effectCDRate;
                break;
        }
        ActualEffectRate = EffectRate + 1.0f;
    }

    public override void PAbReadyToWork()
    {
        if(MyAvaOwner == null)
        {
            return;
        }
        // Instances compound, so 0.8 and 1.2 together give 0.96. Each call must be paired with one
        // FailurePAb to restore the rate: 1.0 × 0.8 / 0.8 = 1.0.
        MyAvaOwner.GlobalPassiveAbCDRate *= ActualEffectRate;
        UpdateValueOfAllOwnerPAb();
    }

    public override void FailurePAb()
    {
        base.FailurePAb();
        if (MyAvaOwner == null)
        {
            return;
        }
        MyAvaOwner.GlobalPassiveAbCDRate /= ActualEffectRate;
        UpdateValueOfAllOwnerPAb();
    }

    protected virtual void EffectEveryEleOfOwnerPAb(List<BasicPassiveAbility> PAbList)
    {
        for (int i = 0; i < PAbList.Count; i++)
        {
            PAbList[i].UpdateValueOfCDTime();
        }
    }

    protected virtual void UpdateValueOfAllOwnerPAb()
    {
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnAtkPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnDmgAvaPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnHurtPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnShieldHurtPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnStructHurtPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnHittedBackPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnTakeDeadlyDmgPAbList);
        EffectEveryEleOfOwnerPAb(MyAvaOwner.OnDeathPAbList);
        // The player-only lists are refreshed only when the owner is a player.
        if (MyPlayerOwner)
        {
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnKillEnermyPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnReleaseActSkillPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnStoreWeaponPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnOpenWeaponPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnEnterOverHeatPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnLastOverHeatPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnKeepMovingPAbList);
            EffectEveryEleOfOwnerPAb(MyPlayerOwner.OnKeepStaticPAbList);
        }
    }
}
