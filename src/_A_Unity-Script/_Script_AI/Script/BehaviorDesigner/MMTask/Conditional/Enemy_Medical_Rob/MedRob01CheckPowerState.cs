/*
 * Condition that succeeds when the MedicalRob01 component on the enemy reports the configured
 * power state, and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks {
[TaskCategory("MMEnemy/Elite/MedRob01")]
[TaskDescription("查看MedicalRob01的充能状态是否是目标状态")]
public class MedRob01CheckPowerState : BtCdtEnemyCondition {
    protected MedicalRob01 m_MedRob;
    public MedicalRob01.StateOfMedicalPower TargetMedPowerState;

    public override void OnAwake()
    {
        base.OnAwake();
        // Cached once at awake; assumes the enemy object carries a MedicalRob01.
        m_MedRob = MyEnemy.GetComponent<MedicalRob01>();
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        if(m_MedRob.MedicalPowerState == TargetMedPowerState)
        {
            return TaskStatus.Success;
        } else
        {
            return TaskStatus.Failure;
        }
    }
}
}
