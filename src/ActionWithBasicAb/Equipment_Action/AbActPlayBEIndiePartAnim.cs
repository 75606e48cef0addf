/*
 * Drives the animator of a body equipment's independent part. It can run only when that part and
 * its animator both exist. When it runs, it either plays a named state from a given progress or
 * sets a named bool condition, as PlayType selects.
 */
using UnityEngine;
//身体或腿部的独立部件执行动画行为
public class AbActPlayBEIndiePartAnim : BodyEqAbAction
{
    public enum TypeOfPlay
    {
        PlayStateAnim,
        SetBoolCondition,
    }

    [Header("身体装备的独立部件 播放动画")]
    [Tooltip("播放方式")]
    public TypeOfPlay PlayType;
    [Tooltip("要播放的目标状态动画名")]
    public string TargetAnimSName;
    [Tooltip("状态动画开始的进度")]
    public float TargetStateProcess;
    [Tooltip("要设置的动画bool条件名")]
    public string TargetBoolName;
    [Tooltip("")]
    public bool TargetBool;

    /// <summary>
    /// Both the part and its animator must be present, so ExecuteAction can call into the part
    /// without checking again.
    /// </summary>
    protected override bool CheckSpecificExtraCond()
    {
        bool ifNoProb = false;
        if (RelativeBodyEq.IndiePartObj&& RelativeBodyEq.IndiePartObj.MyAnimator)
        {//存在独立部件动画组件
            ifNoProb = true;
        }

        return ifNoProb;
    }

    protected override void ExecuteAction()
    {
        switch(PlayType)
        {
            case TypeOfPlay.PlayStateAnim:
                RelativeBodyEq.IndiePartObj.PlayTargetStateAnim(TargetAnimSName, TargetStateProcess);
                break;
            case TypeOfPlay.SetBoolCondition:
                RelativeBodyEq.IndiePartObj.PlayTargetAnimBoolCondit(TargetBoolName, TargetBool);
                break;
            default:break;
        }
    }
}
