/*
 * Relays animation-event calls to the breakable trap this object belongs to. Each relay forwards
 * to the matching trap method. Destroy, life-end and special action do nothing when no trap is
 * linked.
 */
using UnityEngine;

namespace TrapAbility
{
    public class BreakableTrapAnimEvent : TrapAnimEvent
    {
        // 有关联的可破坏陷阱
        [HideInInspector]
        public BasicBreakableTrap MyBreakableTrap;
        //
        public void EnterDestroyedState()
        {
            // Without a linked trap, the event is ignored.
            if (MyBreakableTrap == null)
            {
                return;
            }
            MyBreakableTrap.EnterDestroyedState();
        }
        //
        public virtual void EnterLifeEnd()
        {
            if (MyBreakableTrap == null)
            {
                return;
            }
            // This ends the trap's life once the animation reaches this event.
            MyBreakableTrap.EndLife();
        }
        //
        public virtual void SpecialAction()
        {
            if (MyBreakableTrap == null)
            {
                return;
            }
            MyBreakableTrap.SpecialAnimAction();
        }
        // 触发延迟结束动画
        public virtual void DelyAnimEnd()
        {
            // Unlike the other relays, this one has no null check before forwarding.
            MyBreakableTrap.DelyAnimEnd();
        }
    }
}
