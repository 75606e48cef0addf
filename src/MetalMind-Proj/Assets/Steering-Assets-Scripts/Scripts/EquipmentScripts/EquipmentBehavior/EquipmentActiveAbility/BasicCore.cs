/*
 * Sets up the energy-core kind of equipment. InitData reads two extra values from columns 19 and
 * 20 of the equipment data row. When the core is equipped it is parented under the player's
 * "CorePos" anchor and registered as the player's CoreMode, and the player's move-speed penalty
 * and core-based stats are recalculated. Unloading runs these steps in reverse. PackageDataForUI
 * copies the core's name, mass, texts and the two extra values into a UI struct for the machine
 * lab screen.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 能源核心类
/// </summary>
public class BasicCore : Equipment
{
    //找能源核心和了解核心对能源产生作用的时候要看这边哦

    public BasicCore()
    {

    }

    //——————————————————————

    #region 继承的方法
    //重写信息初始化
    protected override void InitData(string[] Data)
    {
        base.InitData(Data);

        // Parsed with the invariant culture so that "1.5" reads as 1.5 whatever the machine's
        // locale is. A row shorter than 21 columns throws IndexOutOfRangeException, and
        // non-numeric text throws FormatException.
        ExtraElecMaxLim = float.Parse(Data[19], CultureInfo.InvariantCulture);
        ExtraElecRecover = float.Parse(Data[20], CultureInfo.InvariantCulture);
    }

    protected override void InitDescript(string[] Data)
    {
        base.InitDescript(Data);
    }
    #endregion

    //——————————————————————

    [HideInInspector]
    public float ExtraElecMaxLim;

    [HideInInspector]
    public float ExtraElecRecover;

    //=========================

    [Header("能源核心相关")]

    protected string m_LTWPropPAbPrePath = "Abilities/Passive/LTW/LTWPropPAb";

    protected string m_Buff01Path = "Buffs/General/Buff/LTW/GenPropInc_ElecMaxLim";
    protected string m_Buff02Path = "Buffs/General/Buff/LTW/GenPropInc_ElecRecover";

    protected override void OnSpawned()
    {
        base.OnSpawned();

        //指定类型
        TypeOfEquipment = EquipmentType.Core;
    }
    protected override void OnDespawned()
    {
        base.OnDespawned();
    }
    protected override void Start()
    {
        base.Start();
    }

    public override void OnBeEquiped(TypeOfEquipInstall actType)
    {
        base.OnBeEquiped(actType);

        BeHidden(2);

        // Transform.Find only searches the direct children of the player root for "CorePos".
        // Setting localPosition to zero then puts the core exactly on that anchor.
        transform.parent = RelativePlayer.gameObject.transform.Find("CorePos");
        transform.localPosition = Vector3.zero;

        RelativePlayer.CoreMode = this;
        TotalState = EquipmentState.Active;

        // While the game is still in its Initialization state, SpecialInitAction is not run from
        // here.
        if (MetalMindGameManager.GMInstance.GameState != MetalMindGameManager.GameTotalState.Initialization)
        {
            SpecialInitAction();
        }

        // These recalculations run after CoreMode has been set to this core.
        RelativePlayer.CalculateMoveSpeedPunishment();
        RelativePlayer.UpdatePropByCore(this);

        MachineLabUI.Instance.OnEquipComplete(this, actType);
    }

    public override void OnBeUnloaded(TypeOfEquipInstall actType)
    {
        base.OnBeUnloaded(actType);


        //退出卸载
        SpecialUnloadAction();

        // The move-speed penalty is recalculated while CoreMode still points at this core.
        // CoreMode is cleared only after that, and the electricity check runs after the clearing.
        RelativePlayer.CalculateMoveSpeedPunishment();
        RelativePlayer.CoreMode = null;
        BeHidden(2);

        RelativePlayer.CheckCurElecValue();

        MachineLabUI.Instance.OnUnloadComplete(this, actType);
    }

    public override void SpecialInitAction()
    {
        base.SpecialInitAction();

    }

    #region 特殊行为

    protected override void Update()
    {
        
        if (TotalState == EquipmentState.Locked)
        {
            return;
        }
    }
    #endregion

    public override void PackageDataForUI()
    {
        MachineLabUI.CoreDataForUI d;
        d.Name = EquipmentName;
        d.Mass = Mass;

        d.Description = StoryInfo; 

        d.ElecRecover = ExtraElecRecover;
        d.ElecLimDelta = ExtraElecMaxLim;

        d.AbilityDescription = AbilityInfo;

        CDataForUI = d;

        // The dictionary entry is overwritten only when this EquipmentID is already a key. No new
        // entry is ever added here.
        if (MachineLabUI.Instance.CoreUIDataDic.ContainsKey(EquipmentID))
        {
            MachineLabUI.Instance.CoreUIDataDic[EquipmentID] = CDataForUI;
        }
    }
    [HideInInspector]
    public MachineLabUI.CoreDataForUI CDataForUI;

}
