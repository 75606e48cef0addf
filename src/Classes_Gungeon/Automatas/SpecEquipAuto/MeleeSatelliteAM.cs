/*
 * Satellite that fires one projectile when call-out ends and turns it into a melee hitbox attached
 * to itself, then ends that projectile naturally when recall starts.
 */
using UnityEngine;

public class MeleeSatelliteAM : AMSatellite
{
    [Tooltip("近战发射物半径")]
    public float MeleeRadius;
    [Tooltip("击退类型")]
    public Projectile.BasicProjectile.TypeOfHitBackVec HitBackType;
    public override void ExecuteAtk()
    {
        base.ExecuteAtk();
    }

    protected void AssignMeleeAtkRangePro()
    {
        m_tempSpawnedPro.AssignColliderRadius(MeleeRadius);
        m_tempSpawnedPro.IsMeleeAmType = true;
        m_tempSpawnedPro.HitBackVecType = HitBackType;
        // Parented at local zero so the hitbox moves with the satellite.
        m_tempSpawnedPro.transform.parent = this.transform;
        m_tempSpawnedPro.transform.localPosition = Vector3.zero;
    }
    public override void OnCalledOutEnd()
    {
        base.OnCalledOutEnd();
        CurrentProjIndex = 0;
        // ExecuteAtk runs first because AssignMeleeAtkRangePro edits m_tempSpawnedPro.
        ExecuteAtk();
        AssignMeleeAtkRangePro();
    }
    public override void OnCalledBackStart()
    {
        base.OnCalledBackStart();
        if (m_tempSpawnedPro)
        {
            m_tempSpawnedPro.EnterTheEndOfPro(Projectile.BasicProjectile.TypeOfProEndLife.Naturally);
        }
    }
}
