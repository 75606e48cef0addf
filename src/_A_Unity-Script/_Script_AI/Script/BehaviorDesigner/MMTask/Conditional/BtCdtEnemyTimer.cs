/*
 * Condition that fails until TargetTime seconds have passed since the task woke, then succeeds on
 * every later tick.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Debug = UnityEngine.Debug;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("Enemy计时条件")]
public class BtCdtEnemyTimer : BtCdtEnemyCondition {
    [Tooltip("")]
    public float TargetTime = 5;
    protected float SpawnTime;

    public override void OnAwake()
    {
        base.OnAwake();
        // Captured once in OnAwake, not in OnStart, so restarting the task does not restart the
        // timer: awake at 10s with TargetTime 5 fails until 15s.
        SpawnTime = Time.time;
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        if (Time.time < SpawnTime + TargetTime)
        {
            return TaskStatus.Failure;
        } else
        {
            return TaskStatus.Success;
        }
    }
}
}
