/*
 * Adds heat to the player's current weapon as a skill action, but only while that weapon's heat
 * state is Normal. ExecuteAction optionally spawns an effect flipped to match the player's facing,
 * turns EffectValue into an amount according to AddHeatVType, then passes that amount to
 * IncreaseHeat.
 */
using UnityEngine;

public class AbActAddHeat : BasicAbAction
{
    [Header("产热行为")]
    [Tooltip("产热特效")]
    public GameObject GetHeatEffectPre;
    [Tooltip("作用数据类型")]
    public TypeOfAddHeatValue AddHeatVType;
    [Tooltip("作用数值")]
    public float EffectValue;

    /// <summary>
    /// Heat amount worked out in ExecuteAction and kept in this field between runs.
    /// </summary>
    protected float FinalValue;


    public enum TypeOfAddHeatValue
    {
        GetFullHeat,
        ByRate,
        ByFixedV
    }

    /// <summary>
    /// Fails when there is no current weapon or its heat state is anything but Normal, so
    /// ExecuteAction can use CurrentWeapon without checking for null.
    /// </summary>
    protected override bool CheckSpecificExtraCond()
    {
        if (MyPlayer.CurrentWeapon)
        {
            if (MyPlayer.CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.Normal)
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

        if (GetHeatEffectPre)
        {
            SpawnEffectAttachtoAvaPos(GetHeatEffectPre, MyAvaOwner, 1, TypeOfEffectRenderSort.CoverOwner);
            // The flip applies only if the spawn produced an animation; a facing other than Right
            // or Left leaves it unflipped.
            if (m_SpawnedEffectAnim)
            {
                switch (MyPlayer.CharaToward)
                {
                    case BasicAvatar.CharacterToward.Right:
                        m_SpawnedEffectAnim.FlipOnXAxis(1);
                        break;
                    case BasicAvatar.CharacterToward.Left:
                        m_SpawnedEffectAnim.FlipOnXAxis(2);
                        break;
                }
            }
        }

        // ByRate scales the weapon's max heat, so MaxHeat 100 with EffectValue 0.3 gives 30;
        // GetFullHeat ignores EffectValue.
        switch (AddHeatVType)
        {
            case TypeOfAddHeatValue.ByRate:
                FinalValue = MyPlayer.CurrentWeapon.MaxHeat * EffectValue;
                break;
            case TypeOfAddHeatValue.GetFullHeat:
                FinalValue = MyPlayer.CurrentWeapon.MaxHeat;
                break;
            case TypeOfAddHeatValue.ByFixedV:
                FinalValue = EffectValue;
                break;
        }

        MyPlayer.CurrentWeapon.IncreaseHeat(FinalValue);
    }

}
