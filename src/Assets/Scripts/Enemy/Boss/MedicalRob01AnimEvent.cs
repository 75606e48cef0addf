/*
 * Finishes a healing robot's heal-wave and charge abilities from animation events and notifies the
 * MedicalRob01 component fetched in Init. Each end event ends its ability, informs the robot, then
 * readies a follow-up action, so Init must run before them. Each event does nothing when its
 * ability field is unassigned.
 */
using UnityEngine;

public class MedicalRob01AnimEvent : EnemyAnimEvent
{
    protected MedicalRob01 m_MedRob;

    public EnemyAbility.BasicEnemyAbility HealWaveAb;
    public EnemyAbility.BasicEnemyAbility ChargeAb;

    public override void Init(Enemy e)
    {
        base.Init(e);

        m_MedRob = Owner.GetComponent<MedicalRob01>();
    }

    public void OnReleaseHealWave()
    {
        if (HealWaveAb == null)
            return;
        HealWaveAb.EnemyAbActionList[0].ReadyToExeAction();
    }

    public void OnHealWaveEnd()
    {
        if (HealWaveAb == null)
            return;
        HealWaveAb.EndAbility();

        m_MedRob.OnFinishHealWave();

        HealWaveAb.EnemyAbActionList[1].ReadyToExeAction();
    }

    public void OnChargeEnd()
    {
        if (ChargeAb == null)
            return;
        ChargeAb.EndAbility();

        m_MedRob.OnFinishCharge();

        //！！！技能结束不代表动画结束（稍微的停顿）于是播放下一个动画的时间差！！
        //所以动画设置为一个循环动画，当做Charging完成的时机
        ChargeAb.EnemyAbActionList[0].ReadyToExeAction();
    }
}
