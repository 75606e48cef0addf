/*
 * Core equipment holding inspector settings for a heat-removing trigger: chance, cooldown,
 * interval, duration, passive prefab, value type and amount.
 */
using UnityEngine;

public class CoreTriDissHeat : BasicCore
{
    [HeaderAttribute("触发主行为： 消除热量")]
    [TooltipAttribute("触发几率")]
    public float TriggerChance;
    [TooltipAttribute("触发CD")]
    public float TriggerCDTime;
    [TooltipAttribute("触发间隔时间（若存在）")]
    public float TriggerBreakTime;
    [TooltipAttribute("持续作用时间（若存在）")]
    public float ContinueWorkTime;
    [TooltipAttribute("消除热量被动Prefab")]
    public BasicPassiveAbility DissHeatPAbPre;
    protected BasicPassiveAbility m_dissHeatPAb;
    [TooltipAttribute("消除热量值的类型")]
    public AbActDissHeat.TypeOfDissHeatValue DissHeatVType;
    [TooltipAttribute("消除的热量值/比例")]
    public float ValueOfDissHeat;

    /// <summary>
    /// Its init only defers to BasicCore.
    /// </summary>
    public override void SpecialInitAction()
    {
        base.SpecialInitAction();
    }
}
