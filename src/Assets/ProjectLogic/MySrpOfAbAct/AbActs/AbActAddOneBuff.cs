/*
 * Adds a buff spawned from a prefab to a chosen avatar when the ability action runs.
 * CheckSpecificExtraCond picks the target (the owner, the attacked avatar or the enemy's target)
 * and requires a Buff component on the prefab and a living target. ExecuteAction then spawns the
 * buff with arguments that depend on AddedBuffType, asks the target to add it, and keeps the buff
 * the target reports as added. FailureAction can remove that buff again, and the stacking limits
 * are clamped once during initialisation.
 */
using UnityEngine;
using Pixeye.Unity;

public class AbActAddOneBuff : BasicAbAction
{
    /// <summary>
    /// ToBeConfirmed is not handled in the target switch, so TargetAva keeps its earlier value, for
    /// example one set through GetTargetAvaFromOutside.
    /// </summary>
    public enum TypeOfAddToAva { ToBeConfirmed, AddToOwner, AddToAtkedTarget, AddToTargetOfEnemy}
    [Header("添加buff型 行为")]

    [Tooltip("该buff添加给哪个目标")]
    public TypeOfAddToAva AddToAvaType;

    /// <summary>
    /// Selects which SpawnAndAssignBuff overload ExecuteAction calls, and so which value fields are
    /// used. Property types use PropertyEffectValue, duration types use ValuePerHop and
    /// HopBreakTime, and the WithSup variants also pass SuperposMaxLayers.
    /// </summary>
    public enum TypeOfAddedBuff { PropertyNoSup, PropertyWithSup, DurationNoSup, DurationWithSup, SpecialState, BehavLimit}
    [Tooltip("添加的buff的类型")]
    public TypeOfAddedBuff AddedBuffType;

    /// <summary>
    /// ExecuteAction and FailureAction use whatever CheckSpecificExtraCond or
    /// GetTargetAvaFromOutside last stored here.
    /// </summary>
    protected BasicAvatar TargetAva;

    [Tooltip("相关联的buff预制体")]
    public GameObject RelativeBuffPre;

    protected Buff RelativeBuffSc;

    [Tooltip("buff持续时间")]
    public float EffectTime;

    [Tooltip("属性型buff  对属性的影响值 (按字面意义, 加减20%都为0.2f;或者是直接的属性值)")]
    public float PropertyEffectValue;

    [Tooltip("持续作用型buff 每跳影响的值 ")]
    public float ValuePerHop;

    [Tooltip("持续作用型buff 每跳间隔时间")]
    public float HopBreakTime;

    [Tooltip("特殊状态buff 特殊状态的种类")]
    public SpecialStateBuff.TypeOfSpecialState SsBuffType;

    [Tooltip("行为限制类buff 的限制等级")]
    public BehavLimitDebuff.TypeOfBehavLimit BehavLimLv;

    /// <summary>
    /// After execution, this holds the buff the target reports as added rather than the freshly
    /// spawned instance; AbActAddOneBuffByCurveValue reads it after triggering this action.
    /// </summary>
    [HideInInspector]
    public Buff SpawnedBuffThisTime;

    [Tooltip("失效action时是否移除buff")]
    public bool IfRemoveBuffWhenFailureAct;

    #region 表现相关

    [Foldout("表现相关", true)]
    [Tooltip("添加时的特效")]
    public GameObject EffectPreOnAdd;

    [Foldout("表现相关", false)]
    [Tooltip("添加时的音效")]
    public GameObject SFXPreOnAdd;

    #endregion 表现相关

    #region 叠加相关

    /// <summary>
    /// Clamped to the range 2 to 100 by CheckValue; for example, 150 becomes 100 and 1 becomes 2.
    /// </summary>
    [Tooltip("最大叠加层数")]
    public int SuperposMaxLayers = 2;

    /// <summary>
    /// Clamped to the range 1 to 10 by CheckValue; for example, 0 becomes 1.
    /// </summary>
    [Tooltip("单次叠加层数,只由该Act决定")]
    public int SuperposLayersPerTime = 1;

    #endregion 叠加相关

    public override void InitAbActionProperty()
    {
        base.InitAbActionProperty();

        CheckValue();
    }
    /// <summary>
    /// Only a level-2 behaviour-limit buff replaces the base trigger type, so that it is reported
    /// as directly causing the enter-shutdown trigger.
    /// </summary>
    protected override void CheckDirectCauseTriggerType()
    {
        base.CheckDirectCauseTriggerType();
        if(AddedBuffType == TypeOfAddedBuff.BehavLimit)
        {
            if(BehavLimLv == BehavLimitDebuff.TypeOfBehavLimit.Lv2)
            {
                TriggerTypeActWillDirectCause = BasicPassiveAbility.TypeOfTriggerAction.OnEnterShutDown;
            }
        }
    }
    public void GetTargetAvaFromOutside(BasicAvatar ava)
    {
        TargetAva = ava;
    }

    /// <summary>
    /// Returns false when the enemy-target mode has no MyEnemy, when the prefab is missing or has
    /// no Buff component, or when the target is missing or not Alive; the empty branch below is the
    /// passing case.
    /// </summary>
    protected override bool CheckSpecificExtraCond()
    {
        bool IfPassCheck = true;
        switch (AddToAvaType)
        {
            case TypeOfAddToAva.AddToOwner:
                TargetAva = MyAvaOwner;
                break;

            case TypeOfAddToAva.AddToAtkedTarget:
                TargetAva = AvaOwnerAtked;
                break;

            case TypeOfAddToAva.AddToTargetOfEnemy:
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

        if (RelativeBuffPre) 
        {
            RelativeBuffSc = RelativeBuffPre.GetComponent<Buff>();
            if (RelativeBuffSc && TargetAva && TargetAva.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Alive)
            {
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

    /// <summary>
    /// Pulls the designer-set stacking values into range: maximum layers 2 to 100, layers per time
    /// 1 to 10.
    /// </summary>
    protected void CheckValue()
    {
        if(SuperposMaxLayers < 2)
        {
            SuperposMaxLayers = 2;
        }
        else if(SuperposMaxLayers > 100)
        {
            SuperposMaxLayers = 100;
        }

        if(SuperposLayersPerTime < 1)
        {
            SuperposLayersPerTime = 1;
        }
        else if(SuperposLayersPerTime > 10)
        {
            SuperposLayersPerTime = 10;
        }
    }
    protected override void ExecuteAction()
    {
        base.ExecuteAction();

        // TargetAva is used without a check, so it must already hold a living target such as the
        // one CheckSpecificExtraCond requires before it passes.
        switch (AddedBuffType)
        {
            case TypeOfAddedBuff.PropertyNoSup:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddOneBuff>(RelativeBuffPre, this, PropertyEffectValue, EffectTime);
                break;

            case TypeOfAddedBuff.PropertyWithSup:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddOneBuff>(RelativeBuffPre, this, PropertyEffectValue, EffectTime, SuperposMaxLayers);
                break;

            case TypeOfAddedBuff.DurationNoSup:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddOneBuff>(RelativeBuffPre, this, ValuePerHop, HopBreakTime, EffectTime);
                break;

            case TypeOfAddedBuff.DurationWithSup:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddOneBuff>(RelativeBuffPre, this, ValuePerHop, HopBreakTime, EffectTime, SuperposMaxLayers);
                break;

            case TypeOfAddedBuff.SpecialState:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddOneBuff>(RelativeBuffPre, this, SsBuffType, EffectTime);
                break;

            case TypeOfAddedBuff.BehavLimit:
                SpawnedBuffThisTime = TargetAva.SpawnAndAssignBuff<AbActAddOneBuff>(RelativeBuffPre, this, BehavLimLv, EffectTime);
                break;
        }

        // The freshly spawned instance is handed to CheckBuffAndAdd, and it is then replaced by
        // whatever the avatar reports in AddedBuffThisTime.
        TargetAva.CheckBuffAndAdd(SpawnedBuffThisTime);

        SpawnedBuffThisTime = TargetAva.AddedBuffThisTime; //添加成功并不是100%，有可能与原来的buff相匹配，并不生成新的

        if (SpawnedBuffThisTime)    //成功生成才播放动画
        {
            if (EffectPreOnAdd)
            {
                SpawnEffectAtSpecPos(EffectPreOnAdd, TargetAva.transform, TypeOfEffectRenderSort.CoverOwner);
            }

            if (SFXPreOnAdd)
            {
                AudioManager.PlaySoundEffect(SFXPreOnAdd, TargetAva.transform.position);
            }
        }
    }

    /// <summary>
    /// Only removes the buff when IfRemoveBuffWhenFailureAct is set and both the target and the
    /// last added buff are still known. The reference is then cleared, so a repeated failure does
    /// nothing.
    /// </summary>
    public override void FailureAction()
    {
        base.FailureAction();

        if (!IfRemoveBuffWhenFailureAct)   //如果为false，直接return
        {
            return;
        }

        if(TargetAva == null || SpawnedBuffThisTime == null)
        {
            return;
        }

        TargetAva.RemoveBuffByIns(SpawnedBuffThisTime, Buff.TypeOfEnding.NaturalEnding); //按自然结束来算吧。。。
        SpawnedBuffThisTime = null;
    }
}
