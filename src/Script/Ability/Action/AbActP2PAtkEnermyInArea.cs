/*
 * Deals damage to every target the area search reports. It hits either once when targets first
 * appear, or repeatedly at a fixed interval while they remain. The first-time hook from the base
 * class either hits at once or arms the timer. Update counts the interval, and FailureAction
 * disarms the timer.
 */
using UnityEngine;

public class AbActP2PAtkEnermyInArea : AbActAutoEffectObjInArea
{//自动搜索目标并点对点式进行伤害行为的基类

    [Tooltip("单次伤害")]
    public int DmgPerHit;
    public enum TypeOfAtk
    { 
        ContinueBreakAtk,//持续性伤害
        OnceAtk,//一次性瞬时伤害
    }
    [Tooltip("攻击方式")]
    public TypeOfAtk AtkType;
    [Tooltip("伤害类型")]
    public BasicAvatar.TypeOfDmgOrHeal DmgValueType;

    [Tooltip("持续性攻击的间隔时间")]
    public float AtkBreakTime; //间歇性伤害计时
    protected float m_AtkPassedTime;
    //持续性伤害执行标记
    protected bool ContinueAtkFlag;

    protected override void CheckDirectCauseTriggerType()
    {
        //根据当前情况 设定后续执行内容的参考触发条件
        base.CheckDirectCauseTriggerType();

        // Records that this action directly causes the owner to damage an avatar, for whatever
        // reads TriggerTypeActWillDirectCause.
        TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva;
    }

    protected override void ExecuteAction()
    {
        base.ExecuteAction();
        
        
    }

    public override void FailureAction()
    {
        base.FailureAction();
        //重置执行状态
        switch (AtkType)
        {
            case TypeOfAtk.OnceAtk:
                break;
            case TypeOfAtk.ContinueBreakAtk:
                ContinueAtkFlag = false;
                break;
        }
    }

    protected override void WhenFirstTimeGetTargetList()
    {
        base.WhenFirstTimeGetTargetList();
        //接收到范围内目标

        switch (AtkType)
        {
            case TypeOfAtk.OnceAtk:
                EffectElementOfTargetList();
                break;
            case TypeOfAtk.ContinueBreakAtk:
                ContinueAtkFlag = true;
                // Starting the timer at the full interval makes the next Update hit at once and
                // then reset to zero. With AtkBreakTime 0.5, later hits come once at least 0.5 s
                // has been added, so roughly every 0.5 s plus one frame.
                m_AtkPassedTime = AtkBreakTime;
                break;
        }
    }

    protected override void Update()
    {
        base.Update();

        switch (AtkType)
        {
            case TypeOfAtk.OnceAtk:
                break;
            case TypeOfAtk.ContinueBreakAtk:
                if (ContinueAtkFlag)
                {
                    if (m_AtkPassedTime < AtkBreakTime)
                    {
                        m_AtkPassedTime += Time.deltaTime;
                    }
                    else
                    {
                        m_AtkPassedTime = 0f;
                        EffectElementOfTargetList();
                    }
                }
                break;
        }
    }

    protected override void EffectElementOfTargetList()
    {
        if (TargetObjList.Count==0)
        {
            return;
        }
        //行动真正作用于范围内目标的函数
        
        for (int i=0;i<TargetObjList.Count;i++)
        {
            // Every target is expected to carry an Enemy component. Each one receives DmgPerHit of
            // DmgValueType from the owner at its own position.
            TargetObjList[i].GetComponent<Enemy>().GetHittedJudgement<BasicAvatar>(MyAvaOwner, DmgValueType, DmgPerHit, TargetObjList[i].transform.position);
        }
    }
}
