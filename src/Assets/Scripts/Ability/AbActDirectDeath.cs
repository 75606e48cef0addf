/*
 * Kills the attacked avatar outright when the action runs, but only if that avatar is an Enemy
 * whose class is neither Boss nor Special; the trigger type it causes is set to owner death.
 */
using UnityEngine;

using Pixeye.Unity;
public class AbActDirectDeath : BasicAbAction
{
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();
        //因果关系受到的是
        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDeath;
    }


    protected override bool CheckSpecificExtraCond() {
        Debug.Log("Enter extra cond");
        bool specialJudge = false;

            //攻击对象存在
            if (AvaOwnerAtked)
            {
                // A non-Enemy target makes this cast yield null, so specialJudge stays false and
                // the combined check returns false whatever the base check says.
                Enemy indiEnemy = AvaOwnerAtked as Enemy;
            //只有敌人角色才有条件死亡  因为Boss也没有这功能

            if (indiEnemy &&
                    indiEnemy.EnemyClass != Enemy.TotalClassOfEnermy.Boss &&
                    indiEnemy.EnemyClass != Enemy.TotalClassOfEnermy.Special)
                {
                    specialJudge = true;
                }
            }
            else
            {//被攻击者在伤害传递过程中不存在
        }

            return base.CheckSpecificExtraCond() && specialJudge;
    }//角色死亡前，伤害被取消，无法执行下述代码

    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        AvaOwnerAtked.Death();
    }
}
