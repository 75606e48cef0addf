/*
 * Heals the avatar that owns this action when the action runs. The amount is either a share of the
 * owner's maximum shield and structure values, or a share of the damage the owner just dealt.
 * CheckSpecificExtraCond allows the damage mode only when the relative passive ability fires on
 * OnOwnerDmgAva. All three candidate amounts are computed and optionally capped, but only the one
 * matching HealType goes to BeHealed, after which a heal effect may be attached to the owner.
 */
using UnityEngine;

public class AbActGetHealed : BasicAbAction 
{
    [Header("获得治疗")]
    [Tooltip("治疗类型(需要选定对装甲值或结构值)")]
    public BasicAvatar.TypeOfDmgOrHeal HealType;

    public enum AssignTypeOfHealV
    {
        ByAssignedV,ByOwnerCausedDmg
    }
    [Tooltip("治疗数值的决定方式")]
	public AssignTypeOfHealV HealVAssignType;

	[Header("直接赋值方式")]
    [Tooltip("针对结构值的 治疗百分比")]
    public float StructHealRate;
    
    [Tooltip("针对装甲值的 治疗百分比")]
    public float ShieldHealRate;

    [Tooltip("当治疗方式是Normal，总的治疗HP比率")]
    public float TotalHPHealRate;

    [Header("根据造成的伤害转化方式")]
	[Tooltip("转化比率")]
    public float ConvertToHealRate;

    protected int m_actualStructV;
    protected int m_actualShieldV;
	protected int m_actualTotalV;

    [Tooltip("治疗特效pre")]
    public GameObject HealEffectPre;
    
	protected override void CheckDirectCauseTriggerType()
	{
		base.CheckDirectCauseTriggerType();
		// Declares that running this action causes an OnOwnerGetHeal trigger, in place of whatever
		// the base set.
		this.TriggerTypeActWillDirectCause=BasicPassiveAbility.TypeOfTriggerAction.OnOwnerGetHeal;
	}

    [Header("限制")]
    [Tooltip("是否限制单次治疗量")]
    public bool IfLimitHealValue=false;
    [Tooltip("单次治疗量不超过Owner生命值百分比")]
    public float HealVLimitHPRate=0.1f;

	protected override bool CheckSpecificExtraCond ()
	{
        var tmpcheck = true;

        if(this.MyAvaOwner==null)
        {
            tmpcheck = false;
        }

        // OwnerCausedDmgV is only meaningful when the passive ability is triggered by the owner
        // damaging an avatar, so any other trigger, or no ability at all, blocks the action.
        if(this.HealVAssignType==AssignTypeOfHealV.ByOwnerCausedDmg)
        {
			if(this.RelativePAb==null)
			{
				tmpcheck=false;
			}
			else
			{
				if(RelativePAb.TriggerActionType!=BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva)
				{
					tmpcheck=false;
				}
			}
        }
        return tmpcheck;
	}

    protected override void ExecuteAction ()
	{
		base.ExecuteAction ();
        switch (this.HealVAssignType) 
        {
		case AssignTypeOfHealV.ByAssignedV:
            this.m_actualStructV=Mathf.CeilToInt(this.MyAvaOwner.MaxStructValue*this.StructHealRate);
            this.m_actualShieldV=Mathf.CeilToInt(this.MyAvaOwner.MaxShieldValue*this.ShieldHealRate);
			// The Normal amount uses the combined maximum, rounded up: max shield 100 and
			// structure 200 with TotalHPHealRate 0.1 gives CeilToInt(30) = 30.
			this.m_actualTotalV=Mathf.CeilToInt((this.MyAvaOwner.MaxShieldValue+this.MyAvaOwner.MaxStructValue)*this.TotalHPHealRate);
            break;
		case AssignTypeOfHealV.ByOwnerCausedDmg:
            // All three amounts share one rate: 37 damage at ConvertToHealRate 0.5 gives
            // CeilToInt(18.5) = 19, whichever HealType is used.
            this.m_actualStructV=Mathf.CeilToInt(this.OwnerCausedDmgV*this.ConvertToHealRate);
            this.m_actualShieldV=Mathf.CeilToInt(this.OwnerCausedDmgV*this.ConvertToHealRate);
            this.m_actualTotalV=Mathf.CeilToInt(this.OwnerCausedDmgV*this.ConvertToHealRate);
            break;
        }
		
		if(this.IfLimitHealValue)
		{
			this.m_actualStructV=LimitHealValue(this.m_actualStructV);
			this.m_actualShieldV=LimitHealValue(this.m_actualShieldV);
			this.m_actualTotalV=LimitHealValue(this.m_actualTotalV);
		}
        
        switch (this.HealType) 
        {
		case BasicAvatar.TypeOfDmgOrHeal.OnlyShield:
            this.MyAvaOwner.BeHealed(this.MyAvaOwner,BasicAvatar.TypeOfDmgOrHeal.OnlyShield,m_actualShieldV);
            break;
		case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:
            this.MyAvaOwner.BeHealed(this.MyAvaOwner,BasicAvatar.TypeOfDmgOrHeal.OnlyStruct,this.m_actualStructV);
            break;
		case BasicAvatar.TypeOfDmgOrHeal.Normal:
            this.MyAvaOwner.BeHealed(this.MyAvaOwner,BasicAvatar.TypeOfDmgOrHeal.Normal,this.m_actualTotalV);
			break;
        }

        if(this.HealEffectPre)
        {
            this.SpawnEffectAttachtoAvaPos(this.HealEffectPre,this.MyAvaOwner,1,TypeOfEffectRenderSort.CoverOwner);
        }
	}

   protected int LimitHealValue(int oriValue)
   {
		var tmpV = oriValue;
		// The cap is truncated rather than rounded up: with 300 combined max HP and
		// HealVLimitHPRate 0.1 it is 30, so 45 becomes 30 while 20 passes unchanged.
		var mxHp =(int) ((this.MyAvaOwner.MaxShieldValue+this.MyAvaOwner.MaxStructValue)*this.HealVLimitHPRate);
		if(oriValue > mxHp)
		{
			tmpV = mxHp;
		}

		return tmpV;
   }



}
