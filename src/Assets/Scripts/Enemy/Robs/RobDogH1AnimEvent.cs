/*
 * Handles animation events for a dog enemy: the bite event spawns the dash-bite attack projectile,
 * and two end events end the bite and roar abilities. Each event does nothing when its ability is
 * unassigned.
 */
using UnityEngine;

public class RobDogH1AnimEvent : EnemyAnimEvent
{
    [Tooltip("冲刺咬技能")]
    public EnemyAbility.DashMeleeAtk DashBiteAb;
    [Tooltip("吼叫动作技能")]
    public EnemyAbility.BasicEnemyAbility RoarAb;

    //冲刺撕咬攻击判定
    public void BiteJudgement()
    {
        if (!DashBiteAb)
            return;
        DashBiteAb.SpawnAtkPro();
    }

    //冲刺咬结束技能
    public void OnDashBiteEnd()
    {
        if (!DashBiteAb)
            return;
        DashBiteAb.EndAbility();
    }

    //结束吼叫技能
    public void OnRoarEnd()
    {
        if (!RoarAb)
            return;
        RoarAb.EndAbility();
    }
}
