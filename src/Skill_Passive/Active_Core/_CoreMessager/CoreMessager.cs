/*
 * Gives the player a speed buff for as long as this core is loaded. SpecialInitAction spawns it
 * from SpdBuffPre with SpdUpInNormal and keeps the instance; SpecialUnloadAction removes that same
 * instance. The remaining fields hold values for a passive prefab and a damaged-state buff set,
 * which this class itself does not read.
 */
using UnityEngine;

public class CoreMessager : BasicCore
{
    [Header("被动相关")]
    [Tooltip("被动技能预组件")]
    public BasicPassiveAbility PassivePre;

    [Tooltip("被动触发概率")]
    public float TriggerChance;

    [Tooltip("被动CD")]
    public float TriggerCD;

    [Tooltip("被动持续时长")]
    public float ContinueWorkTime;

    [Header("移速buff相关")] 
    [Tooltip("移速buff预制体")]
    public GameObject SpdBuffPre;

    [Tooltip("常规状态速度加成值")]
    public float SpdUpInNormal;
  
    [Header("受伤状态被动相关")]
    [Tooltip("状态技能持续时间")]
    public float EffectTime;
    
    [Tooltip("无敌状态buff预组件")]
    public GameObject InviBuffPre;

    [Tooltip("移速提升预制体")]
    public GameObject DmgedSpdBuff;

    [Tooltip("移速提升作用量")]
    public float DmgedSpdBuffValue;

    protected Buff m_NormalSpdBuff;
    protected BasicPassiveAbility m_PassiveAb;

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
        // Uses the overload without a duration argument, unlike the timed buff in Dish.
        m_NormalSpdBuff = RelativePlayer.SpawnAndAssignBuff<Player>(SpdBuffPre, RelativePlayer, SpdUpInNormal);
        RelativePlayer.CheckBuffAndAdd(m_NormalSpdBuff);
    }

    public override void SpecialUnloadAction()
    {
        base.SpecialUnloadAction();
        // The field is cleared afterwards so the removed buff is not referenced again.
        RelativePlayer.RemoveBuffByIns(m_NormalSpdBuff, Buff.TypeOfEnding.NaturalEnding);
        m_NormalSpdBuff = null;
    }
}
