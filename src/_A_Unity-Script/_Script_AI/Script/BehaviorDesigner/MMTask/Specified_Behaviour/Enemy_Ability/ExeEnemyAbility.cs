/*
 * Behavior tree action that starts one of the enemy's abilities and reports the outcome. OnStart
 * checks the index, the cooldown and the ability's own execution condition; on success it
 * registers itself as the ability's MyBtTask and starts the cooldown. The ability later calls
 * OnAbilityEnd or OnAbilitySuspended, and OnUpdate maps the stored result to a task status on each
 * tick. OnEnd suspends an ability that is still running and clears the back-reference if it still
 * points here.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/General")]
[TaskDescription("执行关联的Enemy技能，技能结束时成功，被打断或未能释放时失败")]
public class ExeEnemyAbility : Action {
    [Tooltip("要执行的Enemy技能序号")]
    public int EnemyAbIndex;

    [HideInInspector]
    public Enemy MyEnemy;
    protected EnemyAbility.BasicEnemyAbility MyAbility;

    //技能执行结果，由技能通过OnAbilityEnd / OnAbilitySuspended回报
    protected BasicAvatar.BtTaskResult EnemyTaskResult;

    public override void OnAwake()
    {
        base.OnAwake();
        // Assumes an Enemy component on the same GameObject; OnStart dereferences it without a
        // null check.
        MyEnemy = gameObject.GetComponent<Enemy>();
    }

    public override void OnStart()
    {
        base.OnStart();
        EnemyTaskResult = BasicAvatar.BtTaskResult.Failure;
        // An index past the list end fails at once; with 2 abilities, index 2 fails.
        if (MyEnemy.MyAbilityList.Count < EnemyAbIndex + 1)
        {
            return;
        }
        MyAbility = MyEnemy.MyAbilityList[EnemyAbIndex];
        if (MyAbility == null || MyAbility.IsInCD)
        {
            return;
        }

        EnemyTaskResult = BasicAvatar.BtTaskResult.Running;
        MyAbility.MyBtTask = this;
        MyAbility.ReadyToExeAbility();

        // If the condition fails, the link is dropped and no cooldown starts.
        if (!MyAbility.IfPassExeCondt)
        {
            //未满足释放条件，技能未开始
            MyAbility.MyBtTask = null;
            EnemyTaskResult = BasicAvatar.BtTaskResult.Failure;
        }
        else
        {
            // The cooldown starts as soon as the ability begins, not when it ends.
            MyAbility.EnterCoolDown();
        }
    }

    public override TaskStatus OnUpdate()
    {
        switch (EnemyTaskResult)
        {
            case BasicAvatar.BtTaskResult.Running:
                return TaskStatus.Running;
            case BasicAvatar.BtTaskResult.Success:
                return TaskStatus.Success;
            default:
                return TaskStatus.Failure;
        }
    }

    /// <summary> 技能正常结束时由技能调用 </summary>
    public void OnAbilityEnd()
    {
        EnemyTaskResult = BasicAvatar.BtTaskResult.Success;
        ReleaseAbility();
    }

    /// <summary> 技能被打断时由技能调用 </summary>
    public void OnAbilitySuspended()
    {
        EnemyTaskResult = BasicAvatar.BtTaskResult.Failure;
        ReleaseAbility();
    }

    public override void OnEnd()
    {
        base.OnEnd();
        //节点在技能结束前被行为树中止时，打断该技能
        if (EnemyTaskResult == BasicAvatar.BtTaskResult.Running && MyAbility != null)
        {
            MyAbility.SuspendAbility();
        }
        ReleaseAbility();
        // OnUpdate maps None to Failure, and OnStart sets a fresh result before it is used again.
        EnemyTaskResult = BasicAvatar.BtTaskResult.None;
    }

    protected void ReleaseAbility()
    {
        // Clears the link only if the ability still points to this task, so a link taken over by
        // another task is left alone.
        if (MyAbility != null && MyAbility.MyBtTask == this)
        {
            MyAbility.MyBtTask = null;
        }
    }
}
}
