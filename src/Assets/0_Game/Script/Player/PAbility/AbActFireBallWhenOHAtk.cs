/*
 * Launches a projectile only while the player's current weapon is overheated, then re-aims it at a
 * random angle off the weapon aim direction.
 */
using UnityEngine;

/// <summary>
/// 关于武器发射物的能力action类, 当武器当前攻击时，如果武器处于过热状态，发射一个火球
/// </summary>
public class AbActFireBallWhenOHAtk : AbActLaunchSinglePro
{

    protected float m_randomAngle;
    protected float m_PerRandomAngle = 5f;
    /// <summary>
    /// 随机序数控制上下限
    /// </summary>
    protected int m_randomIndexLim = 5;

    public AbActFireBallWhenOHAtk()
    {

    }
    protected override bool CheckSpecificExtraCond()
    {
        bool result = false;
        if (MyPlayer != null && MyPlayer.CurrentWeapon.HeatState == Weapon.BasicWeapon.StateOfHeat.OverHeat)
        {
            result = true;
        }
        // Because && short-circuits, the base check runs only after the overheat check has passed.
        bool finalValue = result && base.CheckSpecificExtraCond();
        return finalValue;
    }

    protected override void LaunchProjectile(Vector3 launchPos, Vector3 towardVec)
    {
        base.LaunchProjectile(launchPos, towardVec);
        // Integer Random.Range excludes its upper bound, so the index runs from -5 to 5; at 5
        // degrees per step the offset is a multiple of 5 between -25 and 25, e.g. index -3 gives
        // -15 degrees.
        int randomIndex = Random.Range(-m_randomIndexLim, m_randomIndexLim + 1);
        m_randomAngle = m_PerRandomAngle * randomIndex;
        LaunchTowardVec = Quaternion.AngleAxis(m_randomAngle, Vector3.forward) * MyPlayer.WeaponAimDir;
        AssignProToward(LaunchTowardVec);
    }
}
