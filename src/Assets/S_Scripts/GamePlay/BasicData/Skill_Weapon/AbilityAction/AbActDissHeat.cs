/*
 * Removes heat from the player's current weapon as a skill action and marks itself as an
 * OnPlayerDissHeat trigger for passive abilities. It runs only when the weapon exists, holds heat
 * above zero and is in the Normal heat state. ExecuteAction converts ValueOfDissHeat into an
 * amount and hands it to DissHeatOnce along with WillTriggerRelPAb.
 */
using UnityEngine;

public class AbActDissHeat : BasicAbAction
{
    //散热的行为可以触发过热相关的被动技能

    [Header("散热行为")]
    [Tooltip("作用数据类型")]
    public TypeOfDissHeatValue DissHeatVType;
    [Tooltip("作用数值")]
    public float ValueOfDissHeat;

    [Tooltip("该热量变化行为是否触发热量变化被动")]
    public bool WillTriggerRelPAb = true;


    public enum TypeOfDissHeatValue
    {
        ClearAllHeat,
        ByRate,
        ByFixedV
    }
    protected float FinalValue;

    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        // Set after the base call so it replaces whatever the base assigned.
        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnPlayerDissHeat;
    }

    protected override bool CheckSpecificExtraCond()
    {
        if (MyPlayer.CurrentWeapon)
        {
            if (MyPlayer.CurrentWeapon.CurHeatValue > 0 && MyPlayer.CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.Normal)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        switch (DissHeatVType)
        {
            case TypeOfDissHeatValue.ByRate:
                // ByRate is relative to current heat, not max heat: CurHeatValue 80 at 0.25
                // removes 20.
                FinalValue = MyPlayer.CurrentWeapon.CurHeatValue * ValueOfDissHeat;
                break;
            case TypeOfDissHeatValue.ClearAllHeat:
                FinalValue = MyPlayer.CurrentWeapon.CurHeatValue;
                break;
            case TypeOfDissHeatValue.ByFixedV:
                FinalValue = ValueOfDissHeat;
                break;
        }

        MyPlayer.CurrentWeapon.DissHeatOnce(FinalValue,WillTriggerRelPAb);
    }


}
