/*
 * Condition that succeeds when the enemy cannot act: dead, shut down, being knocked back, or with
 * its main behavior part off. A boss in its cut-scene stage also counts.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("检查Enemy是否处于不可行动的条件中")]
public class BtCdtIfEnemyCantAct : BtCdtEnemyCondition {
    protected bool passFlag = false;

    public override void OnStart()
    {
        base.OnStart();
        // passFlag is cleared only here, so once set during a run it keeps the task succeeding on
        // later ticks of that run, even after the enemy recovers.
        passFlag = false;
    }

    public override TaskStatus OnUpdate()
    {
        if (MyEnemy.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead)
        {
            passFlag = true;
        }

        if (MyEnemy.IsShutDown || MyEnemy.IsBeingHittedBack || !MyEnemy.IfExeBTMainPart)
        {
            passFlag = true;
        }

        // MyBoss is set only for Boss-class enemies, so this check is skipped for others.
        if(MyBoss != null)
        {
            if(MyBoss.BossStage == BasicBoss.StageOfBoss.CutScene)
            {
                passFlag = true;
            }
        }

        if (passFlag)
        {
            return TaskStatus.Success;
        } else
        {
            return TaskStatus.Failure;
        }
    }
}
}
