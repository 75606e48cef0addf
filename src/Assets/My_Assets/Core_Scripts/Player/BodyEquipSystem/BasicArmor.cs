/*
 * Armor equipment that holds shield and structure stats and routes damage and healing into the
 * wearing player's shield and structure values. A data row supplies base maxima and the shield
 * damage-void rate. On equip those maxima are scaled by the player's global rates, clamped and
 * pushed to the player. Hurt first applies the player's damage-void rate, then the armor's shield
 * rate for shield hits, and spills shield overflow into structure. Healing past the structure
 * maximum spills into shield. The armor mirrors structure in currentStructV and caches fill ratios
 * for the UI.
 */
using System.Globalization;
using UnityEngine;

public class BasicArmor : BodyEquipment
{
    [HideInInspector]
    public float MyShieldDmgVoidRate;
    [HideInInspector]
    public int OriMaxShieldValue;
    [HideInInspector]
    public int OriMaxStructValue;


    //【SO中设置的上下限】
    #region-最大护盾值比例与范围-
    [HideInInspector]
    public int MaxShieldVUpperLim = 5000;

    [HideInInspector]
    public int MaxStructVUpperLim = 5000;

    /// <summary>
    /// Lower clamps for the scaled maxima; the shield floor of 1 keeps CurMaxShieldV above zero
    /// once UpdateMaxShieldV has run, so the ratio in OnShieldVChanged has a nonzero divisor.
    /// </summary>
    [HideInInspector]
    public int MaxShieldVLowerLim = 1;

    [HideInInspector]
    public int MaxStructVLowerLim = 50;
    #endregion
    //【SO中设置的上下限】


    [HideInInspector]
    public int currentShieldV;
    /// <summary>
    /// Armor-side copy of structure, refreshed on every struct hurt, heal or set and on unload, so
    /// PackageDataForUI can report it while the armor is not worn.
    /// </summary>
    [HideInInspector]
    public int currentStructV;


    /// <summary>
    /// Fill ratios (current / current max) recomputed by OnShieldVChanged and OnStructVChanged;
    /// InitData starts them at empty shield and full structure.
    /// </summary>
    [HideInInspector]
    public float ShieldValueRate;
    [HideInInspector]
    public float StructValueRate;


    /// <summary>
    /// Unclamped intermediates of the Update* methods, overwritten on each call.
    /// </summary>
    protected float tempDmgVoidRate;
    protected int tempMaxShieldV;
    protected int tempMaxStructV;

    //【计算用】
    [HideInInspector]
    public float CurDmgVoidRate;
    /// <summary>
    /// Clamped results that are pushed to RelativePlayer as its maxima.
    /// </summary>
    [HideInInspector]
    public int CurMaxShieldV;
    [HideInInspector]
    public int CurMaxStructV;

    [HideInInspector]
    public MachineLabUI.ArmorDataForUI ADataForUI;

    /// <summary>
    /// Resets the structure maximum to the unscaled base, so any global scaling is lost until
    /// UpdateMaxStructV runs again on equip.
    /// </summary>
    protected override void OnSpawned()
    {
        base.OnSpawned();

        TypeOfEquipment = Equipment.EquipmentType.Armor;
        MyBodyESkillKeyCode = ArmorSkillKeyCode;

        CurMaxStructV = OriMaxStructValue;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();

        CurMaxStructV = OriMaxStructValue;
    }

    protected override void InitData(string[] data)
    {
        base.InitData(data);
        // Columns 12 to 14 hold shield max, structure max and shield void rate; a malformed entry
        // makes Parse throw. The float uses the invariant culture so a value such as 0.25 reads
        // the same under any locale.
        OriMaxShieldValue = int.Parse(data[12]);
        OriMaxStructValue = int.Parse(data[13]);
        MyShieldDmgVoidRate = float.Parse(data[14], CultureInfo.InvariantCulture);

        // Structure starts full and the armor's own void rate at zero; shield is not stored here,
        // only its maximum.
        currentStructV = OriMaxStructValue;

        CurDmgVoidRate = 0f;

        ShieldValueRate = 0f;
        StructValueRate = 1f;

        CurMaxShieldV = OriMaxShieldValue;
        CurMaxStructV = OriMaxStructValue;
    }

    protected override void InitDescript(string[] Data)
    {
        base.InitDescript(Data);

    }

    //【更新全局数据】
    //{
    public void UpdateDmgVoidRate()
    {
        // Takes the avatar's global delta as the whole rate and clamps it to the avatar's limits,
        // e.g. delta 0.9 with upper limit 0.8 gives 0.8. The result replaces the player's
        // CurDamageVoidRate, which both Hurt and CheckDmgCauseDeathThisTime read.
        tempDmgVoidRate = RelativeAvatar.GlobalDmgVoidDeltaValue;

        if (tempDmgVoidRate > RelativeAvatar.DmgVoidRateUpperLim)
        {
            CurDmgVoidRate = RelativeAvatar.DmgVoidRateUpperLim;
        }
        else if (tempDmgVoidRate <= RelativeAvatar.DmgVoidRateUpperLim
            && tempDmgVoidRate >= RelativeAvatar.DmgVoidRateLowerLim)
        {
            CurDmgVoidRate = tempDmgVoidRate;
        }
        else
        {
            CurDmgVoidRate = RelativeAvatar.DmgVoidRateLowerLim;
        }

        RelativePlayer.CurDamageVoidRate = CurDmgVoidRate;
    }

    public void UpdateMaxShieldV()
    {
        // The cast truncates toward zero: base 100 at rate 0.333 gives 33, then the value is
        // clamped to the range 1 to 5000.
        tempMaxShieldV = (int)(OriMaxShieldValue * RelativePlayer.GlobalMaxShieldVRate);

        if (tempMaxShieldV > MaxShieldVUpperLim)
        {
            CurMaxShieldV = MaxShieldVUpperLim;
        }
        else if (tempMaxShieldV < MaxShieldVLowerLim)
        {
            CurMaxShieldV = MaxShieldVLowerLim;
        }
        else
        {
            CurMaxShieldV = tempMaxShieldV;
        }

        // Only the armor currently worn writes the player's maximum. A shield above the new max is
        // trimmed by unloading the excess: shield 180, new max 150, unloads 30.
        if (RelativePlayer.ArmorMode == this)
        {
            RelativePlayer.MaxShieldValue = CurMaxShieldV;

            //如果大于上限，溢出的护盾量需要处理
            if (RelativePlayer.ShieldValue > CurMaxShieldV)
            {
                int deltaV = RelativePlayer.ShieldValue - CurMaxShieldV;
                RelativePlayer.UnloadShield(deltaV);
            }

            MachineLabUI.Instance.UpdateShieldBar();
        }
    }

    public void UpdateMaxStructV()
    {
        // Unlike the shield version this always writes the player's maximum, clamps StructValue
        // directly instead of unloading, and fires the structure-linked triggers after clamping.
        tempMaxStructV = (int)(OriMaxStructValue * RelativePlayer.GlobalMaxStructVRate);

        if (tempMaxStructV > MaxStructVUpperLim)
        {
            CurMaxStructV = MaxStructVUpperLim;
        }
        else if (tempMaxStructV < MaxStructVLowerLim)
        {
            CurMaxStructV = MaxStructVLowerLim;
        }
        else
        {
            CurMaxStructV = tempMaxStructV;
        }

        RelativePlayer.MaxStructValue = CurMaxStructV;

        //如果大于上限，溢出的结构值需要处理
        if (RelativePlayer.StructValue > CurMaxStructV)
        {
            RelativePlayer.StructValue = CurMaxStructV;
            RelativePlayer.TriggerLTWPAbByStructV();
        }

        MachineLabUI.Instance.UpdateStructBar();
    }

    //}

    //【安装】
    public override void OnBeEquiped(Equipment.TypeOfEquipInstall actType)
    {
        base.OnBeEquiped(actType);

        //【玩家应用护甲】
        transform.parent = RelativePlayer.gameObject.transform.Find("ArmorPos");
        transform.localPosition = Vector3.zero;

        ShowSpriteAndInitAnim();

        // Must be set before UpdateMaxShieldV below, which only writes the player's maximum shield
        // when ArmorMode is this armor.
        RelativePlayer.ArmorMode = this;

        RelativePlayer.CalculateMoveSpeedPunishment();

        TotalState = Equipment.EquipmentState.Active;

        //【如果不在主菜单】
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Initialization)
        {
            //【立即执行初始化动作】
            SpecialInitAction();
            // The special init and idle-sync coroutine run only outside the Initialization game
            // state.
            StartCoroutine(SyncIdleStateWithAnotherBE());
        }

        //途：［5 修改当前生命值相关属性］
        UpdateMaxShieldV();
        // Maxima are set first so that UpdatePropByArmor and the HP-rate and UI refresh that
        // follow see the scaled values.
        UpdateMaxStructV();

        //【更新玩家当前属性】
        RelativePlayer.UpdatePropByArmor(this);

        UpdateDmgVoidRate();

        //【刷新UI显示的相关数值】
        RelativePlayer.CalculateHPRate();

        MachineLabUI.Instance.OnEquipComplete(this,actType);
    }
    //【拆卸】
    public override void OnBeUnloaded(Equipment.TypeOfEquipInstall actType)
    {
        // Stores the player's remaining structure on the armor before detaching; the player's
        // shield maximum is then set to 1, not 0.
        UnLoadArmor(RelativePlayer.StructValue);
        RelativePlayer.MaxShieldValue = 1;

        base.OnBeUnloaded(actType);

        SpecialUnloadAction();

        //【将当前安装部件隐藏】
        BeHidden(2);

        RelativePlayer.CalculateMoveSpeedPunishment();

        MachineLabUI.Instance.OnUnloadComplete(this, actType);
    }



    public override void ShowSpriteAndInitAnim()
    {
        base.ShowSpriteAndInitAnim();

        // Registers this armor's animator on the player and binds the sprite's animation events
        // back to this armor.
        RelativePlayer.m_ArmorAnim = EquipmentAnim;
        MySprite.GetComponent<BodyEquipAnimEvent>().InitAnimEvent(this);

        EquipmentAnim.SetBool("EnterLocked", false);
    }

    public override void UpdateERenderSort(int baseSpriteSort)
    {
        base.UpdateERenderSort(baseSpriteSort);

        // Draws one layer above the player's base sprite; if no base sprite exists it keeps
        // whatever the base class set.
        if (RelativePlayer.BaseSprite == null)
        {
            return;
        }

        MySpriteRender.sortingOrder = RelativePlayer.BaseSprite.sortingOrder + 1;
    }

    /// <summary>
    /// Predicts lethality without changing any value. Example: 100 Normal damage, player rate 0.2
    /// gives 80, shield rate 0.25 gives 60; shield 40 leaves overflow 20, and structure 20 drops to
    /// 0, so it returns true. With shield present an OnlyShield hit matches no case and returns
    /// false.
    /// </summary>
    public virtual bool CheckDmgCauseDeathThisTime(BasicAvatar.TypeOfDmgOrHeal dmgVType,int dmgV)
    {
        //伤害致死判断用
        bool willCauseDeath = false;

        //【伤害抗性计算】
        int realDmgV = Mathf.RoundToInt(dmgV * (1f - RelativePlayer.CurDamageVoidRate));

        //【护盾】
        if (RelativePlayer.ShieldValue > 0)
        {
            switch (dmgVType)
            {
                //【普通伤害】
                case BasicAvatar.TypeOfDmgOrHeal.Normal:
                    realDmgV = Mathf.RoundToInt(realDmgV * (1f - MyShieldDmgVoidRate));

                    //【判断伤害致死】
                    if (RelativePlayer.ShieldValue - realDmgV < 0)
                    {
                        int overflowV = realDmgV - RelativePlayer.ShieldValue;
                        if (RelativePlayer.StructValue - overflowV <= 0)
                        {
                            willCauseDeath = true;
                        }
                    }
                    break;
                //【直接伤害结构】
                case BasicAvatar.TypeOfDmgOrHeal.OnlyStruct:

                    //【判断伤害致死】
                    if (RelativePlayer.StructValue - realDmgV <= 0)
                    {
                        willCauseDeath = true;
                    }
                    break;
            }
        }
        else
        {
            //【判断伤害致死】
            if (RelativePlayer.StructValue - realDmgV <= 0)
            {
                willCauseDeath = true;
            }
        }

        return willCauseDeath;
    }

    //【角色受伤】
    #region-角色受伤函数群-
    public virtual void Hurt<T>(T sourceObj, BasicAvatar.TypeOfDmgOrHeal dmgVType,int damage)
    {
        // The flag sent to OnDamageEffect stays true only when the shield still holds above zero
        // after a Normal hit, or for OnlyShield hits; any hit that reaches structure clears it.
        int realDmgV = damage;

        //伤害致死判断用
        bool willCauseDeath = true;

        //【伤害抗性计算】
        realDmgV = Mathf.RoundToInt(damage * (1f - RelativePlayer.CurDamageVoidRate));

        //【护盾】
        if (RelativePlayer.ShieldValue > 0)
        {
            switch (dmgVType)
            {
                //【普通伤害】
                case (BasicAvatar.TypeOfDmgOrHeal.Normal):

                    //【护盾的伤害抗性计算】
                    realDmgV = Mathf.RoundToInt(realDmgV * (1f - MyShieldDmgVoidRate));

                    NormalShieldHurt<T>(sourceObj, realDmgV);
                    if (RelativePlayer.ShieldValue <= 0)
                    {
                        willCauseDeath = false;
                    }
                    break;
                //【直接伤害护盾】
                case (BasicAvatar.TypeOfDmgOrHeal.OnlyShield):

                    //【护盾的伤害抗性计算】
                    realDmgV = Mathf.RoundToInt(realDmgV * (1f - MyShieldDmgVoidRate));

                    PureShieldHurt<T>(sourceObj, realDmgV);
                    break;
                //【直接伤害结构】
                case (BasicAvatar.TypeOfDmgOrHeal.OnlyStruct):
                    willCauseDeath = false;
                    StructHurt<T>(sourceObj, realDmgV);
                    break;
            }
        }
        else
        {
            // With no shield every type, OnlyShield included, goes to structure at the
            // player-resisted amount without the shield rate.
            willCauseDeath = false;
            StructHurt<T>(sourceObj, realDmgV);
        }

        //【检查是否有绑定自身受击的PAb】
        RelativePlayer.TriggerLTWPAbByShieldNum();

        MachineLabUI.Instance.UpdateAllPropertyBar();

        UIManager.OnDamageEffect(willCauseDeath);
    }


    /// <summary>
    /// Example: shield 40, damage 60 empties the shield, sends 20 to StructHurt first, then reports
    /// 40 absorbed to the shield-hurt trigger. Mass and move-speed penalty are recalculated after
    /// each shield change.
    /// </summary>
    protected virtual void NormalShieldHurt<T>(T sourceObj,int damageV)
    {
        //【护盾值足够抵挡伤害】
        if (RelativePlayer.ShieldValue - damageV >= 0)
        {
            RelativePlayer.ShieldValue = RelativePlayer.ShieldValue - damageV;

            //【更新数值】
            RelativePlayer.CalculateTotalMass();
            RelativePlayer.CalculateMoveSpeedPunishment();
            OnShieldHurt();

            //【受击触发器】
            RelativePlayer.TriggerOnShieldHurtPAb<T>(sourceObj, BasicAvatar.TypeOfDmgOrHeal.OnlyShield, damageV);
        }
        //【护盾值不够抵挡】
        else
        {
            //【剥夺】
            /////////计算还伤害多少
            int realDmgV = damageV - RelativePlayer.ShieldValue;

            ////////清空护盾值
            RelativePlayer.ShieldValue = 0;
            RelativePlayer.CalculateTotalMass();
            RelativePlayer.CalculateMoveSpeedPunishment();

            OnShieldHurt();

            //【溢出伤害交给结构】
            StructHurt(sourceObj, realDmgV);

            //【受击触发器】
            RelativePlayer.TriggerOnShieldHurtPAb<T>(sourceObj, BasicAvatar.TypeOfDmgOrHeal.OnlyShield, damageV - realDmgV);
        }
        RelativePlayer.CalculateHPRate();
    }

    /// <summary>
    /// Never touches structure: damage beyond the remaining shield is dropped and the trigger gets
    /// only the absorbed amount. With shield already at 0 only the HP rate is refreshed.
    /// </summary>
    public virtual void PureShieldHurt<T>(T sourceObj, int damageV)
    {
        //【扣除上限】
        if (RelativePlayer.ShieldValue > 0)
        {
            int realDmgV = damageV;

            //【护盾值足够抵挡伤害】
            if (RelativePlayer.ShieldValue - damageV >= 0)
            {
                RelativePlayer.ShieldValue = RelativePlayer.ShieldValue - damageV;
            }
            //【护盾值不够抵挡】
            else
            {
                realDmgV = RelativePlayer.ShieldValue;
                ////////清空护盾值
                RelativePlayer.ShieldValue = 0;
            }

            //【更新数值】
            RelativePlayer.CalculateTotalMass();
            RelativePlayer.CalculateMoveSpeedPunishment();
            OnShieldHurt();

            //【受击触发器】
            RelativePlayer.TriggerOnShieldHurtPAb<T>(sourceObj, BasicAvatar.TypeOfDmgOrHeal.OnlyShield, realDmgV);
        }

        RelativePlayer.CalculateHPRate();
    }

    /// <summary>
    /// Structure must stay strictly above 0: a hit of 30 on structure 30 takes the lethal branch,
    /// which pins it at 1 and asks the deadly-damage triggers whether the player survives. If they
    /// do not, the tutorial phase fails or the player dies.
    /// </summary>
    public virtual void StructHurt<T>(T sourceObj, int damageV)
    {
        //【正常受伤】
        if (RelativePlayer.StructValue - damageV > 0)
        {
            RelativePlayer.StructValue = RelativePlayer.StructValue - damageV;

            currentStructV = RelativePlayer.StructValue;

            OnStructHurt();

            //【受击触发器】
            RelativePlayer.TriggerStructHurtPAb<T>(sourceObj, BasicAvatar.TypeOfDmgOrHeal.OnlyStruct, damageV);
        }
        else
        {
            RelativePlayer.StructValue = 1;

            bool playerCanSurvice = RelativePlayer.TriggerOnTakeDeadlyDmgPAb();
            if (playerCanSurvice == true)
            {
                OnStructHurt();
            }
            else
            {
                if (MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial)
                {
                    TutorialManager.TutorialMngIns.PlayerFailInThisPhase();
                }
                else
                {
                    RelativePlayer.Death();
                }
            }
        }

        RelativePlayer.CalculateHPRate();
    }

    /// <summary>
    /// Forces structure to 1 without damage triggers, then refreshes the ratio, HP rate,
    /// structure-linked triggers and bars.
    /// </summary>
    public void LimitStructToOne()
    {
        RelativePlayer.StructValue = 1;

        currentStructV = RelativePlayer.StructValue;

        OnStructHurt();
        RelativePlayer.CalculateHPRate();

        RelativePlayer.TriggerLTWPAbByStructV();

        MachineLabUI.Instance.UpdateAllPropertyBar();
    }
    #endregion
    //【角色受伤】

    protected virtual void OnShieldHurt()
    {
        OnShieldVChanged();
    }

    protected virtual void OnStructHurt()
    {
        OnStructVChanged();
    }


    //【角色被治疗】
    public virtual void BeHealed(BasicAvatar.TypeOfDmgOrHeal healType,int value)
    {
        // Normal healing that overflows fills structure and sends the rest to shield: max 200,
        // structure 180, heal 50 gives 20 structure and 30 shield. Battle text shows the requested
        // value for Normal but the amount actually applied for the other two types.
        int realValue = value;

        switch (healType)
        {
            //【普通治疗】
            case (BasicAvatar.TypeOfDmgOrHeal.Normal):

                //【结构值+治疗量[处于合理范围]】
                if (RelativePlayer.StructValue + value <= CurMaxStructV)
                {
                    RecoverStruct(value);
                }
                //【结构值+治疗量[大于上限就要分裂恢复】
                else
                {
                    //【从0到有】
                    if (RelativePlayer.ShieldValue == 0)
                    {
                        RelativePlayer.OnGetShieldVFromZero();
                    }

                    int surplusStructV = CurMaxStructV - RelativePlayer.StructValue;

                    RecoverStruct(surplusStructV);
                    RelativePlayer.AddShieldOnce(value - surplusStructV);

                    OnShieldHealed();
                }

                break;
            //【直接治疗护盾】
            case (BasicAvatar.TypeOfDmgOrHeal.OnlyShield):

                //【从0到有】
                if (RelativePlayer.ShieldValue == 0)
                {
                    RelativePlayer.OnGetShieldVFromZero();
                }

                realValue = RelativePlayer.AddShieldOnce(value);

                OnShieldHealed();
                break;
            //【直接治疗结构】
            case (BasicAvatar.TypeOfDmgOrHeal.OnlyStruct):


                realValue = RecoverStruct(value);
                break;
        }
        BattleInfoShowMng.BIMInstance.ShowBattleInfoText(BattleInfoShowMng.TypeOfDmgInfo.NormalHeal, realValue, this.gameObject.transform.position,true);
        RelativePlayer.CalculateHPRate();
    }

    /// <summary>
    /// Returns the amount actually applied: structure 190, max 200, value 30 sets 200 and returns
    /// 10.
    /// </summary>
    public virtual int RecoverStruct(int value)
    {
        int realValue = value;

        if (RelativePlayer.StructValue + value <= CurMaxStructV)
        {
            RelativePlayer.StructValue = RelativePlayer.StructValue + value;
        }
        else
        {
            realValue = CurMaxStructV-RelativePlayer.StructValue;
            RelativePlayer.StructValue = CurMaxStructV;
        }

        currentStructV = RelativePlayer.StructValue;

        OnStructHealed();
        RelativePlayer.CalculateHPRate();

        //【检查是否有绑定自身受击的PAb】
        RelativePlayer.TriggerLTWPAbByStructV();
        MachineLabUI.Instance.UpdateAllPropertyBar();

        return realValue;
    }


    protected virtual void OnShieldHealed()
    {
        OnShieldVChanged();
    }

    protected virtual void OnStructHealed()
    {
        OnStructVChanged();
    }


    protected virtual void OnShieldVChanged()
    {
        // Float casts keep the fraction: 50 / 200 gives 0.25 instead of integer 0.
        ShieldValueRate = (float)RelativePlayer.ShieldValue / (float)CurMaxShieldV;
    }

    protected virtual void OnStructVChanged()
    {
        StructValueRate = (float)RelativePlayer.StructValue / (float)CurMaxStructV;
    }

    public virtual void SetArmorFullStruct()
    {
        //Player Data Set
        RelativePlayer.StructValue = CurMaxStructV;

        currentStructV = CurMaxStructV;

        RelativePlayer.CalculateHPRate();

        //【检查是否有绑定自身受击的PAb】
        RelativePlayer.TriggerLTWPAbByStructV();
        MachineLabUI.Instance.UpdateAllPropertyBar();
    }

    /// <summary>
    /// Only values above the maximum are clamped; smaller values, zero included, are written as
    /// given.
    /// </summary>
    public virtual void SetArmorAssignedStruct(int assignedV)
    {
        //Player Data Set
        if (assignedV <= CurMaxStructV)
        {
            RelativePlayer.StructValue = assignedV;
            currentStructV = assignedV;
        }
        else
        {
            RelativePlayer.StructValue = CurMaxStructV;
            currentStructV = CurMaxStructV;
        }
        RelativePlayer.CalculateHPRate();

        //【检查是否有绑定自身受击的PAb】
        RelativePlayer.TriggerLTWPAbByStructV();
        MachineLabUI.Instance.UpdateAllPropertyBar();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected void CalculateVDRate()
    {
    }

    //【拆除该护甲】
    public virtual void UnLoadArmor(int remainStructV)
    {
        currentStructV = remainStructV;
    }

    public override void ShowDetailBox()
    {
        base.ShowDetailBox();
    }

    //【将数据打包给给UI使用】
    public override void PackageDataForUI()
    {
        //复制数据
        ADataForUI.Name = EquipmentName;
        ADataForUI.Mass = Mass;
        ADataForUI.Description = StoryInfo;

        // Reports base values from the data row, not the globally scaled maxima.
        ADataForUI.VoidDamageRate = MyShieldDmgVoidRate;
        ADataForUI.MaxSieldValue = OriMaxShieldValue;

        ADataForUI.MaxStructValue = OriMaxStructValue;
        ADataForUI.CurrentStructValue = currentStructV;

        ADataForUI.AbilityDescription = AbilityInfo;

        ADataForUI.AbilityDescriptionUp1 = AbUpgradeInfo01;
        ADataForUI.AbilityDescriptionUp2 = AbUpgradeInfo02;

        ADataForUI.PerPointAbUpDesc = PerPointAbUpDescStr;

        //把本地改动传递到Dic里
        if (MachineLabUI.Instance.ArmorUIDataDic.ContainsKey(this.EquipmentID))
        {
            MachineLabUI.Instance.ArmorUIDataDic[this.EquipmentID] = ADataForUI;
        }
    }

}
