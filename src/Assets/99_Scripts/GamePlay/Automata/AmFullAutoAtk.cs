/*
 * Makes an automaton find targets on its own and attack them. OnLifeTime searches on a timer while
 * the automaton is Idle, and a found target triggers an attack. The automaton turns to face the
 * target before triggering and before each shot.
 */
using UnityEngine;

// 全自动攻击无人机类
public class AmFullAutoAtk : AttendentAm
{
    [Header("全自动攻击型")][Tooltip("与目标的极限攻击距离")]
    public float MaxDisBtwTarget;
    //
    //
    protected override void OnSpawned()
    {
        // This flag is set before the base spawn runs.
        IfSearchTargetBySelf = true;
        base.OnSpawned();
        // The search interval is raised to at least 0.2 seconds, so 0.1 becomes 0.2.
        SearchEnerBreakTime = SearchEnerBreakTime < 0.2 ? 0.2f : SearchEnerBreakTime;
    }
    //
    public override void OnLifeTime()
    {
        base.OnLifeTime();
        // The automaton searches only while Idle, and no more often than once per
        // SearchEnerBreakTime.
        if (AMTotalState == TotalStateOfAM.Idle)
        {
            m_passedSearchTime += Time.deltaTime;
            if (m_passedSearchTime >= SearchEnerBreakTime)
            {
                m_passedSearchTime = 0f;
                SelfSearchTarget();
            }
        }
    }
    //
    public override void ActionIfSelfFindTarget()
    {
        base.ActionIfSelfFindTarget();
        TriggerAttack();
    }
    //
    public override void TriggerAttack()
    {
        HorizonFaceToTarget();
        base.TriggerAttack();
    }
    //
    public override void OnCalledOutEnd()
    {
        base.OnCalledOutEnd();
        // The automaton searches straight away after being called out instead of waiting for the
        // first timer tick.
        SelfSearchTarget();
    }
    //
    public override void ExecuteAtk()
    {
        HorizonFaceToTarget();
        base.ExecuteAtk();
    }
}
