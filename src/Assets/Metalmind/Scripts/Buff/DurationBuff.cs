/*
 * Periodic damage or healing buff: while started, it applies ValuePerHop times the stack count to
 * the target every BreakTime seconds and counts the hops. TotalValue and RemainValue track the
 * whole amount and the amount still outstanding as layers change. Hop values come from the caller
 * or from the source prefab, and every stack change also refreshes the base time window.
 */
using UnityEngine;

public class DurationBuff : Buff
{
    public TypeOfDurationEffect DurationEffectType;
    [HideInInspector]
    public float TotalValue;
    [Tooltip("每跳的间隔时间")]
    public float BreakTime;
    [Tooltip("每跳的值")]
    public float ValuePerHop;
    [Tooltip("回复或损伤的针对类型")]
    public BasicAvatar.TypeOfDmgOrHeal DmgOrHealType;
    [HideInInspector]
    public int HasWorkedHop;
    [HideInInspector]
    public float RemainValue;
    
    protected float passTimeForBreak;

    public enum TypeOfDurationEffect
    {
        Damage=1,
        Healing=2
    }

    public override void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        base.OnSpawned(pool);
        // Only whole intervals count: 10 per hop with DurationTime 3.5 and BreakTime 1 gives 10 *
        // 3 = 30.
        TotalValue = ValuePerHop * (int) (DurationTime / BreakTime);
        HasWorkedHop = 0;
        RemainValue = TotalValue;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
    }

    public override void ChangeBuffProperty<T>(T sourceObj, float valuePerHop, float breakTime, float durationTime)
    {
        base.ChangeBuffProperty(sourceObj, valuePerHop, breakTime, durationTime);
        if (IfGetPropertyFromOwner)
        {
            ValuePerHop = valuePerHop;
            BreakTime = breakTime;
            DurationTime = durationTime;
        }
        else
        {
            DurationBuff preSc = SourceBuffPrefab.GetComponent<DurationBuff>();
            if (preSc)
            {
                ValuePerHop = preSc.ValuePerHop;
                BreakTime = preSc.BreakTime;
                DurationTime = preSc.DurationTime;
            }
        }

        // A non-positive duration falls back to half a second.
        if (DurationTime <= 0)
        {
            DurationTime = 0.5f;
        }
        TotalValue = ValuePerHop * (int) (DurationTime / BreakTime);
        RemainValue = TotalValue;
    }


    public override void ChangeBuffProperty<T>(T sourceObj, float valuePerHop, float breakTime, float durationTime, int superposMaxLayers)
    {
        base.ChangeBuffProperty(sourceObj, valuePerHop, breakTime, durationTime,superposMaxLayers);
        if (IfGetPropertyFromOwner)
        {
            ValuePerHop = valuePerHop;
            BreakTime = breakTime;
            DurationTime = durationTime;
        }
        else
        {
            DurationBuff preSc = SourceBuffPrefab.GetComponent<DurationBuff>();
            if (preSc)
            {
                ValuePerHop = preSc.ValuePerHop;
                BreakTime = preSc.BreakTime;
                DurationTime = preSc.DurationTime;
            }
        }

        if (DurationTime <= 0)
        {
            DurationTime = 0.5f;
        }
        TotalValue = ValuePerHop * (int) (DurationTime / BreakTime);
        RemainValue = TotalValue;
    }

    public override void StartTheBuff()
    {
        base.StartTheBuff();
        // Preloads the timer one frame short of BreakTime so that, at a steady frame rate, the
        // first hop fires on the first Update instead of a full interval later.
        passTimeForBreak = BreakTime - Time.deltaTime;
    }

    public override void EndTheBuffWork(TypeOfEnding endingType)
    {
        base.EndTheBuffWork(endingType);
        HasWorkedHop = 0;
    }

    protected override void Update()
    {
        base.Update();
        
        if (HasStarted)
        {
            passTimeForBreak += Time.deltaTime;
            if (passTimeForBreak >= BreakTime)
            {
                // Resets to zero rather than subtracting, so any time past BreakTime in that frame
                // is dropped.
                passTimeForBreak = 0;
                PerHopEffect();
            }
        }
    }

    protected virtual void PerHopEffect()
    {
        switch (DurationEffectType)
        {
            case TypeOfDurationEffect.Damage:
                // An invincible or dead target still uses up the hop, so the hop count keeps pace
                // with time.
                if (TargetAvatar.Invincible || TargetAvatar.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
                {
                    HasWorkedHop += 1;
                }
                else
                {
                    // The hop value is rounded before stacking and then scaled by the owner's
                    // rate. For example, 4.6 rounds to 5, three layers give 15, and a rate of 1.2
                    // gives 18.
                    int dmg = Mathf.RoundToInt(ValuePerHop)*CurSuperposTimes;
                    if (MyAvatarOwner)
                    {
                        dmg = Mathf.RoundToInt(dmg * MyAvatarOwner.CurFlameDotDmgRate);
                    }
                    TargetAvatar.GetHittedJudgement(this, DmgOrHealType, dmg,
                        TargetAvatar.transform.position);
                    HasWorkedHop += 1;
                }

                break;
            case TypeOfDurationEffect.Healing:
                int heal = Mathf.RoundToInt(ValuePerHop)*CurSuperposTimes;
                TargetAvatar.BeHealed(this, DmgOrHealType, heal);
                HasWorkedHop += 1;
                break;
        }

        CalculateCurRemainValue();
    }


    /// <summary>
    /// Amounts use the rounded hop value times layers. For example, 5 per hop, 2 layers and 3 hops
    /// give a total of 30, and after one hop RemainValue is 20.
    /// </summary>
    public override void CalculateCurRemainValue()
    {
        base.CalculateCurRemainValue();
        TotalValue = Mathf.RoundToInt(ValuePerHop)*CurSuperposTimes * (int) (DurationTime / BreakTime);
        RemainValue = TotalValue - HasWorkedHop * (Mathf.RoundToInt(ValuePerHop)*CurSuperposTimes);
    }


    public override void SuperpositionByLayers(int oriLayerCount, int layersToBeSuperpos, int newMaxSupLayers)
    {
        base.SuperpositionByLayers(oriLayerCount, layersToBeSuperpos, newMaxSupLayers);

        // Adds layers up to the cap: with 2 layers and a cap of 4, adding 3 stops at 4. At or
        // above the cap, only the time window is refreshed and ExtraFuncOnSuperpos is skipped.
        if (CurSuperposTimes < SuperpositionMaxTimes)
        {
            if (SuperpositionMaxTimes - CurSuperposTimes >= layersToBeSuperpos)
            {
                CurSuperposTimes += layersToBeSuperpos;
            }
            else
            {
                CurSuperposTimes = SuperpositionMaxTimes;
            }

            RefreshBuff();
            ExtraFuncOnSuperpos();
        }
        else
        {
            RefreshBuff();
        }
    }


    public override void RefreshBuff()
    {
        base.RefreshBuff();

        // After the window resets, RemainValue returns to the full total for the current layers.
        TotalValue = Mathf.RoundToInt(ValuePerHop) * CurSuperposTimes * (int) (DurationTime / BreakTime);
        RemainValue = TotalValue;
    }
}
