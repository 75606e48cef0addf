/*
 * Plays a target animation state on a body equipment and, when it has one, on its independent
 * part, each from its own progress value. Either half is skipped when its state name equals
 * string.Empty.
 */
using UnityEngine;

/// <summary>
///  身体部件本体播放目标动画
/// </summary>
public class Act_BodyEqPlayTargetAnim : BodyEqAbAction
{
    [Header("Body装备播放目标状态的动画")]
    [Tooltip("本体动画的目标状态名")]
    public string BodyAnimStateName;
    [Tooltip("本地动画状态的进程值")]
    public float BodyAnimStateProcess;

    [Tooltip("独立部件动画的目标状态名")]
    public string IndiePAnimStateName;
    [Tooltip("独立部件动画状态的进程值")]
    public float IndiePAnimStateProcess;

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
    }

    protected override void ExecuteAction()
    {
       if(BodyAnimStateName!=string.Empty)
        {
            RelativeBodyEq.PlayBodyTargetStateAnim(BodyAnimStateName, BodyAnimStateProcess);
        }

       // The independent part is optional, so its presence is checked here rather than as a run
       // condition.
       if(IndiePAnimStateName!=string.Empty && RelativeBodyEq.IndiePartObj)
        {
            RelativeBodyEq.IndiePartObj.PlayTargetStateAnim(IndiePAnimStateName, IndiePAnimStateProcess);
        }
    }



}
