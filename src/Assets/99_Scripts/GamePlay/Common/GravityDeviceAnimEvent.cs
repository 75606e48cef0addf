/*
 * Relays gravity-device animation events and hides finished child effects. AssignProjectile caches
 * the GravityDevice and must run before the bloom or collapse events fire.
 */
using UnityEngine;
using Projectile;

public class GravityDeviceAnimEvent : ProjectileAnimEvent
{
    protected GravityDevice m_GD;
    //
    public override void AssignProjectile(BasicProjectile bp)
    {
        base.AssignProjectile(bp);
        // The base AssignProjectile sets RelativeProjectile, which this lookup reads.
        m_GD = RelativeProjectile.GetComponent<GravityDevice>();
    }
    //
    public void OnBloomFinish()
    {
        m_GD.OnMainBloomFinish();
    }
    //
    public void HideHorizonSp()
    {
        gameObject.SetActive(false);
        // The "End" flag is cleared so the effect starts fresh the next time it is shown.
        gameObject.GetComponent<Animator>().SetBool("End", false);
    }
    //
    public void HideSmokeEffect()
    {
        gameObject.SetActive(false);
        gameObject.GetComponent<Animator>().SetBool("End", false);
    }
    //
    public void OnCollapse()
    {
        m_GD.OnBlackHoleCollapse();
    }
}
