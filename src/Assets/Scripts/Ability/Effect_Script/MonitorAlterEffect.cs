/*
 * Forwards calls to the assigned Monitor01AnimEvent: one call starts the alter, and the other ends
 * it and recycles its effects.
 */
using DG.Tweening;
using UnityEngine;

public class MonitorAlterEffect : MonoBehaviour
{
    [HideInInspector]
    public Monitor01AnimEvent RelativeAnimEvent;

    public void DoAlter()
    {
        RelativeAnimEvent.OnAlter();
    }

    public void RecycleEffects()
    {
        RelativeAnimEvent.EndAlter();
        RelativeAnimEvent.RecycleAllEffect();
    }
}
