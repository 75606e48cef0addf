/*
 * Wraps an AbActAddOneBuff so that the strength of the buff it adds comes from an AnimationCurve
 * scaled by MaxValueOfBuff. Each execution removes the buff added last time and computes a new
 * value through the overridable GetBuffCurveValue. It then writes that value into the wrapped
 * action's PropertyEffectValue, runs the wrapped action, and remembers the buff it produced.
 * Subclasses supply the curve input; in this class the value stays at the curve's value at 0.
 */
using UnityEngine;

public class AbActAddOneBuffByCurveValue : BasicAbAction
{
    [Header("按曲线值决定buff作用值")]

    [Tooltip("相关联的AddOneBuff")]
    public AbActAddOneBuff MyAddBuffAction; //关联的添加buff的行为

    [Tooltip("相关值的曲线")]
    public AnimationCurve BuffValueCurve;

    protected Buff m_lastTimeAddedBuff; //最近次添加的buff

    [Tooltip("Buff最高值")]
    public float MaxValueOfBuff;
    /// <summary>
    /// Buff曲线值，直接值
    /// </summary>
    protected float m_BuffValueThisTime;

    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();
        if (MyAddBuffAction.AddedBuffType == AbActAddOneBuff.TypeOfAddedBuff.BehavLimit)
        {
            if (MyAddBuffAction.BehavLimLv == BehavLimitDebuff.TypeOfBehavLimit.Lv2)
            {
                TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnEnterShutDown;
            }
        }
    }
    /// <summary>
    /// Initialises the wrapped action with the same ability and seeds the value at curve(0): a
    /// curve starting at 0.5 with MaxValueOfBuff 40 gives 20.
    /// </summary>
    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
        if (MyAddBuffAction)
        {
            MyAddBuffAction.TotalInitAbAction(RelativeAb);
        }

        m_BuffValueThisTime = BuffValueCurve.Evaluate(0) * MaxValueOfBuff;
    }

    protected override bool CheckSpecificExtraCond()
    {
        if(MyAddBuffAction != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    protected virtual void GetBuffCurveValue()
    {

    }

    protected virtual void PassValueToAbAct()
    {
        MyAddBuffAction.PropertyEffectValue = m_BuffValueThisTime;
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        // Removing the previous buff first means buffs from successive executions replace each
        // other instead of accumulating.
        if (m_lastTimeAddedBuff && m_lastTimeAddedBuff.TargetAvatar)
        {
            m_lastTimeAddedBuff.TargetAvatar.RemoveBuffByIns(m_lastTimeAddedBuff, Buff.TypeOfEnding.NaturalEnding);
            m_lastTimeAddedBuff = null;
        }

        GetBuffCurveValue();

        PassValueToAbAct();

        MyAddBuffAction.ReadyToExeAction();

        m_lastTimeAddedBuff = MyAddBuffAction.SpawnedBuffThisTime;
    }

    /// <summary>
    /// Removal is delegated to the wrapped action, whose own IfRemoveBuffWhenFailureAct decides
    /// whether anything is removed, and the value is reset to curve(0).
    /// </summary>
    public override void FailureAction()
    {
        base.FailureAction();

        if (m_lastTimeAddedBuff)
        {
            MyAddBuffAction.FailureAction();
        }

        m_lastTimeAddedBuff = null;

        m_BuffValueThisTime = BuffValueCurve.Evaluate(0) * MaxValueOfBuff;
    }
}
