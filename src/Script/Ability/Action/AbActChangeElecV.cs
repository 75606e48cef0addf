/*
 * Restores or drains the player's electricity. The amount comes from a fixed value, a share of the
 * current maximum, the triggering skill's cost, or the heat of a swapped weapon.
 * CheckSpecificExtraCond requires a player and enough room or stock of electricity. When a related
 * passive ability is set, it also requires that ability's trigger type to match the chosen amount
 * mode. ExecuteAction then works out deltaElecValue, spawns the optional effect and applies the
 * change.
 */
using UnityEngine;

public class AbActChangeElecV : BasicAbAction
{//变更电力值的行为
    public enum TypeOfChange
    {
        Recover,
        Cost,
    }
    [Header("增或减电力值 行为")]
    [Tooltip("恢复还是消耗 电力")]
    public TypeOfChange ChangeType;
    public enum TypeOfDeltaV
    {
        ByRate,//通过最大电力值百分比设定
        ByFixedValue,//通过固定的电力值设定
        BySkillElecCostValue,//通过响应技能的耗电值来设定
        ByHeatOfExchangeWeapon,//通过换出的武器发热值大小来决定
    }
    [Tooltip("数值变更方式")]
    public TypeOfDeltaV DeltaElecType;
    [Tooltip("变更电力的特效Prefab")]
    public GameObject ChangeElecEffectPre;
    [Tooltip("回复/消耗电量的值（比率或直接值）")]
    public float DeltaElecV;
    [Tooltip("消耗时 是否要求拥有足够电力")]
    public bool IfNeedEnoughElec; //低于目标值时不能消耗电力

    /// <summary>
    /// Amount applied on the last execution, in electricity units rather than as a rate.
    /// </summary>
    protected float deltaElecValue;

    /// <summary>
    /// Clamp range for the swapped-weapon heat rate: rates above 0.5 become 0.5, and rates below
    /// 0.05 become 0.05.
    /// </summary>
    protected float ElecRecRateLowerLimByOutside = 0.05f;
    protected float ElecRecRateUpperLimByOutside = 0.5f;

    protected override bool CheckSpecificExtraCond()
    {
        bool ifPassExecuteCheck = true;
        //针对作用行为的自身要求检查
        if (MyPlayer)
        {
            if (ChangeType == TypeOfChange.Recover)
            {
                // Recovery is refused once the value has reached or passed the current limit.
                if (MyPlayer.ElectricityValue >= MyPlayer.CurElecMaxLim)
                {
                    ifPassExecuteCheck = false;
                }
            }
            else
            {
                if (IfNeedEnoughElec)
                {
                    // For ByFixedValue the stock must reach DeltaElecV itself. Every other mode
                    // compares against that share of the maximum; for example, a maximum of 100
                    // and DeltaElecV of 0.2 require at least 20.
                    if (MyPlayer.ElectricityValue < (DeltaElecType == TypeOfDeltaV.ByFixedValue ? DeltaElecV : MyPlayer.CurElecMaxLim * DeltaElecV))
                    {
                        ifPassExecuteCheck = false;
                    }
                }
                else
                { 
                    // Without the stock requirement, only a value of zero or lower blocks the
                    // cost.
                    if (MyPlayer.ElectricityValue <= 0)
                    {
                        ifPassExecuteCheck = false;
                    }
                }

            }
            //这里检查特别情况
            if (RelativePAb)
            {//根据情况决定 若是要求技能耗电类型时
                if (DeltaElecType == TypeOfDeltaV.BySkillElecCostValue)
                {//但引起AB实际执行的PAb不是技能释放时
                    if (RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.OnPlayerReleaseActSkill)
                    {//则此AB不再执行
                        ifPassExecuteCheck = false;
                    }
                }
                //当根据换入武器热度要求设定
                if (DeltaElecType == TypeOfDeltaV.ByHeatOfExchangeWeapon)
                {
                    if (RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.OnPlayerStoreWeapon && RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.OnPlayerOpenWeapon)
                    {
                        ifPassExecuteCheck = false;
                    }
                }
            }
                
        }
        else
        {
            ifPassExecuteCheck = false;
        }
        return ifPassExecuteCheck;
    }


    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        switch (DeltaElecType)
        {
            case TypeOfDeltaV.ByFixedValue:
                deltaElecValue = DeltaElecV;
                break;
            case TypeOfDeltaV.ByRate:
                deltaElecValue = MyPlayer.CurElecMaxLim * DeltaElecV;
                break;
            case TypeOfDeltaV.BySkillElecCostValue:
                deltaElecValue = SkillElecCost;
                break;
            case TypeOfDeltaV.ByHeatOfExchangeWeapon:
                // The field DeltaElecV itself is overwritten with the clamped heat rate. The new
                // value persists after this execution and is what the stock check reads next time.
                // Example: a heat rate of 0.8 clamps to 0.5, and with a maximum of 100 the delta
                // is 50.
                DeltaElecV = HeatRateWhenExchange;

                if( DeltaElecV > ElecRecRateUpperLimByOutside)
                {
                    DeltaElecV = ElecRecRateUpperLimByOutside;
                }else if(DeltaElecV < ElecRecRateLowerLimByOutside)
                {
                    DeltaElecV = ElecRecRateLowerLimByOutside;
                }


                deltaElecValue = MyPlayer.CurElecMaxLim * DeltaElecV;
                break;
        }


        if (ChangeElecEffectPre)
        {
            SpawnEffectAttachtoAvaPos(ChangeElecEffectPre, MyAvaOwner, 1, TypeOfEffectRenderSort.CoverOwner);
        }

        switch (ChangeType)
        {
            //对玩家进行具体的 电力值变更操作
            case TypeOfChange.Recover:
                MyPlayer.RecoverElecOnce(deltaElecValue);
                break;
            case TypeOfChange.Cost:
                MyPlayer.CostElectricity(deltaElecValue);
                break;
        }



    }

    
}
