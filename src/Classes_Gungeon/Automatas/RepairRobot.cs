/*
 * Heals its related avatar from a distance on every physics step. FixedUpdate calls
 * CheckCanRepair, which requires three conditions: the avatar is missing the stat named by
 * HealType, it is within MaxRepairDis, and the robot is Idle or Working. While all three hold,
 * StartRepairEffect switches to Working and spawns the beam and on-target effects once, the beam
 * is aimed, and Repairing heals on a timer. Otherwise StopRepairEffect removes the effects and
 * returns to Idle. Call-back removes both effects, and the end of call-out sets Idle so repair can
 * begin.
 */
using UnityEngine;

public class RepairRobot : Automata
{
    public bool IfNeedRepair;
    public bool InMaxDis;
    public bool CanRepair;

    [Tooltip("每次治疗间隔时间")]
    public float RepairBreakTime;
    protected float m_curRepairTime;
    [Tooltip("单次治疗量")]
    public int PerRepairValue;
    [Tooltip("最大治疗距离")]
    public float MaxRepairDis;
    protected float m_CurDistance;

    [Tooltip("治疗光束特效prefab")]
    public GameObject RepairEffectPre;
    protected EffectAnimObj m_RepairEffect;
    [Tooltip("治疗光束依附位置")]
    public Transform RepairEffectPos;

    [Tooltip("被治疗者身上的特效")]
    public GameObject BeingHealedEffect;
    protected EffectAnimObj m_BeingHealedEffect;

    [Tooltip("")]
    public BasicAvatar.TypeOfDmgOrHeal HealType = BasicAvatar.TypeOfDmgOrHeal.OnlyStruct;


    protected override void OnSpawned()
    {
        base.OnSpawned();
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
        // Resets the repair timer so a reused pooled instance does not heal early.
        m_curRepairTime = 0;
        m_CurDistance = 0;
        m_BeingHealedEffect = null;
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        CheckCanRepair();
        if (CanRepair)
        {
            StartRepairEffect();
            ChangeProOriginPosAndRot();
            Repairing();
        }
        else
        {
            StopRepairEffect();
        }
    }

    public virtual void CheckCanRepair()
    {
        switch (HealType)
        {
            // Normal repair is needed when either structure or shield is below its maximum.
            case BasicAvatar.TypeOfDmgOrHeal.Normal:
                if (RelativeAvatar.StructValue < RelativeAvatar.MaxStructValue ||
                    RelativeAvatar.ShieldValue < RelativeAvatar.MaxShieldValue)
                {
                    IfNeedRepair = true;
                }
                else
                {
                    IfNeedRepair = false;
                }
                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyShield:
                if (RelativeAvatar.ShieldValue < RelativeAvatar.MaxShieldValue)
                {
                    IfNeedRepair = true;
                }
                else
                {
                    IfNeedRepair = false;
                }
                break;
            case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:
                if (RelativeAvatar.StructValue < RelativeAvatar.MaxStructValue)
                {
                    IfNeedRepair = true;
                }
                else
                {
                    IfNeedRepair = false;
                }
                break;
        }

        // Compared as squared distances to avoid a square root: MaxRepairDis 3 gives 9, so an
        // avatar 2.5 away (6.25) is in range.
        m_CurDistance = Vector3.SqrMagnitude(RelativeAvatar.transform.position - transform.position);
        if (m_CurDistance <= Mathf.Pow(MaxRepairDis, 2))
        {
            InMaxDis = true;
        }
        else
        {
            InMaxDis = false;
        }

        if (IfNeedRepair && InMaxDis && (AMTotalState == TotalStateOfAM.Idle || AMTotalState == TotalStateOfAM.Working))
        {
            CanRepair = true;
        }
        else
        {
            CanRepair = false;
        }
    }
    public virtual void StartRepairEffect()
    {
        // Working means the effects are already up; this guard stops them from being spawned again
        // on every step.
        if (AMTotalState == TotalStateOfAM.Working)
        {
            return;
        }

        // Waits for the animator to reach an Idle-tagged state and retries on later steps until
        // then, although Repairing still ticks meanwhile.
        if (AmAnimStateInfo.IsTag("Idle"))
        {
            AmAnimator.SetBool("Repair", true);
            AMTotalState = TotalStateOfAM.Working;
            CurrentProjIndex = 0;
            // The beam is parented to the robot and the target effect to the avatar, and both are
            // drawn 5 orders above the avatar's sprite.
            m_RepairEffect = EffectPool.Spawn(RepairEffectPre, this.transform).GetComponent<EffectAnimObj>();
            m_RepairEffect.AssignSpriteRenderSort(RelativeAvatar.BaseSprite.sortingOrder + 5);
            m_BeingHealedEffect = EffectPool.Spawn(BeingHealedEffect, RelativeAvatar.transform).GetComponent<EffectAnimObj>();
            m_BeingHealedEffect.transform.localPosition = Vector3.zero;
            m_BeingHealedEffect.AssignSpriteRenderSort(RelativeAvatar.BaseSprite.sortingOrder + 5);
        }
    }
    public virtual void StopRepairEffect()
    {
        if (AMTotalState == TotalStateOfAM.Idle)
        {
            return;
        }

        // Tears down only once the animator is in a Repair-tagged state; otherwise it retries on
        // the next step.
        if (AmAnimStateInfo.IsTag("Repair"))
        {
            AmAnimator.SetBool("Repair", false);
            if (m_RepairEffect)
            {
                EffectPool.Despawn(m_RepairEffect.transform);
                m_RepairEffect = null;
            }
            if (m_BeingHealedEffect)
            {
                m_BeingHealedEffect.DisappearSelf();
                m_BeingHealedEffect = null;
            }
            AMTotalState = TotalStateOfAM.Idle;
        }
    }
    public virtual void Repairing()
    {
        // Heals PerRepairValue every RepairBreakTime seconds of physics time; for example, 0.5 s
        // with a 0.02 s step heals once every 25 steps. Any time left over past the threshold is
        // discarded.
        m_curRepairTime += Time.fixedDeltaTime;
        if (m_curRepairTime >= RepairBreakTime)
        {
            m_curRepairTime = 0;
            RelativeAvatar.BeHealed(this, HealType, PerRepairValue);
        }
    }
    public void ChangeProOriginPosAndRot()
    {
        if (m_RepairEffect == null)
        {
            return;
        }
        m_RepairEffect.transform.localPosition = RepairEffectPos.localPosition;
        // The beam sits at RepairEffectPos's local offset, and its up axis follows
        // m_ToSummonerVec.
        m_RepairEffect.transform.up = m_ToSummonerVec;
    }

    public override void AMCalledBack()
    {
        base.AMCalledBack();
        if(m_BeingHealedEffect)
        {
            m_BeingHealedEffect.DisappearSelf();
            m_BeingHealedEffect = null;
        }
        if (m_RepairEffect)
        {
            m_RepairEffect.DisappearSelf();
            m_RepairEffect = null;
        }
        
    }
    public override void OnCalledOutEnd()
    {
        base.OnCalledOutEnd();
        // Idle is one of the states CheckCanRepair accepts, so setting it here lets repair start
        // after call-out.
        AMTotalState = TotalStateOfAM.Idle;
    }
}
