/*
 * Condition that measures the distance from this agent to the first object in the shared radar
 * list and tests it against AssignedDistance. With IfChaseSearchedOne off or an empty list, it
 * fails without measuring.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("检查与目标的距离是否满足某关系")]
public class BtCdtCheckTargetDis : BtCdtEnemyCondition
{
    public enum TypeOfCondition
    {
        IsInRange,
        IsOutRange
    }

    public SharedGameObjectList SearchedObjList;//由radar类目标检测搜索获取到的目标列表
    protected UnityEngine.GameObject TargetObj;
    [Tooltip("条件的类型")]
    public TypeOfCondition ConditionType = TypeOfCondition.IsInRange;
    [Tooltip("是否默认追逐radar搜索到的第一个目标")]
    public bool IfChaseSearchedOne = true;
    [Tooltip("")]
    public float AssignedDistance = 2;
    protected float TempDis;//临时的距离

    public override TaskStatus OnUpdate()
    {
        // Only the first list entry is ever used as the target.
        if(IfChaseSearchedOne)
        {
            if (SearchedObjList.Value.Count > 0)
            {
                TargetObj = SearchedObjList.Value[0];
            } else
            {
                return TaskStatus.Failure;
            }
        } else
        {
            return TaskStatus.Failure;
        }

        // Full 3D distance, so a height difference counts too.
        TempDis = Vector3.Distance(transform.position, TargetObj.transform.position);
        bool IfFinish = false;

        switch (ConditionType)
        {
            // The boundary belongs to IsInRange: at exactly 2 with AssignedDistance 2, IsInRange
            // succeeds and IsOutRange fails.
            case TypeOfCondition.IsInRange:
                {
                    if (TempDis <= AssignedDistance)
                    {
                        IfFinish = true;
                    }
                    break;
                }
            case TypeOfCondition.IsOutRange:
                {
                    if (TempDis > AssignedDistance)
                    {
                        IfFinish = true;
                    }
                    break;
                }
        }

        if (IfFinish)
        {
            return TaskStatus.Success;
        }
        else
        {
            return TaskStatus.Failure;
        }
    }
}
}
