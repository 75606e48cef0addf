/*
 * Drives a missile that falls onto a marked projectile. ResetLayer hides the missile and sets its
 * starting values. CallMissile then shows it and starts MissilemFly, which speeds it up each frame
 * and moves it downward. The coroutine stops once either the missile or its particle reaches local
 * y of 0 or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Projectile;

public class MonitorProAnimEvent : ProjectileAnimEvent
{
    [Tooltip("")]
    public GameObject Missile;
    [Tooltip("")]
    public GameObject MissileParticle;
    [Tooltip("")]
    public GameObject MissileSFXPre;

    [Tooltip("")]
    public float MissileMaxSpd;
    [Tooltip("")]
    public float MissielAcc;
    /// <summary>
    /// The speed grows in proportion to itself, so it must not be zero. ResetLayer sets it to 0.1,
    /// and it has to run before CallMissile.
    /// </summary>
    protected float m_MissileTempSpd;
    [Tooltip("")]
    public Vector3 MissileLocalPos; 
    //
    public void ResetLayer()
    {
        Missile.SetActive(false);
        MissileParticle.SetActive(false);
        // This draws the projectile behind other sprites until CallMissile raises it to 100.
        RelativeProjectile.MySpriteRenderer.sortingOrder = -6;
        //
        m_MissileTempSpd = 0.1f;
        MissileParticle.transform.localPosition = new Vector3(0, 11.35f, 0);
    }
    //
    public void CallMissile()
    {
        Missile.SetActive(true);
        MissileParticle.SetActive(true);
        StartCoroutine(MissilemFly());
        RelativeProjectile.MySpriteRenderer.sortingOrder = 100;
        AudioManager.PlaySoundEffect(MissileSFXPre, transform.position);
    }
    //
    protected IEnumerator MissilemFly()
    {
        while (true)
        {
            var timeParam = Time.deltaTime;
            // Speed grows by dt × acc × speed until it reaches the maximum, and can pass it for
            // one frame. For example, 0.1 with an acceleration of 10 at dt 0.02 gives 0.12.
            m_MissileTempSpd = m_MissileTempSpd >= MissileMaxSpd ? MissileMaxSpd : m_MissileTempSpd + timeParam * MissielAcc * m_MissileTempSpd;
            // The missile moves down in world space, and the particle moves down in local space.
            Missile.transform.position -= Vector3.up * m_MissileTempSpd * timeParam;
            MissileParticle.transform.localPosition -= Vector3.up * m_MissileTempSpd * timeParam;
            //
            if (Missile.transform.localPosition.y <= 0)
            {
                MissileOnPosition();
                break;
            }
            if (MissileParticle.transform.localPosition.y <= 0)
            {
                break;
            }
            yield return null;
        }
    }
    //
    public void MissileOnPosition()
    {
        Missile.SetActive(false);
        // This also stops any other coroutine on this component.
        StopAllCoroutines();
        Missile.transform.localPosition = MissileLocalPos;
    }
    //
    public void OnProjAnimEnd()
    {
        // The projectile ends as a natural expiry.
        RelativeProjectile.EnterTheEndOfPro(BasicProjectile.TypeOfProEndLife.Naturally);
    }
}
