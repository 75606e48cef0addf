/*
 * Holds inspector values for a BasicEngine subclass: start and end effect objects, a duration, a
 * launch action and a coroutine handle, with no methods of its own.
 */
using Pixeye.Unity;
using UnityEngine;

public class SingleWheel : BasicEngine
{
    [Foldout("", true)]
    [Tooltip("")]
    public GameObject OnSkillStartEffect;
    [Tooltip("")]
    public GameObject OnSkillEndEffect;
    [Tooltip("")]
    public float SkillLastTime;
    [Tooltip("")]
    public AbActLaunchProByFallout LaunchProAct;

    protected Coroutine m_OnlineTimer;
}
