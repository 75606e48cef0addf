/*
 * Test core holding a cooldown, a skill duration, a passive prefab and an extra core reference.
 */
using UnityEngine;

public class TestCore02My : BasicCore
{
    [HeaderAttribute("测试核心")]

    [TooltipAttribute("触发CD")]
    public float TriggerCD;

    [TooltipAttribute("状态持续时长")]
    public float SkillWorkTime;

    [TooltipAttribute("技能预制体")]
    public BasicPassiveAbility BlackHolePre;
    protected BasicPassiveAbility m_BlackHolePAb;

    public BasicCore AdditionPre;
}
