/*
 * Condition that fails until it has been evaluated a set number of times, then succeeds once and
 * starts counting again. The count survives task restarts, so evaluations across separate runs add
 * up.
 */
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/EnemyAbility")]
[TaskDescription("当连续执行到此条件超过一定次数，则返回成功，进行下一个task")]
public class BtCdtByTaskContinTimes : BtCdtEnemyCondition {
    [Tooltip("所需连续触发的次数")]
    public int ContinuousTriggerTimes = 2;
    [Tooltip("是否存从多个连续次数中随机")]
    public bool IfRandomContinTimes = false;
    [Tooltip("随机的连续成功触发次数List")]
    public List<int> RandomContinTimesList = new List<int>();

    protected int m_finalContinTimes;
    protected int m_CurContinTimes = 0;
    protected bool IfHasPassed = true;//初始赋值为true 可以让每一次开始递增都随机
    public override void OnStart()
    {
        base.OnStart();
        // A new threshold is chosen only after the previous one was reached, so a random pick
        // stays fixed for a whole count.
        if (IfHasPassed)
        {
            if(IfRandomContinTimes == false)
            {
                m_finalContinTimes = ContinuousTriggerTimes;
            } else
            {
                // Integer Random.Range excludes its upper bound, so every list index can be picked
                // and none past the end.
                int i = UnityEngine.Random.Range(0, RandomContinTimesList.Count);
                m_finalContinTimes = RandomContinTimesList[i];
            }
            IfHasPassed = false;
        }
    }

    public override TaskStatus OnUpdate()
    {
        m_CurContinTimes += 1;
        // With a threshold of 2: the first tick counts 1 and fails; the second reaches 2, succeeds
        // and resets the count to 0.
        if(m_CurContinTimes >= m_finalContinTimes)
        {
            EnemyTaskResult = BasicAvatar.BtTaskResult.Success;
            m_CurContinTimes = 0;
            IfHasPassed = true;
        } else
        {
            EnemyTaskResult = BasicAvatar.BtTaskResult.Failure;
            IfHasPassed = false;
        }

        return ReturnTaskResult();
    }
}
}
