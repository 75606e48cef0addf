/*
 * Condition that checks whether the enemy ability at EnemyAbIndex is in cooldown. It succeeds when
 * that state matches CheckTarget, AbNotInCD or AbInCD.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("检测关联的Enemy技能CD是否满足目标")]
public class BtCdtCheckEnemyAbCD : BtCdtEnemyCondition {
    public enum TargetOfCheck
    {
        AbNotInCD, AbInCD
    }

    [Tooltip("要检测的Enemy技能序号")]
    public int EnemyAbIndex;
    [Tooltip("要满足的检测目标")]
    public TargetOfCheck CheckTarget;

    public override TaskStatus OnUpdate()
    {
        // An index past the end fails: with 2 abilities, index 2 gives 2 < 3 and returns Failure.
        if(MyEnemy.MyAbilityList.Count < EnemyAbIndex + 1)
        {
            return TaskStatus.Failure;
        }

        switch (CheckTarget)
        {
            case TargetOfCheck.AbNotInCD:
            {
                    if(MyEnemy.MyAbilityList[EnemyAbIndex].IsInCD == false)
                    {
                        return TaskStatus.Success;
                    } else
                    {
                        return TaskStatus.Failure;
                    }
            }
            case TargetOfCheck.AbInCD:
            {
                    if (MyEnemy.MyAbilityList[EnemyAbIndex].IsInCD == true)
                    {
                        return TaskStatus.Success;
                    }
                    else
                    {
                        return TaskStatus.Failure;
                    }
            }
        }


        // Reached only for a CheckTarget value outside the two cases.
        return TaskStatus.Success;
    }
}
}
