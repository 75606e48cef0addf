/*
 * Relays animation events to a gizmo and, where there is one, its breakable form. Destroy and
 * life-end skip the call when their reference is null. ExeGeneralActByIndex runs one action from
 * the gizmo's list by index.
 */
using UnityEngine;

public class GizmosAnimEvent : MonoBehaviour
{
    // 有关联的Gizmos
    [HideInInspector]
    public BasicGizmos MyGizmos;
    // 有关联的可破坏Giz（若没有，只是槽位是0，此项仍为空）
    [HideInInspector]
    public BreakAbleGizmos MyBreakableGiz;
    //
    public void EnterDestroyedState()
    {
        if (MyBreakableGiz == null)
        {
            return;
        }
        MyBreakableGiz.EnterDestroyedState();
    }
    //
    public virtual void EnterLifeEnd()
    {
        if (MyGizmos == null)
        {
            return;
        }
        MyGizmos.EndLife();
    }
    //
    public virtual void SpecialAction()
    {
        if (MyGizmos == null)
        {
            return;
        }
        MyGizmos.SpecialAnimAction();
    }
    //
    public void ExeGeneralActByIndex(int sortIndex)
    {
        // Out-of-range indices are ignored. For example, with 2 actions, index 2 gives 2 < 3, so
        // the method returns.
        if (MyGizmos.GeneralActionList.Count < sortIndex + 1)
        {
            return;
        }
        MyGizmos.GeneralActionList[sortIndex].ReadyToExeAction();
    }
}
