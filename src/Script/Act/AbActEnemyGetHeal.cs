/*
 * Heals the owning enemy by fractions of its maximum structure and shield values, then ends the
 * related enemy ability. ExecuteAction heals at once unless IsTriggerByAnim is set. In that case
 * the public HealFun and OnEndFun have to be called from elsewhere for the heal and the ability
 * end to happen. CheckDirectCauseTriggerType marks the action as causing the OnOwnerGetHeal
 * trigger.
 */
using UnityEngine;
using Pixeye.Unity;
// 目标enemy 得到治疗
public class AbActEnemyGetHeal : BasicAbAction
{
    // setting part
    [Header("治疗技能相关")]
    [Tooltip("治疗类型(需要选定对装甲值或结构值)")]
    public BasicAvatar.TypeOfDmgOrHeal HealType;
    [Tooltip("结构值治疗百分比")]
    public float StructHealRate;
    [Tooltip("装甲值治疗百分比")]
    public float ShieldHealRate;
    [Tooltip("总治疗百分比")]
    public float TotalHealRate;
    // for heal的 actual计算
    protected int m_actualStructV;
    protected int m_actualShieldV;
    protected int m_totalHealV;

    [Tooltip("技能是否延迟生效")]
    public bool WillHealDely;
    [Tooltip("")]
    public float DelyTime;

    [Tooltip("治疗特效pre")]
    public GameObject HealEffectPre;
    // for effect
    protected int m_MarkIndex;
    
    [Tooltip("治疗是否由动画触发")]
    public bool IsTriggerByAnim;

    [Tooltip("治疗音效")]
    public GameObject HealSFXPre;

    //method part------------
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();

        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnOwnerGetHeal;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        if (!IsTriggerByAnim)
        {
            HealFun();
        }
    }

    public void HealFun()
    {
        // Each amount is rounded up. With MaxStructValue 100, MaxShieldValue 50 and TotalHealRate
        // 0.25, the Normal heal is ceil(150 × 0.25) = ceil(37.5) = 38.
        m_actualStructV = Mathf.CeilToInt(MyEnemy.MaxStructValue * StructHealRate);
        m_actualShieldV = Mathf.CeilToInt(MyEnemy.MaxShieldValue * ShieldHealRate);
        m_totalHealV = Mathf.CeilToInt((MyEnemy.MaxShieldValue + MyEnemy.MaxStructValue) * TotalHealRate);

        // Only the amount that matches HealType is passed to BeHealed. A HealType outside these
        // three cases heals nothing, though sound and the ability end still follow.
        switch (HealType)
        {
            case BasicAvatar.TypeOfDmgOrHeal.OnlyShield:// 治疗装甲

                MyEnemy.BeHealed<Enemy>(MyEnemy,
                    BasicAvatar.TypeOfDmgOrHeal.OnlyShield, m_actualShieldV);

                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:// 治疗结构值
                
                MyEnemy.BeHealed<Enemy>(MyEnemy,
                    BasicAvatar.TypeOfDmgOrHeal.OnlyStruct, m_actualStructV);

                break;
            case BasicAvatar.TypeOfDmgOrHeal.Normal:// 治疗结构值和装甲值
                MyEnemy.BeHealed<Enemy>(MyEnemy, BasicAvatar.TypeOfDmgOrHeal.Normal, m_totalHealV);

                break;
        }

        // When the heal is triggered by animation, ending the ability is left to a separate
        // OnEndFun call.
        if (!IsTriggerByAnim)
        {
            OnEndFun();
        }

        // 治疗音效
        if (HealSFXPre)
        {
            AudioManager.PlaySoundEffect(HealSFXPre, MyEnemy.transform.position);
        }
    }

    public void OnEndFun()
    {
        // 对外界宣布关系ab结束
        RelativeEnemyAb.EndAbility();
    }

}
