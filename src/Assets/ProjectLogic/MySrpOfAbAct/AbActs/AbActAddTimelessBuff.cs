/*
 * Adds a buff with no duration to a chosen avatar and keeps a reference so the buff can be removed
 * later. The condition check picks the target, requires a living target and a Buff component on
 * the prefab, and overwrites AddedBuffType from the prefab's BuffTotalType. ExecuteAction then
 * spawns and adds the buff and drops its target reference. The buff is always removed on failure,
 * and on suspension only when IfRemoveBuffOnSuspend is set.
 */
using UnityEngine;

public class AbActAddTimelessBuff : BasicAbAction
{
    /// <summary>
    /// ToBeConfirmed is not handled in the target switch, so it relies on a target set through
    /// GetTargetAvaFromOutside.
    /// </summary>
    public enum TargetTypeOfAvatar { ToBeConfirmed, ToOwner, ToAtkedTarget, AddToTargetOfEnemy }
    public TargetTypeOfAvatar TargetType;

    [HideInInspector]
    public BasicAvatar TargetAva;

    [Tooltip("属性buff预制体")]
    public GameObject PropBuffPre;

    protected Buff RelativeBuffSc;

    #region 添加的buff类型相关

    public enum TypeOfAddedBuff { Property, SpecialState, BehavLimit }

    /// <summary>
    /// The inspector value is replaced during the condition check whenever the prefab's buff type
    /// is property, special state or behaviour limit.
    /// </summary>
    [Tooltip("添加的buff的类型")]
    public TypeOfAddedBuff AddedBuffType;

    #endregion 添加的buff类型相关

    [HideInInspector]
    public Buff SpawnedBuffThisTime;

    #region 属性型buff相关

    [Tooltip("属性型BUff作用效果值")]
    public float BuffEffectValue;
    #endregion 属性型buff相关

    #region 特殊状态型buff相关

    [Tooltip("特殊状态型buff 种类")]
    public SpecialStateBuff.TypeOfSpecialState SStateType;

    #endregion 特殊状态型buff相关

    #region 行为限制型buff相关

    [Tooltip("行为限制类buff 的限制等级")]
    public BehavLimitDebuff.TypeOfBehavLimit BehavLimLv;

    #endregion 行为限制型buff相关

    [Tooltip("被中断时是否移除buff")]
    public bool IfRemoveBuffOnSuspend;

    public void GetTargetAvaFromOutside(BasicAvatar ava)
    {
        TargetAva = ava;
    }
    /// <summary>
    /// Only a level-2 behaviour-limit buff reports the enter-shutdown trigger as its direct cause.
    /// </summary>
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();
        if(AddedBuffType == TypeOfAddedBuff.BehavLimit && BehavLimLv == BehavLimitDebuff.TypeOfBehavLimit.Lv2)
        {
            TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnEnterShutDown;
        }
    }
    protected override bool CheckSpecificExtraCond()
    {
        bool IfPassCheck = true;

        switch (TargetType)
        {
            case TargetTypeOfAvatar.ToOwner:
                TargetAva = MyAvaOwner;
                break;

            case TargetTypeOfAvatar.ToAtkedTarget:
                TargetAva = AvaOwnerAtked;
                break;

            case TargetTypeOfAvatar.AddToTargetOfEnemy:
                if (MyEnemy)
                {
                    TargetAva = MyEnemy.TargetAvatar;
                }
                else
                {
                    IfPassCheck = false;
                }
                break;
        }

        if (PropBuffPre)
        {
            RelativeBuffSc = PropBuffPre.GetComponent<Buff>();
            if(RelativeBuffSc && TargetAva && TargetAva.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
            {
                // Example: a prefab whose Buff is a PropertyDebuff makes the action spawn the buff
                // with BuffEffectValue, even if the inspector said SpecialState.
                switch (RelativeBuffSc.BuffTotalType)//根据buff类型决定如何生成buff
                {
                    case Buff.TotalTypeOfBuff.PropertyBuff:
                    case Buff.TotalTypeOfBuff.PropertyDebuff:
                        AddedBuffType = TypeOfAddedBuff.Property;
                        break;

                    case Buff.TotalTypeOfBuff.SpecialState:
                        AddedBuffType = TypeOfAddedBuff.SpecialState;
                        break;

                    case Buff.TotalTypeOfBuff.BehavLimit:
                        AddedBuffType = TypeOfAddedBuff.BehavLimit;
                        break;
                }
            }
            else
            {
                IfPassCheck = false;
            }
        }
        else
        {
            IfPassCheck = false;
        }

        return IfPassCheck;
    }

    protected override void ExecuteAction() //实际上是添加Buff的逻辑
    {
        base.ExecuteAction();

        switch (AddedBuffType)
        {
            case TypeOfAddedBuff.Property:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddTimelessBuff>(PropBuffPre, this, BuffEffectValue);
                break;

            case TypeOfAddedBuff.SpecialState:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddTimelessBuff>(PropBuffPre, this, SStateType);
                break;

            case TypeOfAddedBuff.BehavLimit:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddTimelessBuff>(PropBuffPre, this, BehavLimLv);
                break;
        }

        // A non-null AddedBuffThisTime keeps the spawned instance as the reference; a null one
        // clears it, so later removal skips it.
        TargetAva.CheckBuffAndAdd(SpawnedBuffThisTime);
        if (TargetAva.AddedBuffThisTime == null)
        {
            SpawnedBuffThisTime = null;
        }
        // Clearing the target means each run needs a fresh target, either from the condition check
        // or from GetTargetAvaFromOutside.
        TargetAva = null;   //从中剥离
    }

    public override void SuspendAction()
    {
        base.SuspendAction();
        if (IfRemoveBuffOnSuspend)
        {
            DespawnMyTimelessBuff();
        }
    }
    /// <summary>
    /// 失效时还是需要移除无时限buff
    /// </summary>
    public override void FailureAction()
    {
        base.FailureAction();
        DespawnMyTimelessBuff();
    }

    /// <summary>
    /// The buff removes itself from its avatar and the reference is cleared, so a second call does
    /// nothing.
    /// </summary>
    protected void DespawnMyTimelessBuff()
    {
        if (SpawnedBuffThisTime)
        {
            SpawnedBuffThisTime.RemoveSelfFromTargetAva();
            SpawnedBuffThisTime = null;
        }
    }
}
