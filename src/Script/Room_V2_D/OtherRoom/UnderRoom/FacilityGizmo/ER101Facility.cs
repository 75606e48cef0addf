/*
 * Device next to the ER101 engineer. During research it raises its door's sorting and plays the
 * door work animation. On the rob path it sinks when a layer-10 collider leaves its trigger.
 */
using UnityEngine;

public class ER101Facility : BasicGizmos {
    [HeaderAttribute("ER101Facility")]
    [Tooltip("关联NPC")]
    public NPCStrangeEngineer MyNPC;

    [Tooltip("底座sprite")]
    public SpriteRenderer BottomSprite;
    [Tooltip("门部分")]
    public SpriteRenderer DoorPart;
    
    [Tooltip("门Animator")]
    public Animator DoorAnim;

    [Tooltip("障碍碰撞体")]
    public GameObject WallCollider;

    /// <summary>
    /// Keeps the door animator enabled or disabled together with the base animator.
    /// </summary>
    public override void ToggleMyAnimator(bool toggle) {
        base.ToggleMyAnimator(toggle);
        DoorAnim.enabled = toggle;
    }

    public void PlayWorkAnim() {
        DoorPart.sortingOrder = 505;
        DoorAnim.SetTrigger("Work");
    }

    public void PlaySinkAnim() {
        BottomSprite.gameObject.SetActive(false);
        // Removes the device from the room's render-sort list before forcing its sort value, so
        // the room does not re-sort it afterwards.
        RelativeDungRoom.UpdateNeedRenderSortObjList(this, false);
        UpdateSpriteRenderSort(-3);
        GizAnimator.SetTrigger("Sink");
        DoorPart.gameObject.SetActive(false);
        // Shifts the blocking collider 10 units along its local z axis.
        WallCollider.transform.localPosition += new Vector3(0, 0, 10f);
    }

    void OnTriggerExit(Collider other) {
        if((other.gameObject.layer == 10)
            && MyNPC.DecideActType == NPCStrangeEngineer.TypeOfDecidedAct.RobEquipment) {
            PlaySinkAnim();
            // Disabling this collider stops a later exit from running the sink a second time.
            GetComponent<Collider>().enabled = false;
        }
    }
}
