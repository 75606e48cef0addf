/*
 * A launch condition for a passive ability: it holds only when the trigger is storing or opening
 * the weapon and the current weapon is overheated.
 */
using UnityEngine;

/// <summary>
/// 关于武器发射物的能力action类, 收起或展开武器时，如果武器处于过热状态则可触发
/// </summary>
public class AbActHeatWaveWhenExOHW : AbActLaunchSinglePro
{
    public AbActHeatWaveWhenExOHW()
    {

    }
    protected override bool CheckSpecificExtraCond()
    {
        bool result = true;
        if (MyPlayer != null && RelativePAb != null)
        {
            if (RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.OnPlayerStoreWeapon
            && RelativePAb.TriggerActionType != BasicPassiveAbility.TypeOfTriggerAction.OnPlayerOpenWeapon)
            {
                result = false;
            }
            if (MyPlayer.CurrentWeapon.HeatState != Weapon.BasicWeapon.StateOfHeat.OverHeat)
            {
                result = false;
            }
        }
        else
        {
            result = false;
        }
        return result;
    }
}
