/*
 * Boss condition that succeeds while the boss is in TargetBossStage, starting its stage timer.
 * Otherwise it stops that timer, records the current stage in LastStage and fails.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;
using Debug = UnityEngine.Debug;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/Boss/Basic")]
[TaskDescription("检查Boss是否处于目标阶段")]
public class BtCdtCheckBossStage : BtCdtEnemyCondition {
    [Tooltip("目标Boss阶段")]
    public BasicBoss.StageOfBoss TargetBossStage;
    public BasicBoss.StageOfBoss LastStage;

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        // Relies on MyBoss, which the base class sets only for Boss-class enemies. A shut-down
        // boss fails without starting or stopping the stage timer.
        if (MyBoss.IsShutDown)
        {
            return TaskStatus.Failure;
        }

        if(MyBoss.BossStage == TargetBossStage)
        {
            MyBoss.StartToTimeBossStage();
            return TaskStatus.Success;
        } else
        {
            MyBoss.StopTimingBossStage();
            LastStage = MyBoss.BossStage;
            return TaskStatus.Failure;
        }
    }


}
}
