/*
 * Summons an automaton through a linked summon action and keeps every one it spawned, so that a
 * failure calls all of them back. ExecuteAction re-initialises the summon action with this
 * action's ability before each run. FailureAction recalls the recorded automata and then forgets
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 召唤无人机后再回收
/// 例如炮艇的激光炮
/// </summary>
public class AbActCallAMAndRecycle : BasicAbAction
{
    //附带的召唤无人机行为
    [Tooltip("附带的召唤无人机行为")]
    public AbActSummonAm SummonAMAction;
    /// <summary>
    /// Grows by one entry per ExecuteAction call and is emptied only in FailureAction.
    /// </summary>
    protected List<Automata> SpawnedAmList = new List<Automata>();

    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnSummonAM;
    }

    protected override bool CheckSpecificExtraCond()
    {
        if (MyPlayer && MyPlayer.CurrentWeapon)
        {//有当前武器
            return true;
        }
        return false;
    }

    protected override void ExecuteAction()
    {
        SummonAMAction.TotalInitAbAction(RelativePAb);
        SummonAMAction.ReadyToExeAction();
        SpawnedAmList.Add(SummonAMAction.SpawnedAMThisTime);
    }

    public override void FailureAction()
    {
        if (SpawnedAmList.Count == 0)
        { return; }

        for (int i=0;i<SpawnedAmList.Count;i++)
        {
            SpawnedAmList[i].AMCalledBack();
        }

        SpawnedAmList.Clear();
    }


}
