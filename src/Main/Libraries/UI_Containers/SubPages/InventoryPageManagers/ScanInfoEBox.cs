/*
 * Builds display data for one equipment slot. AssignRelativeData looks the ID up in the
 * MachineLabUI dictionary that matches EType and stores the record. It also builds a resource icon
 * path and fills EInfoList with the name, the description, a type label and that type's stats.
 * StoredEInforBox extends this class to load the icon from m_ICONPath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScanInfoEBox : BasicSingleButton
{
    [Header("总览信息界面的装备框体")]
    public Equipment.EquipmentType EType;

    [HideInInspector]
    public ScanPropInfoManager MyManager;
    // ID
    protected int EID;

    // 对应数据
    protected MachineLabUI.ArmorDataForUI tempAData;
    protected MachineLabUI.CoreDataForUI tempCData;
    protected MachineLabUI.EngineDataForUI tempEData;
    protected MachineLabUI.WeaponDataForUI tempWData;

    protected string EName;
    protected string EDescription;
    /// <summary>
    /// Rebuilt from this prefix on every AssignRelativeData call; for example, Armor with ID 12
    /// gives "Test/Armor/12".
    /// </summary>
    protected string m_ICONPath = "Test/";

    /// <summary>
    /// Layout: index 0 is the name, 1 the description, 2 the type label, then the stats in the
    /// order the type's case adds them.
    /// </summary>
    public List<string> EInfoList = new List<string>();
    #region Basic Calls
    protected override void Start()
    {
        base.Start();
        MyManager = MachineLabUI.Instance.ScanInfoManager;
    }
    #endregion

    #region Outer Used

    /// <summary>
    /// 根据ID获取装备对应的信息
    /// </summary>
    public virtual void AssignRelativeData(int EID)
    {
        this.EID = EID;
        // Reset so that a second call does not append to the previous path.
        m_ICONPath = "Test/";
        List<string> tempStrList = new List<string>();

        // ID 0 marks an empty slot; any other ID must be a key of the matching dictionary, or the
        // indexer throws KeyNotFoundException.
        if (EID != 0)
        {
            // An EType outside these four cases adds no stats and leaves EName and EDescription as
            // the previous call set them.
            switch (EType)
            {
                case Equipment.EquipmentType.Armor:
                    m_ICONPath += "Armor/" + EID;
                    tempAData = MachineLabUI.Instance.ArmorUIDataDic[EID];
                    EName = tempAData.Name;
                    EDescription = tempAData.Description;
                    // temp Str List
                    tempStrList.Add("Armor");
                    // Armor is the only type that also lists its ID, so each of its stats sits one
                    // index later than in the other types. Prefixing string.Empty turns each
                    // number into text through its ToString.
                    tempStrList.Add(string.Empty + EID);
                    tempStrList.Add(string.Empty + tempAData.Mass);
                    tempStrList.Add(string.Empty + tempAData.VoidDamageRate);
                    tempStrList.Add(string.Empty + tempAData.MaxSieldValue);
                    tempStrList.Add(string.Empty + tempAData.MaxStructValue);
                    break;
                case Equipment.EquipmentType.Engine:
                    m_ICONPath += "Engine/" + EID;
                    tempEData = MachineLabUI.Instance.EngineUIDataDic[EID];
                    EName = tempEData.Name;
                    EDescription = tempEData.Description;

                    // temp Str List
                    tempStrList.Add("Engine");
                    tempStrList.Add(string.Empty + tempEData.Mass);
                    tempStrList.Add(string.Empty + tempEData.CarryWeight);
                    tempStrList.Add(string.Empty + tempEData.MaxSpeed);
                    tempStrList.Add(string.Empty + tempEData.MinSpeed);
                    break;
                case Equipment.EquipmentType.Core:
                    m_ICONPath += "Core/" + EID;
                    tempCData = MachineLabUI.Instance.CoreUIDataDic[EID];
                    EName = tempCData.Name;
                    EDescription = tempCData.Description;
                    // temp Str List
                    tempStrList.Add("Core");
                    tempStrList.Add(string.Empty + tempCData.Mass);
                    break;
                case Equipment.EquipmentType.Weapon:
                    m_ICONPath += "Weapon/" + EID;
                    tempWData = MachineLabUI.Instance.WeaponUIDataDic[EID];
                    EName = tempWData.Name;
                    EDescription = tempWData.Description;
                    // temp Str List
                    tempStrList.Add("Weapon");
                    // Weapon gives the longest list: 10 entries in EInfoList, counting name,
                    // description and label.
                    tempStrList.Add(string.Empty + tempWData.Mass);
                    tempStrList.Add(string.Empty + tempWData.Dmg);
                    tempStrList.Add(string.Empty + tempWData.AtkSpd);
                    tempStrList.Add(string.Empty + tempWData.CritChance);
                    tempStrList.Add(string.Empty + tempWData.HeatIncr);
                    tempStrList.Add(string.Empty + tempWData.HeatTime);
                    tempStrList.Add(string.Empty + tempWData.RotateSpeed);
                    break;
            }
        }
        // 空框体的情况
        else
        {
            EName = string.Empty;
            EDescription = string.Empty;

            // An empty slot yields an EInfoList of an empty name, an empty description and
            // "Empty", and m_ICONPath stays at the bare prefix.
            tempStrList.Add("Empty");
        }

        // The list is cleared and refilled in place, so anything holding this list sees the new
        // values.
        EInfoList.Clear();
        EInfoList.Add(EName);
        EInfoList.Add(EDescription);
        for (int i = 0; i < tempStrList.Count; i++)
        {
            EInfoList.Add(tempStrList[i]);
        }
    }
    #endregion

    #region Action At Click Of Button

    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();

    }
    #endregion
}
