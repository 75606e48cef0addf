/*
 * Copies inspector values into the passive ability's base fields when an owner is assigned,
 * clamping them, and initializes the main and additional actions. Only trigger-type passives get
 * this setup; other types receive just the owner assignment.
 */
using UnityEngine;

//本地预制件的 TP类型被动技能
public class LocalPrefabTPAb : BasicPassiveAbility
{
    [Header("本地预制体TPAb")]
    [Tooltip("本地被动CD时长")]
    public float TriggerCDTimeValue;
    [Tooltip("本地被动触发概率")]
    public float TriggerChanceValue;
    [Tooltip("本地被动间隔型被动间隔时长")]
    public float BreakTimeValue;
    [Tooltip("本地被动持续型持续时长")]
    public float ContinueWorkTimeValue;

    //初始化预制体 TPAb的各信息
    public virtual void InitLocalPreTPAb(BasicAvatar ownerAva)
    {
        AssignRelativeObj<BasicAvatar>(ownerAva);//基本赋值
        if (PassiveTotalType == TotalTypeOfPassive.TriggerType)
        {
            OriCDTime = TriggerCDTimeValue;//CD
            // The current cooldown starts at the full value.
            CurCDTime = OriCDTime;
            MainActTriggerChance = TriggerChanceValue;//PAb触发概率

            //间隔型工作方式时
            if (WorkStyleType == TypeOfWorkStyle.BreakWork)
            {
                // Clamps the interval to the range 0.2 to 5 s: 0.1 becomes 0.2 and 8 becomes 5.
                BreakWorkTime = (BreakTimeValue < 0.2f) ? 0.2f : BreakTimeValue;//间隔型的工作间隔时间
                BreakWorkTime = (BreakWorkTime > 5f) ? 5f : BreakWorkTime;
            }
            //持续型持续触发方式 且 持续时间类型
            if (WorkStyleType == TypeOfWorkStyle.PositiveToggleWork || WorkStyleType == TypeOfWorkStyle.NegativeToggleWork
                || WorkStyleType == TypeOfWorkStyle.BreakWork)
            {
                // BreakWork passes both checks, so it gets an interval and, with a by-time end, a
                // duration too.
                if (ContinueWorkEndType == TypeOfContinueWorkEnd.ByTime)
                {
                    // Durations below 0.5 s are raised to 0.5, e.g. 0.3 becomes 0.5.
                    ContinueWorkPAbTime = (ContinueWorkTimeValue >= 0.5f) ? ContinueWorkTimeValue : 0.5f;//若持续时间<0.5 设为0.5
                }
            }

            // The main action is flagged before its init runs, and each additional action is
            // flagged false before its own init.
            MainAction.IsMainAction = true;
            MainAction.TotalInitAbAction(this);//主行为
            for (int i = 0; i < AddiActionList.Count; i++)
            {
                AddiActionList[i].IsMainAction = false;//虽然添加默认也是false但还是赋值一下
                AddiActionList[i].TotalInitAbAction(this);//附加行为
            }
        }
    }
}
