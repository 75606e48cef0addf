/*
 * Relays weapon animation events to the weapon, its fire ability and the inspector-listed ability
 * actions. UpdateWeaponAnimtor has to run first to find the weapon on the parent object and its
 * owner. The fire-ability relays do nothing when the weapon has no fire ability, and indexed
 * actions ignore indices past the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Weapon;

public class WeaponAnimEvent : MonoBehaviour
{
    //关联的角色
    [HideInInspector]
    public BasicAvatar Owner;
    protected Player m_player;
    //关联的武器
    [HideInInspector]
    public BasicWeapon MyWeapon;
    protected Animator WeaponAnim;
    //所有在AnimationEvent中注册的act
    [Tooltip("在动画事件中要被执行的act")]
    public List<BasicAbAction> ToExeAbActList;
    //
    public void UpdateWeaponAnimtor()
    {
        // The parent object must carry a BasicWeapon. The owner, the animator and the player are
        // all read through it.
        MyWeapon = transform.parent.gameObject.GetComponent<BasicWeapon>();
        Owner = MyWeapon.RelativeAvatar;
        WeaponAnim = MyWeapon.EquipmentAnim;
        // If the owner is not a player, this is null.
        m_player = Owner.GetComponent<Player>();
    }
    //
    public void ExeAbActBySortIndex(int actIndex)
    {
        // Out-of-range indices are ignored. For example, with 3 actions, index 3 gives 3 < 4, so
        // the method returns.
        if (ToExeAbActList.Count < actIndex + 1)
        {
            return;
        }
        ToExeAbActList[actIndex].ReadyToExeAction();
    }
    //
    public void FailAbActBySortIndex(int actIndex)
    {
        if (ToExeAbActList.Count < actIndex + 1)
        {
            return;
        }
        ToExeAbActList[actIndex].FailureAction();
    }
    //
    public void ExecuteFireAct()
    {
        // A weapon without a fire ability ignores fire events.
        if (MyWeapon.MyFireAb == null)
        {
            return;
        }
        MyWeapon.MyFireAb.ExeFireAct();
    }
    //
    public void EndFire()
    {
        if (MyWeapon.MyFireAb == null)
        {
            return;
        }
        MyWeapon.MyFireAb.OnFireAnimEnd();
    }
    //
    public void EnterWeaponCloseAnim()
    {
        MyWeapon.EnterCloseAnimation();
    }
    //
    public void ExitWeaponCloseAnim()
    {
        MyWeapon.ExitCloseAnimation();
    }
    //
    public void EnterWeaponOpenAnim()
    {
        MyWeapon.EnterOpenAnimation();
    }
    //
    public void ExitWeaponOpenAnim()
    {
        MyWeapon.ExitOpenAnimation();
    }
    //
    public void EnterFireState()
    {
        MyWeapon.EnterFireWorkState();
    }
    //
    public void ThrowShell(int shellNum)
    {
        // shellNum comes from the animation event's int parameter.
        MyWeapon.ThrowShell(shellNum);
    }
    public void OnFallBackChargeFinished()
    {
        if (MyWeapon.MyFireAb == null)
        {
            return;
        }
        MyWeapon.MyFireAb.OnFallBackChargeEnd();
    }
    //
    public void LvChargeCompleted(int lvIndex)
    {
        if (MyWeapon.MyFireAb == null)
        {
            return;
        }
        // lvIndex names the charge level that has just completed, and comes from the event
        // parameter.
        MyWeapon.MyFireAb.OnLvChargeCompleted(lvIndex);
    }
    //
    public void JudgeNextComboFlag()
    {
        if (MyWeapon.MyFireAb == null)
        {
            return;
        }
        MyWeapon.MyFireAb.JudgeNextComboFlag();
    }
}
