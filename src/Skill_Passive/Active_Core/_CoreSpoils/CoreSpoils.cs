/*
 * BasicCore subclass holding DmgBuff, MaxLayer, EachEffectValue and an LTWPropByCountLayers prefab
 * with its m_Skill slot; init only calls the base.
 */
using UnityEngine;

public class CoreSpoils : BasicCore
{
    [Header("核心相关")]
    [Tooltip("Buff相关")]
    public Buff DmgBuff;

    [Tooltip("最大叠加层数")]
    public int MaxLayer;

    [Tooltip("每层作用量")] 
    public float EachEffectValue;


    [Tooltip("技能预制体")]
    public LTWPropByCountLayers SkillPAbPre;
    protected LTWPropByCountLayers m_Skill;

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
    }
}
