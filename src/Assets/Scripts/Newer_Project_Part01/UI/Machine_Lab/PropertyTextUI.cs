/*
 * Shows equipment details in the workshop. Awake finds five detail panels under TextParent by
 * child name and hides them. AssignTextBoxValue takes the name, description and type from the
 * first three strings and shows only the panel that matches the type. It then points TextBoxList
 * at that panel's texts and passes the remaining strings to the base class.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 工作坊装备详情的特殊UI
/// </summary>
public class PropertyTextUI : BasicPureInfoBoxUI
{
    [Header("固定框体相关")]

    [Tooltip("装备名用框体")]
    public Text EquipName;

    [Tooltip("描述用框体")]
    public Text Descript;

    [Tooltip("文本框父物体")]
    public Transform TextParent;

    protected override void Awake()
    {
        base.Awake();

        // Panels are found by child name, so renaming a child breaks this lookup.
        ArmorBox = TextParent.Find("ArmorDetailPanel").GetComponent<EquipmentDetailTextBox>();
        ArmorBox.gameObject.SetActive(false);

        CoreBox = TextParent.Find("CoreDetailPanel").GetComponent<EquipmentDetailTextBox>();
        CoreBox.gameObject.SetActive(false);

        EngineBox = TextParent.Find("EngineDetailPanel").GetComponent<EquipmentDetailTextBox>();
        EngineBox.gameObject.SetActive(false);

        WeaponBox = TextParent.Find("WeaponDetailPanel").GetComponent<EquipmentDetailTextBox>();
        WeaponBox.gameObject.SetActive(false);

        EmptySlot = TextParent.Find("EmptySlot").GetComponent<EquipmentDetailTextBox>();
        EmptySlot.gameObject.SetActive(false);
    }

    public EquipmentDetailTextBox ArmorBox;
    public EquipmentDetailTextBox CoreBox;
    public EquipmentDetailTextBox EngineBox;
    public EquipmentDetailTextBox WeaponBox;
    public EquipmentDetailTextBox EmptySlot;

    /// <summary>
    /// 为UI赋信息值，这些信息由对应的EMD给予
    /// </summary>
    /// <param name="strList"></param>
    public override void AssignTextBoxValue(List<string> strList)
    {
        // A copy is made so the removals below do not change the caller's list.
        List<string> _strList = new List<string>();
        for (int i = 0; i < strList.Count; i++)
        {
            _strList.Add(strList[i]);
        }

        // Indices 0 to 2 are read without checks, so the list needs at least three items.
        EquipName.text = _strList[0];

        if (_strList[1] != null)
        {
            Descript.text = _strList[1];
        }
        else
        {
            // A null description shows blank spaces instead.
            Descript.text = "   ";
        }

        // All panels are hidden first so that only the matching one stays visible.
        ArmorBox.gameObject.SetActive(false);
        CoreBox.gameObject.SetActive(false);
        EngineBox.gameObject.SetActive(false);
        WeaponBox.gameObject.SetActive(false);
        EmptySlot.gameObject.SetActive(false);

        switch (strList[2])
        {
            case "Armor":
                List<float> _barDatas = new List<float>();
                // For Armor, item 3 is parsed as an int key into ArmorUIDataDic, and the bar fill
                // is current structure over max, for example 30 / 120 = 0.25. The float casts
                // force a float division.
                _barDatas.Add((float)MachineLabUI.Instance.ArmorUIDataDic[int.Parse(_strList[3])].CurrentStructValue / (float)MachineLabUI.Instance.ArmorUIDataDic[int.Parse(_strList[3])].MaxStructValue);
                ArmorBox.UpdateBarValue(_barDatas);
                TextBoxList = ArmorBox.TextList;
                // The key string is removed so it is not shown as a text line.
                _strList.RemoveAt(3);
                ArmorBox.gameObject.SetActive(true);
                break;
            case "Core":
                TextBoxList = CoreBox.TextList;
                CoreBox.gameObject.SetActive(true);
                break;
            case "Engine":
                TextBoxList = EngineBox.TextList;
                EngineBox.gameObject.SetActive(true);
                break;
            case "Weapon":
                TextBoxList = WeaponBox.TextList;
                WeaponBox.gameObject.SetActive(true);
                break;
            // Refresh leaves all panels hidden and TextBoxList unchanged from the last call.
            case "Refresh":
                break;
            default:
                // An unknown type shows EmptySlot and returns without filling any texts.
                EmptySlot.gameObject.SetActive(true);
                return;
        }

        // Dropping name, description and type lines the rest up with the panel's text list.
        _strList.RemoveRange(0, 3);
        
        // Forces a canvas update after the panel switch, before the base class fills the texts.
        Canvas.ForceUpdateCanvases();

        base.AssignTextBoxValue(_strList);
    }
}
