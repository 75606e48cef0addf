/*
 * NPC that, on LeaveAndActiveRoomEvent, reopens its room, starts the linked underground room's
 * quest, plays its leave animation and blocks its actions; OnLeaveComplete then hides its sprite
 * and the NPC.
 */
using UnityEngine;

public class GenEventNPC : BasicNPC
{
    [Tooltip("动画状态机中离开动画触发布尔名")]
    public string LeaveAnimName;

    [Tooltip("")]
    public UnderRoom RelUnderRoom;

    protected override void OnSpawned() {
        base.OnSpawned();
        BaseSprite.enabled = true;
    }

    public void LeaveAndActiveRoomEvent() {
        RelativeDungRoom.IsCleared = false;
        RelUnderRoom.StartRoomQuest();
        MyAnimator.SetBool(LeaveAnimName, true);
        ToggleActionPermit(false);
    }

    protected override void OnTriggerEnter(Collider other) {
        base.OnTriggerEnter(other);
    }

    protected override void EnterTalkingAnim() {
        base.EnterTalkingAnim();
    }

    /// <summary>
    /// 当离开动作完成
    /// </summary>
    public void OnLeaveComplete() {
        BaseSprite.enabled = false;
        HideNPC();
    }
}
