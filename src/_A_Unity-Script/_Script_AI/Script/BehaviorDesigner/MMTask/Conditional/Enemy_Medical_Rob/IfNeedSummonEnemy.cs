/*
 * Condition for spawner-type enemies that succeeds while the shared pawn list holds fewer entries
 * than TriggerSummonLimitNum. For example, with a limit of 3, two pawns succeed and three fail.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Debug = UnityEngine.Debug;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/Elite")]
[TaskDescription("用于工厂型敌人 根据仍存活的仆从数量判断是否需要召唤怪物")]
public class IfNeedSummonEnemy : BtCdtEnemyCondition {
    public SharedEnemyList MyPawnList;//仆从敌人
    [Header("是否需要召唤怪物（用于工厂型敌人）")]
    [Tooltip("所召唤存活的Enemy临界个数")]
    public int TriggerSummonLimitNum = 3;

    public override void OnStart()
    {
        base.OnStart();
        // A limit below 1 is raised to 1, so an empty pawn list always succeeds.
        if(TriggerSummonLimitNum < 1)
        {
            TriggerSummonLimitNum = 1;
        }
    }

    public override TaskStatus OnUpdate()
    {
        if(MyPawnList.Value.Count < TriggerSummonLimitNum)
        {
            return TaskStatus.Success;
        } else
        {
            return TaskStatus.Failure;
        }
    }

    public override void OnPause(bool paused)
    {
        base.OnPause(paused);
    }
}
}
