/*
 * Drives the equipment lifecycle and its passive abilities. On spawn it loads table data by
 * EquipmentID, locks itself, opens its collider, borrows pools and empties every passive list.
 * Owner references must be set, through GetMyOwner or BeEquipedWhenInit, before SpecialInitAction
 * runs. Those calls instantiate or register passives and sort them into long-term or trigger
 * lists, global or local, and per-event local lists. SpecialUnloadAction reverses all three
 * groups. The Trigger/Start/End methods are the hooks other game code calls on events: most first
 * check that the owner avatar is spawned, then hand each matching passive its parameters and start
 * it.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using DG.Tweening;
using Pixeye.Unity;

using UnityEngine.UI;
/// <summary>
/// struct of Equipment
/// </summary>
public partial class Equipment : BasicObj
{
    /// <summary>
    /// The renderer and SpriteCustomRender are fetched before anything else because the hide, show
    /// and flash methods depend on them.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();
        // The data row and the description row are fetched one after the other into the same
        // m_DataByID field. After OnSpawned the field holds the description row.
        MySpriteRender = MySprite.GetComponent<SpriteRenderer>();
        SpriteCR = MySprite.GetComponent<SpriteCustomRender>();

        //初始化数据
        if (EquipmentID != 0)
        {
            //得到field data
            m_DataByID = MetalMindGameManager.GMInstance.GetEDataByID(EquipmentID);
            //init data
            InitData(m_DataByID);

            //得到description
            m_DataByID = MetalMindGameManager.GMInstance.GetEDesByID(EquipmentID);
            //init description
            InitDescript(m_DataByID);
        }
        //开局时为锁定状态
        TotalState = EquipmentState.Locked;

        //查找碰撞盒
        ECollider = gameObject.GetComponent<BoxCollider>();
        //打开碰撞盒
        OpenCollider(true);

        // Every passive list is emptied without failing or despawning its entries, so an instance
        // spawned again starts with no passives.
        AssignCurPools();
        #region 清空被动效果
        //Clear-------------------
        AllGlobalLTWPAbList.Clear();
        AllLocalLTWPAbList.Clear();
        ClearAllLocalTPAbList();
        AllMyGlobalPAbList.Clear();
        //-----------------------------
        #endregion
    }

    /// <summary>
    /// Copies the current pool references from the game manager singleton. Subclasses can override
    /// this to use different pools.
    /// </summary>
    public virtual void AssignCurPools()
    {
        
        m_ProjectilePool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
        m_AttendantPool = MetalMindGameManager.GMInstance.AutomataPool;
        m_BuffPool = MetalMindGameManager.GMInstance.BuffPool;
        m_AbPool = MetalMindGameManager.GMInstance.AbilityPool;
        m_EffectPool = MetalMindGameManager.GMInstance.EffectPool;
        m_GizmosPool = MetalMindGameManager.GMInstance.GizmosPool;

        m_AudioPool = MetalMindGameManager.GMInstance.AudioPool;
    }

    /// <summary>
    /// 通过表格数据组赋值
    /// </summary>
    /// <param name="Data"></param>
    protected virtual void InitData(string[] Data)
    {
        // The data row is read by index: columns 3, 4 and 5 must exist and hold integers.
        // Otherwise the indexing or int.Parse throws, and OnSpawned stops at this point.
        GenreIndex = int.Parse(Data[3]);
        QualityIndex = int.Parse(Data[4]);
        Mass = int.Parse(Data[5]);
        m_TwinkleBreakTime = 0.3f;
    }

    /// <summary>
    /// 通过表格数据组赋值
    /// </summary>
    /// <param name="Data"></param>
    protected virtual void InitDescript(string[] Data)
    {
        // The description row must have at least five entries. Index 2 is the display name.
        EquipmentName = Data[2];
        StoryInfo = Data[3];
        AbilityInfo = Data[4];
    }
    /// <summary>
    /// 关于被自动机器收集所需要执行的
    /// </summary>
    public void OnBeCollectedToMachineLab()
    {
        // Turns off render sorting, and unregisters from the room's sort list when a room is set.
        ToggleRenderSort(false);
        if (RelativeDungRoom)
        {
            RelativeDungRoom.UpdateNeedRenderSortObjList(this, false);
        }
    }

    public void GetMyOwner(GameObject owner)
    {
        // GetComponent returns null when the owner lacks Player or AvaWithIndeWeapon. Later calls
        // that use those references would then fail.
        Owner = owner;
        RelativePlayer = Owner.GetComponent<Player>();
        RelativeAvatar = Owner.GetComponent<AvaWithIndeWeapon>();
    }



    #region base action to switch
    /// <summary>
    /// 在游戏初始提示装备FirstLoop=false
    /// </summary>
    /// <param name="owner"></param>
    public virtual void BeEquipedWhenInit(GameObject owner)
    {
        // Sets the same three owner references as GetMyOwner. It additionally closes the collider
        // and shows the sprite, but adds no mass and does not touch the animator.
        Owner = owner;
        //实现被装备时
        RelativePlayer = Owner.GetComponent<Player>();
        RelativeAvatar = Owner.GetComponent<AvaWithIndeWeapon>();
        OpenCollider(false);
        MySprite.SetActive(true);
    }
    /// <summary>
    /// 角色装备上这个装备后
    /// </summary>
    public virtual void OnBeEquiped(TypeOfEquipInstall actType)
    {
        // Equipping closes the collider so the item can no longer be hit or picked up, then shows
        // it in the idle animation.
        OpenCollider(false);
        MySprite.SetActive(true       );
        SetAnimToIdle();
        // Adds this item's Mass to the owner's running total. For example, Mass 3 on a player at
        // 10 gives 13.
        RelativePlayer.TotalMass += Mass;
        PlayTrailEffect();
    }
    /// <summary>
    /// 角色卸下这个装备时
    /// </summary>
    public virtual void OnBeUnloaded(TypeOfEquipInstall actType)
    {
        // Unloading locks the item and re-parents it under the equipment pool's transform. It also
        // resets rotation to identity and clears every follow-projectile link.
        TotalState = EquipmentState.Locked;
        SetAnimToLocked();
        transform.parent = MetalMindGameManager.GMInstance.EquipmentPool.gameObject.transform;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        StopTrailEffect();
        RemoveAllRelationWithMySpawnedPro();
    }
    /// <summary>
    /// 实现特殊初始化
    /// </summary>
    public virtual void SpecialInitAction()
    {
        //------杂项--------
        for (int i = 0; i < MyPAbPreGroup.Count; i++)
        {
            // Null slots in the prefab list are skipped rather than treated as errors.
            if (MyPAbPreGroup[i] == null)
            {
                continue;
            }
            // Each prefab is instantiated as a new passive. The prefab-bound passives below are
            // used as they are, without instantiating.
            ActiveAssignedPAb(MyPAbPreGroup[i]);
        }
        for (int i = 0; i < MyPrefabBindPAbList.Count; i++)
        {
            if (MyPrefabBindPAbList[i] == null)
            {
                continue;
            }
            InitMyPrefabBindPAb(MyPrefabBindPAbList[i]);
        }
    }


    /// <summary>
    /// 实现特殊卸载以免错乱
    /// </summary>
    public virtual void SpecialUnloadAction()
    {
        // Ends the long-term passives first, then the global trigger ones, then the local trigger
        // ones. Each group removes its own entries.
        RemoveAllLTWPAb();
        RemoveAllMyGlobalPAb();
        RemoveAllLocalTPAb();
    }
    /// <summary>
    /// 进入机甲调装界面 
    /// </summary>
    public virtual void OnEnterMachineLab()
    {
        // The flag is set before PackageDataForUI, so an override can already see that the lab is
        // open.
        IfInMachineLabProcess = true;
        PackageDataForUI();
    }
    /// <summary>
    /// 离开机甲调装界面
    /// </summary>
    public virtual void OnLeaveMachineLab()
    {
        IfInMachineLabProcess = false;
    }
    /// <summary>
    /// 当改变buff的时候
    /// </summary>
    public virtual void ChangeMyBuffPropertyValue()
    {

    }
    public virtual void ShowSpriteAndInitAnim()
    {
        // Only activates the sprite object. The base class starts no animation here.
        MySprite.SetActive(true);
    }
    public virtual void UpdateERenderSort(int baseSpriteSort)
    {

    }
    /// <summary>
    /// 转变为锁定时的动画
    /// </summary>
    public virtual void SetAnimToLocked()
    {
        // Core equipment has no animator parameters set here, so a Core item may have no working
        // animator.
        if (TypeOfEquipment == EquipmentType.Core)
        {
            return;
        }
        // Only Engine and Armor also clear "Run". Weapon and Null only set "EnterLocked".
        if (TypeOfEquipment == EquipmentType.Engine || TypeOfEquipment == EquipmentType.Armor)
        {
            EquipmentAnim.SetBool("Run", false);
        }
        EquipmentAnim.SetBool("EnterLocked", true);
    }
    /// <summary>
    /// 转变为闲置动画
    /// </summary>
    public virtual void SetAnimToIdle()
    {
        // Idle is the state with "EnterLocked" cleared. Core is skipped, as in SetAnimToLocked.
        if (TypeOfEquipment == EquipmentType.Core)
        {
            return;
        }
        EquipmentAnim.SetBool("EnterLocked", false);
    }
    #endregion
    //-----------------------------------------------base algorithm--------------------------------

    protected virtual void FixedUpdate()
    {
        if (TotalState == EquipmentState.Locked)
        {
            return;
        }
    }

    /// <summary>
    /// update Objects' animation
    /// </summary>
    protected virtual void Update()
    {
        // A Locked item skips the animator query entirely.
        if (TotalState == EquipmentState.Locked)
        {
            return;
        }
        // The state is read only while the animator is active and enabled.
        if (EquipmentAnim.isActiveAndEnabled)
        {
            AnimStateInfo = EquipmentAnim.GetCurrentAnimatorStateInfo(0);
        }
    }
    /// <summary>
    /// Update late than Update function
    /// </summary>
    protected virtual void LateUpdate()
    {
    }

    //------------------------------

    /// <summary>
    /// 修理装备（外部函数）
    /// </summary>
    public virtual void RepairEquipment()
    {
        // Only resets the counter to 0 and raises the flag.
        HasRepairedTime = 0;
        IsRepairing = true;
    }

    /// <summary>
    /// 打开/关闭碰撞盒
    /// </summary>
    /// <param name="b"></param>
    public void OpenCollider(bool b)
    {
        // Before OnSpawned has looked up the BoxCollider, or if the object has none, this call
        // does nothing.
        if (ECollider == null)
        {
            return;
        }
        ECollider.enabled = b;

    }

    public virtual void ShowDetailBox()
    {

    }
    /// <summary>
    /// 更新装备比率（由玩家组件调用）
    /// </summary>
    public virtual void UpdatePropertyRate()
    {

    }
    #region equipped PAb algorithm

    #region instance assigned PAbs
    /// <summary>
    /// 在prefab上预设的关于被动的方法
    /// </summary>
    /// <param name="pab"></param>
    public void InitMyPrefabBindPAb(BasicPassiveAbility pab)
    {
        //此时pab是来自prefab中的，不是实例化得到的
        pab.InitByEquipmentPrefabBind(RelativePlayer, this);
        // Prefab-bound passives are sorted first by total type, then by trigger area. A Null area
        // is treated as global here.
        switch (pab.PassiveTotalType)
        {
            case BasicPassiveAbility.TotalTypeOfPassive.LongTermWork:
                switch (pab.TriggerArea)
                {
                    case BasicPassiveAbility.AreaOfTrigger.Null:
                    case BasicPassiveAbility.AreaOfTrigger.GlobalTrigger:
                        AllGlobalLTWPAbList.Add(pab);
                        break;
                    case BasicPassiveAbility.AreaOfTrigger.LocalTrigger:
                        AllLocalLTWPAbList.Add(pab);
                        break;
                }
                break;
            case BasicPassiveAbility.TotalTypeOfPassive.TriggerType:
                switch (pab.TriggerArea)
                {
                    // A global trigger passive goes into this equipment's list and also registers
                    // itself in its owner's global list.
                    case BasicPassiveAbility.AreaOfTrigger.Null:
                    case BasicPassiveAbility.AreaOfTrigger.GlobalTrigger:
                        AllMyGlobalPAbList.Add(pab);
                        pab.AddToOwnerGlobalPAbList();
                        break;
                    case BasicPassiveAbility.AreaOfTrigger.LocalTrigger:
                        AllLocalTPAbList.Add(pab);
                        // A local trigger passive is also placed in the list for its trigger
                        // action, so the matching Trigger method finds it.
                        AddToLocPAbListByTriggerType(pab);
                        break;
                }
                break;
        }
        // OnEquipedFunc runs only after the passive sits in its lists, so it can rely on being
        // registered.
        pab.OnEquipedFunc();
    }
    #endregion
    #region instance -------------------------------

    public virtual BasicPassiveAbility ActiveAssignedPAb(GameObject PAbPre)
    {
        // A prefab without a BasicPassiveAbility component yields null and changes no list.
        BasicPassiveAbility pab = PAbPre.GetComponent<BasicPassiveAbility>();
        if (pab == null)
        {
            return null;
        }
        // Only a trigger-type passive with GlobalTrigger area goes global. Unlike
        // InitMyPrefabBindPAb, a trigger-type passive whose area is Null or LocalTrigger takes the
        // local path here.
        if (pab.PassiveTotalType == BasicPassiveAbility.TotalTypeOfPassive.TriggerType)
        {
            if (pab.TriggerArea == BasicPassiveAbility.AreaOfTrigger.GlobalTrigger)
            {
                return ActiveAssignedGlobalTPAb(pab);
            }
            else
            {
                return ActiveAssignedLocalTPAb(pab);
            }
        }
        else
        {
            return ActiveAssignedLTWPAb(pab);
        }
    }

    #region active LTW--------------------
    protected virtual BasicPassiveAbility ActiveAssignedLTWPAb(BasicPassiveAbility thePAb)
    {
        // This overload gets only the avatar, so the owning equipment is set on the instance just
        // below. AttachToOwner runs before that assignment and before OnEquipedFunc.
        BasicPassiveAbility instanPAb = thePAb.InstanPAb(RelativeAvatar);
        instanPAb.AttachToOwner();
        instanPAb.PAbRelativeEquipment = this;
        switch (instanPAb.TriggerArea)
        {
            case BasicPassiveAbility.AreaOfTrigger.Null:
            case BasicPassiveAbility.AreaOfTrigger.GlobalTrigger:
                AllGlobalLTWPAbList.Add(instanPAb);
                break;
            case BasicPassiveAbility.AreaOfTrigger.LocalTrigger:
                AllLocalLTWPAbList.Add(instanPAb);
                break;
        }
        instanPAb.OnEquipedFunc();
        return instanPAb;

    }

    protected virtual void RemoveAllLTWPAb()
    {
        for (int i = 0; i < AllGlobalLTWPAbList.Count; i++)
        {
            // Only passives in the Installed state are failed and detached. Both lists are then
            // cleared anyway, so non-installed entries are dropped with no calls made on them.
            if (AllGlobalLTWPAbList[i].InstallState == BasicPassiveAbility.StateOfInstall.Installed)
            {
                AllGlobalLTWPAbList[i].TotalFailureAbility();
                AllGlobalLTWPAbList[i].DetachFromOwner();
            }
        }
        for (int i = 0; i < AllLocalLTWPAbList.Count; i++)
        {
            if (AllLocalLTWPAbList[i].InstallState == BasicPassiveAbility.StateOfInstall.Installed)
            {
                AllLocalLTWPAbList[i].TotalFailureAbility();
                AllLocalLTWPAbList[i].DetachFromOwner();
            }
        }
        AllGlobalLTWPAbList.Clear();
        AllLocalLTWPAbList.Clear();
    }

    /// <summary>
    /// Switches local long-term passives off without removing them. MakeAllLocalLTWPAbWork switches
    /// the Installed ones back on.
    /// </summary>
    protected virtual void FailureAllLocalLTWPAb()
    {
        for (int i = 0; i < AllLocalLTWPAbList.Count; i++)
        {
            if (AllLocalLTWPAbList[i].InstallState == BasicPassiveAbility.StateOfInstall.Installed)
            {
                AllLocalLTWPAbList[i].TotalFailureAbility();
            }
        }
    }
    protected virtual void MakeAllLocalLTWPAbWork()
    {
        for (int i = 0; i < AllLocalLTWPAbList.Count; i++)
        {
            if (AllLocalLTWPAbList[i].InstallState == BasicPassiveAbility.StateOfInstall.Installed)
            {
                AllLocalLTWPAbList[i].PAbReadyToWork();
            }
        }
    }
    #endregion
    #region active LocalT


    /// <summary>
    /// Clears the master local trigger list and every per-event list. It makes no calls on the
    /// passives, so use RemoveAllLocalTPAb when they must also be failed and despawned.
    /// </summary>
    public void ClearAllLocalTPAbList()
    {
        AllLocalTPAbList.Clear();
        OnAtkLocPAbList.Clear();                    //当敌人受击时，可触发的局部技能列表
        OnProHitAvaLocPAbList.Clear();              //当己方受击时（投射物），可触发的局部技能列表
        OnProHitAandOPAbList.Clear();               //当己方击中敌人时，可触发的局部技能列表
        OnProRecyclePAbList.Clear();                //当己方弹药回收时，可触发的局部技能列表
        OnDmgEnemyLocPAbList.Clear();               //当造成伤害时，可触发的局部技能列表
        OnKillEnermyLocPAbList.Clear();             //当击杀敌人时，可触发的局部技能列表
        OnStoreWeaponLocPAbList.Clear();            //当武器收回时，可触发的局部技能列表
        OnOpenWeaponLocPAbList.Clear();             //当武器被打开时，可触发的局部技能列表
        OnEnterOverHeatLocPAbList.Clear();          //当武器进入过热时，可触发的局部技能列表
        OnDissHeatLocPAbList.Clear();               //当过热减散时，可触发的局部技能列表
        OnLastOverHeatLocPAbList.Clear();           //当武器进入最终过热时，可触发的局部技能列表
        OnKeepFireLocPAbList.Clear();               //当武器长期开火时，可触发的局部技能列表
        OnWeaponChargeLocPAbList.Clear();
    }
    protected virtual BasicPassiveAbility ActiveAssignedLocalTPAb(BasicPassiveAbility thePAb)
    {
        // The instance is parented under the player's group for local passive instances and placed
        // at its origin. This requires RelativePlayer to be set.
        BasicPassiveAbility myPAb = thePAb.InstanPAb(RelativeAvatar, this);

        myPAb.transform.parent = RelativePlayer.EquipmentLocPAbInsGroup;
        myPAb.transform.localPosition = Vector3.zero;
        AllLocalTPAbList.Add(myPAb);
        AddToLocPAbListByTriggerType(myPAb);
        myPAb.OnEquipedFunc();
        return myPAb;
    }

    /// <summary>
    /// A passive lands in exactly one per-event list, chosen by its TriggerActionType. A type not
    /// listed here stays only in AllLocalTPAbList and is never fired by a Trigger method.
    /// </summary>
    protected void AddToLocPAbListByTriggerType(BasicPassiveAbility pab)
    {
        switch (pab.TriggerActionType)
        {
            //当敌人受击时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerAtk:
                OnAtkLocPAbList.Add(pab);
                break;
            //当己方受击时（投射物），可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                OnProHitAvaLocPAbList.Add(pab);
                break;
            //当造成伤害时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva:
                OnDmgEnemyLocPAbList.Add(pab);
                break;
            //当击杀敌人时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy:
                OnKillEnermyLocPAbList.Add(pab);
                break;
            //当武器收回时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerStoreWeapon:
                OnStoreWeaponLocPAbList.Add(pab);
                break;
            //当武器被打开时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerOpenWeapon:
                OnOpenWeaponLocPAbList.Add(pab);
                break;
            //当武器进入过热时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerEnterOverHeat:
                OnEnterOverHeatLocPAbList.Add(pab);
                break;
            //当过热减散时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerDissHeat:
                OnDissHeatLocPAbList.Add(pab);
                break;
            //当武器进入最终过热时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerInOverHeat:
                OnLastOverHeatLocPAbList.Add(pab);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO:
                OnProHitAandOPAbList.Add(pab);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle:
                OnProRecyclePAbList.Add(pab);
                break;
            //当武器长期开火时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerWKeepFiring:
                OnKeepFireLocPAbList.Add(pab);
                break;
            //蓄力时
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerWeaponCharge:
                OnWeaponChargeLocPAbList.Add(pab);
                break;
        }
    }

    /// <summary>
    /// Every local trigger passive is totally failed and despawned, whether installed or not. All
    /// the lists are then emptied.
    /// </summary>
    public virtual void RemoveAllLocalTPAb()
    {
        for (int i = 0; i < AllLocalTPAbList.Count; i++)
        {
            AllLocalTPAbList[i].TotalFailureAbility();
            AllLocalTPAbList[i].DespawnThisPAb();

        }
        ClearAllLocalTPAbList();
    }

    #endregion
    #region active Global Trigger
    /// <summary>
    /// A global trigger passive is attached to the owner and kept in AllMyGlobalPAbList, so
    /// RemoveAllMyGlobalPAb can fail and detach it later.
    /// </summary>
    protected virtual BasicPassiveAbility ActiveAssignedGlobalTPAb(BasicPassiveAbility thePAb)
    {
        BasicPassiveAbility myPAb = thePAb.InstanPAb(RelativeAvatar, this);
        myPAb.AttachToOwner();
        AllMyGlobalPAbList.Add(myPAb);
        myPAb.OnEquipedFunc();
        return myPAb;
    }
    public virtual void RemoveAllMyGlobalPAb()
    {
        for (int i = 0; i < AllMyGlobalPAbList.Count; i++)
        {
            AllMyGlobalPAbList[i].TotalFailureAbility();
            AllMyGlobalPAbList[i].DetachFromOwner();
        }
        AllMyGlobalPAbList.Clear();
    }
    #endregion
    #endregion
    #region Despawn specific Pab

    /// <summary>
    /// 依据指定PAb来移除可能已经失效的
    /// </summary>
    /// <param name="pab"></param>
    public virtual void RemoveAssignedPAbFromLocPAb(BasicPassiveAbility pab)
    {
        // Uses FailurePAb rather than TotalFailureAbility, then returns the passive to the ability
        // pool. It also re-parents it under the game manager's AbilityPool transform.
        pab.FailurePAb();
        m_AbPool.Despawn(pab.transform);
        pab.transform.parent = MetalMindGameManager.GMInstance.AbilityPool.transform;
        // List.Remove returns false for an absent item, so calling this twice for the same passive
        // leaves the lists unchanged.
        AllLocalTPAbList.Remove(pab);
        switch (pab.TriggerActionType)
        {
            //当敌人受击时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerAtk:
                OnAtkLocPAbList.Remove(pab);
                break;
            //当己方受击时（投射物），可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAva:
                OnProHitAvaLocPAbList.Remove(pab);
                break;
            //当造成伤害时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerDmgAva:
                OnDmgEnemyLocPAbList.Remove(pab);
                break;
            //当击杀敌人时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerKillEnermy:
                OnKillEnermyLocPAbList.Remove(pab);
                break;
            //当武器收回时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerStoreWeapon:
                OnStoreWeaponLocPAbList.Remove(pab);
                break;
            //当武器被打开时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerOpenWeapon:
                OnOpenWeaponLocPAbList.Remove(pab);
                break;
            //当武器进入过热时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerEnterOverHeat:
                OnEnterOverHeatLocPAbList.Remove(pab);
                break;
            //当过热减散时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerDissHeat:
                OnDissHeatLocPAbList.Remove(pab);
                break;
            //当武器进入最终过热时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerInOverHeat:
                OnLastOverHeatLocPAbList.Remove(pab);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnOwnerProHitAandO:
                OnProHitAandOPAbList.Remove(pab);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnProRecycle:
                OnProRecyclePAbList.Remove(pab);
                break;
            //当武器长期开火时，可触发的局部技能列表
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerWKeepFiring:
                OnKeepFireLocPAbList.Remove(pab);
                break;
            case BasicPassiveAbility.TypeOfTriggerAction.OnPlayerWeaponCharge:
                OnWeaponChargeLocPAbList.Remove(pab);
                break;
        }
    }

    #endregion
    #region trigger by action algorithm

    /// <summary>
    /// 触发当攻击时，驱动的技能
    /// </summary>
    public void TriggerOnAtkLocPAb(List<Projectile.BasicProjectile> launchedProList)
    {
        // Every passive in the list first receives the event parameters and is then started.
        // Swapping these two calls would start it with stale parameters.
        if(RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnAtkLocPAbList.Count; i++)
        {
            OnAtkLocPAbList[i].GetParaByOwnerAtkTrigger(launchedProList);
            OnAtkLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发当受击时，驱动的技能
    /// </summary>
    public virtual void TriggerOnProHitAvaLocPAb(BasicAvatar hittedAva, Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        // A projectile whose IfTriggerProHitPAb is false fires no hit passives, even when the
        // owner is spawned.
        if (!thePro.IfTriggerProHitPAb)
        {
            return;
        }
        for (int i = 0; i < OnProHitAvaLocPAbList.Count; i++)
        {
            OnProHitAvaLocPAbList[i].GetParaByProHitAva(hittedAva, thePro, hitPos);
            OnProHitAvaLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发当击中敌人时，驱动的技能
    /// </summary>
    public void TriggerOnProHitAandOLocalPAb(BasicAvatar hittedAva, Projectile.BasicProjectile thePro, Vector3 hitPos)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        if (!thePro.IfTriggerProHitPAb)
        {
            return;
        }
        for (int i = 0; i < OnProHitAandOPAbList.Count; i++)
        {
            OnProHitAandOPAbList[i].GetParaByProHitAva(hittedAva, thePro, hitPos);
            OnProHitAandOPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触当弹药死亡时，驱动的技能
    /// </summary>
    /// <param name="thePro"></param>
    public void TriggerOnProRecycleLocalPAb(Projectile.BasicProjectile thePro)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        if (!thePro.IfTriggerProHitPAb)
        {
            return;
        }
        for (int i = 0; i < OnProRecyclePAbList.Count; i++)
        {
            // A recycle has no hit target, so null is passed as the avatar and the projectile's
            // current position as the hit point.
            OnProRecyclePAbList[i].GetParaByProHitAva(null, thePro, thePro.transform.position);
            OnProRecyclePAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发敌方触发当装备造成伤害时，驱动的技能
    /// </summary>
    public void TriggerOnDmgEnemyLocalPAb(BasicAvatar targetAva, int dmgValue, Vector3 dmgPos)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnDmgEnemyLocPAbList.Count; i++)
        {
            OnDmgEnemyLocPAbList[i].GetParaByDmgOtherTrigger(targetAva, dmgValue, dmgPos);
            OnDmgEnemyLocPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// 触发敌方触发当击杀敌人时，驱动的技能
    /// </summary>
    public void TriggerOnKillEnemyLocPAb(BasicAvatar enermyBeKilled)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnKillEnermyLocPAbList.Count; i++)
        {
            OnKillEnermyLocPAbList[i].GetParaByKillOtherTrigger(enermyBeKilled);
            OnKillEnermyLocPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// 触发敌方失效击杀后的效果
    /// </summary>
    public void TriggerOffKillEnemyLocPAb()
    {
        // Kill passives are ended here with FailurePAb, not removed. They stay in their list for
        // the next kill.
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnKillEnermyLocPAbList.Count; i++)
        {
            OnKillEnermyLocPAbList[i].FailurePAb();
        }
    }
    /// <summary>
    /// 触发当武器收回时，驱动的技能
    /// </summary>
    public void TriggerOnStoreWeaponLocPAb(Weapon.BasicWeapon targetWeapon)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnStoreWeaponLocPAbList.Count; i++)
        {
            OnStoreWeaponLocPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnStoreWeaponLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发当武器被打开时，驱动的技能
    /// </summary>
    public void TriggerOnOpenWeaponLocPAb(Weapon.BasicWeapon targetWeapon)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnOpenWeaponLocPAbList.Count; i++)
        {
            OnOpenWeaponLocPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnOpenWeaponLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发，当武器进入过热时的效果
    /// </summary>
    public void TriggerOnEnterOverHeatLocPAb(Weapon.BasicWeapon targetWeapon)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnEnterOverHeatLocPAbList.Count; i++)
        {
            OnEnterOverHeatLocPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnEnterOverHeatLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发，当过程火力减散时，驱动的技能
    /// </summary>
    public void TriggerOnDissHeatLocPAb()
    {
        // This trigger has no spawn-state check, so it runs even when the owner avatar is not
        // spawned.
        for (int i = 0; i < OnDissHeatLocPAbList.Count; i++)
        {
            OnDissHeatLocPAbList[i].PAbReadyToWork();
        }
    }

    /// <summary>
    /// 触发，当处于火力最终溢出时，驱动的技能
    /// </summary>
    public void StartOnLastOverHeatLocPAb(Weapon.BasicWeapon targetWeapon)
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnLastOverHeatLocPAbList.Count; i++)
        {
            OnLastOverHeatLocPAbList[i].GetParaByWeaponTrigger(targetWeapon);
            OnLastOverHeatLocPAbList[i].PAbReadyToWork();
        }
    }
    /// <summary>
    /// End methods call FailurePAb, and only while the owner is spawned. TotalFailureLastOHLocPAb
    /// below calls TotalFailureAbility with no spawn check.
    /// </summary>
    public void EndOnLastOverHeatLocPAb()
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnLastOverHeatLocPAbList.Count; i++)
        {
            OnLastOverHeatLocPAbList[i].FailurePAb();
        }
    }
    public void TotalFailureLastOHLocPAb()
    {
        for (int i = 0; i < OnLastOverHeatLocPAbList.Count; i++)
        {
            OnLastOverHeatLocPAbList[i].TotalFailureAbility();
        }
    }

    /// <summary>
    /// 触发，当武器处于长时间持续开火时，驱动的技能
    /// </summary>
    public void StartOnKeepFireLocPAb()
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnKeepFireLocPAbList.Count; i++)
        {
            OnKeepFireLocPAbList[i].PAbReadyToWork();
        }
    }
    public void EndOnKeepFireLocPAb()
    {
        if (RelativeAvatar.SpawnState != BasicAvatar.StateOfSpawn.Spawned)
        {
            return;
        }
        for (int i = 0; i < OnKeepFireLocPAbList.Count; i++)
        {
            OnKeepFireLocPAbList[i].FailurePAb();
        }
    }
    public void TotalFailureKeepFireLocPAb()
    {
        for (int i = 0; i < OnKeepFireLocPAbList.Count; i++)
        {
            OnKeepFireLocPAbList[i].TotalFailureAbility();
        }
    }

    /// <summary>
    /// 开始武器蓄力时的效果
    /// </summary>
    public virtual void StartOnWeaponChargeLocPAb()
    {
        // Weapon charge has no spawn-state check. The list must not change during this foreach, or
        // List enumeration throws.
        foreach (var pab in OnWeaponChargeLocPAbList)
        {
            pab.PAbReadyToWork();
        }
    }
    public virtual void StopOnWeaponChargeLocPAb()
    {
        foreach (var pab in OnWeaponChargeLocPAbList)
        {
            pab.FailurePAb();
        }
    }
    public void TotalFailureWeaponChargeLocPAb()
    {
        for (int i = 0; i < OnWeaponChargeLocPAbList.Count; i++)
        {
            OnWeaponChargeLocPAbList[i].TotalFailureAbility();
        }
    }
    #endregion

    #region Effect algorithm
    /// <summary>
    /// 产生特效
    /// </summary>
    /// <param name="effectPre"></param>
    public virtual EffectAnimObj SpawnEffectAtPos(GameObject effectPre, Transform pos, TypeOfEffectRenderSort renderType)
    {
        // Returns null until AssignCurPools has supplied the effect pool.
        if (m_EffectPool == null)
        {
            return null;
        }
        EffectAnimObj effect = m_EffectPool.Spawn(effectPre).GetComponent<EffectAnimObj>();
        effect.transform.position = pos.position;
        switch (renderType)
        {
            case TypeOfEffectRenderSort.CoverE:
                // CoverE and UnderE are placed relative to BaseSprite's sorting order. With base
                // order 10, CoverE gives 15 and UnderE gives 5. AtTop and AtBottom use fixed
                // orders of 500 and 0.
                effect.AssignSpriteRenderSort(BaseSprite.sortingOrder + 5);
                break;
            case TypeOfEffectRenderSort.AtTop:
                effect.AssignSpriteRenderSort(500);
                break;
            case TypeOfEffectRenderSort.AtBottom:
                effect.AssignSpriteRenderSort(0);
                break;
            case TypeOfEffectRenderSort.UnderE:
                effect.AssignSpriteRenderSort(BaseSprite.sortingOrder - 5);
                break;
        }
        return effect;
    }
    #endregion
    #endregion
}
