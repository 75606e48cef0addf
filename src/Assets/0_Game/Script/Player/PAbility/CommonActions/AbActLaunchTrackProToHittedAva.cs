/*
 * Launches a projectile when an owner's projectile hits a unit, veers it off the launch direction,
 * and makes it track the unit that was hit. InitAbActLaunchTrackPro copies in the chance, prefab,
 * projectile stats from an AbProData, and the tracking turn speed and delay.
 */
using UnityEngine;


/// <summary>
/// 关于追踪被击中单位的发射物,可指定旋转速度
/// </summary>
public class AbActLaunchTrackProToHittedAva : AbActLaunchSinglePro
{

    [Header("track pro")]
    [Tooltip("跟踪的旋转速度（角速度）")]
    public float TrackRotateSpd;
    [Tooltip("发射后延迟多少秒开始跟踪")]
    public float TrackDelayTime;
    protected Transform m_TrackTrans;        


    public AbActLaunchTrackProToHittedAva()
    {
        
    }
    public void InitAbActLaunchTrackPro(float exeChance, GameObject proPre, AbActLaunchProjectile.AbProData proData,
        float rotateSpd, float delayTime)
    {
        ExecuteChance = exeChance;
        TheProPre = proPre;
        OriProDmg = proData.ProDmg;
        OriProSpd = proData.ProSpd;
        OriProLifeTime = proData.ProLifeTime;
        OriProCritChance = proData.ProCritChance;
        OriProHitForceV = proData.ProHitForceV;
        OriProHitTime = proData.ProHitTime;

        TrackRotateSpd = rotateSpd;
        TrackDelayTime = delayTime;
    }
    protected override bool CheckSpecificExtraCond()
    {
        bool result = false;
        // Only the owner-projectile-hit trigger passes, and the base check runs only after that.
        if (RelativePAb != null && RelativePAb.TriggerActionType == BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva)
        {
            result = true;
        }
        bool finalValue = result && base.CheckSpecificExtraCond();
        return finalValue;
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        // 生成之后随机偏转发射朝向
        int randomTowardV = Random.Range(0,2);      // 左或右
        int flag = randomTowardV == 0 ? 1 : -1;
        int randomRotRatio = Random.Range(2, 6);            
        Vector3 proRotatedToward = Quaternion.AngleAxis(randomRotRatio * 15f * flag, Vector3.forward) * LaunchTowardVec;
        AssignProToward(proRotatedToward);

        // 跟踪被攻击的单位
        m_TrackTrans = AvaOwnerAtked.transform;
        SpawnedPro.ToggleProTrackByOutside(true);
        SpawnedPro.AssignTrackData(m_TrackTrans, TrackRotateSpd,TrackDelayTime);
    }
}
