/*
 * Spawns a damage effect on a chosen avatar. The damage comes from a fixed value, a share of
 * maximum shield and structure, flame DOT layers, or the player's weapon heat or electricity.
 * CheckSpecificExtraCond picks the target avatar and checks that the chosen formula has what it
 * needs. ExecuteAction reads that stored target, computes FinalDmgV, clamps it and hands this
 * action to the spawned DmgEnemyEffect. The check must therefore run before execution, since it is
 * where TheTaretAva is set.
 */
using UnityEngine;


public class AbActSpawnEffectToDmg : BasicAbAction 
{
    [Tooltip("")]
    public GameObject DealDmgEffectPre;
    public enum TypeOfCauseEffectDmg
    {
        ToTargetAva,
        ToOwner,
    }
    //生成伤害判定特效，附加到作用目标身上
    protected DmgEnemyEffect spawnedEffect;
    //特效产生的伤害判定数值类型
    public TypeOfCauseEffectDmg CauseEffectDmgType;
    /// <summary>
    /// Set only by CheckSpecificExtraCond and read by ExecuteAction. It holds the last passing
    /// target until the next check.
    /// </summary>
    protected BasicAvatar TheTaretAva;
    [Tooltip("特效是否跟随目标")]
    public bool IfEffectFollowTargetAva;

    [Tooltip("损伤类型")]
    public BasicAvatar.TypeOfDmgOrHeal DmgType;
    public enum TypeOfCalculation
    {
        FixValue,
        RateOfTargetTotalHP,
        RateOfTargetShieldV,
        RateOfTargetStructV,
        RateOfOwnerTotalHP,
        RateOfOwnerShieldV,
        RateOfOwnerStructV,

        /// <summary>
        /// From here on, the Positive modes multiply their source by FixedDmgV. The Negative modes
        /// instead subtract the source times FixedDmgVForAdjust from FixedDmgV.
        /// </summary>
        ByTargetDotLayers,
        ByPlayerCurHeatV_Positive,
        ByPlayerCurHeatV_Negative,
        ByPlayerCurElecV_Positive,
        ByPlayerCurElecV_Negative,
    }
    public TypeOfCalculation CalculationType;
    [Tooltip("伤害上限")]
    public int DmgUpperLim = 500;
    [Tooltip("相关的固定伤害值")]
    public int FixedDmgV;
    [Tooltip("相关的比率值")]
    public float RateAboutDmg;
    [Tooltip("用于修正的固定值(一些Negative计算方式用)")]
    public int FixedDmgVForAdjust;

    /// <summary>
    /// Damage from the last execution after clamping to the range 1..DmgUpperLim. It is public and
    /// is set before this action is passed to ReadyForDmg.
    /// </summary>
    [HideInInspector]
    public int FinalDmgV;

    [Tooltip("是否对boss类型敌人采用特殊参数")]
    public bool SpecialToBossType;
    [Tooltip("针对Boss 生命百分比类型 值")]
    public float HPRateToBoss;
    /// <summary>
    /// Rate actually used: HPRateToBoss only when the target is a Boss enemy and SpecialToBossType
    /// is set, otherwise RateAboutDmg.
    /// </summary>
    protected float FinalHpRateV;

    protected override bool CheckSpecificExtraCond()
    {
        // 用于判定此AB 是否符合特殊条件
        //如果作用目标为 Target
        bool ifPassExecuteCheck = false;
        switch (CauseEffectDmgType)
        {
            case TypeOfCauseEffectDmg.ToTargetAva:

                if (RelativePAb != null)
                {
                    switch (RelativePAb.TriggerActionType)
                    {
                        // Only these trigger types supply an attacked avatar. Any other trigger, a
                        // missing RelativePAb or a missing AvaOwnerAtked fails the check.
                        case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva:
                        case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                        case BasicPassiveAbility.TypeOfTriggerAction.OnAmDealDmg:
                            if (AvaOwnerAtked != null)
                            {
                                ifPassExecuteCheck = true;
                                TheTaretAva = AvaOwnerAtked;
                            }
                            break;
                    }
                }
                

                break;

            case TypeOfCauseEffectDmg.ToOwner:
                // Targeting the owner needs no trigger, so it always passes this first stage.
                ifPassExecuteCheck = true;
                TheTaretAva = MyAvaOwner;
                break;
        }

        if (ifPassExecuteCheck)
        {
            switch (CalculationType)
            {
                case TypeOfCalculation.ByTargetDotLayers:
                    // Layer damage needs an Enemy target that currently has a flame DOT buff.
                    if (TheTaretAva.ClassType != BasicAvatar.TypeOfClass.Enemy)
                    {
                        ifPassExecuteCheck = false;
                        break;
                    }
                    else
                    {
                        if ((TheTaretAva as Enemy).FlameDotBuff==null)
                        {
                            ifPassExecuteCheck = false;
                            break;
                        }
                    }
                    break;

                case TypeOfCalculation.ByPlayerCurHeatV_Positive:
                case TypeOfCalculation.ByPlayerCurHeatV_Negative:
                    
                    if (MyPlayer == null)
                    {
                        ifPassExecuteCheck = false;
                        break;
                    }
                    else
                    {
                        // The heat modes read the current weapon, so a player without one fails
                        // here.
                        if (MyPlayer.CurrentWeapon == null)
                        {
                            ifPassExecuteCheck = false;
                            break;
                        }
                    }
                    break;

                case TypeOfCalculation.ByPlayerCurElecV_Positive:
                case TypeOfCalculation.ByPlayerCurElecV_Negative:
                    if (MyPlayer == null)
                    {
                        ifPassExecuteCheck = false;
                        break;
                    }
                    break;
            }
        }

        return ifPassExecuteCheck;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        //根据实际情况，匹配不同的参数
        FinalHpRateV = RateAboutDmg;
        if (TheTaretAva.ClassType == BasicAvatar.TypeOfClass.Enemy)
        {
            Enemy MyEnemy = TheTaretAva as Enemy;
            switch (MyEnemy.EnemyClass)
            {
                case Enemy.TotalClassOfEnermy.Boss:
                    if (SpecialToBossType)
                    {
                        FinalHpRateV = HPRateToBoss;
                    }
                    else
                    {
                        FinalHpRateV = RateAboutDmg;
                    }
                    break;
                case Enemy.TotalClassOfEnermy.Normal:
                case Enemy.TotalClassOfEnermy.Elite:
                case Enemy.TotalClassOfEnermy.Special:
                    FinalHpRateV = RateAboutDmg;
                    break;
            }
        }
        switch (CalculationType)
        {
            case TypeOfCalculation.FixValue:
                FinalDmgV = FixedDmgV;
                break;
            case TypeOfCalculation.RateOfTargetTotalHP:
                // Example: a maximum shield of 200 and a maximum structure of 300 at a rate of 0.1
                // give 50.
                FinalDmgV = Mathf.RoundToInt((TheTaretAva.MaxShieldValue + TheTaretAva.MaxStructValue) * FinalHpRateV);
                break;
            case TypeOfCalculation.RateOfTargetShieldV:
                FinalDmgV = Mathf.RoundToInt(TheTaretAva.MaxShieldValue * FinalHpRateV);
                break;
            case TypeOfCalculation.RateOfTargetStructV:
                FinalDmgV = Mathf.RoundToInt(TheTaretAva.MaxStructValue * FinalHpRateV);
                break;
            case TypeOfCalculation.RateOfOwnerTotalHP:
                FinalDmgV = Mathf.RoundToInt((MyAvaOwner.MaxShieldValue + MyAvaOwner.MaxStructValue) * FinalHpRateV);
                break;
            case TypeOfCalculation.RateOfOwnerShieldV:
                FinalDmgV = Mathf.RoundToInt(MyAvaOwner.MaxShieldValue * FinalHpRateV);
                break;
            case TypeOfCalculation.RateOfOwnerStructV:
                FinalDmgV = Mathf.RoundToInt(MyAvaOwner.MaxStructValue * FinalHpRateV);
                break;
            case TypeOfCalculation.ByTargetDotLayers:
                FinalDmgV = Mathf.RoundToInt((TheTaretAva as Enemy).FlameDotLayers * FixedDmgV);
                break;
            case TypeOfCalculation.ByPlayerCurHeatV_Positive:
                FinalDmgV = Mathf.RoundToInt(MyPlayer.CurrentWeapon.CurHeatValue * FixedDmgV);
                break;
            case TypeOfCalculation.ByPlayerCurHeatV_Negative:
                // Example: FixedDmgV 100, heat 30 and adjust 2 give 100 - 60 = 40. Heat 60 gives
                // -20, which the clamp below raises to 1.
                FinalDmgV = FixedDmgV - Mathf.RoundToInt(MyPlayer.CurrentWeapon.CurHeatValue * FixedDmgVForAdjust);
                break;
            case TypeOfCalculation.ByPlayerCurElecV_Positive:
                FinalDmgV = Mathf.RoundToInt(MyPlayer.ElectricityValue * FixedDmgV);
                break;
            case TypeOfCalculation.ByPlayerCurElecV_Negative:
                FinalDmgV = FixedDmgV - Mathf.RoundToInt(MyPlayer.ElectricityValue * FixedDmgVForAdjust);
                break;
        }

        //调整数值区间
        if (FinalDmgV<1)
        {
            FinalDmgV = 1;
        }

        // The upper clamp runs after the lower one, so a DmgUpperLim below 1 decides the result.
        if (FinalDmgV>DmgUpperLim)
        {
            FinalDmgV = DmgUpperLim;
        }

        SpawnEffectAttachtoAvaPos(DealDmgEffectPre, TheTaretAva, 1, TypeOfEffectRenderSort.CoverOwner);

        // Reads m_SpawnedEffectObj right after the spawn call above and expects a DmgEnemyEffect
        // on it. That effect receives the target's Enemy component and this action.
        spawnedEffect = m_SpawnedEffectObj.GetComponent<DmgEnemyEffect>();
        spawnedEffect.ReadyForDmg(TheTaretAva.GetComponent<Enemy>(), this);
        

        // The effect is handed to the target's GetEffectObjAttachToSelf only when following is
        // wanted.
        if (IfEffectFollowTargetAva)
        {
            TheTaretAva.GetEffectObjAttachToSelf(spawnedEffect);
        }
        
    }


}
