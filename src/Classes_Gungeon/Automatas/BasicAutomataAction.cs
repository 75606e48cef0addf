/*
 * Base component for automata behaviours. Every hook is virtual and does nothing here, so
 * subclasses override only the stages they need. WorkOnInit and RelativeAutomata are plain
 * settings kept for those subclasses to read.
 */
using UnityEngine;

public class BasicAutomataAction : MonoBehaviour
{
    [Tooltip("是否初始化时生效")]
    public bool WorkOnInit;
    public Automata RelativeAutomata;
    #region Methods
    public virtual void OnInitFunction()
    {

    }
    public virtual void OnExecute()
    {

    }
    public virtual void OnUpdateFunction(float deltaTime)
    {
        return;
    }
    public virtual void OnEndFunction()
    {
        return;
    }
    public virtual void OnSuspendFunction()
    {
        return;
    }
    public virtual void OnPauseWork()
    {
        return;
    }
    public virtual void OnContinueWork()
    {
        return;
    }
    #endregion
}
