/*
 * Core equipment that holds inspector settings for launching a single projectile: chance,
 * cooldown, interval, duration, and the projectile's prefab, damage, speed, life, crit and
 * knockback values. When it is set up, it enables the passive ability prefab assigned in
 * TriggerLaunchProPAbPre.
 */
using UnityEngine;

public class CoreTriLaunchSinglePro : BasicCore
{
    [HeaderAttribute("触发主行为： 发射单个发射物 相关")]
    [TooltipAttribute("触发发射物的被动")]
    public BasicPassiveAbility TriggerLaunchProPAbPre;
    protected BasicPassiveAbility TriggerLaunchProPAb;
    [TooltipAttribute("触发几率")]
    public float TriggerChance;
    [TooltipAttribute("触发冷却时间")]
    public float TriggerCDTime;
    [TooltipAttribute("触发间隔时间（若存在）")]
    public float TriggerBreakTime;
    [TooltipAttribute("持续作用时间（若存在）")]
    public float ContinueWorkTime;
    [TooltipAttribute("发射物prefab")]
    public GameObject ProPrefab;
    [TooltipAttribute("发射物初始伤害")]
    public int ProDmg;
    [TooltipAttribute("发射物初始速度")]
    public float ProSpd;
    [TooltipAttribute("...生命时间")]
    public float ProLifeTime;
    [TooltipAttribute("...暴击几率")]
    public float ProCritChance;
    [TooltipAttribute("...暴击伤害")]
    public float ProCritDmg;
    [TooltipAttribute("...击退力度")]
    public float ProHitBackForceV;
    [TooltipAttribute("...击退时间")]
    public float ProHitBackTime;




    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
        // TriggerLaunchProPAbPre must be assigned in the inspector, since its gameObject is read
        // here.
        ActiveAssignedPAb(TriggerLaunchProPAbPre.gameObject);

    }


}
