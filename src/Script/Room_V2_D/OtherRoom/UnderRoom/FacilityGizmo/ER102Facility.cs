/*
 * Machine of the ER102 room. EnterWorkAnim starts the console at once and the body 0.5 s later.
 * WhenExplode lowers its sorting and asks the engineer to roll for equipment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ER102Facility : BasicGizmos
{
    [HeaderAttribute("facility")]
    [Tooltip("")]
    public NPCRookieEngineer MyEngineer;

    [Tooltip("控制台animator")]
    public Animator ConsoleAnim;

    public void EnterWorkAnim() {
        StartCoroutine(DelayBodyAnim());
        ConsoleAnim.SetTrigger("Work");
    }

    protected IEnumerator DelayBodyAnim() {
        yield return new WaitForSeconds(0.5f);
        GizAnimator.SetBool("Work", true);
    }

    public void WhenExplode() {
        // Turns off render sorting on spawn before the sort value is forced to -1.
        IfRenderSortOnSpawned = false;
        Debug.Log("处理排序移除事项");
        UpdateSpriteRenderSort(-1);
        MyEngineer.CheckIfSpawnEquipment();
        //物体爆炸 之后 物体从背景中移除 调低它的Sorting
    }
}
