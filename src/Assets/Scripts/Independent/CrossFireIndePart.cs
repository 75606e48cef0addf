/*
 * Weapon-like independent part that swaps between two fire modes. Leaving the positive switch
 * animation selects the "CN_Fire" attack animation and the CNProPre projectile. Leaving the
 * negative one selects "MG_Fire" and MGProPre.
 */
using UnityEngine;

public class CrossFireIndePart : IndeWeaponLikePart
{
    [Header("Cross Fire ")]
    [Tooltip("")]
    public GameObject MGProPre;
    [Tooltip("")]
    public GameObject CNProPre;

    protected AbActBodyEqLaunchPro LaunchProAct;
    public override void TheOriginalInit(BodyEquipment be)
    {
        base.TheOriginalInit(be);
        // Takes the launch action from the first entry of the animation event's execution list.
        // The switch handlers below write into it, so this init must run before them.
        LaunchProAct = EIndePartAnimEvent.ToExeAbActList[0].GetComponent<AbActBodyEqLaunchPro>();
    }

    public override void OnExitPositiveSwitchAnim()
    {
        base.OnExitPositiveSwitchAnim();
        WorkAnimNameTriByWeaponAtk = "CN_Fire";
        LaunchProAct.TheProPre = CNProPre;
    }

    public override void OnExitNegativeSwitchAnim()
    {
        base.OnExitNegativeSwitchAnim();
        WorkAnimNameTriByWeaponAtk = "MG_Fire";
        LaunchProAct.TheProPre = MGProPre;
    }
}
