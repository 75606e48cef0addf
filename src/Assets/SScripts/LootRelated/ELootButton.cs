/*
 * A pooled UI button that stands for one equipment ID dropped as loot. OnSpawned resets the pooled
 * visuals. InitLootButton must run next: it binds the loot managers, records the ID and works out
 * EType from the ID's first digit. Confirming the button calls OnBeChosen, which turns the ID into
 * real gear, passes it to the machine lab, tells the loot info manager and plays the recycle
 * effect. OnBeAbandoned is the opposite outcome: it marks the slot as abandoned and gives the ID
 * back to the loot manager's drop pool. The protected Get*DataByID helpers build UI data records
 * from the game manager's equipment tables.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class ELootButton : BasicSingleButton {
    [HideInInspector]
    public int MyEquipmentID;

    [HideInInspector]
    public RectTransform ButtonRectTrans;

    [Header("LootE Box")]
    public Equipment.EquipmentType EType;

    protected Player ThePlayer;

    protected LootInfoListMng MyInfoMng;

    /// <summary>
    /// A scratch buffer that each Get*DataByID helper fills twice. The first lookup loads the stats
    /// row and the second replaces it with the description row, so each column index applies only
    /// to the lookup just before it.
    /// </summary>
    protected string[] tempEqData;

    protected MachineLabUI.WeaponDataForUI MyWeaponData;
    protected MachineLabUI.ArmorDataForUI MyArmorData;
    protected MachineLabUI.EngineDataForUI MyEngineData;
    protected MachineLabUI.CoreDataForUI MyCoreData;

    protected MachineLabUI.WeaponDataForUI ComparedWData;
    protected MachineLabUI.ArmorDataForUI ComparedAData;
    protected MachineLabUI.EngineDataForUI ComparedEData;
    protected MachineLabUI.CoreDataForUI ComparedCData;

    public MachineLabUI.WeaponDataForUI GetWeaponData {
        get { return MyWeaponData; }
    }
    public MachineLabUI.ArmorDataForUI GetArmorData {
        get { return MyArmorData; }
    }
    public MachineLabUI.EngineDataForUI GetEngineData {
        get { return MyEngineData; }
    }
    public MachineLabUI.CoreDataForUI GetCoreData {
        get { return MyCoreData; }
    }

    protected List<string> DetailInfoData = new List<string>();

    [HideInInspector]
    public bool ExistDataToCompare = false;

    [Tooltip("被弃选时的Icon")]
    public GameObject AbandonedIcon;

    [Tooltip("装备图标用Image控件")]
    public Image IconImage;

    [Tooltip("三选一用锁定图标")]
    public Image ChosenLockImg;

    public override void OnSpawned(SpawnPool pool) {
        base.OnSpawned(pool);
        AbandonedIcon.SetActive(false);
        ChosenLockImg.gameObject.SetActive(false);
        ToggleInteractPermit(true);
        // The RectTransform is cached here because every effect-spawning method copies its
        // placement from ButtonRectTrans.
        ButtonRectTrans = GetComponent<RectTransform>();
    }

    public virtual void InitLootButton(int EID) {
        MyInfoMng = LootManager.LootMngIns.LootInfoMng;
        ThePlayer = LootManager.LootMngIns.ThePlayer;
        MyEquipmentID = EID;
        string TypeID = EID.ToString();
        // The type comes from the first decimal digit of the ID. For example, 2105 gives "2",
        // which means Armor. Any other leading digit, including the '-' of a negative ID, leaves
        // EType as it was.
        switch(TypeID[0].ToString()) {
            case "1":
                EType = Equipment.EquipmentType.Weapon;
                break;
            case "2":
                EType = Equipment.EquipmentType.Armor;
                break;
            case "3":
                EType = Equipment.EquipmentType.Engine;
                break;
            case "4":
                EType = Equipment.EquipmentType.Core;
                break;
        }
        IconImage.enabled = true;
        IconImage.sprite = IconManager.GetEquipIcon(EID);
    }

    protected MachineLabUI.WeaponDataForUI GetWeaponDataByID(int EID) {
        // Stats are read by fixed column index, and numbers are parsed with int.Parse and
        // float.Parse. A cell that is not numeric throws a FormatException. InvariantCulture makes
        // "1.5" parse the same way under any system locale.
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MachineLabUI.WeaponDataForUI Wdata = new MachineLabUI.WeaponDataForUI();
        Wdata.Name = tempEqData[2];
        Wdata.Mass = int.Parse(tempEqData[4]);
        Wdata.Dmg = int.Parse(tempEqData[5]);
        Wdata.AtkSpd = float.Parse(tempEqData[6], CultureInfo.InvariantCulture);
        Wdata.HeatIncr = float.Parse(tempEqData[9], CultureInfo.InvariantCulture);
        Wdata.HeatTime = float.Parse(tempEqData[10], CultureInfo.InvariantCulture);
        Wdata.RotateSpeed = float.Parse(tempEqData[12], CultureInfo.InvariantCulture);
        Wdata.CritChance = float.Parse(tempEqData[13], CultureInfo.InvariantCulture);
        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        Wdata.Description = tempEqData[3];
        Wdata.AbilityDescription = tempEqData[4];
        return Wdata;
    }

    protected MachineLabUI.ArmorDataForUI GetArmorDataByID(int EID) {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MachineLabUI.ArmorDataForUI Adata = new MachineLabUI.ArmorDataForUI();
        Adata.Name = tempEqData[2];
        Adata.Mass = int.Parse(tempEqData[4]);
        Adata.VoidDamageRate = float.Parse(tempEqData[18], CultureInfo.InvariantCulture);
        Adata.MaxSieldValue = int.Parse(tempEqData[16]);
        Adata.MaxStructValue = int.Parse(tempEqData[17]);
        // A freshly built armor record starts with its structure at full, equal to MaxStructValue.
        Adata.CurrentStructValue = Adata.MaxStructValue;
        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        Adata.Description = tempEqData[3];
        Adata.AbilityDescription = tempEqData[4];
        Adata.AbilityDescriptionUp1 = tempEqData[5];
        Adata.AbilityDescriptionUp2 = tempEqData[6];
        Adata.PerPointAbUpDesc = tempEqData[7];
        return Adata;
    }

    protected MachineLabUI.EngineDataForUI GetEngineDataByID(int EID) {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MachineLabUI.EngineDataForUI Edata = new MachineLabUI.EngineDataForUI();
        Edata.Name = tempEqData[2];
        Edata.Mass = int.Parse(tempEqData[4]);
        Edata.CarryWeight = int.Parse(tempEqData[19]);
        Edata.MaxSpeed = float.Parse(tempEqData[20], CultureInfo.InvariantCulture);
        Edata.MinSpeed = float.Parse(tempEqData[21], CultureInfo.InvariantCulture);
        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        Edata.Description = tempEqData[3];
        Edata.AbilityDescription = tempEqData[4];
        Edata.AbilityDescriptionUp1 = tempEqData[5];
        Edata.AbilityDescriptionUp2 = tempEqData[6];
        Edata.PerPointAbUpDesc = tempEqData[7];
        return Edata;
    }

    protected MachineLabUI.CoreDataForUI GetCoreDataByID(int EID) {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MachineLabUI.CoreDataForUI Cdata = new MachineLabUI.CoreDataForUI();
        Cdata.Name = tempEqData[2];
        Cdata.Mass = int.Parse(tempEqData[4]);
        Cdata.ElecLimDelta = float.Parse(tempEqData[23], CultureInfo.InvariantCulture);
        Cdata.ElecRecover = float.Parse(tempEqData[24], CultureInfo.InvariantCulture);
        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        Cdata.Description = tempEqData[3];
        Cdata.AbilityDescription = tempEqData[4];
        return Cdata;
    }

    public override void PointerFunc_PEnter() {
        base.PointerFunc_PEnter();
        MyInfoMng.ShowELootDetailInfo(this);
    }

    public override void PointerFunc_PExit() {
        base.PointerFunc_PExit();
        MyInfoMng.CloseELootDetailInfo(this);
    }

    public override void PointerFunc_ConfirmButtonClick() {
        base.PointerFunc_ConfirmButtonClick();
        OnBeChosen();
    }

    public virtual void OnBeChosen() {
        // The gear is created from the ID and hidden straight away with BeHidden(1). From here on
        // it exists only as a recycled entry in the machine lab, marked as new.
        ToggleInteractPermit(false);
        Equipment gear = MetalMindGameManager.GMInstance.GenerateEquipmentByID(MyEquipmentID);
        if(gear) {
            MachineLabUI.Instance.AddRecycledEquipment(gear, needNewMark: true);
            gear.BeHidden(1);
        }
        MyInfoMng.AfterChoseELoot(this);
        // The tutorial checks only run while the game is in its tutorial part. They let the
        // current tutorial step see which gear was just taken.
        if(MetalMindGameManager.GMInstance.GamePart == MetalMindGameManager.PartOfGame.InTutorial) {
            CheckForTutorial();
        }
        IconImage.enabled = false;
        RectTransform EffInst = MetalMindGameManager.GMInstance.UIPool.Spawn(LootManager.LootMngIns.LootInfoMng.RecycleEffect).GetComponent<RectTransform>();
        // The effect is placed in the button's parent with the button's offsets and position, so
        // it covers the slot. SetParent keeps world scale by default, which changes the local
        // scale, so the scale is set back to one afterwards.
        EffInst.SetParent(transform.parent);
        EffInst.offsetMin = ButtonRectTrans.offsetMin;
        EffInst.offsetMax = ButtonRectTrans.offsetMax;
        EffInst.position = ButtonRectTrans.position;
        EffInst.localScale = Vector3.one;
    }

    public void OnBeAbandoned() {
        ToggleInteractPermit(false);
        if(ChosenLockImg) {
            ChosenLockImg.gameObject.SetActive(false);
        }
        AbandonedIcon.SetActive(true);
        // Returning the ID to the loot manager allows the skipped gear to drop again later.
        LootManager.LootMngIns.RecoverGearDropPermission(MyEquipmentID);
    }

    public void SpawnOnDestroyedEffect() {
        RectTransform EffInst = MetalMindGameManager.GMInstance.UIPool.Spawn(LootManager.LootMngIns.LootInfoMng.DestroyEffect).GetComponent<RectTransform>();
        // The effect is first made a child of the button and set to local zero, which centres it
        // on the button's pivot. It is then moved to the button's parent while keeping its world
        // position, so it no longer belongs to the button.
        EffInst.SetParent(ButtonRectTrans);
        EffInst.localScale = Vector3.one;
        EffInst.localPosition = Vector3.zero;
        EffInst.SetParent(ButtonRectTrans.parent);
    }

    protected void CheckForTutorial() {
        // The LootWeapons phase reports to the warehouse check. Both machine lab phases report to
        // the range room check. Any other phase does nothing.
        switch(TutorialManager.TutorialMngIns.TutorialPhase) {
            case TutorialManager.PhaseOfTutorial.LootWeapons:
                TutorialManager.TutorialMngIns.MyWareHouse.CheckIfGotAllGears(MyEquipmentID);
                break;
            case TutorialManager.PhaseOfTutorial.MLab_AC:
                TutorialManager.TutorialMngIns.MyRangeRoom.CheckIfGetTheGear(MyEquipmentID);
                break;
            case TutorialManager.PhaseOfTutorial.MLab_E:
                TutorialManager.TutorialMngIns.MyRangeRoom.CheckIfGetTheGear(MyEquipmentID);
                break;
        }
    }

}
