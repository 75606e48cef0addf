/*
 * Changes one stat of the target avatar for the buff's lifetime and undoes it afterwards.
 * ChangeBuffProperty fills EffectValue, the duration and the per-layer value, either from the
 * caller or from the PropertyBuff on the source prefab. StartTheBuff applies the change through
 * UpdateTargetAvaProperty and, for a player target with an icon, spawns a pooled UI node.
 * EndTheBuffWork reverses the change through RecoverTargetAvaProperty and returns the node to the
 * pool. A property either multiplies a global rate by ActualEffectValue or adds it to a delta, and
 * the reversal divides or subtracts that same stored value; stacking undoes the change, rescales
 * EffectValue by layer count and reapplies it.
 */
using UnityEngine;
using DG.Tweening;
using System;
public class PropertyBuff : Buff
{
    /// <summary>
    /// Buff类型,如移速类buff,攻速类buff
    /// </summary>
    public TypeOfProperty PropertyType;
    /// <summary>
    /// Each member maps to one case in UpdateTargetAvaProperty and RecoverTargetAvaProperty and to
    /// a target-limit group in DecideTargetAvaType; Null matches none of them, so a Null buff
    /// changes no stat and leaves TargetAvaLimitType as it was.
    /// </summary>
    public enum TypeOfProperty
    { 
        Null,
        MoveSpeed,//移速类
        Damage,//伤害类
        DamageVoidRate,//伤害反射类
        AtkSpeed,//攻速类
        CritChance,//暴击率类
        CritDmg,//暴击伤害类
        WRotSpeed,//武器角速度类
        Accuracy,//精准度类
        FlameDotDmg,//离子灼烧伤害类
        HeatIncrease,//热量提升类
        WSwitchSpd,//武器切换类
        ElecMaxLim,//充能极限类
        ElecRecover,//充能回复类
        OverHeatTimeTake,//过载时间类
        MaxCarryWeight,//最大载重货舱类
        WChargeSpd,//武器充能类
        DmgRateToDotObj,//对持续伤害减速单位的伤害类
        DmgRateToSDObj,//对超载单位的伤害类
        AAbStrength,//辅助技能强度类
        WDmgRate,//近战伤害类
        AmDmgRate,//弹药伤害类
        MaxShieldV,//战术护盾数值类
        MaxStructV,//最大生命值
        OHSelfDmgRate,//不稳定核心伤害类
        SelfShutDownTime,//自身超载时间类
        ActDissHeatRate,//主动散热量类
        ActDissHeatCD,//主动散热CD类
    }
    [Tooltip("buff数值与效果是正向关系或反向关系")]
    public TypeOfValue ValueType;
    /// <summary>
    /// Combined with BuffTotalType to choose the direction: a Positive buff or a Negative debuff
    /// raises the stored rate or delta, while a Negative buff or a Positive debuff lowers it.
    /// </summary>
    public enum TypeOfValue
    { 
        Positive,//buff数值与buff效果正相关
        Negative,//buff数值与buff效果负相关
    }
    /// <summary>
    /// 属性影响值,如加速减速20%都为0.2
    /// </summary>
    [Tooltip("属性影响值,如加速减速20%都为0.2")]
    public float EffectValue;
    /// <summary>
    /// 实际效果值
    /// </summary>
    protected float ActualEffectValue;
    /// <summary>
    /// buff图标
    /// </summary>
    [Tooltip("")]
    public Sprite BuffIcon;
    /// <summary>
    /// Pooled UI node showing this buff's icon on the player's buff bar; it stays null when no icon
    /// was spawned and is reset to null after being despawned, so Update and SuperpositionByLayers
    /// check it before use.
    /// </summary>
    protected PlayerBuffStateNode m_SpawnedBuffStateNode;
    /// <summary>
    /// Effect of one stack layer, set only by the overload that takes superposMaxLayers;
    /// SuperpositionByLayers multiplies it by CurSuperposTimes to get EffectValue, so with the
    /// other overloads it stays at its previous value.
    /// </summary>
    protected float m_EachLayerEffectValue;
    /// <summary>
    /// Clears the applied value so an instance taken from the pool again does not start with the
    /// previous multiplier or delta.
    /// </summary>
    public override void OnDespawned()
    {
        base.OnDespawned();
        ActualEffectValue = 0;
    }
    /// <summary>
    /// When IfGetPropertyFromOwner is false, the passed effectV is ignored and EffectValue is
    /// copied from the PropertyBuff component on SourceBuffPreSc instead.
    /// </summary>
    public override void ChangeBuffProperty<T>(T sourceObj, float effectV)
    {
        base.ChangeBuffProperty(sourceObj, effectV);
        if (IfGetPropertyFromOwner)
        {
            EffectValue = effectV;
        }
        else
        {
            EffectValue = SourceBuffPreSc.GetComponent<PropertyBuff>().EffectValue;
        }
    }
    /// <summary>
    /// Duration follows the same source rule as the effect value: the caller's arguments when
    /// IfGetPropertyFromOwner is true, otherwise the source prefab's values.
    /// </summary>
    public override void ChangeBuffProperty<T>(T sourceObj, float effectV, float durationTime)
    {
        base.ChangeBuffProperty<T>(sourceObj, effectV, durationTime);
        if (IfGetPropertyFromOwner)
        {
            EffectValue = effectV;
            DurationTime = durationTime;
        }
        else
        {
            PropertyBuff sourceC= SourceBuffPreSc.GetComponent<PropertyBuff>();
            EffectValue = sourceC.EffectValue;
            DurationTime = sourceC.DurationTime;
        }
        // A zero or negative duration becomes half a second; a zero DurationTime would also make
        // the icon fill fraction computed in Update divide by zero.
        if (DurationTime <= 0)
        {
            DurationTime = 0.5f;
        }
    }
    /// <summary>
    /// Stacking variant: it also records the per-layer value, so EffectValue starts at one layer's
    /// worth (for example 0.1) and SuperpositionByLayers later scales it by the layer count.
    /// </summary>
    public override void ChangeBuffProperty<T>(T sourceObj, float effectV, float durationTime, int superposMaxLayers)
    {
        base.ChangeBuffProperty(sourceObj, effectV, durationTime, superposMaxLayers);
        if (IfGetPropertyFromOwner)
        {
            EffectValue = effectV;
            DurationTime = durationTime;
            m_EachLayerEffectValue = effectV;
        }
        else
        {
            PropertyBuff sourceC = SourceBuffPreSc.GetComponent<PropertyBuff>();
            EffectValue = sourceC.EffectValue;
            m_EachLayerEffectValue = sourceC.EffectValue;
            DurationTime = sourceC.DurationTime;
        }
        if (DurationTime <= 0)
        {
            DurationTime = 0.5f;
        }
    }
    protected override void DecideTargetAvaType()
    {
        // Properties stored on TargetAvatar get NoLim (WRotSpeed guards its player-only field with
        // its own class check), while those applied through TargetPlayer or TargetAvaWiw without a
        // class check are limited to OnlyPlayer.
        switch (PropertyType)
        {
            case TypeOfProperty.MoveSpeed:
            case TypeOfProperty.Damage:
            case TypeOfProperty.DamageVoidRate:
            case TypeOfProperty.AtkSpeed:
            case TypeOfProperty.CritChance:
            case TypeOfProperty.CritDmg:
            case TypeOfProperty.WRotSpeed:
            case TypeOfProperty.Accuracy:
            case TypeOfProperty.FlameDotDmg:
            case TypeOfProperty.DmgRateToDotObj:
            case TypeOfProperty.DmgRateToSDObj:
            case TypeOfProperty.SelfShutDownTime:
                TargetAvaLimitType = LimitTypeOfTargetAva.NoLim;
                break;
            case TypeOfProperty.HeatIncrease:
            case TypeOfProperty.WSwitchSpd:
            case TypeOfProperty.ElecMaxLim:
            case TypeOfProperty.ElecRecover:
            case TypeOfProperty.OverHeatTimeTake:
            case TypeOfProperty.MaxCarryWeight:
            case TypeOfProperty.WChargeSpd:
            case TypeOfProperty.AAbStrength:
            case TypeOfProperty.WDmgRate:
            case TypeOfProperty.AmDmgRate:
            case TypeOfProperty.MaxShieldV:
            case TypeOfProperty.MaxStructV:
            case TypeOfProperty.OHSelfDmgRate:
            case TypeOfProperty.ActDissHeatRate:
            case TypeOfProperty.ActDissHeatCD:
                TargetAvaLimitType = LimitTypeOfTargetAva.OnlyPlayer;
                break;
            default:
                break;
        }
    }
    public override void StartTheBuff()
    {
        // The stat change is applied right after the base start, before any UI node is spawned;
        // the icon branch runs only when SelfIcon is set, the target is the player and a sprite
        // exists.
        base.StartTheBuff();
        UpdateTargetAvaProperty();
        if (SelfIcon && TargetAvatar.ClassType == BasicAvatar.TypeOfClass.Player && BuffIcon)
        {
            // The buff root is the default parent, so any BuffTotalType other than the two
            // property kinds also places the node under the buff root.
            Transform PtarentTra=UIManager.UIMInstance.PlayerBuffStateRoot;
            switch (BuffTotalType)
            {
                case TotalTypeOfBuff.PropertyBuff:
                    PtarentTra = UIManager.UIMInstance.PlayerBuffStateRoot;
                    break;
                case TotalTypeOfBuff.PropertyDebuff:
                    PtarentTra = UIManager.UIMInstance.PlayerDebuffStateRoot;
                    break;
            }
            // Stackable buffs get a node with a layer-count label starting at "1", which
            // SuperpositionByLayers later rewrites; non-stackable buffs get an icon-only node.
            // Both nodes are reset to the parent's origin.
            if (CanSuperposition)
            {                
                m_SpawnedBuffStateNode=MetalMindGameManager.GMInstance.UIPool.
                    Spawn(UIManager.UIMInstance.PlayerBuffStateNodePre.transform).GetComponent<PlayerBuffStateNode>();
                m_SpawnedBuffStateNode.InitNode(PtarentTra, "1",BuffIcon);
                m_SpawnedBuffStateNode.RectTrans.localPosition=Vector3.zero;
            }
            else
            {
                m_SpawnedBuffStateNode = MetalMindGameManager.GMInstance.UIPool.
                    Spawn(UIManager.UIMInstance.PlayerBuffStateNodePre.transform).GetComponent<PlayerBuffStateNode>();
                m_SpawnedBuffStateNode.InitNode(PtarentTra,BuffIcon);
                m_SpawnedBuffStateNode.RectTrans.localPosition = Vector3.zero;
            }
        }
    }
    /// <summary>
    /// 刷新目标属性
    /// </summary>
    public override void UpdateTargetAvaProperty()
    {
        // Multiplicative properties turn EffectValue into a factor with
        // CalculateActualValueByMulti and multiply a global rate; additive ones use
        // CalculateActualValueByPlus and add to a delta. Each case then calls the matching
        // EffectOn method so the owner recomputes its current stat. For example, a MoveSpeed buff
        // with EffectValue 0.2 multiplies GlobalMoveSpeedRate by 1.2, and a CritChance buff of
        // 0.05 adds 0.05 to GlobalCritChanceDeltaValue.
        switch (PropertyType)
        {
            case TypeOfProperty.MoveSpeed:
                CalculateActualValueByMulti();
                TargetAvatar.GlobalMoveSpeedRate *= ActualEffectValue;
                TargetAvatar.EffectOnMoveSpeed();
                break;
            case TypeOfProperty.Damage:
                CalculateActualValueByMulti();
                TargetAvatar.GlobalDamageRate *= ActualEffectValue;
                TargetAvatar.EffectOnPerHitDamage();
                break;
            case TypeOfProperty.DamageVoidRate:
                CalculateActualValueByPlus();
                TargetAvatar.GlobalDmgVoidDeltaValue += ActualEffectValue;
                TargetAvatar.EffectOnDmgVoidRate();
                break;
            case TypeOfProperty.AtkSpeed:
                CalculateActualValueByMulti();
                TargetAvatar.GlobalAttackSpeedRate *= ActualEffectValue;
                TargetAvatar.EffectOnAtkSpeed();
                break;
            case TypeOfProperty.CritChance:
                CalculateActualValueByPlus();
                TargetAvatar.GlobalCritChanceDeltaValue += ActualEffectValue;
                TargetAvatar.EffectOnCritChance();
                break;
            case TypeOfProperty.CritDmg:
                CalculateActualValueByPlus();
                TargetAvatar.GlobalCritDmgDeltaValue += ActualEffectValue;
                TargetAvatar.EffectOnCritDmg();
                break;
            case TypeOfProperty.WRotSpeed:
                CalculateActualValueByMulti();
                // The weapon rotation rate lives on TargetAvaWiw and is touched only for a player
                // target; for other avatars the factor is computed but nothing changes, and the
                // undo path applies the same check.
                if (TargetAvatar.ClassType == BasicAvatar.TypeOfClass.Player)
                {
                    TargetAvaWiw.GlobalWRotateSpeedRate *= ActualEffectValue;
                    TargetAvaWiw.EffectOnWRotSpeed();
                }
                break;
            case TypeOfProperty.Accuracy:
                CalculateActualValueByMulti();
                TargetAvatar.GlobalAccuracyRate *= ActualEffectValue;
                TargetAvatar.EffectOnAccuracy();
                break;
            case TypeOfProperty.FlameDotDmg:
                CalculateActualValueByPlus();
                TargetAvatar.GlobalFalmeDotDmgRate += ActualEffectValue;
                TargetAvatar.EffectOnFlameDotDmgRate();
                break;
            case TypeOfProperty.HeatIncrease:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalHeatIncreaseRate *= ActualEffectValue;
                TargetPlayer.EffectOnHeatIncrease();
                break;
            case TypeOfProperty.WSwitchSpd:
                CalculateActualValueByPlus();
                TargetAvaWiw.GlobalWExchangeSpdRate += ActualEffectValue;
                TargetAvaWiw.EffectOnWExchangeSpd();
                break;
            case TypeOfProperty.ElecMaxLim:
                CalculateActualValueByPlus();
                TargetPlayer.GlobalElecMaxLimDeltaV += ActualEffectValue;
                TargetPlayer.EffectOnElecMaxLim();
                break;
            case TypeOfProperty.ElecRecover:
                CalculateActualValueByPlus();
                TargetPlayer.GlobalElecRecoverDeltaV += ActualEffectValue;
                TargetPlayer.EffectOnElecRecover();
                break;
            case TypeOfProperty.OverHeatTimeTake:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalOverHeatTimeTake *= ActualEffectValue;
                TargetPlayer.EffectOnOverHeatTimeTake();
                break;
            case TypeOfProperty.MaxCarryWeight:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalMaxCarryWeightRate *= ActualEffectValue;
                TargetPlayer.EffectOnMaxCarryWeight();
                break;
            case TypeOfProperty.WChargeSpd:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalWeaponChargeSpdRate *= ActualEffectValue;
                TargetPlayer.EffectOnChargeTime();
                break;
            case TypeOfProperty.DmgRateToDotObj:
                CalculateActualValueByMulti();
                TargetAvatar.GlobalDmgRateToDotObj *= ActualEffectValue;
                TargetAvatar.EffectOnDmgRateToDotObj();
                break;
            case TypeOfProperty.DmgRateToSDObj:
                CalculateActualValueByPlus();
                TargetAvatar.GlobalDmgRateToShutDownObj += ActualEffectValue;
                TargetAvatar.EffectOnDmgRateToSDObj();
                break;
            case TypeOfProperty.AAbStrength:
                CalculateActualValueByPlus();
                // The delta is an integer, so the value is truncated toward zero: 2.7 adds 2 and
                // -2.7 adds -2. The subtraction in RecoverTargetAvaProperty truncates the same
                // stored value, so both amounts match.
                TargetPlayer.GlobalAAbStrengthDeltaV += (int)ActualEffectValue;
                TargetPlayer.EffectOnAAbStrength();
                break;
            case TypeOfProperty.WDmgRate:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalWDmgRate *= ActualEffectValue;
                // The melee rate is stored on the player, but the recompute goes through the
                // avatar's per-hit damage update, the same call the Damage case uses.
                TargetAvatar.EffectOnPerHitDamage();
                break;
            case TypeOfProperty.AmDmgRate:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalAmDmgRate *= ActualEffectValue;
                TargetPlayer.EffectOnAmDmgRate();
                break;
            case TypeOfProperty.MaxShieldV:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalMaxShieldVRate*= ActualEffectValue;
                TargetPlayer.EffectOnMaxShieldV();
                break;
            case TypeOfProperty.MaxStructV:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalMaxStructVRate *= ActualEffectValue;
                TargetPlayer.EffectOnMaxStructV();
                break;
            case TypeOfProperty.OHSelfDmgRate:
                CalculateActualValueByPlus();
                TargetPlayer.GlobalOHSelfDmgRateRate += ActualEffectValue;
                TargetPlayer.EffectOnOHSelfDmgRate();
                break;
            case TypeOfProperty.SelfShutDownTime:
                CalculateActualValueByPlus();
                TargetAvatar.GlobalShutDownTimeRate += ActualEffectValue;
                TargetAvatar.EffectOnShutDownTimeRate();
                break;
            case TypeOfProperty.ActDissHeatRate:
                CalculateActualValueByPlus();
                TargetPlayer.GlobalActDissHeatRateDeltaV += ActualEffectValue;
                TargetPlayer.EffectOnActDissHeatRate();
                break;
            case TypeOfProperty.ActDissHeatCD:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalActDissHeatCDRate *= ActualEffectValue;
                TargetPlayer.EffectOnActDissHeatCD();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 实际影响效果计算,影响为乘法时使用
    /// </summary>
    public void CalculateActualValueByMulti()
    {
        // Raising effects give 1 + EffectValue. Lowering effects give 1 - EffectValue, floored at
        // 0.01, so a lowering factor never reaches zero or goes negative and the later division in
        // RecoverTargetAvaProperty stays defined. For example, a Positive buff of 0.2 gives 1.2, a
        // Positive debuff of 0.2 gives 0.8, and a debuff of 1.5 gives 0.01. Any other
        // BuffTotalType leaves ActualEffectValue unchanged.
        switch (BuffTotalType)
        { 
            case TotalTypeOfBuff.PropertyBuff:
                if (ValueType == TypeOfValue.Positive)
                {
                    ActualEffectValue = EffectValue + 1;
                }
                else
                {
                    if (1 - EffectValue > 0)
                    {
                        ActualEffectValue = 1 - EffectValue;
                    }
                    else
                    {
                        ActualEffectValue = 0.01f;
                    }
                }
                break;
            case TotalTypeOfBuff.PropertyDebuff:
                if (ValueType == TypeOfValue.Positive)
                {
                    if (1 - EffectValue > 0)
                    {
                        ActualEffectValue = 1 - EffectValue;
                    }
                    else
                    {
                        ActualEffectValue = 0.01f;
                    }
                }
                else
                {
                    ActualEffectValue = EffectValue + 1;
                }
                break;
        }     
    }
    /// <summary>
    /// 实际影响效果计算,影响为加法时使用
    /// </summary>
    public void CalculateActualValueByPlus()
    {
        // Additive counterpart with no floor: EffectValue is used as is for a Positive buff or a
        // Negative debuff and negated otherwise. For example, a Positive CritChance debuff of 0.05
        // adds -0.05. Other BuffTotalType values leave ActualEffectValue as it was.
        switch (BuffTotalType)
        {
            case TotalTypeOfBuff.PropertyBuff:
                if (ValueType == TypeOfValue.Positive)
                {
                    ActualEffectValue = EffectValue;
                }
                else
                {
                    ActualEffectValue = -EffectValue;
                }
                break;
            case TotalTypeOfBuff.PropertyDebuff:
                if (ValueType == TypeOfValue.Positive)
                {
                    ActualEffectValue = -EffectValue;
                }
                else
                {
                    ActualEffectValue = EffectValue;
                }
                break;
        }    
    }
    public override void CalculateCurRemainValue()
    {
        base.CalculateCurRemainValue();
    }

    protected override void Update()
    {
        base.Update();
        // For timed buffs, the icon fill shrinks as the remaining time (FinishTime - Time.time)
        // runs down over DurationTime; for example, 2 seconds left of 4 gives a fill of 0.5.
        if(DurationType==TypeOfDuration.ByTime && m_SpawnedBuffStateNode)
        {
            m_SpawnedBuffStateNode.ChangeIconFillAmount((FinishTime - Time.time)/DurationTime);
        }
    }
    public override void EndTheBuffWork(TypeOfEnding endingType)
    {
        // The stat is restored while the target reference and the current ActualEffectValue are
        // still in place, before the base ending runs. The stack count is reset to one layer, and
        // the UI node is then handed back to the pool and its reference dropped.
        RecoverTargetAvaProperty();
        CurSuperposTimes = 1;
        base.EndTheBuffWork(endingType);
        if(m_SpawnedBuffStateNode)
        {
            MetalMindGameManager.GMInstance.UIPool.Despawn(m_SpawnedBuffStateNode.transform);
            m_SpawnedBuffStateNode = null;
        }
    }
    /// <summary>
    /// 还原目标属性
    /// </summary>
    public override void RecoverTargetAvaProperty()
    {
        // Without a target there is nothing to restore; this also covers a buff that ends before
        // InitBuff assigned one.
        if (TargetAvatar == null)
        {
            return; 
        }
        // Each case reverses its apply step by dividing by or subtracting the ActualEffectValue
        // stored when it was applied, so EffectValue and the buff types must not change in
        // between. A few cases first recompute the value from the current EffectValue. Null has no
        // case and restores nothing.
        switch (PropertyType)
        {
            case TypeOfProperty.MoveSpeed:
                TargetAvatar.GlobalMoveSpeedRate /= ActualEffectValue;
                TargetAvatar.EffectOnMoveSpeed();
                break;
            case TypeOfProperty.Damage:
                TargetAvatar.GlobalDamageRate /= ActualEffectValue;
                TargetAvatar.EffectOnPerHitDamage();
                break;
            case TypeOfProperty.DamageVoidRate:
                TargetAvatar.GlobalDmgVoidDeltaValue -= ActualEffectValue;
                TargetAvatar.EffectOnDmgVoidRate();
                break;
            case TypeOfProperty.AtkSpeed:
                TargetAvatar.GlobalAttackSpeedRate /= ActualEffectValue;
                TargetAvatar.EffectOnAtkSpeed();
                break;
            case TypeOfProperty.WRotSpeed:
                if (TargetAvatar.ClassType == BasicAvatar.TypeOfClass.Player)
                {
                    TargetAvaWiw.GlobalWRotateSpeedRate /= ActualEffectValue;
                    TargetAvaWiw.EffectOnWRotSpeed();
                }
                break;
            case TypeOfProperty.CritChance:
                TargetAvatar.GlobalCritChanceDeltaValue -= ActualEffectValue;
                TargetAvatar.EffectOnCritChance();
                break;
            case TypeOfProperty.CritDmg:
                TargetAvatar.GlobalCritDmgDeltaValue -= ActualEffectValue;
                TargetAvatar.EffectOnCritDmg();
                break;
            case TypeOfProperty.Accuracy:
                TargetAvatar.GlobalAccuracyRate /= ActualEffectValue;
                TargetAvatar.EffectOnAccuracy();
                break;
            case TypeOfProperty.FlameDotDmg:
                TargetAvatar.GlobalFalmeDotDmgRate -= ActualEffectValue;
                TargetAvatar.EffectOnFlameDotDmgRate();
                break;
            case TypeOfProperty.HeatIncrease:
                TargetPlayer.GlobalHeatIncreaseRate /= ActualEffectValue;
                TargetPlayer.EffectOnHeatIncrease();
                break;
            case TypeOfProperty.WSwitchSpd:
                TargetAvaWiw.GlobalWExchangeSpdRate -= ActualEffectValue;
                TargetAvaWiw.EffectOnWExchangeSpd();
                break;
            case TypeOfProperty.ElecMaxLim:
                TargetPlayer.GlobalElecMaxLimDeltaV -= ActualEffectValue;
                TargetPlayer.EffectOnElecMaxLim();
                break;
            case TypeOfProperty.ElecRecover:
                TargetPlayer.GlobalElecRecoverDeltaV -= ActualEffectValue;
                TargetPlayer.EffectOnElecRecover();
                break;
            case TypeOfProperty.OverHeatTimeTake:
                TargetPlayer.GlobalOverHeatTimeTake /= ActualEffectValue;
                TargetPlayer.EffectOnOverHeatTimeTake();
                break;
            case TypeOfProperty.MaxCarryWeight:
                TargetPlayer.GlobalMaxCarryWeightRate /= ActualEffectValue;
                TargetPlayer.EffectOnMaxCarryWeight();
                break;
            case TypeOfProperty.WChargeSpd:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalWeaponChargeSpdRate /= ActualEffectValue;
                TargetPlayer.EffectOnChargeTime();
                break;
            case TypeOfProperty.DmgRateToDotObj:
                TargetAvatar.GlobalDmgRateToDotObj /= ActualEffectValue;
                TargetAvatar.EffectOnDmgRateToDotObj();
                break;
            case TypeOfProperty.DmgRateToSDObj:
                TargetAvatar.GlobalDmgRateToShutDownObj -= ActualEffectValue;
                TargetAvatar.EffectOnDmgRateToSDObj();
                break;
            case TypeOfProperty.AAbStrength:
                TargetPlayer.GlobalAAbStrengthDeltaV -= (int)ActualEffectValue;
                TargetPlayer.EffectOnAAbStrength();
                break;
            case TypeOfProperty.WDmgRate:
                TargetPlayer.GlobalWDmgRate /= ActualEffectValue;
                TargetAvatar.EffectOnPerHitDamage();
                break;
            case TypeOfProperty.AmDmgRate:
                TargetPlayer.GlobalAmDmgRate /= ActualEffectValue;
                TargetPlayer.EffectOnAmDmgRate();
                break;
            case TypeOfProperty.MaxShieldV:
                TargetPlayer.GlobalMaxShieldVRate/= ActualEffectValue;
                TargetPlayer.EffectOnMaxShieldV();
                break;
            case TypeOfProperty.MaxStructV:
                TargetPlayer.GlobalMaxStructVRate/= ActualEffectValue;
                TargetPlayer.EffectOnMaxStructV();
                break;
            case TypeOfProperty.OHSelfDmgRate:
                TargetPlayer.GlobalOHSelfDmgRateRate -= ActualEffectValue;
                TargetPlayer.EffectOnOHSelfDmgRate();
                break;
            case TypeOfProperty.SelfShutDownTime:
                TargetAvatar.GlobalShutDownTimeRate -= ActualEffectValue;
                TargetAvatar.EffectOnShutDownTimeRate();
                break;
            case TypeOfProperty.ActDissHeatRate:
                CalculateActualValueByPlus();
                TargetPlayer.GlobalActDissHeatRateDeltaV -= ActualEffectValue;
                TargetPlayer.EffectOnActDissHeatRate();
                break;
            case TypeOfProperty.ActDissHeatCD:
                CalculateActualValueByMulti();
                TargetPlayer.GlobalActDissHeatCDRate /= ActualEffectValue;
                TargetPlayer.EffectOnActDissHeatCD();
                break;
          
        }
    }
    /// <summary>
    /// 根据层数进行叠加
    /// </summary>
    /// <param name="oriLayerCount"></param>
    /// <param name="layersToBeSuperpos"></param>
    /// <param name="newMaxSupLayers"></param>
    public override void SuperpositionByLayers(int oriLayerCount, int layersToBeSuperpos, int newMaxSupLayers)
    {
        base.SuperpositionByLayers(oriLayerCount, layersToBeSuperpos, newMaxSupLayers);
        // Adds layersToBeSuperpos layers, capped at SuperpositionMaxTimes. For example, at 3
        // layers of a maximum of 5, adding 4 sets 5 while adding 1 sets 4. At the cap nothing is
        // added, but the label, timer refresh and stat reapplication below still run.
        if (CurSuperposTimes < SuperpositionMaxTimes)
        { 
            if(SuperpositionMaxTimes-CurSuperposTimes>=layersToBeSuperpos)
            {
                CurSuperposTimes+= layersToBeSuperpos;
            }
            else
            {
                CurSuperposTimes = SuperpositionMaxTimes;
            }
        }
        if (m_SpawnedBuffStateNode)
        {
            m_SpawnedBuffStateNode.ChangeText(CurSuperposTimes.ToString());
        }
        RefreshBuff();
        // The old contribution is removed with the previous ActualEffectValue before EffectValue
        // changes; otherwise the division or subtraction would undo the new amount instead of the
        // old. For example, with a per-layer value of 0.1 going from 2 to 3 layers,
        // GlobalMoveSpeedRate is divided by 1.2 and then multiplied by 1.3.
        RecoverTargetAvaProperty();
        //更新效果值
        EffectValue = CurSuperposTimes * m_EachLayerEffectValue;
        UpdateTargetAvaProperty();
        // Player targets then recompute every property from their accumulated effects, not just
        // the one changed here.
        if (TargetAvatar.ClassType == BasicAvatar.TypeOfClass.Player)
        {
            TargetPlayer.UpdateAllPropertyByEffect();
        }
    }
}
