/*
 * BasicCore subclass holding a trigger chance, cooldown and skill prefab slot, plus an
 * inspector-edited list of buff groups. Its init only calls the base.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreTransPort : BasicCore
{
    /// <summary>
    /// Serializable so that each BuffGroupList entry (a Buff, a float and a string flag) can be
    /// edited in the inspector.
    /// </summary>
    [System.Serializable]
    public struct BuffGroup
    {
        public Buff BuffPre;
        public float BuffEffectValue;
        public string GroupFlag;
    }
    
    [Header("被动相关")]
    [Tooltip("触发概率")]
    public float TriggerChance;

    [Tooltip("触发CD")] 
    public float TriggerCD;
    
    [Tooltip("技能预组件")]
    public BasicPassiveAbility SkillPAbPre;
    protected BasicPassiveAbility SkillPAb;
    
    [Header("参数相关")]
    [Tooltip("buff参数列表")]
    public List<BuffGroup> BuffGroupList = new List<BuffGroup>();

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
    }
}
