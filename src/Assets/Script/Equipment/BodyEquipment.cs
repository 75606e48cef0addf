/*
 * Body-slot equipment that ties an optional independent part and an optional active ability to the
 * player's body. Lifecycle, flash, visibility and sort-order calls go to the base Equipment and
 * then to the independent part. Each LateUpdate, when play is allowed, the skill key is polled and
 * press, hold and release are routed through the KeyFunc methods according to ReleaseSkillActType.
 * Projectile stats follow Ori values, scaled by player-wide rates and by one-shot ability-level
 * rates, then clamped to the player's limits. SpecialInitAction must run after spawning so the
 * ability gets its owner before its level is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Projectile;

/// <summary>
/// 装备于角色身体部分的装备类,继承于该类的实例都能控制角色各属性
/// </summary>
public class BodyEquipment : Equipment
{
    [Header("BodyEquipment相关"), Tooltip("可否改变朝向")]
    public bool CanTurnToward = true;
    [Tooltip("独立部件(若存在)")]
    public IndependentPartComp IndiePartObj;
    [Tooltip("装备的主动技能")]
    public BasicBEActiveAb MyActiveAbility;

    /// <summary>
    /// Cleared as soon as any GameObject bans skill release, and set again only when
    /// LimitSkillReleaseGoList becomes empty in RecoverSkillReleaseByGo.
    /// </summary>
    [HideInInspector]
    public bool CanReleaseSkillByGo = true;
    /// <summary>
    /// One entry per ban call, so a GameObject that banned twice must recover twice before the list
    /// empties, because List.Remove drops a single occurrence.
    /// </summary>
    [HideInInspector]
    public List<GameObject> LimitSkillReleaseGoList = new List<GameObject>();

    /// <summary>
    /// Animator state names given to EquipmentAnim.Play on layer 0 and matched by
    /// ResetIdleStateByCurIdleState.
    /// </summary>
    protected string IdleAnimSName = "Idle";//bodyEq的默认待机动作名
    protected string SwitchedIdleAnimSName = "SwitchedIdle";
    protected string m_SwitchName = "Switch";//BodyEq替换时的动画名
    protected string m_SwitchedStateName = "SwitchedState";//BodyEq替换后的待机状态名
    /// <summary>
    /// Scratch fields filled by SyncIdleStateWithAnotherBE each time it runs: the bool parameter
    /// name, the partner body animator and the value pulsed on both.
    /// </summary>
    protected string m_targetCName;//目标状态的成分名
    protected Animator m_targetAnimator;//目标角色Animator
    protected bool m_targetAnimBool;//目标角色部件动画状态成分的值
    protected string m_TargetOnceRelName = "OnceRelease";
    protected string m_CurOnceRelName = "OnceRelease";

    protected KeyCode MyBodyESkillKeyCode;

    [HideInInspector]
    public BasicBEActiveAb.TypeOfReleaseSkillAct ReleaseSkillActType;
    /// <summary>
    /// Set true by a press or hold that passes the ability check and cleared on key up. It blocks a
    /// second press and makes key-up handling run only after a press or hold has gone through.
    /// </summary>
    public bool IsSkillKeyDown = false;//当前是否摁着技能键
    /// <summary>
    /// Set only by SuspendMyActiveAbility and cleared only by the next accepted press. While set,
    /// holding does nothing and a confirm-on-key-up skill is not released.
    /// </summary>
    public bool SuspendedFlagInSkillKeyDown = false;//是否忽略后续对于KeyDown的检测
    
    [HideInInspector]
    public bool IfSkillCostElec;//是否消耗电量
    [HideInInspector]
    public float SkillElecFixedCost;//该技能的固定电量消耗值

    /// <summary>
    /// Default keys kept as fields here; the polling methods read only MyBodyESkillKeyCode.
    /// </summary>
    [HideInInspector]
    public KeyCode ArmorSkillKeyCode = KeyCode.F;
    [HideInInspector]
    public KeyCode EngineSkillKeyCode = KeyCode.Space;

    [HideInInspector]
    public Vector3 CurLaunchProVec = Vector3.right;//当前发射弹幕时的方向向量

    /* AbUpgradeInfo在每个BodyEq派生类中声明AbUpgradeInfo.
     * 因为每种BodyEq的升级数值都不同,因此各自的AbUpgradeInfo都独立声明.
     * V3.2版本后增强部分升级数值会有汇总介绍(统一维护变量PerPointAbUpDescStr)
     */
    #region BodyEquipment基础

    protected int OriProDmg;
    protected float OriProSpd;
    protected float OriProLifeTime;
    protected float OriProCritChance;
    protected float OriProHitForceV;
    protected float OriProHitTime;

    /// <summary>
    /// Skill cost and effect values; the code shown declares these but never reads them.
    /// </summary>
    protected float tempSkillCDTime;//技能计算冷却时间(到计时归零.随着技能增强/诅咒被改变)
    protected float tempSkillElecCost;//技能计算耗电量(强制执行时由技能进行扣除.随着技能增强/诅咒被改变)
    protected float tempSkillEffectRate;//技能计算效果倍率(随着技能增强/诅咒被改变)
    protected int tempProDmg;
    protected float tempProSpd;
    protected float tempProLifeTime;
    protected float tempProCritChance;
    protected float tempProHitForceV;
    protected float tempProHitTime;

    [HideInInspector]
    public int CurProDmg;//发射弹幕实际伤害
    [HideInInspector]
    public float CurProSpd;//发射弹幕实际速度
    [HideInInspector]
    public float CurProLifeTime;//发射弹幕实际存活时间
    [HideInInspector]
    public float CurProCritChance;//发射弹幕时采用的实际暴击几率(包含被动增减)
    [HideInInspector]
    public float CurProHitForceV;
    [HideInInspector]
    public float CurProHitTime;

    [HideInInspector]
    public BasicBEActiveAb.LevelOfAAb CurAAbLevel;//发射时当前技能等级

    protected string PerPointAbUpDescStr;//每点强化对该BodyEq的被动效果增强值提示介绍
    /// <summary>
    /// Neutral values (rates 1, crit 0). GetPropRateFromAAbAct overwrites them and
    /// RecoverPropRateByAAb restores them after every UpdateProAllProp.
    /// </summary>
    protected float DmgRateByAAb = 1;//仅当前技能等级对发射弹幕伤害加成(正常为1,被动:1.1/1.2/1.3/1.4)
    protected float ProSpdRateByAAb = 1;//仅当前技能等级对发射弹幕速度加成(正常为1,被动:1.1/1.2/1.3/1.4)
    protected float CritChanceByAAb = 0;//仅当前技能等级对发射弹幕暴击率加成(正常为0,被动:0.05/0.1/0.15/0.2)
    protected float HitBackRateByAAb = 1;//仅当前技能等级对发射弹幕击退强度加成(正常为1,被动:1.1/1.2/1.3/1.4)

    #endregion

    /// <summary>
    /// Data needs at least eight entries. Indices 3 to 7 fill story, ability, two upgrade texts and
    /// the per-point upgrade text, after whatever the base reads.
    /// </summary>
    protected override void InitDescript(string[] Data)//Give Data to fill the Name/Descript that can be seen by Player
    {
        base.InitDescript(Data);

        StoryInfo = Data[3];
        AbilityInfo = Data[4];
        AbUpgradeInfo01 = Data[5];
        AbUpgradeInfo02 = Data[6];

        PerPointAbUpDescStr = Data[7];
    }

    /// <summary>
    /// Copies the ability's release type into ReleaseSkillActType, the value the key switches read.
    /// Without an ability the field keeps its previous value.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();

        if (IndiePartObj)
        {
            IndiePartObj.TheOriginalInit(this);
        }

        if (MyActiveAbility)
        {
            ReleaseSkillActType = MyActiveAbility.ReleaseSkillActType;
        }
    }

    /// <summary>
    /// Makes the independent part shown again on despawn, so a reused instance does not start with
    /// it hidden.
    /// </summary>
    protected override void OnDespawned()
    {
        base.OnDespawned();

        if (IndiePartObj)
        {
            IndiePartObj.ToggleShow(true);
        }
    }

    /// <summary>
    /// Left gives -1, and Right or any other value gives 1, since flipValue starts at 1. Each
    /// projectile key in FollowGearProDict is mirrored with that sign.
    /// </summary>
    public virtual void OnFlipBody(BasicAvatar.CharacterToward toward)
    {
        if (IndiePartObj)
        {
            IndiePartObj.OnFlipBody(toward);
        }

        int flipValue = 1;
        switch (toward)
        {
            case BasicAvatar.CharacterToward.Left:
                flipValue = -1;
                break;
            case BasicAvatar.CharacterToward.Right:
                flipValue = 1;
                break;
        }

        foreach (var item in FollowGearProDict)
        {
            item.Key.FlipProByYAxis(flipValue);
        }
    }

    public override void OnBeEquiped(TypeOfEquipInstall actType)
    {
        base.OnBeEquiped(actType);

        if (IndiePartObj)
        {
            IndiePartObj.ToggleShow(true);
        }
    }

    /// <summary>
    /// Tells the independent part and the ability after the base unload has run, so both can drop
    /// their link to this equipment.
    /// </summary>
    public override void OnBeUnloaded(TypeOfEquipInstall actType)
    {
        base.OnBeUnloaded(actType);

        if (IndiePartObj)
        {
            IndiePartObj.OnMyBEUnloaded();
        }

        if (MyActiveAbility)
        {
            MyActiveAbility.OnMyBodyEqBeUnload();
        }
    }

    /// <summary>
    /// 实例化完成之后的额外execute方法(主被动技能初始化、独立部件处理、电池容量删除等)
    /// </summary>
    public override void SpecialInitAction()
    {
        // The ability is bound to this equipment before UpdateAAbLvByStrength forwards a level to
        // it. RelativePlayer must already be set, because its CurAAbLevel is read here.
        base.SpecialInitAction();

        if (MyActiveAbility)
        {
            MyActiveAbility.AssignRelativeObj<BodyEquipment>(this);
        }

        if (IndiePartObj)
        {
            IndiePartObj.ReadyToWork();
        }

        UpdateAllProperty();
        UpdateAAbLvByStrength(RelativePlayer.CurAAbLevel);
        UIManager.UIMInstance.AAbStateBoxMng.InitAbStateBox();
    }

    public override void OnEnterMachineLab()
    {
        base.OnEnterMachineLab();

        if (IndiePartObj)
        {
            IndiePartObj.SetLockedState();
        }

        if (MyActiveAbility)
        {
            MyActiveAbility.OnPlayerEnterMachineLab();
        }
    }

    public void UpdateAllProperty()
    {
    }

    protected override void Update()
    {
        base.Update();
        if (TotalState == EquipmentState.Locked)
        {
            return;
        }


    }


    /// <summary>
    /// Skill input is polled here rather than in Update. It is skipped while locked, outside fight
    /// mode, while any UI module is open, or when the game is not Ongoing.
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (TotalState == EquipmentState.Locked)
        {
            return;
        }

        //确认是战斗模式 & 没有开启任意游戏外界面（一级二级都不能操作）& 游戏进行中（剧情播放中不触发）
        if (MetalMindGameManager.GMInstance.GameActionMode != MetalMindGameManager.ActionModeOfGame.FightMode)
        {
            return;
        }
        if (UIManager.UIMInstance.CurUITotalModule != UIManager.TotalModuleOfUI.Null)
        {
            return;
        }
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Ongoing)//GetState != Ongoing
        {
            return;
        }

        // Called in this order each frame. In the frame the key goes down Input.GetKey is also
        // true, so the hold step runs right after a successful press and re-checks the ability in
        // the same frame.
        if (MyActiveAbility && RelativePlayer.PlayerTotalActPermitState == Player.PlayerTotalActPermit.Free)
        {
            KeyAction_PressSkillKey();
            KeyAction_SkillKeyKeepDown();
            KeyAction_SkillKeyUp();
        }
    }

    /// <summary>
    /// Ignores the key-down when there is no ability or a press is already active.
    /// </summary>
    protected void KeyAction_PressSkillKey()
    {
        if (Input.GetKeyDown(MyBodyESkillKeyCode))
        {
            //检测是否有主动技能
            if (!MyActiveAbility)
            {
                return;
            }
            
            //检测是否已经摁着技能键
            if (IsSkillKeyDown)
            {
                return;
            }

            KeyFunc_PressSkillKey();
        }
    }

    /// <summary>
    /// The hold step does not require an earlier successful press. If the ability becomes usable
    /// while the key is held, IsSkillKeyDown turns true from here.
    /// </summary>
    protected void KeyAction_SkillKeyKeepDown()
    {
        if (Input.GetKey(MyBodyESkillKeyCode))
        {
            if (!MyActiveAbility)
            {
                return;
            }

            KeyFunc_SkillKeyKeepDown();
        }
    }

    protected void KeyAction_SkillKeyUp()
    {
        if (Input.GetKeyUp(MyBodyESkillKeyCode))
        {
            if (!MyActiveAbility)
            {
                return;
            }

            // A key-up with no accepted press or hold, or after SuspendMyActiveAbility already ran
            // the key-up logic, is dropped.
            if (!IsSkillKeyDown)
            {
                return;
            }

            KeyFunc_SkillKeyUp();
        }
    }

    //由于Key_PressSkillKey和Key_PressDown的情况下容易发生bug，因此分开重新写key方法，并额外整合出“单按一下执行技能”的新方法
    protected void KeyFunc_PressSkillKey()
    {
        //瞬时技能（单击释放）和组合持续技能（当AAB为普通时可持续按住释放）先尝试执行技能
        MyActiveAbility.CheckAAbExeCondition();

        //若尝试不成功则提示技能不可用并终止执行
        if (!MyActiveAbility.CanReleaseSkill)
        {
            if (RelativePlayer)
            {
                UIManager.ToggleSkillDisAnimTip(TypeOfEquipment);
            }

            return;
        }

        //开始尝试: 如果可以释放技能，则首先开启技能执行标志，然后根据技能执行方式执行当前技能
        IsSkillKeyDown = true;
        SuspendedFlagInSkillKeyDown = false;

        switch (ReleaseSkillActType)
        {
            case BasicBEActiveAb.TypeOfReleaseSkillAct.OnceRelease: //瞬发类
                ReadyToReleaseSkill();
                break;
            case BasicBEActiveAb.TypeOfReleaseSkillAct.ComfirmReleaseOnKeyUp: //释放确认按键弹起类（释放类）
                KeyFunc_OnPressDownSkillKey();
                break;
            case BasicBEActiveAb.TypeOfReleaseSkillAct.EndSkillOnKeyUp: //释放结束按键弹起类（效果结束类）
                ReadyToReleaseSkill();
                break;
        }
    }

    /// <summary>
    /// Re-checks every held frame, so the ability turning unusable stops the HUD updates.
    /// OnceRelease does nothing further while held.
    /// </summary>
    protected void KeyFunc_SkillKeyKeepDown()
    {
        MyActiveAbility.CheckAAbExeCondition();

        //在持续按住状态中，如果当前技能不再可执行或者设置了suspendedflag，则终止按下down导致的后续技能执行
        if (!MyActiveAbility.CanReleaseSkill)
        {
            return;
        }

        if (SuspendedFlagInSkillKeyDown)
        {
            return;
        }

        //如果设置为持续按住，则将该flag开着直到松开按键
        IsSkillKeyDown = true;

        switch (ReleaseSkillActType)
        {
            case BasicBEActiveAb.TypeOfReleaseSkillAct.OnceRelease: //瞬发类(单击)
                break;
            case BasicBEActiveAb.TypeOfReleaseSkillAct.ComfirmReleaseOnKeyUp: //释放确认按键弹起类（释放类）
                //非首次摁下状态开启释放说明，在摁下状态保持的全过程内实现技能持续/公式计算显示
                KeyFunc_FromPressUntilReleaseKey();
                break;
            case BasicBEActiveAb.TypeOfReleaseSkillAct.EndSkillOnKeyUp: //释放结束按键弹起类（效果结束类）
                KeyFunc_FromPressUntilReleaseKey();
                break;
        }
    }

    /// <summary>
    /// Clears IsSkillKeyDown first for every type. The confirm type closes its HUD, re-checks, and
    /// releases only if still allowed and not suspended. The end-on-key-up type ends the skill only
    /// while it is InReleasing.
    /// </summary>
    protected void KeyFunc_SkillKeyUp()
    {
        //只要按键抬起则关闭技能未释放的按键确认释放（已经完成释放不会关闭）
        //自动关闭KeyDown & 关闭HUD显示（HUD_Tip不是在key_down状态显示范畴内的显示. 对于EndSkill类型如果尝试关闭则无效）
        IsSkillKeyDown = false;

        switch (ReleaseSkillActType)
        {
            case BasicBEActiveAb.TypeOfReleaseSkillAct.OnceRelease: //瞬发类(单击)
                break;
            case BasicBEActiveAb.TypeOfReleaseSkillAct.ComfirmReleaseOnKeyUp: //释放确认按键弹起类（释放类）
                MyActiveAbility.CloseSkillHUD();

                //尝试开始执行，如果没有被SuspenedFlag挡住就正式进入技能释放（正式放行）
                MyActiveAbility.CheckAAbExeCondition();
                if (MyActiveAbility.CanReleaseSkill && !SuspendedFlagInSkillKeyDown)
                {
                    ReadyToReleaseSkill();
                }
                break;
            case BasicBEActiveAb.TypeOfReleaseSkillAct.EndSkillOnKeyUp: //释放结束按键弹起类（效果结束类）
                //只要KeyUp了后面立马检测当前状态，如果在释放中则关闭（可以为在结束状态也可以为在结束状态运行完毕里）
                if (MyActiveAbility.SkillReleaseState == BasicBEActiveAb.StateOfSkillRelease.InReleasing)
                {
                    MyActiveAbility.EnterSkillEndByOutside();
                }
                break;
        }
    }

    /// <summary>
    /// 执行准备（待执行状态，等待时触发 ExeInSettingTime 关键特效起始时间点执行） 
    /// </summary>
    public virtual void ReadyToReleaseSkill()
    {
        if (MyActiveAbility == null)
        {
            return;
        }

        MyActiveAbility.ReadyToExeAAb();
    }

    protected virtual void KeyFunc_OnPressDownSkillKey()
    {
        //这里制造当摁下技能执行按键时的系列表现(与具体技能挂钩启动) 如果设置关闭后续执行则关闭尝试执行
        MyActiveAbility.ShowSkillHUD();
    }

    protected virtual void KeyFunc_FromPressUntilReleaseKey()
    {
        //这里制造从摁下到松开技能执行按键过程中的系列表现(与具体技能挂钩启动)
        MyActiveAbility.UpdateSkillHUD();
    }

    /// <summary>
    /// 存在于技能动画中播放特定的bodyEq动画（先播放bodyEq动画）
    /// </summary>
    public void PlayBodyTargetStateAnim(string stateName, float process)
    {
        EquipmentAnim.Play(stateName, 0, process);
    }

    /// <summary>
    /// 播放独立部件的工作动画
    /// </summary>
    public void IndiePartPlayWorkStateAnim(string stateName)
    {
        if (IndiePartObj == null)
        {
            return;
        }

        IndiePartObj.ExecuteWorkByAnim(stateName);
    }

    public void RecoverBodyAnimStateToIdle()
    {
        EquipmentAnim.Play(IdleAnimSName, 0, 0);
    }

    public void RecoverBodyAnimStateToSwitchedIdle()
    {
        EquipmentAnim.Play(SwitchedIdleAnimSName, 0, 0);
    }

    public void RecoverIndiePAnimStateToIdle()
    {
        if (IndiePartObj == null)
        {
            return;
        }
    }

    /// <summary>
    /// Restarts whichever of the two idle states is current from frame 0. Any other state is left
    /// alone.
    /// </summary>
    public void ResetIdleStateByCurIdleState()
    {
        if (AnimStateInfo.IsName(IdleAnimSName))
        {
            RecoverBodyAnimStateToIdle();
        }
        else if (AnimStateInfo.IsName(SwitchedIdleAnimSName))
        {
            RecoverBodyAnimStateToSwitchedIdle();
        }
    }

    /// <summary>
    /// Must be run as a coroutine. Armor drives the engine's animator and Engine drives the
    /// armor's; any other type reuses whatever m_targetAnimator already held.
    /// </summary>
    public IEnumerator SyncIdleStateWithAnotherBE()
    {//基于"锁定状态"变量(成分名为“EnterLocked”,其父状态命名为"SwitchedState") 做出对换身体时的动画同步

        m_targetCName = "EnterLocked";
        m_targetAnimBool = true;
        switch (TypeOfEquipment)
        {
            case EquipmentType.Armor:
                m_targetAnimator = RelativePlayer.m_EngineAnim;
                break;
            case EquipmentType.Engine:
                m_targetAnimator = RelativePlayer.m_ArmorAnim;
                break;
        }

        // The first null wait delays the bool by one frame. Both animators then get EnterLocked
        // true together, and one frame later false, so the true lasts a single frame and both
        // leave the locked state in step.
        yield return null;

        //用等下一帧来千万确保Script中的boolTrue能够被真正执行并切换到对应state中
        EquipmentAnim.SetBool(m_targetCName, m_targetAnimBool);
        m_targetAnimator.SetBool(m_targetCName, m_targetAnimBool);

        yield return null;

        //转入到具体锁定状态所在父级的运动中后立马成分false,强制离开该状态
        EquipmentAnim.SetBool(m_targetCName, !m_targetAnimBool);
        m_targetAnimator.SetBool(m_targetCName, !m_targetAnimBool);
    }

    public void SetTargetAnimBool(string name, bool toggle)
    {
        EquipmentAnim.SetBool(name, toggle);
    }

    public void SetIndiePartTargetAnimBool(string name, bool toggle)
    {
        if (IndiePartObj == null)
        {
            return;
        }

        IndiePartObj.MyAnimator.SetBool(name, toggle);
    }

    public void SetTargetAnimTrigger(string name)
    {
        EquipmentAnim.SetTrigger(name);
    }

    public void SetIndiePartTargetAnimTrigger(string name)
    {
        if (IndiePartObj == null)
        {
            return;
        }

        IndiePartObj.MyAnimator.SetTrigger(name);
    }

    public void ResetTargetAnimTrigger(string name)
    {
        EquipmentAnim.ResetTrigger(name);
    }

    /// <summary>
    /// If the key is held, the suspend flag is set before running the key-up logic. A confirm-type
    /// skill then closes its HUD without releasing, an end-on-key-up skill in progress is ended,
    /// and the later real key-up is ignored because IsSkillKeyDown is already false.
    /// </summary>
    public void SuspendMyActiveAbility()
    {
        if (IsSkillKeyDown)
        {
            SuspendedFlagInSkillKeyDown = true;
            KeyFunc_SkillKeyUp();
        }

        if (MyActiveAbility)
        {
            MyActiveAbility.SuspendAbility();
        }
    }

    public void CheckAAbExeCondition()
    {
        if (MyActiveAbility)
        {
            MyActiveAbility.CheckAAbExeCondition();
        }
    }

    /// <summary>
    /// 封禁技能释放权限(传入调用的gameobj添加到LimitList中，以后有gameobj每访问一次都有一个gameobj添加到LimitList中)
    /// </summary>
    public virtual void BanSkillReleaseByGo(GameObject go)
    {
        CanReleaseSkillByGo = false;
        LimitSkillReleaseGoList.Add(go);
    }

    /// <summary>
    /// 释放技能释放权限(传入调用的gameobj,与LimitGoList进行匹配,匹配成功则删除)
    /// </summary>
    public virtual void RecoverSkillReleaseByGo(GameObject go)
    {
        if (LimitSkillReleaseGoList.Contains(go))
        {
            LimitSkillReleaseGoList.Remove(go);
        }

        if (LimitSkillReleaseGoList.Count == 0)
        {
            CanReleaseSkillByGo = true;
        }
        else
        {
            CanReleaseSkillByGo = false;
        }
    }

    /// <summary>
    /// 所有发射弹幕属性的更新.
    /// </summary>
    protected void UpdateProAllProp()
    {
        UpdateProDmg();
        UpdateProSpd();
        UpdateProLifeTime();
        UpdateProCritChance();
        UpdateProHitForceV();
        UpdateProHitTime();

        RecoverPropRateByAAb();
    }

    /// <summary>
    /// 从当前AAbLvAct获取影响技能释放的系列增减倍率/效果.
    /// </summary>
    public void GetPropRateFromAAbAct(AbActBodyEqLaunchPro act)
    {
        DmgRateByAAb = act.DmgRateByAAb;
        ProSpdRateByAAb = act.ProSpdRateByAAb;
        CritChanceByAAb = act.CritChanceByAAb;
        HitBackRateByAAb = act.HitBackRateByAAb;
    }

    protected void RecoverPropRateByAAb()
    {
        DmgRateByAAb = 1;
        ProSpdRateByAAb = 1;
        CritChanceByAAb = 0;
        HitBackRateByAAb = 1;
    }

    /// <summary>
    /// Example: OriProDmg 10, GlobalDamageRate 1.5, DmgRateByAAb 1.2 gives 18, which is kept unless
    /// it falls outside DamageValueLowerLim..DamageValueUpperLim.
    /// </summary>
    protected void UpdateProDmg()
    {
        tempProDmg = Mathf.RoundToInt(OriProDmg * RelativePlayer.GlobalDamageRate * DmgRateByAAb);

        if (tempProDmg > RelativePlayer.DamageValueUpperLim)
        {
            CurProDmg = RelativePlayer.DamageValueUpperLim;
        }
        else if (tempProDmg < RelativePlayer.DamageValueLowerLim)
        {
            CurProDmg = RelativePlayer.DamageValueLowerLim;
        }
        else
        {
            CurProDmg = tempProDmg;
        }
    }

    protected void UpdateProSpd()
    {
        tempProSpd = OriProSpd * RelativePlayer.GlobalProSpdRate * ProSpdRateByAAb;

        if (tempProSpd > RelativePlayer.ProSpdUpperLim)
        {
            CurProSpd = RelativePlayer.ProSpdUpperLim;
        }
        else if (tempProSpd < RelativePlayer.ProSpdLowerLim)
        {
            CurProSpd = RelativePlayer.ProSpdLowerLim;
        }
        else
        {
            CurProSpd = tempProSpd;
        }
    }

    /// <summary>
    /// Lifetime is taken as is, with no player or ability scaling and no clamp.
    /// </summary>
    protected void UpdateProLifeTime()
    {
        CurProLifeTime = OriProLifeTime;
    }

    protected void UpdateProCritChance()
    {
        // Crit chance adds rather than multiplies: 0.1 base + 0.05 global + 0.1 ability gives 0.25
        // before clamping to the player's crit limits.
        tempProCritChance = OriProCritChance + RelativePlayer.GlobalCritChanceDeltaValue + CritChanceByAAb;

        if (tempProCritChance > RelativePlayer.CritChanceUpperLim)
        {
            CurProCritChance = RelativePlayer.CritChanceUpperLim;
        }
        else if (tempProCritChance < RelativePlayer.CritChanceLowerLim)
        {
            CurProCritChance = RelativePlayer.CritChanceLowerLim;
        }
        else
        {
            CurProCritChance = tempProCritChance;
        }
    }

    /// <summary>
    /// Knockback force and knockback time (next method) both scale with HitBackRateByAAb.
    /// </summary>
    protected void UpdateProHitForceV()
    {
        tempProHitForceV = OriProHitForceV * RelativePlayer.GlobalHitForceRate * HitBackRateByAAb;

        if (tempProHitForceV > RelativePlayer.HitForceUpperLim)
        {
            CurProHitForceV = RelativePlayer.HitForceUpperLim;
        }
        else if (tempProHitForceV < RelativePlayer.HitForceLowerLim)
        {
            CurProHitForceV = RelativePlayer.HitForceLowerLim;
        }
        else
        {
            CurProHitForceV = tempProHitForceV;
        }
    }

    protected void UpdateProHitTime()
    {
        tempProHitTime = OriProHitTime * RelativePlayer.GlobalHitTimeRate * HitBackRateByAAb;

        if (tempProHitTime > RelativePlayer.HitTimeUpperLim)
        {
            CurProHitTime = RelativePlayer.HitTimeUpperLim;
        }
        else if (tempProHitTime < RelativePlayer.HitTimeLowerLim)
        {
            CurProHitTime = RelativePlayer.HitTimeLowerLim;
        }
        else
        {
            CurProHitTime = tempProHitTime;
        }
    }

    /// <summary>
    /// 矫正子弹方向向量(传入目标方向，计算得出相应偏转量,最终pro跟着偏转)
    /// </summary>
    public void GeneralCorrectProVec(BasicProjectile pro, Vector3 vec)
    {
        //计算夹角，由叉乘判断正负
        float offsetAngle2 = Vector3.Angle(pro.transform.right, vec);

        if (Vector3.Cross(pro.transform.right, vec).z > 0)
        {
            pro.transform.rotation = Quaternion.Euler(new Vector3(0, 0, pro.transform.eulerAngles.z + offsetAngle2));
        }
        else
        {
            pro.transform.rotation = Quaternion.Euler(new Vector3(0, 0, pro.transform.eulerAngles.z - offsetAngle2));
        }
    }

    /// <summary>
    /// 普通瞄准矫正算法（在绝大部分不多段/不停顿产出的子弹/无特殊需求的情况下采用）
    /// 基于monsterobj和heroobj包含基础攻击发射和pro（主要攻击发射）产出子弹共通
    /// </summary>
    public void GeneralAccuracyCheck(BasicProjectile pro, Vector3 oriVec, float offsetAngle)
    {
        if (!pro.NeedToCorrectToward)
        {
            return;
        }

        float shotAngle;

        //矫正十分接近程度内时给更稳定的概率获得几率,避免误差
        if (offsetAngle <= 1)
        {
            shotAngle = 0;
        }
        else
        {
            shotAngle = Random.Range(-offsetAngle, offsetAngle);
        }

        //将其偏移矫正向量归一化，依方向方向向量所需角度赋值，随机生成角度值。最终获得的generalVec是方向向量
        Vector3 vec = Quaternion.Euler(0, 0, shotAngle) * oriVec.normalized;

        GeneralCorrectProVec(pro, vec);
    }

    /// <summary>
    /// Stores new base values and recalculates at once, using whatever ability rates are set now;
    /// afterwards the rates are back to neutral.
    /// </summary>
    public virtual void UpdateProPropByOutside(int dmg, float spd, float lifeTime, float critChance, float hitForce, float hitTime)
    {
        OriProDmg = dmg;
        OriProSpd = spd;
        OriProLifeTime = lifeTime;
        OriProCritChance = critChance;
        OriProHitForceV = hitForce;
        OriProHitTime = hitTime;

        UpdateProAllProp();
    }

    /// <summary>
    /// The level is forwarded to the ability first, then stored in CurAAbLevel even when there is
    /// no ability.
    /// </summary>
    public virtual void UpdateAAbLvByStrength(BasicBEActiveAb.LevelOfAAb lv)
    {
        if (MyActiveAbility)
        {
            MyActiveAbility.UpdateAAbLvByAAbStrength(lv);
        }
        CurAAbLevel = lv;
    }

    /// <summary>
    /// Each flash and visibility override below runs the base effect first and then mirrors it on
    /// the independent part's SpriteCR when a part exists.
    /// </summary>
    public override void ColorFlashOnHited()
    {
        base.ColorFlashOnHited();
        if (IndiePartObj)
        {
            IndiePartObj.SpriteCR.Z_StartFlashColorByHitted();
        }
    }

    public override void ToggleShutdownFlash(bool toggle)
    {
        base.ToggleShutdownFlash(toggle);

        if (IndiePartObj)
        {
            if (toggle)
            {
                IndiePartObj.SpriteCR.Z_StartContinueShutDownFlash();
            }
            else
            {
                IndiePartObj.SpriteCR.Z_StopShutDownFlash();
            }
        }
    }

    public override void ToggleUnstoppableFlash(bool toggle)
    {
        base.ToggleUnstoppableFlash(toggle);

        if (IndiePartObj)
        {
            if (toggle)
            {
                IndiePartObj.SpriteCR.Z_StartUnstoppableOLFlash();
            }
            else
            {
                IndiePartObj.SpriteCR.Z_StopUnstoppableOLFlash();
            }
        }
    }

    public override void StartPureColorKeepFlash(Color c)
    {
        base.StartPureColorKeepFlash(c);

        if (IndiePartObj)
        {
            IndiePartObj.SpriteCR.Z_StartKeepPureColorFlashing(c);
        }
    }

    public override void StopPureColorKeepFlash()
    {
        base.StopPureColorKeepFlash();

        if (IndiePartObj)
        {
            IndiePartObj.SpriteCR.Z_StopPureColorFlashing();
        }
    }

    /// <summary>
    /// The second TurnAlpha argument is the fade time; 0 applies the alpha at once, while the timed
    /// overloads fade over time.
    /// </summary>
    public override void ShowEquip()
    {
        base.ShowEquip();

        if (IndiePartObj)
        {
            IndiePartObj.TurnAlpha(1, 0);
        }
    }

    public override void HideEquip()
    {
        base.HideEquip();

        if (IndiePartObj)
        {
            IndiePartObj.TurnAlpha(0, 0);
        }
    }

    public override void ShowEquip(float time)
    {
        base.ShowEquip(time);
        if (IndiePartObj)
        {
            IndiePartObj.TurnAlpha(1, time);
        }
    }

    public override void HideEquip(float time)
    {
        base.HideEquip(time);
        if (IndiePartObj)
        {
            IndiePartObj.TurnAlpha(0, time);
        }
    }

    public virtual void TriggerIndePartFireFunc()
    {
        if (IndiePartObj)
        {
            IndiePartObj.TriggerWorkAnimByWeaponAtk();
        }
    }

    /// <summary>
    /// The part is hidden whatever actionType is passed.
    /// </summary>
    public override void BeHidden(int actionType)
    {
        base.BeHidden(actionType);

        //现在采用一律SetFalse的操作
        if (IndiePartObj)
        {
            IndiePartObj.ToggleShow(false);
        }
    }

    /// <summary>
    /// Both sort-order overrides put the independent part one order above the given value so it
    /// draws over the body sprite.
    /// </summary>
    public override void UpdateSpriteRenderSort(int orderinlayer)
    {
        base.UpdateSpriteRenderSort(orderinlayer);

        if (IndiePartObj)
        {
            IndiePartObj.MySpriteRenderer.sortingOrder = orderinlayer + 1;
        }
    }

    public override void UpdateERenderSort(int baseSpriteSort)
    {
        base.UpdateERenderSort(baseSpriteSort);

        if (IndiePartObj)
        {
            IndiePartObj.MySpriteRenderer.sortingOrder = baseSpriteSort + 1;
        }
    }
}
