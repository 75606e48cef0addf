/*
 * Relays animation events of the small boss form to its TheLittleOne component and to two
 * abilities. In the dash-melee ability, StartDash and MeleeAtkEnd open and close action 0, and
 * MeleeJudgeStart and MeleeJudgeEnd open and close action 1. MeleeAtkEnd also ends the ability.
 * The self-arms events ready the heal action and lower the heal rate, then complete the form and
 * end the ability.
 */
using UnityEngine;

//小版本Boss相关动画事件
public class LittleOneAnimEvent : EnemyAnimEvent
{
    [Tooltip("")]
    public TheLittleOne RelLittleOne;

    //技能
    [Tooltip("")]
    public EnemyAbility.BasicEnemyAbility DashMeleeAb;
    [Tooltip("自我武装技能")]
    public EnemyAbility.BasicEnemyAbility SelfArmsAb;

    //===小版本的切换目标状态===
    public void CompleteSwitchToLittle()
    {
        RelLittleOne.CompleteSwitchToLittle();
    }

    //===冲刺近战===
    //开始冲向玩家
    public void StartDash()
    {
        DashMeleeAb.EnemyAbActionList[0].ReadyToExeAction();
    }

    //近战判定开始
    public void MeleeJudgeStart()
    {
        DashMeleeAb.EnemyAbActionList[1].ReadyToExeAction();
    }

    //近战判定结束
    public void MeleeJudgeEnd()
    {
        DashMeleeAb.EnemyAbActionList[1].FailureAction();
    }

    //一次攻击结束
    public void MeleeAtkEnd()
    {
        DashMeleeAb.EnemyAbActionList[0].FailureAction();


        DashMeleeAb.EndAbility();
    }

    //====自我武装====
    //开始回血
    public void SelfArmsHeal()
    {
        SelfArmsAb.EnemyAbActionList[0].ReadyToExeAction();
        RelLittleOne.ReduceHealRateAfterArms();
    }

    //完成回血
    public void CompleteSelfArms()
    {
        RelLittleOne.CompleteSelfArms();

        SelfArmsAb.EndAbility();
    }
}
