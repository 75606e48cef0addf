/*
 * BasicCore subclass holding DmgUpBuffPre with BuffWorkTime, DmgUpValuePerBuff and MaxDmgLayerNum,
 * plus SecondHandPAbPre and its m_SHPAb slot; init only calls the base.
 */
using UnityEngine;

public class CoreSH : BasicCore
{
    [Header("核心相关")]
    [Tooltip("伤害增加buff")]
    public Buff DmgUpBuffPre;
    
    [Tooltip("buff持续时长")]
    public float BuffWorkTime;
    
    [Tooltip("每层buff伤害提升量")]
    public float DmgUpValuePerBuff;

    [Tooltip("最大叠加层数")]
    public int MaxDmgLayerNum;

    [Tooltip("被动技能预制体")] 
    public BasicPassiveAbility SecondHandPAbPre;
    protected BasicPassiveAbility m_SHPAb;

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
    }

}
