/*
 * Temporarily takes over a weapon fire ability's current fire act and hands it back on failure or
 * suspension.
 */
using UnityEngine;

/// <summary>
/// 从外部切换武器开火技能（BasicWeaponFireAb）当前的开火Act，失败/中断时交还给开火技能恢复
/// </summary>
public class AbActSwitchWFireAbFireAct : BasicAbAction
{
    [Header("切换武器开火Act")]
    [Tooltip("要切换到的开火Act序号")]
    public int TargetFireActSortIndex;

    protected override bool CheckSpecificExtraCond()
    {
        return RelativeWeaponFireAb != null;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        // The action is marked Running before the handover, and that state is what later lets
        // RecoverFireAct act.
        AbActionState = StateOfAbAction.Running;
        RelativeWeaponFireAb.SwitchCurFireActByOutsideAct(this);
    }

    public override void FailureAction()
    {
        base.FailureAction();
        RecoverFireAct();
    }

    public override void SuspendAction()
    {
        base.SuspendAction();
        RecoverFireAct();
    }

    protected void RecoverFireAct()
    {
        // The Running check makes the hand-back happen once, even if failure and suspension both
        // occur. The state is reset before recovery is requested.
        if (AbActionState != StateOfAbAction.Running)
        {
            return;
        }
        AbActionState = StateOfAbAction.ReadyOrFinished;
        RelativeWeaponFireAb.RecoverFireActByOutsideAct(this);
    }
}
