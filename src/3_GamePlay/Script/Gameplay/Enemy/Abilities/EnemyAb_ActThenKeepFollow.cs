/*
 * Enemy ability that runs preliminary actions and then follows its target. It subscribes to the
 * follow action's end event on assignment and unsubscribes on the owner's death. That event ends
 * the ability, and ending fails every preliminary action. Any action other than the follow one
 * runs only if the follow action's execute condition currently passes.
 */
using System.Collections.Generic;
using UnityEngine;


namespace EnemyAbility
{
    /// <summary>
    /// 执行一个action之后 保持跟随型技能
    /// </summary>
    public class EnemyAb_ActThenKeepFollow : BasicEnemyAbility
    {
        [Header("执行action 然后跟随目标 型技能")]

        [Tooltip("保持跟随Action")]
        public AbActEnemyKeepFollowTarget KeepFollowAct;

        [Tooltip("跟随前将会执行的技能(将在停止跟随后fail)")]
        public List<BasicAbAction> ActListBeforeFollow = new List<BasicAbAction>();


        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj(abOwner);
            KeepFollowAct.OnFollowEndEvent += OnFollowEnd;
        }

        public override void OnMyEnemyDie()
        {
            base.OnMyEnemyDie();
            KeepFollowAct.OnFollowEndEvent -= OnFollowEnd;
        }

        protected virtual void OnFollowEnd()
        {
            EndAbility();
        }

        public override void EndAbility()
        {
            base.EndAbility();
            for (int i = 0; i < ActListBeforeFollow.Count; i++)
            {
                ActListBeforeFollow[i].FailureAction();
            }
        }

        public override void ExecuteAssignedMyAct(BasicAbAction theAct)
        {
            if(theAct != KeepFollowAct)
            {
                // Refreshed first so that the condition read below reflects the present state.
                KeepFollowAct.CheckExeCondition();
                if (!KeepFollowAct.ConditionOfExe)
                {
                    return;
                }
            }
            base.ExecuteAssignedMyAct(theAct);
        }

    }
}
