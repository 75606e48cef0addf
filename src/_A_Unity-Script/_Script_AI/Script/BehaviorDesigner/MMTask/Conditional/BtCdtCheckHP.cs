/*
 * Behavior tree condition that compares the enemy's current structure or shield value against a
 * threshold. The threshold is either absolute or a fraction of the maximum. Great succeeds when
 * the current value is at least the threshold; Less succeeds when it is strictly below. Both
 * comparisons use integers after truncation.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("检测当前EnemyHp是否满足需求")]
public class BtCdtCheckHP : BtCdtEnemyCondition {
    public enum TypeOfOperate
    {
        Great,
        Less
    }
    public enum TypeOfTargetValue
    {
        Struct,
        Shield
    }

    [Tooltip("比较方式")]
    public TypeOfOperate OperateType = TypeOfOperate.Great;
    [Tooltip("比对数值为装甲值/结构值")]
    public TypeOfTargetValue TargetValueType = TypeOfTargetValue.Struct;
    [Tooltip("按百分几判定血量则选择true")]
    public bool IsTargetPercentValue = false;
    [Tooltip("目标数值")]
    public float TargetValue = 0;
    protected int m_TargetValue;
    protected int m_valueThisTime;

    public override TaskStatus OnUpdate()
    {
        switch (TargetValueType)
        {
            case TypeOfTargetValue.Shield:
                // Reads from MyEnemy when it is present, otherwise from the boss component.
                m_valueThisTime = MyEnemy ? MyEnemy.ShieldValue : MyBoss.ShieldValue;
                break;
            case TypeOfTargetValue.Struct:
                m_valueThisTime = MyEnemy ? MyEnemy.StructValue : MyBoss.StructValue;
                break;
        }

        if(IsTargetPercentValue == false)
        {
            m_TargetValue = (int)TargetValue;
        }
        else
        {
            // TargetValue is a fraction here, not a percent: with MaxStructValue 200 and
            // TargetValue 0.25 the threshold is (int)50.0 = 50.
            m_TargetValue = (int)((TargetValueType == TypeOfTargetValue.Shield ? MyEnemy.MaxShieldValue : MyEnemy.MaxStructValue) * TargetValue);
        }

        switch (OperateType)
        {
            case TypeOfOperate.Great:
            {
                // Equal values count as Great: a current value of 50 against a threshold of 50
                // gives Success.
                if(m_TargetValue > m_valueThisTime)
                {
                    return TaskStatus.Failure;
                } else
                {
                    return TaskStatus.Success;
                }
            }

            case TypeOfOperate.Less:
            {
                if(m_TargetValue > m_valueThisTime)
                {
                    return TaskStatus.Success;
                } else
                {
                    return TaskStatus.Failure;
                }
            }
        }

        // Reached only for an OperateType outside the two cases.
        return TaskStatus.Failure;
    }




}
}
