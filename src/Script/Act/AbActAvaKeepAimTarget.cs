/*
 * Keeps an enemy owner turned toward its current target on every frame while the action runs, and
 * can give it a custom aim speed for that time. CheckSpecificExtraCond records the owner class as
 * Enemy, but only when an enemy with a current target exists. ExecuteAction sets the state to
 * Running and applies AssignedAimSpd, and Update then turns the enemy each frame. FailureAction
 * and SuspendAction both go through StopAimFunc, which ends the run and restores the original aim
 * speed. The Automata branches do nothing.
 */
using UnityEngine;
// 持续让角色瞄准它的目标 
public class AbActAvaKeepAimTarget : BasicAbAction
{
    // behavior 执行前进行角色类型区分
    protected BasicAvatar.TypeOfClass OwnerClassType;

    // 不同于通用的action，这个组件仅仅给予enemy使用
    // behavior 为了更好的更快捷的实现需要的效果而设置的组件，必须谨慎使用
    [Header("保持瞄准Owner的目标")]
    [Tooltip("是否使用Owner默认的Aim速度")]
    public bool IfUseOwnerDefaultAimSpd = true;

    [Tooltip("指定的瞄准速度")]
    public float AssignedAimSpd = 7;

    // 数据
    protected bool CanAimTargetFlag = true;

    //method part ------------------
    protected override bool CheckSpecificExtraCond()
    {
        // Passes only for an enemy that has a current target. An automata owner leaves ifPass
        // false, so the action never runs for it.
        bool ifPass = false;

        // 作用于Enemy时
        if (MyEnemy && MyEnemy.CurrentTarget)
        {
            ifPass = true;
            OwnerClassType = BasicAvatar.TypeOfClass.Enemy;
        }
        // 作用于 Automata时 
        if (MyAutomata)
        {
        }

        return ifPass;
    }

    protected override void ExecuteAction()
    {
        AbActionState = StateOfAbAction.Running;

        // 这里 设定目标的瞄准速度 []
        if (!IfUseOwnerDefaultAimSpd)
        {
            // Only the Enemy case changes the speed. StopAimFunc undoes it under the same
            // condition, so IfUseOwnerDefaultAimSpd should not change while the action runs.
            switch (OwnerClassType)
            {
                case BasicAvatar.TypeOfClass.Enemy:
                    MyEnemy.AssignNewAimSpd(AssignedAimSpd);
                    break;
                case BasicAvatar.TypeOfClass.Automata:
                    break;
            }
        }

    }

    protected override void Update()
    {
        switch (AbActionState)
        {
            case StateOfAbAction.ReadyOrFinished:
                break;
            case StateOfAbAction.Running:
                // 调整目标的朝向
                switch (OwnerClassType)
                {
                    case BasicAvatar.TypeOfClass.Enemy:
                        // Losing the target ends the action through FailureAction, which also
                        // restores the aim speed.
                        if (!MyEnemy.CurrentTarget)
                        {
                            FailureAction();
                            return;
                        }

                        // Reset on each frame so that a target which becomes visible again is
                        // aimed at. With no TargetAvatar the flag stays true, and the enemy still
                        // turns toward CurrentTarget.
                        CanAimTargetFlag = true;
                        if (MyEnemy.TargetAvatar)
                        {
                            if (!MyEnemy.TargetAvatar.IsInvisible)
                            {
                                CanAimTargetFlag = true;
                            }
                            else
                            {
                                CanAimTargetFlag = false;
                            }
                        }

                        if (CanAimTargetFlag)
                        {
                            MyEnemy.CheckDirection(MyEnemy.CurrentTarget.transform.position);
                        }

                        break;
                    case BasicAvatar.TypeOfClass.Automata:

                        break;
                }
                break;
            default:
                break;
        }
    }

    public override void FailureAction()
    {
        StopAimFunc();
    }

    public override void SuspendAction()
    {
        StopAimFunc();
    }

    protected void StopAimFunc()
    {
        // Returning to ReadyOrFinished stops the per-frame turning in Update.
        AbActionState = StateOfAbAction.ReadyOrFinished;
        // 这里 复原目标的瞄准速度 []
        if (!IfUseOwnerDefaultAimSpd)
        {
            switch (OwnerClassType)
            {
                case BasicAvatar.TypeOfClass.Enemy:
                    MyEnemy.RecoverOriAimSpd();
                    break;
                case BasicAvatar.TypeOfClass.Automata:
                    break;
            }
        }
    }

}
