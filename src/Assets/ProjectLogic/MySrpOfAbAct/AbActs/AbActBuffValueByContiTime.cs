/*
 * Drives the curve-valued buff by how long the related passive ability has been working
 * continuously. It only passes for work styles other than Once, on top of the base check.
 */
using UnityEngine;

public class AbActBuffValueByContiTime : AbActAddOneBuffByCurveValue
{
    [Header("按对应PAb的持续作用时间决定buff的曲线的值")]

    [Tooltip("满额作用时间")]
    public float MaxContinueTime = 1f;

    protected override bool CheckSpecificExtraCond()
    {
        bool CheckResult = false;
        switch (RelativePAb.WorkStyleType)
        {
            case BasicPassiveAbility.TypeOfWorkStyle.Once:
                break;

            case BasicPassiveAbility.TypeOfWorkStyle.BreakWork:
            case BasicPassiveAbility.TypeOfWorkStyle.PositiveToggleWork:
            case BasicPassiveAbility.TypeOfWorkStyle.NegativeToggleWork:
                CheckResult = true;
                break;
        }

        return base.CheckSpecificExtraCond() && CheckResult;
    }

    protected override void GetBuffCurveValue()
    {
        // Example: 0.5 s of continuous work with a MaxContinueTime of 1 evaluates the curve at
        // 0.5, which is then scaled by MaxValueOfBuff.
        m_BuffValueThisTime = BuffValueCurve.Evaluate(RelativePAb.PassedContiWorkTime / MaxContinueTime) * MaxValueOfBuff;
    }
}
