/*
 * Marks the trigger it causes as a player kill and, when an attacked avatar is present, raises the
 * player's kill count and fires the player's kill-triggered abilities and temporary weapon kill
 * effects on that avatar.
 */
using UnityEngine;

using Pixeye.Unity;
public class AbActTriggerKillPAb : BasicAbAction
{
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();
        //执行时受内容物影响
        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy;

    }//覆盖和改变trigger种类


    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        //被伤害的目标是敌人 玩家触发占命效果 否则留至之后完成（杀死角色，玩家会得伤害传递机制）
        
        if (AvaOwnerAtked != null)
        {
        //角色击杀数++
            MyPlayer.KilledEnemyCount++;
        //触发占命类杀怪效果
            MyPlayer.TriggerOnKillPAb(AvaOwnerAtked);
        //触发临时武器占命类杀怪效果
            MyPlayer.TriggerLTWPAbByKillEnemy(AvaOwnerAtked);
        }
        else
        {

        }
        

    }
}
