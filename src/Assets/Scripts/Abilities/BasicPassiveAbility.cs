/*
 * Runs a passive ability that either fires on a game event (TriggerType) or works continuously
 * (LongTermWork), driving one main action and a list of extra actions through that lifecycle.
 * Instances are spawned from the ability pool and given an owner and initialized actions through
 * InstanPAb or one of the Init methods. Global trigger passives are then registered by
 * AttachToOwner in the owner list that matches their event. When an event fires, its context
 * arrives through a GetParaBy method and is stored here and forwarded to every action.
 * CheckConditionOfWork and PAbReadyToWork then either run PAbActualWork at once or arm flags that
 * Update acts on in later frames. Break-work and toggle styles share those flags and a duration
 * timer, which FailurePAb and TotalFailureAbility reset; Once-style work starts a cooldown shown
 * by a pooled UI icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Extends BasicAbility with passive behaviour; cooldown values such as OriCDTime, CurCDTime and
/// IsInCD are inherited, and this class adds event registration, work styles and the cooldown icon.
/// </summary>
public class BasicPassiveAbility : BasicAbility
{
    [Header("PassiveAbility")]
    [Tooltip("该技能主行为")]
    public  BasicAbAction               MainAction;
    [Tooltip("该技能附带行为")]
    public  List<BasicAbAction>         AddiActionList;

    public enum TotalTypeOfPassive
    {
        TriggerType,           //触发
        LongTermWork,           //持续
    }
    [Tooltip("被动总类型")]
    public  TotalTypeOfPassive          PassiveTotalType;

    public enum AreaOfTrigger
    {
        Null,
        GlobalTrigger,          //全局触发
        LocalTrigger,           //局部触发
    }
    [Tooltip("触发的范围")]
    public  AreaOfTrigger               TriggerArea;

    public enum TypeOfTriggerAction
    {
        Null,
        OnOwnerAtk,                 //所有者行动
        OnOwnerDmgAva,
        OnBeHitted,                 
        OnOwnerProHitAva,
        OnOwnerProHitAandO,         //所有者弹道行为-碰撞后 (碰障碍，击中角色)
        OnOwnerProEliPro,           //所有者弹道行为-消除
        OnOwnerHurt,                //受伤
        OnOwnerShieldHurt,
        OnOwnerStructHurt,
        OnOwnerBeHittedBack,
        OnOwnerTakeDeadlyDmg,
        OnOwnerDeath,
        OnPlayerKillEnermy,
        OnPlayerStoreWeapon,        //玩家操作
        OnPlayerOpenWeapon,
        OnPlayerReleaseActSkill,
        OnPlayerEnterOverHeat,
        OnPlayerInOverHeat,
        OnPlayerFullElec,
        OnPlayerWeaponCharge,
        OnPlayerMoveForSecs,
        OnPlayerStayForSecs,
        OnEquiped,                  //装备
        OnPlayerDissHeat,
        OnPlayerEnterUnexploredRoom,
        OnProRecycle,
        OnEquipOneWeapon,
        OnPlayerWKeepFiring,
        OnFlameDotPerHop,
        OnFlameDotEnd,
        OnSummonAM,
        OnRecycleAM,
        OnEnterShutDown,
        OnAmDealDmg,
        OnOwnerGetHeal
    }
    [Tooltip("触发行为类型")]
    public  TypeOfTriggerAction          TriggerActionType;

    public enum TypeOfWorkStyle
    {
        Once,                   //单次执行 (Trigger特有，LongTermWork无效)
        BreakWork,              //间歇性执行
        PositiveToggleWork,     //开关型 --> 执行型 (Trigger特有，LongTermWork无效)
        NegativeToggleWork      //开关型 --> 取消型 (Trigger特有，LongTermWork无效)
    }
    [Tooltip("作用方式类型")]
    public  TypeOfWorkStyle             WorkStyleType;

    public enum TypeOfContinueWorkEnd
    {
        ByCondition,         //由判定方式决定　
        ByTime              //由时间长短决定
    }
    [Tooltip("(若是)持续作用的结束判定方式")]
    public  TypeOfContinueWorkEnd           ContinueWorkEndType;

    /// <summary>
    /// Set on the prefab-side instance by InstanPAb to the copy it last spawned; each call
    /// overwrites it.
    /// </summary>
    protected BasicPassiveAbility           m_SpawnedPAb;
    [HideInInspector]
    public BasicPassiveAbility.StateOfInstall      InstallState;
    public enum StateOfInstall
    {
        NotInstalled,                           //未装备
        Installed                               //已装备
    }
    [HideInInspector]
    public Equipment                        PAbRelativeEquipment;
                                           //运行支持变量
    [HideInInspector]
    public bool                             BreakWorkFlag;
    [Tooltip("（若是）间歇性作用的第一个间隔是否立刻作用")]
    public  bool                             IfFirstBreakWork = true;
    [Tooltip("间歇作用的间隔时间")]
    public float                            BreakWorkTime;
    protected float                         m_breakWorkPassTime = 0f;
    /// <summary>
    /// Pending toggle request set by PAbReadyToWork and consumed by Update: a positive toggle
    /// retries its condition every frame until it passes, and a negative toggle cancels on the next
    /// frame.
    /// </summary>
    private bool                            m_ToggleWorkCheckFlag = false;
    public bool                             IfHasToggledWork = false;               //若是开关性PAb，则用此标识状态  (条件 : TypeOfCondition = WorkOrRemove)
    [Tooltip("持续作用型被动的作用时间（包括了间歇型 和 开关型）")]
    public float                            ContinueWorkPAbTime;
    /// <summary>
    /// Arms the duration timer; set together with PassedContiWorkTime reset to zero when a phase is
    /// armed, and cleared when the timer expires or the phase is failed.
    /// </summary>
    protected bool                          m_contiWorkTimerFlag = false;
    [HideInInspector]
    public float                            PassedContiWorkTime;

    [Tooltip("主行为触发几率")]
    public float                            MainActTriggerChance = 1f;              //主行为触发几率
    [HideInInspector]
    public bool                             ConditionOfWork = true;                 //执行效果前的条件是否达成

    protected BasicAvatar                   AvaOwnerAtked;                          //通用变量 （控制別的物体被攻击）
    protected int                           OwnerCausedDmg;
    protected Vector3                       PosOwnerAtked;             
    protected List<Projectile.BasicProjectile>   LaunchedProThisAtk = new List<Projectile.BasicProjectile>();            //由所有者攻击行为触发时，第一个物体是攻击本体，其后是被行为影响的物体

    protected Projectile.BasicProjectile    ProWhichHitTarget;                          //触发目标是Projectile时使用的变量
    protected BasicAvatar                   AvaWhoAtkOwner;                         //受击来源
    protected int                           DmgValueTaken;                          //受击伤害值

    protected Enemy                         EnemyWhoPlayerKilled;                   //玩家击杀了谁

    protected Weapon.BasicWeapon            ExchTargertWeapon;                      //交换时选中的武器
    protected Weapon.BasicWeapon            OverHeatWeapon;
    protected float                         HeatValueWhenExchange;                  //交换时解除前的热量
    protected float                         HeatRateWhenExchange;                   //交换时解除前的散热率

    protected BodyEquipment                 ReleasingBodyE;
    protected float                         SkillElecCost;

    protected Enemy                         EnemyHurtByDot;

    protected Automata                      TheTriggerAm;

    [HideInInspector]
    public List<TypeOfTriggerAction>        CurAllTriggerTypeMyActWillCause = new List<TypeOfTriggerAction>();          //当装备配置改变时，使用此表来更改当前此PAb上的Action类型表

    /// <summary>
    /// Cooldown icon spawned from the UI pool by EnterCoolDown; null while none is shown.
    /// </summary>
    protected PlayerBuffStateNode           m_SpanwedCDNode;
    [Tooltip("")]
    public Sprite                           CDIcon;

    [Header("对应Lv效果相关")]
    [Tooltip("各等级效果，顺序和Lv一一对应")]
    public List<PAbLvEffect>                LvEffectList;


    /// <summary>
    /// Pooled instances are reused, so the break-work and toggle state is cleared on every spawn
    /// and the ability type is set to Passive each time.
    /// </summary>
    protected override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
        AbilityTotalType = TotalTypeOfAbility.Passive;

        BreakWorkFlag   = false;
        IfHasToggledWork = false;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    protected override void Awake()
    {
        base.Awake();
        // Caches the game manager's ability pool, which DespawnThisPAb later returns this object
        // to.
        AbilityPool = MetalMindGameManager.GMInstance.AbilityPool;
    }

    public override void AssignRelativeObj<T>(T abOwner)
    {
        base.AssignRelativeObj<T>(abOwner);
        // Every new owner starts uninstalled; a caller that installs right away must set
        // InstallState after this call, as InitByEquipmentPrefabBind does.
        InstallState = StateOfInstall.NotInstalled;
    }

    /// <summary>
    /// about Global PAb
    /// load from a prefab, very limited use , recommend to use, used for ObjAb's initiate
    /// </summary>
    /// <returns></returns>
    public virtual BasicPassiveAbility InstanPAb(BasicAvatar ownerAva)
    {
        // Spawns a copy of this prefab from the pool and sets up the copy; this object only
        // supplies the cooldown and chance values copied below.
        m_SpawnedPAb = MetalMindGameManager.GMInstance.AbilityPool.Spawn(gameObject).GetComponent<BasicPassiveAbility>();
        m_SpawnedPAb.AssignRelativeObj(ownerAva);

        // Only trigger passives get cooldown, chance and actions set up here; a LongTermWork copy
        // is returned with only its owner assigned.
        if (m_SpawnedPAb.PassiveTotalType == TotalTypeOfPassive.TriggerType)
        {
            m_SpawnedPAb.OriCDTime = OriCDTime;
            m_SpawnedPAb.CurCDTime = m_SpawnedPAb.OriCDTime;
            m_SpawnedPAb.MainActTriggerChance = MainActTriggerChance;
            // Runs after the copy, so the forced chance and the minimum times override the copied
            // values.
            m_SpawnedPAb.CheckPAbValue();

            // A null main action or a null entry in the extra list is skipped here.
            if (m_SpawnedPAb.MainAction)
            {
                m_SpawnedPAb.MainAction.IsMainAction = true;
                m_SpawnedPAb.MainAction.TotalInitAbAction(m_SpawnedPAb);
            }

            for (int i = 0; i < m_SpawnedPAb.AddiActionList.Count; ++i)
            {
                if (m_SpawnedPAb.AddiActionList[i])
                {
                    m_SpawnedPAb.AddiActionList[i].IsMainAction = false;
                    m_SpawnedPAb.AddiActionList[i].TotalInitAbAction(m_SpawnedPAb);
                }
            }
        }

        return m_SpawnedPAb;
    }
    /// <summary>
    /// about Global PAb , with equipment
    /// load from a prefab, very limited use , recommend to use, used for ObjAb's initiate
    /// </summary>
    /// <param name="ownerAva"></param>
    /// <param name="relEq"></param>
    /// <returns></returns>
    public virtual BasicPassiveAbility InstanPAb(BasicAvatar ownerAva,Equipment relEq)
    {
        // Same steps as the owner-only overload, with the equipment bound before setup.
        m_SpawnedPAb = MetalMindGameManager.GMInstance.AbilityPool.Spawn(gameObject).GetComponent<BasicPassiveAbility>();
        m_SpawnedPAb.AssignRelativeObj(ownerAva);
        m_SpawnedPAb.PAbRelativeEquipment = relEq;

        if (m_SpawnedPAb.PassiveTotalType == TotalTypeOfPassive.TriggerType)
        {
            m_SpawnedPAb.OriCDTime = OriCDTime;
            m_SpawnedPAb.CurCDTime = m_SpawnedPAb.OriCDTime;
            m_SpawnedPAb.MainActTriggerChance = MainActTriggerChance;
            m_SpawnedPAb.CheckPAbValue();

            if (m_SpawnedPAb.MainAction)
            {
                m_SpawnedPAb.MainAction.IsMainAction = true;
                m_SpawnedPAb.MainAction.TotalInitAbAction(m_SpawnedPAb);
            }

            for (int i = 0; i < m_SpawnedPAb.AddiActionList.Count; ++i)
            {
                if (m_SpawnedPAb.AddiActionList[i])
                {
                    m_SpawnedPAb.AddiActionList[i].IsMainAction = false;
                    m_SpawnedPAb.AddiActionList[i].TotalInitAbAction(m_SpawnedPAb);
                }
            }
        }

        return m_SpawnedPAb;
    }
    /// <summary>
    /// initiate by loading a prefab, recommend 
    /// </summary>
    /// <param name="abOwner"></param>
    public void InitByLocPrefab<T>(T abOwner)
    {
        // Forces local triggering, so AttachToOwner does not register this in the owner's global
        // lists and DetachFromOwner does not despawn it.
        this.TriggerArea = BasicPassiveAbility.AreaOfTrigger.LocalTrigger;

        this.AssignRelativeObj(abOwner);
        this.CheckPAbValue();

        // MainAction and every entry of AddiActionList must be non-null, since they are used here
        // without checks.
        MainAction.IsMainAction = true;
        MainAction.TotalInitAbAction(this);

        for(int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].IsMainAction = false;
            AddiActionList[i].TotalInitAbAction(this);
        }
    }
    /// <summary>
    /// initiate by runtime equipment paraTable , recommend
    /// </summary>
    public void InitByEquipmentPrefabBind(Player playOwner,Equipment e)
    {
        // Owner assignment resets InstallState to NotInstalled, so Installed must be set after it;
        // swapping these two lines would leave the passive uninstalled.
        this.AssignRelativeObj<Player>(playOwner);
        InstallState = BasicPassiveAbility.StateOfInstall.Installed;
        this.PAbRelativeEquipment = e;
        this.CheckPAbValue();

        MainAction.IsMainAction = true;
        MainAction.TotalInitAbAction(this);

        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].IsMainAction = false;
            AddiActionList[i].TotalInitAbAction(this);
        }
    }

    public virtual void UpdatePAbToLvEffect(int LvIndex)
    {
        // Levels count from 1: LvIndex 3 reads entry 2 and needs at least 3 entries. LvIndex 0, or
        // a level above the list size, returns with nothing changed.
        int targetIndex = LvIndex - 1;
        if(targetIndex < 0)
        {
            return;
        }
        if(LvEffectList.Count < LvIndex)
        {
            return;
        }

        //更新数据
        OriCDTime = LvEffectList[targetIndex].OriCDTime;
        UpdateValueOfCDTime();
        MainActTriggerChance = LvEffectList[targetIndex].MainActTriggerChance;
        BreakWorkTime = LvEffectList[targetIndex].BreakWorkTime;

        // MainAction becomes the level's own action object, while the extra actions are copied
        // into the existing list after clearing it, so no action from the previous level remains.
        MainAction = LvEffectList[targetIndex].MainAction;
        AddiActionList.Clear();
        for(int i = 0; i < LvEffectList[targetIndex].AddiActionList.Count; ++i)
        {
            AddiActionList.Add(LvEffectList[targetIndex].AddiActionList[i]);
        }

        // The new actions are initialized against this passive before use, and then the list of
        // trigger types they cause is rebuilt, because a new level can cause different events.
        MainAction.IsMainAction = true;
        MainAction.TotalInitAbAction(this);
        for (int j = 0; j < AddiActionList.Count; ++j)
        {
            AddiActionList[j].IsMainAction = false;
            AddiActionList[j].TotalInitAbAction(this);
        }

        //额外操作
        GetAllTriggerTypeCurActionsWillCause();
    }

    /// <summary>
    /// Normalizes inspector values before use. Examples: BreakWorkTime 0.1 becomes 0.2;
    /// ContinueWorkPAbTime 0.3 with ByTime becomes 0.5, while 0.8 stays 0.8.
    /// </summary>
    public void CheckPAbValue()
    {
        if(TriggerActionType == TypeOfTriggerAction.OnEquiped)
        {
            TriggerArea = AreaOfTrigger.GlobalTrigger;
            MainActTriggerChance = 1f;
        }
        if(WorkStyleType == TypeOfWorkStyle.NegativeToggleWork)
        {
            MainActTriggerChance = 1f;
        }
        if(WorkStyleType == TypeOfWorkStyle.BreakWork)
        {
            BreakWorkTime = BreakWorkTime < 0.2f ? 0.2f : BreakWorkTime;
        }
        if(WorkStyleType == TypeOfWorkStyle.PositiveToggleWork || WorkStyleType == TypeOfWorkStyle.NegativeToggleWork || WorkStyleType == TypeOfWorkStyle.BreakWork)
        {
            if(ContinueWorkEndType == TypeOfContinueWorkEnd.ByTime)
            {
                ContinueWorkPAbTime = ContinueWorkPAbTime >= 0.5f ? ContinueWorkPAbTime : 0.5f;
            }
        }
    }

    /// <summary>
    /// 将此Ability加入到Owner对应的Ability列表
    /// </summary>
    public override void AttachToOwner()
    {
        base.AttachToOwner();

        // A global trigger passive joins the owner list for its TriggerActionType and, when the
        // owner is a player, is parented under the player's PAbInsParentTrans at zero local
        // offset.
        if (PassiveTotalType == TotalTypeOfPassive.TriggerType && TriggerArea == AreaOfTrigger.GlobalTrigger)
        {
            AddToOwnerGlobalPAbList();

            if (MyPlayerOwner)
            {
                transform.parent = MyPlayerOwner.PAbInsParentTrans;
                transform.localPosition = Vector3.zero;
            }
        }

        InstallState = StateOfInstall.Installed;
    }
    /// <summary>
    /// 将此Ability从Owner的Ability列表移除
    /// </summary>
    public override void DetachFromOwner()
    {
        // The cooldown icon is recycled first, because RecycleCDIcon removes this passive from
        // MyPlayerOwner's OnCDPAbList, and DespawnThisPAb below clears that reference.
        RecycleCDIcon();

        base.DetachFromOwner();

        // Only global trigger passives are unregistered and returned to the pool; local ones stay
        // where they are and are only marked NotInstalled.
        if (PassiveTotalType == TotalTypeOfPassive.TriggerType && TriggerArea == AreaOfTrigger.GlobalTrigger)
        {
            RemoveFromOwnerPAbList();

            DespawnThisPAb();
        }

        InstallState = StateOfInstall.NotInstalled;
    }

    /// <summary>
    /// A negative toggle starts in its active state and works at once, without
    /// CheckConditionOfWork; otherwise an OnEquiped trigger takes the normal PAbReadyToWork path,
    /// and any other passive does nothing here.
    /// </summary>
    public virtual void OnEquipedFunc()
    {
        if (WorkStyleType == TypeOfWorkStyle.NegativeToggleWork)
        {
            IfHasToggledWork = true;
            PAbActualWork();
        }
        else if (TriggerActionType == TypeOfTriggerAction.OnEquiped)
        {
            PAbReadyToWork();
        }
    }

    public void AddToOwnerGlobalPAbList()
    {
        // Events any avatar can raise are registered on MyAvaOwner, and player-only events on
        // MyPlayerOwner, which must be set for those cases. RemoveFromOwnerPAbList mirrors this
        // switch case for case, so a new trigger type needs an entry in both.
        switch (TriggerActionType)
        {
            case TypeOfTriggerAction.OnEquiped:
                MyAvaOwner.AddOnEquipedPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerAtk:
                MyAvaOwner.AddOnAtkPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerDmgAva:
                MyAvaOwner.AddOnDmgAvaPAb(this);
                break;

            case TypeOfTriggerAction.OnBeHitted:
                MyAvaOwner.AddOnBeHittedPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerProHitAva:
                MyAvaOwner.AddOnProHitAvaPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerProHitAandO:
                MyAvaOwner.AddOnProHitAandO(this);
                break;

            case TypeOfTriggerAction.OnProRecycle:
                MyAvaOwner.AddOnProRecycle(this);
                break;
                
            case TypeOfTriggerAction.OnOwnerHurt:
                MyAvaOwner.AddOnHurtPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerShieldHurt:
                MyAvaOwner.AddOnShieldHurtPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerStructHurt:
                MyAvaOwner.AddOnStructHurtPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerBeHittedBack:
                MyAvaOwner.AddOnHittedBackPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerTakeDeadlyDmg:
                MyAvaOwner.AddOnTakeDeadlyDmgPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerDeath:
                MyAvaOwner.AddOnDeathPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerKillEnermy:
                MyPlayerOwner.AddOnKillEnermyPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerReleaseActSkill:
                MyPlayerOwner.AddOnReleaseActSkillPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerStoreWeapon:
                MyPlayerOwner.AddOnStartExchWPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerOpenWeapon:
                MyPlayerOwner.AddOnFinishExchWPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerEnterOverHeat:
                MyPlayerOwner.AddOnEnterOverHeatPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerEnterUnexploredRoom:
                MyPlayerOwner.AddOnEnterUnexploredRoom(this);
                break;

            case TypeOfTriggerAction.OnPlayerDissHeat:
                MyPlayerOwner.AddOnDissHeat(this);
                break;

            case TypeOfTriggerAction.OnFlameDotPerHop:
                MyPlayerOwner.AddOnFlameDotPerHopPAb(this);
                break;

            case TypeOfTriggerAction.OnFlameDotEnd:
                MyPlayerOwner.AddOnFlameDotEndPAb(this);
                break;

            case TypeOfTriggerAction.OnSummonAM:
                MyPlayerOwner.AddOnSummonAM(this);
                break;
            case TypeOfTriggerAction.OnRecycleAM:
                MyPlayerOwner.AddOnRecycleSummonAm(this);
                break;
            case TypeOfTriggerAction.OnEnterShutDown:
                MyAvaOwner.AddOnEnterShutDownPAb(this);
                break;
            case TypeOfTriggerAction.OnAmDealDmg:
                MyPlayerOwner.AddOnAmDealDmgPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerInOverHeat:
                MyPlayerOwner.AddOnLastOverHeatPAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerFullElec:
                MyPlayerOwner.AddOnLastFullElecPAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerWeaponCharge:
                MyPlayerOwner.AddOnWeaponChargePAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerMoveForSecs:
                MyPlayerOwner.AddOnMoveForSecsPAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerStayForSecs:
                MyPlayerOwner.AddOnStayForSecsPAb(this);
                break;
            case TypeOfTriggerAction.OnEquipOneWeapon:
                MyPlayerOwner.AddOnEquipOneWeapon(this);
                break;
            case TypeOfTriggerAction.OnPlayerWKeepFiring:
                MyPlayerOwner.AddOnWeaponKeepFiring(this);
                break;
        }
    }
    public void RemoveFromOwnerPAbList()
    {
        // Mirror of the registration switch; only the OnEquiped case accepts a missing owner,
        // logging the passive's name instead of calling it.
        switch (TriggerActionType)
        {
            case TypeOfTriggerAction.OnEquiped:
                if (!MyAvaOwner)
                {
                    Debug.Log("owner not exist : " + name);
                }
                else
                    MyAvaOwner.RemoveOnEquipedPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerAtk:
                MyAvaOwner.RemoveOnAtkPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerDmgAva:
                MyAvaOwner.RemoveOnDmgAvaPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerProHitAva:
                MyAvaOwner.RemoveOnProHitAvaPAb(this);
                break;

            case TypeOfTriggerAction.OnBeHitted:
                MyAvaOwner.RemoveOnBeHittedPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerProHitAandO:
                MyAvaOwner.RemoveOnProHitAandO(this);
                break;

            case TypeOfTriggerAction.OnProRecycle:
                MyAvaOwner.RemoveOnProRecycle(this);
                break;

            case TypeOfTriggerAction.OnOwnerHurt:
                MyAvaOwner.RemoveOnHurtPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerShieldHurt:
                MyAvaOwner.RemoveOnShieldHurtPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerStructHurt:
                MyAvaOwner.RemoveOnStructHurtPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerBeHittedBack:
                MyAvaOwner.RemoveOnHittedBackPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerTakeDeadlyDmg:
                MyAvaOwner.RemoveOnTakeDeadlyDmgPAb(this);
                break;

            case TypeOfTriggerAction.OnOwnerDeath:
                MyAvaOwner.RemoveOnDeathPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerKillEnermy:
                MyPlayerOwner.RemoveOnKillEnermyPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerReleaseActSkill:
                MyPlayerOwner.RemoveOnReleaseActSkillPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerStoreWeapon:
                MyPlayerOwner.RemoveOnStartExchWPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerOpenWeapon:
                MyPlayerOwner.RemoveOnFinishExchWPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerEnterOverHeat:
                MyPlayerOwner.RemoveOnEnterOverHeatPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerEnterUnexploredRoom:
                MyPlayerOwner.RemoveOnEnterUnexploredRoom(this);
                break;

            case TypeOfTriggerAction.OnPlayerDissHeat:
                MyPlayerOwner.RemoveOnDissHeat(this);
                break;

            case TypeOfTriggerAction.OnFlameDotPerHop:
                MyPlayerOwner.RemoveOnFlameDotPerHopPAb(this);
                break;

            case TypeOfTriggerAction.OnFlameDotEnd:
                MyPlayerOwner.RemoveOnFlameDotEndPAb(this);
                break;

            case TypeOfTriggerAction.OnSummonAM:
                MyPlayerOwner.RemoveOnSummonAM(this);
                break;
            case TypeOfTriggerAction.OnRecycleAM:
                MyPlayerOwner.RemoveOnRecycleAM(this);
                break;
            case TypeOfTriggerAction.OnEnterShutDown:
                MyAvaOwner.RemoveOnEnterShutDownPAb(this);
                break;
            case TypeOfTriggerAction.OnAmDealDmg:
                MyPlayerOwner.RemoveOnAmDealDmgPAb(this);
                break;

            case TypeOfTriggerAction.OnPlayerInOverHeat:
                MyPlayerOwner.RemoveOnLastOverHeatPAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerFullElec:
                MyPlayerOwner.RemoveOnLastFullElecPAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerWeaponCharge:
                MyPlayerOwner.RemoveOnWeaponChargePAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerMoveForSecs:
                MyPlayerOwner.RemoveOnMoveForSecsPAb(this);
                break;
            case TypeOfTriggerAction.OnPlayerStayForSecs:
                MyPlayerOwner.RemoveOnStayForSecsPAb(this);
                break;
            case TypeOfTriggerAction.OnEquipOneWeapon:
                MyPlayerOwner.RemoveOnEquipOneWeapon(this);
                break;
            case TypeOfTriggerAction.OnPlayerWKeepFiring:
                MyPlayerOwner.RemoveOnWeaponKeepFiring(this);
                break;
        }
    }

    /// <summary>
    /// Collects, without repeats, the trigger types that the current actions cause directly,
    /// starting with the main action; MainAction must be set.
    /// </summary>
    public void GetAllTriggerTypeCurActionsWillCause()
    {
        CurAllTriggerTypeMyActWillCause.Clear();

        if(this.CheckIsNewCauseTriggerType(MainAction.TriggerTypeActWillDirectCause))
        {
            CurAllTriggerTypeMyActWillCause.Add(MainAction.TriggerTypeActWillDirectCause);
        }

        for(int i = 0; i < AddiActionList.Count; ++i)
        {
            if(this.CheckIsNewCauseTriggerType(AddiActionList[i].TriggerTypeActWillDirectCause))
            {
                CurAllTriggerTypeMyActWillCause.Add(AddiActionList[i].TriggerTypeActWillDirectCause);
            }
        }
    }

    /// <summary>
    /// Counts list entries that differ from triggerType and stops at the first match, so the type
    /// is new only if every entry differed. Null and OnEquiped stop the loop at the first entry and
    /// count as not new. Example: with the list [OnOwnerHurt, OnOwnerAtk], OnOwnerAtk counts 1 of 2
    /// and gives false.
    /// </summary>
    public bool CheckIsNewCauseTriggerType(TypeOfTriggerAction triggerType)
    {
        bool ifNewAndValid = false;
        int noRepeatCount = 0;

        for(int i = 0; i < CurAllTriggerTypeMyActWillCause.Count; ++i)
        {
            if(triggerType != TypeOfTriggerAction.Null && triggerType != TypeOfTriggerAction.OnEquiped)
            {
                if(CurAllTriggerTypeMyActWillCause[i] != triggerType)
                {
                    noRepeatCount = noRepeatCount + 1;
                }
                else
                {
                    break;
                }
            }
            else
            {
                break;
            }
        }

        if(noRepeatCount == CurAllTriggerTypeMyActWillCause.Count)
        {
            ifNewAndValid = true;
        }

        return ifNewAndValid;
    }

    /// <summary>
    /// 向触发后的Action传递Owner采取行动的相关参数
    /// </summary>
    public virtual void GetParaByOwnerAtkTrigger(List<Projectile.BasicProjectile> proList)
    {
        // Copies the attack's projectiles into this passive's own list, replacing those of the
        // previous attack; unlike the other GetParaBy methods, nothing is forwarded to the
        // actions.
        LaunchedProThisAtk.Clear();

        for (int i = 0; i < proList.Count; ++i)
        {
            LaunchedProThisAtk.Add(proList[i]);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner伤害Ava的相关参数
    /// </summary>
    public virtual void GetParaByDmgOtherTrigger(BasicAvatar avaBeAtked,int causedDmgV,Vector3 posOwnerAtked)
    {
        // The context is stored on this passive and also pushed to each action, so both read the
        // same target, damage and position.
        AvaOwnerAtked = avaBeAtked;
        OwnerCausedDmg = causedDmgV;
        PosOwnerAtked = posOwnerAtked;

        MainAction.GetParaByDmgOtherTrigger(avaBeAtked, causedDmgV, posOwnerAtked);
        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByDmgOtherTrigger(avaBeAtked, causedDmgV, posOwnerAtked);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner击杀Ava的相关参数
    /// </summary>
    public virtual void GetParaByKillOtherTrigger(BasicAvatar avaBeKilled)
    {
        // GetComponent returns null when the killed avatar has no Enemy component; the actions
        // still receive the avatar itself.
        EnemyWhoPlayerKilled = avaBeKilled.GetComponent<Enemy>();

        MainAction.GetParaByKillOtherTrigger(avaBeKilled);
        for(int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByKillOtherTrigger(avaBeKilled);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner的弹道击中Ava的相关参数
    /// </summary>
    public virtual void GetParaByProHitAva(BasicAvatar hittedAva, Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        // hitPos goes to the actions but is not stored on this passive.
        AvaOwnerAtked = hittedAva;
        ProWhichHitTarget = thePro;

        MainAction.GetParaByOwnerProHitAva(hittedAva, thePro, hitPos);
        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByOwnerProHitAva(hittedAva,thePro, hitPos);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner受到伤害时，的相关参数
    /// </summary>
    public virtual void GetParaByBeHittedTrigger<T>(T sourceObj,BasicAvatar.TypeOfDmgOrHeal dmgVType, int damage)
    {
        // Cleared first so a source that matches no branch cannot leave the attacker of an earlier
        // hit.
        AvaWhoAtkOwner = null;

        // The source is classified by the type argument T, not by the object's runtime type, so a
        // caller must pass it typed as an avatar, projectile or buff class for an attacker to be
        // found.
        if (typeof(T) == typeof(BasicAvatar) || typeof(T).IsSubclassOf(typeof(BasicAvatar)))
        {
            AvaWhoAtkOwner = sourceObj as BasicAvatar;
        }
        else if (typeof(T) == typeof(Projectile.BasicProjectile) || typeof(T).IsSubclassOf(typeof(Projectile.BasicProjectile)))
        {
            Projectile.BasicProjectile beHittedPro = sourceObj as Projectile.BasicProjectile;
            // Projectiles from weapons, avatars, body equipment or passive actions name their
            // RelativeAvatar as the attacker; trap projectiles name none.
            switch (beHittedPro.OwnerType)
            {
                case Projectile.BasicProjectile.TypeOfOwner.Weapon:
                case Projectile.BasicProjectile.TypeOfOwner.Avatar:
                case Projectile.BasicProjectile.TypeOfOwner.BodyEquipment:
                case Projectile.BasicProjectile.TypeOfOwner.PAbAct:
                    AvaWhoAtkOwner = beHittedPro.RelativeAvatar;
                    break;
                case Projectile.BasicProjectile.TypeOfOwner.Trap:
                    AvaWhoAtkOwner = null;
                    break;
            }
        }
        else if(typeof(T) == typeof(Buff) || typeof(T).IsSubclassOf(typeof(Buff)))
        {
            Buff atkBuff = sourceObj as Buff;
            // A buff owned by an avatar names that avatar as the attacker; a trap buff names none.
            switch (atkBuff.OwnerClass)
            {
                case Buff.ClassOfOwner.Avatar:
                    AvaWhoAtkOwner = atkBuff.MyAvatarOwner;
                    break;
                case Buff.ClassOfOwner.Trap:
                    AvaWhoAtkOwner = null;
                    break;
            }
        }

        // The damage is stored and forwarded even when no attacker was found.
        DmgValueTaken = damage;

        MainAction.GetParaByBeHittedTrigger(AvaWhoAtkOwner, damage);
        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByBeHittedTrigger(AvaWhoAtkOwner, damage);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner武器交互时的相关参数
    /// </summary>
    public virtual void GetParaByWeaponTrigger(Weapon.BasicWeapon targetWeapon)
    {
        ExchTargertWeapon = targetWeapon;
        OverHeatWeapon = targetWeapon;
        // Heat value and heat rate are captured at trigger time, and the same weapon is stored
        // both as the exchanged and as the overheated weapon.
        HeatValueWhenExchange = targetWeapon.CurHeatValue;
        HeatRateWhenExchange = targetWeapon.CurHeatRate;

        MainAction.GetParaByWeaponTrigger(targetWeapon, HeatValueWhenExchange, HeatRateWhenExchange);
        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByWeaponTrigger(targetWeapon, HeatValueWhenExchange, HeatRateWhenExchange);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner身体组件使用时的相关参数
    /// </summary>
    public virtual void GetParaByBodyEquipTrigger(BodyEquipment be,float elecCost)
    {
        ReleasingBodyE = be;
        SkillElecCost = elecCost;

        // The skill's body equipment and its electricity cost are forwarded unchanged to every
        // action.
        MainAction.GetParaByBodyEquipTrigger(be, elecCost);
        for(int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByBodyEquipTrigger(be, elecCost);
        }
    }
    /// <summary>
    /// 向触发后的Action传递Owner火焰持续伤害相关参数
    /// </summary>
    public virtual void GetParaByPlayersFlameDot(Enemy enemyInDot)
    {
        EnemyHurtByDot = enemyInDot;

        MainAction.GetParaByPlayersFlameDot(enemyInDot);
        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByPlayersFlameDot(enemyInDot);
        }
    }

    public virtual void GetParaByRelativeAutomata(Automata am)
    {
        TheTriggerAm = am;
        MainAction.GetParaByRelativeAutomata(TheTriggerAm);
        for(int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByRelativeAutomata(TheTriggerAm);
        }     
    }
    public virtual void GetParaByAmCauseDmg(Automata am,BasicAvatar targetAva,int dmgV)
    {
        // Reuses the damage fields AvaOwnerAtked and OwnerCausedDmg, so an automata hit overwrites
        // the context left by the owner's own last hit.
        TheTriggerAm = am;
        AvaOwnerAtked = targetAva;
        OwnerCausedDmg = dmgV;

        MainAction.GetParaByAmCauseDmg(TheTriggerAm, AvaOwnerAtked, OwnerCausedDmg);
        for(int i = 0; i < AddiActionList.Count; ++i)
        {
            AddiActionList[i].GetParaByAmCauseDmg(TheTriggerAm, AvaOwnerAtked, OwnerCausedDmg);
        }
    }

    /// <summary>
    /// 当PAB拥有者对目标做出了某种行动时，判定此被动是否满足触发条件
    /// </summary>
    public virtual void CheckConditionOfWork()
    {
        if (PassiveTotalType == TotalTypeOfPassive.TriggerType)
        {
            // Both the chance roll and MainAction.CheckExeCondition run on every call, before the
            // game state is looked at.
            bool ifInTriggerChance = false;
            float randVal = UnityEngine.Random.Range(0, 1f);
            if(randVal < MainActTriggerChance)
            {
                ifInTriggerChance = true;
            }
            else
            {
                ifInTriggerChance = false;
            }

            MainAction.CheckExeCondition();

            // While the game is Ongoing, a trigger passive works only when it is out of cooldown,
            // within the chance roll and allowed by the main action. In any other state, only
            // OnEquiped passives and negative toggles pass, regardless of cooldown, chance or the
            // action's condition.
            if(MetalMindGameManager.GMInstance.GameState == MetalMindGameManager.GameTotalState.Ongoing)
            {
                if (!IsInCD && ifInTriggerChance && MainAction.ConditionOfExe)
                    ConditionOfWork = true;
                else
                    ConditionOfWork = false;
            }
            else
            {
                if (TriggerActionType == TypeOfTriggerAction.OnEquiped || WorkStyleType == TypeOfWorkStyle.NegativeToggleWork)
                    ConditionOfWork = true;
                else
                    ConditionOfWork = false;
            }
        }
        else
        {
            // LongTermWork passives have no condition of their own.
            ConditionOfWork = true;
        }
    }

    /// <summary>
    /// 被局部触发器或全局触发器判定条件达成后，根据类型分别转换成相应的工作模式
    /// </summary>
    public virtual void PAbReadyToWork()
    {
        // Once and LongTermWork act at once; BreakWork and both toggle styles only arm flags and
        // the duration timer, and Update does their work in later frames.
        switch (PassiveTotalType)
        {
            case TotalTypeOfPassive.LongTermWork:
                CheckConditionOfWork();
                if (ConditionOfWork)
                {
                    PAbActualWork();
                }
                break;

            case TotalTypeOfPassive.TriggerType:
                switch (WorkStyleType)
                {
                    case TypeOfWorkStyle.Once:
                        CheckConditionOfWork();
                        if (ConditionOfWork)
                        {
                            PAbActualWork();
                        }
                        break;
                    case TypeOfWorkStyle.BreakWork:
                        if (BreakWorkFlag == false)
                        {
                            BreakWorkFlag = true;
                            // Example with BreakWorkTime 2: if IfFirstBreakWork, the counter
                            // starts at 2, so the next Update fires and resets it to 0; otherwise
                            // it starts at 0 and fires after 2 seconds. After that it fires every
                            // 2 seconds.
                            m_breakWorkPassTime = IfFirstBreakWork ? BreakWorkTime : 0f;   //两种方式：立刻出发效果 或 等时间间隔后再出发效果

                            m_contiWorkTimerFlag = true;
                            PassedContiWorkTime = 0f;
                        }
                        break;
                    case TypeOfWorkStyle.PositiveToggleWork:
                        // Ignored while the toggle is already on, so triggering again does not
                        // restart its timer.
                        if (IfHasToggledWork == false)
                        {
                            m_ToggleWorkCheckFlag = true;

                            m_contiWorkTimerFlag = true;
                            PassedContiWorkTime = 0f;
                        }
                        break;
                    case TypeOfWorkStyle.NegativeToggleWork:
                        // A negative toggle can only be switched off while it is on; Update then
                        // cancels its actions.
                        if (IfHasToggledWork)
                        {
                            m_ToggleWorkCheckFlag = true;

                            m_contiWorkTimerFlag = true;
                            PassedContiWorkTime = 0f;
                        }
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// 作用执行函数
    /// </summary>
    public virtual void PAbActualWork()
    {
        // Pools are checked before any action runs, and Once-style passives enter cooldown before
        // their actions start.
        CheckAssignPools();
        if (WorkStyleType == TypeOfWorkStyle.Once)
        {
            EnterCoolDown();
        }

        if (MainAction)
        {
            MainAction.ReadyToExeAction();
        }
        for (int i = 0; i < AddiActionList.Count; ++i)
        {
            if (AddiActionList[i])
            {
                AddiActionList[i].ReadyToExeAction();
            }
        }
    }

    public override void EnterCoolDown()
    {
        base.EnterCoolDown();

        // An icon is shown only when there is a sprite, a player owner and a nonzero cooldown; for
        // that time the passive is also listed on the player's OnCDPAbList.
        if(CDIcon && MyPlayerOwner && CurCDTime != 0f)
        {
            MyPlayerOwner.OnCDPAbList.Add(this);

            m_SpanwedCDNode = MetalMindGameManager.GMInstance.UIPool.Spawn(UIManager.UIMInstance.PlayerBuffStateNodePre.transform).GetComponent<PlayerBuffStateNode>();
            m_SpanwedCDNode.InitNode(UIManager.UIMInstance.PlayerPAbCDStateRoot, CDIcon);
        }
    }
    public void RecycleCDIcon()
    {
        if(m_SpanwedCDNode)
        {
            // Despawns only a node the UI pool still reports as spawned, removing this passive
            // from OnCDPAbList in the same step; the reference is then cleared, so a second call
            // does nothing.
            if (MetalMindGameManager.GMInstance.UIPool.IsSpawned(m_SpanwedCDNode.transform))
            {
                MyPlayerOwner.OnCDPAbList.Remove(this);

                MetalMindGameManager.GMInstance.UIPool.Despawn(m_SpanwedCDNode.transform);

                m_SpanwedCDNode = null;
            }
        }
    }
    /// <summary>
    /// 冷却完成
    /// </summary>
    public override void FinishCoolDown()
    {
        base.FinishCoolDown();

        // The icon ends together with the cooldown.
        RecycleCDIcon();
    }

    /// <summary>
    /// MainAction is null-checked, but entries of AddiActionList are called directly, so the list
    /// must not hold null.
    /// </summary>
    protected void FailAllMyActions()
    {
        if (MainAction)
        {
            MainAction.FailureAction();
        }
        if (AddiActionList.Count > 0)
        {
            for (int i = 0; i < AddiActionList.Count; ++i)
            {
                AddiActionList[i].FailureAction();
            }
        }
    }

    /// <summary>
    /// Works like FailAllMyActions but suspends each action instead of failing it.
    /// </summary>
    protected void SuspendAllActions()
    {
        if (MainAction)
        {
            MainAction.SuspendAction();
        }
        if (AddiActionList.Count > 0)
        {
            for (int i = 0; i < AddiActionList.Count; ++i)
            {
                AddiActionList[i].SuspendAction();
            }
        }
    }
    /// <summary>
    /// 使此Pab的所有相关作用失效。(由GmManager在敌人/玩家死亡、关卡结束、时间停止、敌人行动等时候调用)
    /// </summary>
    public virtual void FailurePAb()
    {
        // Ends the current phase for each style: break work and positive toggles stop and fail
        // their actions, while a negative toggle that was switched off is switched back on and
        // works again if CheckConditionOfWork allows. Each branch does nothing unless its style is
        // in the active phase, and Once has no branch.
        switch (WorkStyleType)
        {
            case TypeOfWorkStyle.BreakWork:
                if (BreakWorkFlag)
                {
                    m_breakWorkPassTime = 0f;
                    BreakWorkFlag = false;

                    FailAllMyActions();

                    m_contiWorkTimerFlag = false;
                }
                break;
            case TypeOfWorkStyle.PositiveToggleWork:
                if (IfHasToggledWork)
                {
                    m_ToggleWorkCheckFlag = false;
                    IfHasToggledWork = false;

                    FailAllMyActions();

                    m_contiWorkTimerFlag = false;
                }
                break;
            case TypeOfWorkStyle.NegativeToggleWork:
                if (IfHasToggledWork == false)
                {
                    m_ToggleWorkCheckFlag = false;
                    IfHasToggledWork = true;

                    // Example: a negative toggle cancelled by a trigger with ContinueWorkPAbTime 3
                    // returns here after 3 seconds, restoring its effect.
                    CheckConditionOfWork();
                    if (ConditionOfWork)
                    {
                        PAbActualWork();
                    }

                    m_contiWorkTimerFlag = false;
                }
                break;
        }
    }

    /// <summary>
    /// Called from Update every frame while armed. Example: ContinueWorkPAbTime 5 at 60 frames per
    /// second ends after about 300 frames by calling FailurePAb; ByCondition passives keep counting
    /// without ever ending here.
    /// </summary>
    protected  void ContinueWorkTimer()
    {
        if(m_contiWorkTimerFlag)
        {
            PassedContiWorkTime += Time.deltaTime;

            if(ContinueWorkEndType == TypeOfContinueWorkEnd.ByTime)
            {
                if (PassedContiWorkTime >= ContinueWorkPAbTime)
                {
                    m_contiWorkTimerFlag = false;

                    FailurePAb();
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        switch (WorkStyleType)
        {
            case TypeOfWorkStyle.BreakWork:
                // For break work the duration timer advances only inside this branch, so it counts
                // only while BreakWorkFlag is set and BreakWorkTime is nonzero.
                if (BreakWorkFlag == true && BreakWorkTime != 0f)
                {
                    if(m_breakWorkPassTime < BreakWorkTime)
                    {
                        m_breakWorkPassTime += Time.deltaTime;
                    }
                    else
                    {
                        // The counter resets before the condition check, so the next attempt comes
                        // a full BreakWorkTime later even if this one fails.
                        m_breakWorkPassTime = 0f;

                        CheckConditionOfWork();
                        if(ConditionOfWork)
                        {
                            PAbActualWork();
                        }
                    }

                    ContinueWorkTimer();
                }
                break;

            case TypeOfWorkStyle.PositiveToggleWork:
                if(m_ToggleWorkCheckFlag)
                {
                    // Retried every frame until it passes, so the work can start later than the
                    // trigger, while the duration timer already runs from the trigger.
                    CheckConditionOfWork();
                    if (ConditionOfWork == true)
                    {
                        PAbActualWork();

                        m_ToggleWorkCheckFlag = false;
                        IfHasToggledWork = true;
                    }
                }

                ContinueWorkTimer();
                break;

            case TypeOfWorkStyle.NegativeToggleWork:
                if(m_ToggleWorkCheckFlag)
                {
                    // Cancelling happens on the first frame after the trigger, with no condition
                    // check.
                    m_ToggleWorkCheckFlag = false;
                    IfHasToggledWork = false;

                    FailAllMyActions();
                }

                ContinueWorkTimer();
                break;
        }

        if(IsInCD)
        {
            if (m_SpanwedCDNode)
            {
                // Fill is the share of cooldown already passed: 1.5 of 3 seconds gives 0.5. A node
                // only exists if CurCDTime was nonzero when EnterCoolDown ran.
                m_SpanwedCDNode.ChangeIconFillAmount(m_passedCDTime / CurCDTime);
            }
        }
    }

    /// <summary>
    /// Stops every style whatever its phase: unlike FailurePAb, a negative toggle is left switched
    /// off, and Once-style actions are failed too. OnEquiped passives also go through FailurePAb
    /// afterwards.
    /// </summary>
    public override void TotalFailureAbility()
    {
        switch (WorkStyleType)
        {
            case TypeOfWorkStyle.BreakWork:
                if (BreakWorkFlag)
                {
                    BreakWorkFlag = false;
                    m_breakWorkPassTime = 0f;

                    FailAllMyActions();

                    m_contiWorkTimerFlag = false;
                }
                break;
            case TypeOfWorkStyle.PositiveToggleWork:
                if (IfHasToggledWork == true)
                {
                    m_ToggleWorkCheckFlag = false;
                    IfHasToggledWork = false;

                    FailAllMyActions();

                    m_contiWorkTimerFlag = false;
                }
                break;
            case TypeOfWorkStyle.NegativeToggleWork:
                m_ToggleWorkCheckFlag = false;
                IfHasToggledWork = false;

                FailAllMyActions();

                m_contiWorkTimerFlag = false;
                
                break;
            case TypeOfWorkStyle.Once:
                FailAllMyActions();
                break;
        }

        if (TriggerActionType == TypeOfTriggerAction.OnEquiped)
        {
            FailurePAb();
        }
    }

    public virtual void DespawnThisPAb()
    {
        // Despawns only if the pool still holds this object as spawned, then reparents it under
        // the pool's transform; owner and equipment references are cleared in either case.
        if(AbilityPool.IsSpawned(transform))
        {
            AbilityPool.Despawn(transform);

            transform.parent = MetalMindGameManager.GMInstance.AbilityPool.transform;
        }

        MyAvaOwner = null;
        MyPlayerOwner = null;
        PAbRelativeEquipment = null;
    }
}
