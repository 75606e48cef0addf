/*
 * Recalls one randomly chosen automaton owned by the ability's player owner, suspending its work
 * first. It does nothing when the owner is missing or has no automata.
 */
using UnityEngine;
using DG.Tweening;
/// <summary>
///  触发召回无人机
///  在AmAct中使用
/// </summary>
public class AbActRecycleAM : BasicAbAction
{


    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnRecycleAM;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        if (RelativePAb.MyPlayerOwner&&RelativePAb.MyPlayerOwner.MyAutomataList.Count!=0)
        {

            // Random.Range with ints excludes the upper bound, so 4 automata give 1 to 4, and the
            // decrement below turns that into index 0 to 3.
            int rNum = Random.Range(1, RelativePAb.MyPlayerOwner.MyAutomataList.Count + 1);
            rNum--;//让rNum作为数组下标，从0开始

            RelativePAb.MyPlayerOwner.MyAutomataList[rNum].SuspendWorking();
            RelativePAb.MyPlayerOwner.MyAutomataList[rNum].AMCalledBack();
        }


    }


}
