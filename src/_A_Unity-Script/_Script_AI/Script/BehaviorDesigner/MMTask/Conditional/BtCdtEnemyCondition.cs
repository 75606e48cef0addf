/*
 * Base class for the enemy conditions. On awake it caches the Enemy component and its behavior
 * tree. It also caches the BasicBoss component, but only for Boss-class enemies, so MyBoss stays
 * null for the rest. Subclasses that work over several ticks store their outcome in
 * EnemyTaskResult and return through ReturnTaskResult.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
public class BtCdtEnemyCondition : Conditional {
    [HideInInspector]
    public Enemy MyEnemy;
    protected BasicBoss MyBoss;
    protected BehaviorTree MyBT;

    //在update里根据执行结果记录状态；在Return前清空记录状态
    protected BasicAvatar.BtTaskResult EnemyTaskResult;//记录上一次task回合的执行结果 注意在return前记得将此项赋为none


    public override void OnAwake()
    {
        base.OnAwake();
        // Assumes an Enemy component on the same object; MyBT is read from it right away.
        MyEnemy = gameObject.GetComponent<Enemy>();
        MyBT = MyEnemy.MyBT;
        if (MyEnemy.EnemyClass == Enemy.TotalClassOfEnermy.Boss)
        {
            MyBoss = MyEnemy.GetComponent<BasicBoss>();
        }
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        return base.OnUpdate();
    }

    /// <summary>
    /// Running is returned without clearing the record so the next tick can resume. Success and
    /// Failure clear it to None after mapping. Anything other than Running or Success, None
    /// included, maps to Failure.
    /// </summary>
    protected TaskStatus ReturnTaskResult()
    {
        if(EnemyTaskResult == BasicAvatar.BtTaskResult.Running)
        {
            return TaskStatus.Running;
        } else if(EnemyTaskResult == BasicAvatar.BtTaskResult.Success)
        {
            EnemyTaskResult = BasicAvatar.BtTaskResult.None;
            return TaskStatus.Success;
        } else
        {
            EnemyTaskResult = BasicAvatar.BtTaskResult.None;
            return TaskStatus.Failure;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        // Clears any leftover Running result when the task ends.
        EnemyTaskResult = BasicAvatar.BtTaskResult.None;
    }

    public override void OnBehaviorComplete()
    {
        base.OnBehaviorComplete();
    }

    public override void OnPause(bool paused)
    {
        base.OnPause(paused);
    }

}
}
