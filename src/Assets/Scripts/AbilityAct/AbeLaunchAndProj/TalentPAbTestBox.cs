/*
 * Test talent box that exposes inspector values for a projectile and its buffs, and on install
 * copies the projectile values into an AbProData struct after running the base install. Uninstall
 * only runs the base behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using static AbActLaunchProjectile;

public class TalentPAbTestBox : BasicTalentPAbBoxUI
{
    [Header("测试用天赋 属性")]
    [Tooltip("发射物prefab")]
    public GameObject ProPrefab;
    [Tooltip("发射物初始伤害")]
    public int ProDmg;
    [Tooltip("发射物初始速度")]
    public float ProSpd;
    [Tooltip("...生命时间")]
    public float ProLifeTime;
    [Tooltip("...暴击几率")]
    public float ProCritChance;
    [Tooltip("...击退力度")]
    public float ProHitBackForceV;
    [Tooltip("...击退时间")]
    public float ProHitBackTime;
    public float TrackRotateSpd;
    public float TrackDelayTime;
    public GameObject AmPrefab;

    [Header("Buff 相关")]
    public Buff BuffPre;
    public float EffectValue;
    public float LastTime;
    public float BreakTime;
    public int MaxSupLayers;

    public Buff BuffPre02;
    public float EffectValue02;

    public List<Buff> LTWBuffPreList;
    public List<float> EffectVList;
    public int MaxLTWBuffLayers;

    #region 实现接口
    public override void InstallMyPAbToPlayer()
    {
        base.InstallMyPAbToPlayer();
        // The base install runs first, then each projectile stat is copied into the struct. The
        // two hit-back values are stored under the struct's ProHitForceV and ProHitTime names.
        AbProData proData;
        proData.ProDmg = ProDmg;
        proData.ProSpd = ProSpd;
        proData.ProLifeTime = ProLifeTime;
        proData.ProCritChance = ProCritChance;
        proData.ProHitForceV = ProHitBackForceV;
        proData.ProHitTime = ProHitBackTime;

    }

    public override void UninstallMyPAbFromPlayer()
    {
        base.UninstallMyPAbFromPlayer();
    }
    #endregion
}
