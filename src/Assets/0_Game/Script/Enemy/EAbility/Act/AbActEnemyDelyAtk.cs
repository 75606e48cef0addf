/*
 * Delays an enemy attack: executing turns on the weapon's passive laser aim and starts a coroutine
 * that, for DelyTime seconds, keeps the aim on and turns the enemy toward its current target each
 * frame, then turns the aim off, waits 0.2 seconds and ends the related ability. Failure or
 * suspension stops it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 延迟后的Ai攻击动作
/// </summary>
public class AbActEnemyDelyAtk : BasicAbAction
{
    [Tooltip("")]
    public float DelyTime;              // 延迟后的攻击过程延续时间
    protected Coroutine m_OnlineDely;
    public Weapon.BasicWeapon m_RelativeWeaon;

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        // The stored coroutine is non-null only while a delay runs, so a repeat execute starts no
        // second one; each stop path clears it again.
        if (m_OnlineDely == null)
        {
            // 开启激光瞄准并启动延迟过程
            m_RelativeWeaon.CanLaserAimPassive = true;
            m_OnlineDely = StartCoroutine(TimeDely());
            
        }
    }
    // 延迟后的过程执行
    public IEnumerator TimeDely()
    {
        float timer = 0;
        while (timer < DelyTime)
        {
            yield return null;
            m_RelativeWeaon.CanLaserAimPassive = true;
            timer += Time.deltaTime;
            MyEnemy.FaceToMyTargetVec();
            MyEnemy.CheckDirection(MyEnemy.CurrentTarget.transform.position);
        }
        m_RelativeWeaon.CanLaserAimPassive = false;
        WaitForSeconds waitForSec = new WaitForSeconds(0.2f);
        yield return waitForSec;
        m_OnlineDely = null;
        RelativeEnemyAb.EndAbility();
    }


    public override void FailureAction()
    {
        base.FailureAction();
        StopAllCoroutines();
        m_OnlineDely = null;
        m_RelativeWeaon.CanLaserAimPassive = false;
    }
    public override void SuspendAction()
    {
        base.SuspendAction();
        StopAllCoroutines();
        m_OnlineDely = null;
        m_RelativeWeaon.CanLaserAimPassive = false;
    }
}
