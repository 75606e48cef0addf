/*
 * Relays three box UI moments to delegates: OpenComplete, CloseBox and Recycle each invoke their
 * delegate only if one is set, and ClearRecycleEvent drops every recycle subscriber at once.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoxUIAnimEvent : MonoBehaviour
{
    [Tooltip("")]
    public Animator RelAnim;
    public delegate void OnOpenComplete();
    public delegate void OnCloseBox();
    public delegate void OnRecycle();
    public OnOpenComplete OnOpenCompleteEvent;
    public OnCloseBox OnCloseBoxEvent;
    public OnRecycle OnRecycleEvent;

    public void OpenComplete()
    {
        if (OnOpenCompleteEvent != null)
            OnOpenCompleteEvent();
    }
    public void CloseBox()
    {
        if (OnCloseBoxEvent != null)
            OnCloseBoxEvent();
    }

    public void Recycle()
    {
        if (OnRecycleEvent != null)
            OnRecycleEvent();
    }

    public void ClearRecycleEvent()
    {
        OnRecycleEvent = null;
    }
}
