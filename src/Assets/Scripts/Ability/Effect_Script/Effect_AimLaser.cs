/*
 * Switches the aim laser's animator between an idle state and a warning state, each named by an
 * inspector string.
 */
using UnityEngine;

/// <summary>
/// 瞄准线的动画状态表现
/// </summary>
public class Effect_AimLaser : EffectAnimObj
{
    [Header("瞄准线相关")]
    [Tooltip("原始状态动画名")]
    public string OriAnimStateName = "Idle";
    [Tooltip("警示状态动画名")]
    public string WarningAnimStateName = "Warning";
    

    /// <summary>
    /// 目标状态
    /// </summary>
    public enum StateOfAimLaer
    {
        Idle, Warning
    }

    /// <summary>
    /// 恢复原状态动画
    /// </summary>
    public void RecoverOriAnimState()
    {
        // Layer 0 at normalized time 0 restarts the clip even if it is already playing.
        MyAnimator.Play(OriAnimStateName,0,0);
    }

    /// <summary>
    /// 播放目标状态的动画
    /// </summary>
    /// <param name="state"></param>
    public void PlayTargetStateAnim(StateOfAimLaer state)
    {
        switch (state)
        {
            case StateOfAimLaer.Idle:
                {
                    RecoverOriAnimState();
                    break;
                }
            // Each enum value maps to one state-name field, so an added state needs both a field
            // and a case.
            case StateOfAimLaer.Warning:
                {
                    MyAnimator.Play(WarningAnimStateName, 0, 0);
                    break;
                }
        }
    }

    
}
