/*
 * Condition that decides whether the enemy should keep chasing the first radar target; Success
 * means chase. OnStart fixes the stop distance from the chosen purpose, and OnUpdate compares the
 * current distance with it. Two raycasts then test whether something on layer 11 lies on the
 * direct line to the target, and whether the enemy's current aim ray reaches the target's layer.
 * The result passes through EnemyTaskResult and ReturnTaskResult.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("检查Enemy是否需要追逐当前目标")]
public class BtCdtIfNeedChaseTarget : BtCdtEnemyCondition {
    public enum PurposeOfChase
    {
        ForReachNormalAtkDis, ForArrive, ForReachAssignedDis
    }

    public SharedGameObjectList SearchedObjList;//由radar类目标检测搜索获取到的目标列表
    protected UnityEngine.GameObject TargetObj;
    [Tooltip("追逐的目的")]
    public PurposeOfChase ChasePurpose = PurposeOfChase.ForReachNormalAtkDis;
    [Tooltip("是否默认追逐radar搜索到的第一个目标")]
    public bool IfChaseSearchedOne = true;
    [Tooltip("指定的停止距离")]
    public float AssignedStopDis = 1;
    [Tooltip("是否需要追到可瞄准到目标")]
    public bool IfNeedCanAimTarget = true;

    [HideInInspector]
    public float TargetDis;
    [HideInInspector]
    public float TempDis;//临时的距离

    public override void OnStart()
    {
        base.OnStart();

        // The stop distance is taken once per start, so changes to the enemy's ranges during a run
        // are not seen until the task restarts.
        switch (ChasePurpose)
        {
            case PurposeOfChase.ForReachNormalAtkDis:
                {
                    TargetDis = MyEnemy.StartAttackingRange;
                    break;
                }
            case PurposeOfChase.ForArrive:
                {
                    TargetDis = MyEnemy.StopDistance;
                    break;
                }
            case PurposeOfChase.ForReachAssignedDis:
                {
                    // Values below 0.5 are raised to 0.5 and written back into the field, e.g. 0.2
                    // becomes 0.5.
                    AssignedStopDis = AssignedStopDis < 0.5f ? 0.5f : AssignedStopDis;
                    TargetDis = AssignedStopDis;
                    break;
                }
        }
    }

    public override TaskStatus OnUpdate()
    {
        if (IfChaseSearchedOne)
        {
            if (SearchedObjList.Value.Count > 0)
            {
                TargetObj = SearchedObjList.Value[0];
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
        else
        {
            return TaskStatus.Failure;
        }

        TempDis = Vector3.Distance(transform.position, TargetObj.transform.position);
        bool IfNoObsBtwTarget = false;
        IfNoObsBtwTarget = CheckIfObsBtwTarget(TargetObj, TempDis);

        // With TargetDis 2: distance 3 gives Success. Distance 1.5 with a layer-11 hit on the
        // direct line also gives Success. Distance 1.5 with a clear line and a working aim gives
        // Failure.
        if (TempDis > TargetDis || IfNoObsBtwTarget)
        {
            EnemyTaskResult = BasicAvatar.BtTaskResult.Success;
        }
        else
        {
            // When aiming is not required, being within range with a clear line is enough to stop
            // chasing.
            if(IfNeedCanAimTarget)
            {
                bool ifCanAim = CheckIfCanAimtoTarget(TargetObj, TempDis);
                if(ifCanAim == false)
                {
                    EnemyTaskResult = BasicAvatar.BtTaskResult.Success;
                } else
                {
                    EnemyTaskResult = BasicAvatar.BtTaskResult.Failure;
                }
            } else
            {
                EnemyTaskResult = BasicAvatar.BtTaskResult.Failure;
            }
        }

        return ReturnTaskResult();
    }

    public override void OnReset()
    {
        base.OnReset();
    }

    /// <summary>
    /// Casts from this agent straight at the target over the given distance, against layer 11 only;
    /// returns true when anything on that layer is hit.
    /// </summary>
    protected bool CheckIfObsBtwTarget(GameObject go, float checkDis)
    {
        RaycastHit orgRay;
        int fnlLayer = (1 << 11);
        bool IfHitObs = Physics.Raycast(transform.position, (go.transform.position - transform.position).normalized, out orgRay, checkDis, fnlLayer);
        if (IfHitObs)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 检查enemy是否可瞄准目标
    /// </summary>
    /// <param name="targetGo"></param>
    /// <param name="checkDis"></param>
    protected bool CheckIfCanAimtoTarget(GameObject targetGo, float checkDis)
    {
        bool finalResult = false;
        // The mask holds layer 11 and the target's own layer, so either can be hit first. The
        // result is true only when the first hit is on the target's layer, which also accepts
        // another object sharing that layer.
        LayerMask fnlLayer = (1 << 11) | (1 << targetGo.layer);//默认layer为11 检测到敌方目标
        Vector3 rayStartPos = MyEnemy.transform.position;

        // The ray starts at the separate weapon part when one is set, otherwise at the enemy's
        // position. It is cast along the current aim direction, not toward the target.
        if (MyEnemy.IndieWeaponPart)
        {
            rayStartPos = MyEnemy.IndieWeaponPart.position;
        }

        RaycastHit orgRay;
        if (Physics.Raycast(rayStartPos, MyEnemy.CurAimVec.normalized, out orgRay, checkDis, fnlLayer))
        {
            if (orgRay.transform.gameObject.layer == targetGo.layer)
            {
                finalResult = true;
            }
            else
            {
                finalResult = false;
            }
        }
        else
        {
            finalResult = false;
        }

        // Within 1 unit the target always counts as aimable, whatever the ray hit.
        if(checkDis < 1)
        {
            finalResult = true;
        }

        return finalResult;
    }
}
}
