/*
 * Core equipment configuring a passive with chance, cooldown, duration and effect value.
 */
using UnityEngine;

public class CoreFocus : BasicCore
{
    [TooltipAttribute("被动预制体")]
    public BasicPassiveAbility PassivePre;
    protected BasicPassiveAbility m_Passive;

    [HeaderAttribute("被动相关")]
    [TooltipAttribute("触发概率")]
    public float TriggerChance;
    [TooltipAttribute("技能CD")]
    public float TriggerCD;
    [TooltipAttribute("技能持续时长")]
    public float ContinueWorkTime;
    [TooltipAttribute("减缓量")]
    public float EffectValue;

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();

    }

    public override void SpecialUnloadAction()
    {
        base.SpecialUnloadAction();

        //也是指手动卸载或者 解决连续切换Exi可能会遇到的SpecialUnloadAct的时序错误
        Time.timeScale = 1.0f;
    }
}
