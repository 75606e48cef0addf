/*
 * BasicCore subclass holding LEDPre with its m_LED slot, ShockBuff with its m_ShockeBuff slot,
 * ShockWorkTime, CDTime and EffectRange; SpecialInitAction only calls the base.
 */
using UnityEngine;

public class CoreLED : BasicCore
{
    [Header("核心相关")]
    public BasicPassiveAbility LEDPre;
    protected BasicPassiveAbility m_LED;

    [Tooltip("对敌用眩晕buff")]
    public Buff ShockBuff;
    protected Buff m_ShockeBuff;

    [Tooltip("眩晕持续时长")]
    public float ShockWorkTime;

    [Tooltip("技能CD")]
    public float CDTime;

    [Tooltip("技能效果范围")]
    public float EffectRange;
    

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
    }
}
