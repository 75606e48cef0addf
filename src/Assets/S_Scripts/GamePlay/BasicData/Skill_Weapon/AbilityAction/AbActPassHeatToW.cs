/*
 * Passes heat to the player's other weapon, either forcing that weapon straight into overheat or
 * adding AssignedHeatValue to it. When it forces overheat, it reports itself as an
 * OnPlayerEnterOverHeat trigger.
 */
using UnityEngine;

public class AbActPassHeatToW : BasicAbAction
{
    protected Weapon.BasicWeapon targetWeapon;


    //传递一个固定值到另一把武器上
    [Header("传递热量给另一把武器")]
    //由于特殊性...可直接造成过热
    [Tooltip("是否使另一把武器直接过热")]
    public bool IfMakeWOH = true;

    [Tooltip("指定传递的热量值")]
    public float AssignedHeatValue = 1;

    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        if (IfMakeWOH)
        {
            TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnPlayerEnterOverHeat;
        }
    }

    protected override bool CheckSpecificExtraCond()
    {
        bool flag = false;

        // The other weapon is Weapon02 when Weapon01 is current, and Weapon01 otherwise.
        targetWeapon = (MyPlayer.CurrentWeapon == MyPlayer.Weapon01) ? MyPlayer.Weapon02 : MyPlayer.Weapon01;
        //可额外获取热量武器
        if (targetWeapon != null && targetWeapon.CanGetExtraHeatByOutside == true)
        {
            flag = true;
        }
        // Both the base condition and the target's CanGetExtraHeatByOutside flag must hold.
        return base.CheckSpecificExtraCond() && flag;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        if (IfMakeWOH)
        {
            // AssignedHeatValue is ignored on this path.
            targetWeapon.GetExtraHeatToOH();
        }
        else
        {
            targetWeapon.GetExtraHeat(AssignedHeatValue);
        }
    }
}
