/*
 * Declares inspector values for a BasicCore subclass: DmgBuff with EffectValue, MaxCount and
 * EffectTime, plus TriggerChance, CDTime, the KillerPre prefab and an m_Killer slot. Its
 * SpecialInitAction only runs the base initialization.
 */
using Pixeye.Unity;
using UnityEngine;

public class CoreKiller : BasicCore
{
    [Header("Buff相关")]
    [Tooltip("伤害buff")]
    public Buff DmgBuff;

    [Tooltip("每层伤害叠加量")]
    public float EffectValue;

    [Tooltip("最大叠加数量")]
    public int MaxCount;

    [Tooltip("技能生效时长")]
    public float EffectTime;

    [Header("技能相关")]
    [Tooltip("技能触发概率")]
    public float TriggerChance;

    [Tooltip("技能CD")]
    public float CDTime;

    [Header("预组件相关")]
    [Tooltip("被动预组件")]
    public BasicPassiveAbility KillerPre;

    protected BasicPassiveAbility m_Killer;

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
    }
}
