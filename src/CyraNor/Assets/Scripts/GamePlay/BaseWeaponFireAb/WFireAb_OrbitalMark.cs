/*
 * When it fires, takes the projectile spawned by the launch act as an orbital attack area and
 * places it either at the preview cursor effect or at the player's cursor. While the normal key is
 * held, the area tracks the cursor, limited to MaxDistance from the weapon. When the fire ends,
 * the area is told to end and the reference is dropped.
 */
using UnityEngine;

/// <summary>
/// 标记释放轨道打击的武器FireAb
/// </summary>
public class WFireAb_OrbitalMark : BasicWeaponFireAb
{
    [Header("轨道信标FireAb")]
    [Tooltip("最大瞄准距离")]
    public float MaxDistance;
    [Tooltip("打击区域跟随速度")]
    public float OrbAreaFollowSpd;

    protected Projectile.OrbitalAttackArea m_SpawnedOrbitalAtkArea;

    public WFireAb_OrbitalMark() { }

    protected override void StartCharge()
    {
        base.StartCharge();
    }

    public override void ExeFireAct()
    {
        base.ExeFireAct();

        // This reads the projectile recorded by the AbActWeaponLaunchPro on the current fire act,
        // so base.ExeFireAct has to run first.
        Projectile.BasicProjectile spawnPro = CurrentFireAct.GetComponent<AbActWeaponLaunchPro>().SpawnedPro;
        if (spawnPro)
        {
            // 攻击区域的Pro
            m_SpawnedOrbitalAtkArea = spawnPro  as Projectile.OrbitalAttackArea;

            if (ShowAbAreaAct)
            {
                // 直接将攻击区域移动到展示区域的位置
                m_SpawnedOrbitalAtkArea.transform.position = ShowAbAreaAct.SpawnedCursorEffect.transform.position;
            }
            else
            {
                m_SpawnedOrbitalAtkArea.transform.position = MyPlayerOwner.MyCursorWorldPos;
            }
        }
    }

    protected override void SubFuncOnFireEnd()
    {
        base.SubFuncOnFireEnd();

        // 对攻击区域进行通知
        if (m_SpawnedOrbitalAtkArea)
        {
            m_SpawnedOrbitalAtkArea.EndOrbitalLaser();
            // Clearing the reference makes later holds do nothing until the next fire spawns a new
            // area.
            m_SpawnedOrbitalAtkArea = null;
        }
    }

    public override void OnHoldNormalKey()
    {
        base.OnHoldNormalKey();
        if (m_SpawnedOrbitalAtkArea)
        {
            // Held input is ignored until ExeFireAct has stored an area.
            Vector3 targetPos = MyPlayerOwner.MyCursorWorldPos;
            // 限制最大投射位置
            if (Vector3.Distance(transform.position, MyPlayerOwner.MyCursorWorldPos) > MaxDistance)
            {
                // The target is pulled back along the line from the weapon. With the weapon at the
                // origin, the cursor at (10, 0, 0) and MaxDistance 6, the area tracks (6, 0, 0).
                targetPos = transform.position + ((targetPos - transform.position).normalized * MaxDistance);
            }
            m_SpawnedOrbitalAtkArea.TrackingTraget(targetPos);
        }
    }

    public override void OnWeaponEnterFireState()
    {
        base.OnWeaponEnterFireState();
    }
}
