/*
 * Melee satellite carrying tuning fields for a passive ability prefab, trigger chance, cooldown
 * and power recovery rate; its initialisation adds nothing beyond the base.
 */
using UnityEngine;

public class AMVoidPartner : MeleeSatelliteAM
{
    [Header("AMVoidPartner")]
    [Tooltip("击中敌人恢复电力的被动Pre")]
    public BasicPassiveAbility RecoverElecPAbPre;
    protected BasicPassiveAbility RecoverElecPAb;
    [Tooltip("触发几率")]
    public float TriggerChance;
    [Tooltip("触发CD")]
    public float TriggerCDTime;
    [Tooltip("回复电力百分比")]
    public float RecoverElecRate;

    public override void InitAutomata<T>(T summoner)
    {
        base.InitAutomata(summoner);
    }
}
