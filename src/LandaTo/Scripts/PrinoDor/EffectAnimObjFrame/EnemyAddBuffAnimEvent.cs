/*
 * Animation events for an enemy buff ability. One readies every action in the ability's list; the
 * other ends the ability and clears its body animation bool.
 */
using EnemyAbility;
using UnityEngine;

public class EnemyAddBuffAnimEvent : MonoBehaviour
{
    [Tooltip("自身的技能")]
    public BasicEnemyAbility AddBuffAbility;

    public void OnAddBuff()
    {
        foreach (var ThisAct in AddBuffAbility.EnemyAbActionList)
        {
            ThisAct.ReadyToExeAction();
        }
    }


    public void OnFinishAdd()
    {
        AddBuffAbility.EndAbility();
        AddBuffAbility.MyEnemyOwner.SetTargetAnimBool(AddBuffAbility.TargetBodyAnimStateName ,false);
    }
}
