/*
 * Base init action whose generic OnInit takes any caller and does nothing.
 */
using UnityEngine;

public class GizmosAct_BasicOnInitFunction : BasicGizmosAction
{
    public virtual void OnInit<T>(T CallingSource)
    {
        
    }
}
