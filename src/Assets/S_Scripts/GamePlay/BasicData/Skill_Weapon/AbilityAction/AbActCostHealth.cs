/*
 * Spends a share of the owner's own shield, structure or combined health as a skill cost.
 * CheckSpecificExtraCond computes three rounded-up amounts from the max values and refuses when
 * the chosen pool would drop to zero or below. ExecuteAction then reads those cached amounts, so
 * the check must run before it. The cost is applied through GetHittedJudgement with the owner as
 * its own source, and an optional effect is spawned on the owner.
 */
using UnityEngine;

public class AbActCostHealth : BasicAbAction
{
    [Header("消耗自身一定的生命值，不触发受伤判定")]
    [Tooltip("消耗的生命值类型")]
    public BasicAvatar.TypeOfDmgOrHeal CostHealthType;
    [Tooltip("按百分比或固定值")]
    public TypeOfValue ValueType;
    [Tooltip("针对结构值的 百分比")]
    public float StructRate;
    [Tooltip("针对装甲值的 百分比")]
    public float ShieldRate;
    [Tooltip("针对总体百分比")]
    public float TotalHPRate;

    //固定值..
    protected int m_ShieldV;
    protected int m_StructV;
    protected int m_TotalV;

    //生效特效
    [Tooltip("特效Pre")]
    public GameObject CostHPEffectPre;

    protected override bool CheckSpecificExtraCond()
    {
        bool flag = true;
        //可变属性
        m_ShieldV = Mathf.CeilToInt(MyAvaOwner.MaxShieldValue * ShieldRate);
        m_StructV = Mathf.CeilToInt(MyAvaOwner.MaxStructValue * StructRate);
        // Each amount is rounded up: MaxShield 40 plus MaxStruct 60 at TotalHPRate 0.25 gives 25,
        // and MaxStruct 60 at StructRate 0.12 gives CeilToInt(7.2) = 8.
        m_TotalV = Mathf.CeilToInt((MyAvaOwner.MaxShieldValue + MyAvaOwner.MaxStructValue) * TotalHPRate);

        switch (CostHealthType)
        {
            case BasicAvatar.TypeOfDmgOrHeal.OnlyShield:
                // Shield cost has no health guard here, so this case always passes.
                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:
                if (MyAvaOwner.StructValue <= m_StructV)
                {
                    flag = false;
                }
                break;
            case BasicAvatar.TypeOfDmgOrHeal.Normal:
                // Equal counts as failing: with m_TotalV at 25, a combined health of exactly 25 is
                // refused, so a passing check leaves health above zero after the cost.
                if (MyAvaOwner.StructValue + MyAvaOwner.ShieldValue <= m_TotalV)
                {
                    flag = false;
                }
                break;
        }

        Debug.Log("flag : " + flag);
        return flag;
    }


    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        switch (CostHealthType)
        {
            case BasicAvatar.TypeOfDmgOrHeal.OnlyShield:
                MyAvaOwner.GetHittedJudgement(MyAvaOwner, BasicAvatar.TypeOfDmgOrHeal.OnlyShield, m_ShieldV, MyAvaOwner.transform.position, false);
                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:
                MyAvaOwner.GetHittedJudgement(MyAvaOwner, BasicAvatar.TypeOfDmgOrHeal.OnlyStruct, m_StructV, MyAvaOwner.transform.position, false);
                break;
            case BasicAvatar.TypeOfDmgOrHeal.Normal:
                MyAvaOwner.GetHittedJudgement(MyAvaOwner, BasicAvatar.TypeOfDmgOrHeal.Normal, m_TotalV, MyAvaOwner.transform.position, false);
                break;
        }

        if (CostHPEffectPre)
        {
            SpawnEffectAttachtoAvaPos(CostHPEffectPre, MyAvaOwner, 1, TypeOfEffectRenderSort.CoverOwner);
        }
    }


    public enum TypeOfValue
    {
        ByFixedValue,
        ByRate
    }
}
