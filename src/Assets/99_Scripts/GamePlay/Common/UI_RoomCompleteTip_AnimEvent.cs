/*
 * Hides a room-complete tip when its animation ends by shrinking the target to zero scale.
 */
using UnityEngine;

public class UI_RoomCompleteTip_AnimEvent : MonoBehaviour
{
    public Transform TargetTransform;
    //
    public void AnimEnd()
    {
        TargetTransform.localScale = Vector3.zero;
    }
}
