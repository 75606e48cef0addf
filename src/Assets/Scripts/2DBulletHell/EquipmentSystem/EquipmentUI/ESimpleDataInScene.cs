/*
 * Fills an equipment detail box with one item's stats and colors a row of comparison texts against
 * a second item. AssignBoxData has relativeE package its UI data and copies the matching data
 * struct into a Temp*Data field. It formats that struct into tempList for the inherited
 * UpdateDetailData, then passes targetE's data of the same kind to a Compare*Property method. Each
 * Compare method subtracts the passed values from the cached Temp*Data, so it must run after that
 * cache is filled. It writes a sign, a magnitude and a color into fixed CompareTextList slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region 简要显示数据框类
public class ESimpleDataInScene : EquipmentDetailTextBox
{
    /// <summary>
    /// Slots are addressed by fixed index in the Compare methods: weapons use indices 0 to 6, so
    /// the list needs at least seven entries; armor and engine use four, core one.
    /// </summary>
    [Tooltip("数据比较框")]
    public List<Text> CompareTextList;

    //数据展示框上的数据
    //武器
    public MachineLabUI.WeaponDataForUI TempWeaponData;
    //护盾
    public MachineLabUI.ArmorDataForUI TempArmorData;
    //引擎
    public MachineLabUI.EngineDataForUI TempEngineData;
    //核心
    public MachineLabUI.CoreDataForUI TempCoreData;

    /// <summary>
    /// Reused buffer of formatted display lines; AssignBoxData clears it first so lines from the
    /// previously shown item do not remain.
    /// </summary>
    protected List<string> tempList = new List<string>();

    #region 更新背包中装备数值展示框


    /// <summary>
    /// relativeE is the item displayed and targetE the one compared against. Only relativeE's type
    /// selects both switches, so targetE must carry the same kind of component, or GetComponent
    /// yields null and reading its data throws.
    /// </summary>
    public void AssignBoxData(Equipment relativeE, Equipment targetE)
    {
        tempList.Clear();
        // Packs relativeE's current values into its UI data struct so the reads below see them.
        relativeE.PackageDataForUI();
        switch (relativeE.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                TempArmorData = relativeE.GetComponent<BasicArmor>().ADataForUI;
                // The order of these Add calls fixes the order of lines passed to
                // UpdateDetailData: name, mass, void damage rate, max shield, max structure,
                // description.
                tempList.Add(TempArmorData.Name.ToString());
                // Mass is divided by 100 and suffixed with t, so 250 shows as 2.5t; the rate below
                // is multiplied by 100 for a percent.
                tempList.Add((TempArmorData.Mass / 100f).ToString() + "t");
                tempList.Add((TempArmorData.VoidDamageRate * 100f).ToString() + "%");
                tempList.Add(TempArmorData.MaxSieldValue.ToString());
                tempList.Add(TempArmorData.MaxStructValue.ToString());
                tempList.Add(TempArmorData.Description.ToString());
                break;
            case Equipment.EquipmentType.Core:
                TempCoreData = relativeE.GetComponent<BasicCore>().CDataForUI;
                // Core data yields only three lines: name, mass and description.
                tempList.Add(TempCoreData.Name.ToString());
                tempList.Add((TempCoreData.Mass / 100f).ToString() + "t");
                tempList.Add(TempCoreData.Description.ToString());

                break;
            case Equipment.EquipmentType.Engine:
                TempEngineData = relativeE.GetComponent<BasicEngine>().EDataForUI;
                tempList.Add(TempEngineData.Name.ToString());
                tempList.Add((TempEngineData.Mass / 100f).ToString() + "t");
                // Carry weight uses the same divide-by-100 tonne scaling as mass.
                tempList.Add((TempEngineData.CarryWeight / 100f).ToString() + "t");
                tempList.Add(TempEngineData.MaxSpeed.ToString());
                tempList.Add(TempEngineData.MinSpeed.ToString());
                tempList.Add(TempEngineData.Description.ToString());

                break;
            case Equipment.EquipmentType.Weapon:
                TempWeaponData = relativeE.GetComponent<Weapon.BasicWeapon>().WDataForUI;

                tempList.Add(TempWeaponData.Name.ToString());
                tempList.Add((TempWeaponData.Mass / 100f).ToString() + "t");
                tempList.Add(TempWeaponData.Dmg.ToString());
                tempList.Add(TempWeaponData.AtkSpd.ToString());
                // Crit chance is a fraction shown as a percent: 0.25 becomes 25%.
                tempList.Add((TempWeaponData.CritChance * 100f).ToString() + "%");
                tempList.Add(TempWeaponData.HeatIncr.ToString());
                tempList.Add(TempWeaponData.HeatTime.ToString());
                tempList.Add(TempWeaponData.RotateSpeed.ToString());
                tempList.Add(TempWeaponData.Description.ToString());

                break;
            // An unknown type leaves tempList empty, so UpdateDetailData receives an empty list
            // and the second switch compares nothing.
            default:
                break;
        }
        UpdateDetailData(tempList);

        // Comparison runs only after the first switch has just refreshed the matching Temp*Data
        // cache, which every Compare method reads as its left-hand value.
        switch (relativeE.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                CompareArmorProperty(targetE.GetComponent<BasicArmor>().ADataForUI);
                break;
            case Equipment.EquipmentType.Core:
                CompareCoreProperty(targetE.GetComponent<BasicCore>().CDataForUI);
                break;
            case Equipment.EquipmentType.Engine:
                CompareEngineProperty(targetE.GetComponent<BasicEngine>().EDataForUI);
                break;
            case Equipment.EquipmentType.Weapon:
                CompareWeaponProperty(targetE.GetComponent<Weapon.BasicWeapon>().WDataForUI);
                break;
        }

    }

    /// <summary>
    /// Toggles every comparison text's GameObject; each Compare method calls it with true so
    /// previously hidden slots reappear.
    /// </summary>
    public void ShowCompareText(bool b)
    {
        for (int i = 0; i < CompareTextList.Count; i++)
        {
            CompareTextList[i].gameObject.SetActive(b);
        }
    }

    /// <summary>
    /// Blanks every comparison slot so slots a Compare method does not write show nothing; the
    /// armor, engine and core comparisons call it, while the weapon comparison writes all seven
    /// slots itself.
    /// </summary>
    private void ClearCompareText()
    {
        for (int i = 0; i < CompareTextList.Count; i++)
        {
            CompareTextList[i].text = "";
        }
    }

    public void CompareWithTargetE(Equipment targetE)
    {

    }
    /// <summary>
    /// Weapon slots map by index: 0 mass, 1 damage, 2 heat time, 3 crit, 4 heat increase, 5 rotate
    /// speed, 6 attack speed. Here green marks the displayed item as better, red as worse and
    /// yellow as equal.
    /// </summary>
    public void CompareWeaponProperty(MachineLabUI.WeaponDataForUI data)
    {
        ShowCompareText(true);

        // Example: mass 250 against 180 gives a distance of 70, shown red as +0.70 because the
        // displayed item is heavier.
        int massDistance = Mathf.Abs(TempWeaponData.Mass - data.Mass);
        if (TempWeaponData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (massDistance / 100f).ToString("F2");
        }
        else if (TempWeaponData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (massDistance / 100f).ToString("F2");
        }
        else if (TempWeaponData.Mass - data.Mass == 0)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }
        float dmgDistance = Mathf.Abs(TempWeaponData.Dmg - data.Dmg);
        if (TempWeaponData.Dmg - data.Dmg > 0)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + dmgDistance.ToString("F1");
        }
        else if (TempWeaponData.Dmg - data.Dmg < 0)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + dmgDistance.ToString();
        }
        else if (TempWeaponData.Dmg - data.Dmg == 0)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }
        float atkSpdDistance = Mathf.Abs(TempWeaponData.AtkSpd - data.AtkSpd);
        // Attack speed counts as better when smaller, and the sign shows better or worse rather
        // than the direction of the difference, so a lower value prints green with +.
        if (TempWeaponData.AtkSpd - data.AtkSpd < 0)
        {
            CompareTextList[6].color = Color.green;
            CompareTextList[6].text = "+" + atkSpdDistance.ToString("F1");
        }
        else if (TempWeaponData.AtkSpd - data.AtkSpd > 0)
        {
            CompareTextList[6].color = Color.red;
            CompareTextList[6].text = "-" + atkSpdDistance.ToString();
        }
        else if (TempWeaponData.AtkSpd - data.AtkSpd == 0)
        {
            CompareTextList[6].color = Color.yellow;
            CompareTextList[6].text = "--";
        }


        float critChanceDistance = Mathf.Abs(TempWeaponData.CritChance - data.CritChance);
        if (TempWeaponData.CritChance - data.CritChance > 0)
        {
            CompareTextList[3].color = Color.green;
            CompareTextList[3].text = "+" + (critChanceDistance * 100).ToString() + "%";
        }
        else if (TempWeaponData.CritChance - data.CritChance < 0)
        {
            CompareTextList[3].color = Color.red;
            CompareTextList[3].text = "-" + (critChanceDistance * 100).ToString() + "%";
        }
        else if (TempWeaponData.CritChance - data.CritChance == 0)
        {
            CompareTextList[3].color = Color.yellow;
            CompareTextList[3].text = "--";
        }
        // Heat increase uses the same inverted sign as attack speed: less heat gain prints green
        // with +.
        float heatIncrDistance = Mathf.Abs(TempWeaponData.HeatIncr - data.HeatIncr);
        if (TempWeaponData.HeatIncr - data.HeatIncr < 0)
        {
            CompareTextList[4].color = Color.green;
            CompareTextList[4].text = "+" + heatIncrDistance.ToString("F2");
        }
        else if (TempWeaponData.HeatIncr - data.HeatIncr > 0)
        {
            CompareTextList[4].color = Color.red;
            CompareTextList[4].text = "-" + heatIncrDistance.ToString("F2");
        }
        else if (TempWeaponData.HeatIncr - data.HeatIncr == 0)
        {
            CompareTextList[4].color = Color.yellow;
            CompareTextList[4].text = "--";
        }
        float heatTimeDistance = Mathf.Abs(TempWeaponData.HeatTime - data.HeatTime);
        // Heat time is also better when smaller, but here the sign follows the raw difference:
        // shorter prints green with -, longer red with +.
        if (TempWeaponData.HeatTime - data.HeatTime < 0)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "-" + heatTimeDistance.ToString("F2");
        }
        else if (TempWeaponData.HeatTime - data.HeatTime > 0)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "+" + heatTimeDistance.ToString("F2");
        }
        else if (TempWeaponData.HeatTime - data.HeatTime == 0)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }

        float rotateSpeedDistance = Mathf.Abs(TempWeaponData.RotateSpeed - data.RotateSpeed);

        if (TempWeaponData.RotateSpeed - data.RotateSpeed > 0)
        {
            CompareTextList[5].color = Color.green;
            CompareTextList[5].text = "+" + rotateSpeedDistance.ToString("F2");
        }
        else if (TempWeaponData.RotateSpeed - data.RotateSpeed < 0)
        {
            CompareTextList[5].color = Color.red;
            CompareTextList[5].text = "-" + rotateSpeedDistance.ToString("F2");
        }
        else if (TempWeaponData.RotateSpeed - data.RotateSpeed == 0)
        {
            CompareTextList[5].color = Color.yellow;
            CompareTextList[5].text = "--";

        }
    }
    public void CompareArmorProperty(MachineLabUI.ArmorDataForUI data)
    {
        ShowCompareText(true);
        ClearCompareText();
        // Example: armor mass 300 against 350 gives a distance of 50, shown green as -0.5.
        float massDistance = Mathf.Abs(TempArmorData.Mass - data.Mass);
        if (TempArmorData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (massDistance / 100f).ToString();
        }
        else if (TempArmorData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (massDistance / 100f).ToString();
        }
        else if (TempArmorData.Mass - data.Mass == 0)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }

        // The void damage rate difference is shown in percent points: 0.25 against 0.5 prints red
        // -25%.
        float voidDamageRateDistance = Mathf.Abs(TempArmorData.VoidDamageRate - data.VoidDamageRate);
        if (TempArmorData.VoidDamageRate - data.VoidDamageRate > 0)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + (voidDamageRateDistance * 100).ToString() + "%";
        }
        else if (TempArmorData.VoidDamageRate - data.VoidDamageRate < 0)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + (voidDamageRateDistance * 100).ToString() + "%";
        }
        else if (TempArmorData.VoidDamageRate - data.VoidDamageRate == 0)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }

        // Shield and structure maxima are ints, so their distance prints without scaling or
        // decimals.
        int maxSieldValueDistance = Mathf.Abs(TempArmorData.MaxSieldValue - data.MaxSieldValue);
        if (TempArmorData.MaxSieldValue - data.MaxSieldValue > 0)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "+" + maxSieldValueDistance.ToString();
        }
        else if (TempArmorData.MaxSieldValue - data.MaxSieldValue < 0)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "-" + maxSieldValueDistance.ToString();
        }
        else if (maxSieldValueDistance == 0)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }

        int maxStructValueDistance = Mathf.Abs(TempArmorData.MaxStructValue - data.MaxStructValue);
        if (TempArmorData.MaxStructValue - data.MaxStructValue > 0)
        {
            CompareTextList[3].color = Color.green;
            CompareTextList[3].text = "+" + maxStructValueDistance.ToString();
        }
        else if (TempArmorData.MaxStructValue - data.MaxStructValue < 0)
        {
            CompareTextList[3].color = Color.red;
            CompareTextList[3].text = "-" + maxStructValueDistance.ToString();
        }
        else if (maxStructValueDistance == 0)
        {
            CompareTextList[3].color = Color.yellow;
            CompareTextList[3].text = "--";
        }


    }
    /// <summary>
    /// Engine slots: 0 mass, 1 carry weight, 2 max speed, 3 min speed. Higher carry weight or speed
    /// prints green; higher mass prints red.
    /// </summary>
    public void CompareEngineProperty(MachineLabUI.EngineDataForUI data)
    {
        ShowCompareText(true);
        ClearCompareText();
        float massDistance = Mathf.Abs(TempEngineData.Mass - data.Mass);
        if (TempEngineData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (massDistance / 100f).ToString();
        }
        else if (TempEngineData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (massDistance / 100f).ToString();
        }
        else if (massDistance == 0)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }
        // Carry weight uses the mass scaling: 1200 against 1000 gives a distance of 200, printed
        // green as +2.
        float carryDistance = Mathf.Abs(TempEngineData.CarryWeight - data.CarryWeight);
        if (TempEngineData.CarryWeight - data.CarryWeight > 0)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + (carryDistance / 100f).ToString();
        }
        else if (TempEngineData.CarryWeight - data.CarryWeight < 0)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + (carryDistance / 100f).ToString();
        }
        else if (carryDistance == 0)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }


        float maxSpeedDistance = Mathf.Abs(TempEngineData.MaxSpeed - data.MaxSpeed);

        if (TempEngineData.MaxSpeed - data.MaxSpeed > 0)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "+" + maxSpeedDistance.ToString("F2");
        }
        else if (TempEngineData.MaxSpeed - data.MaxSpeed < 0)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "-" + maxSpeedDistance.ToString("F2");
        }
        else if (maxSpeedDistance == 0)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }

        float minSpeedDistance = Mathf.Abs(TempEngineData.MinSpeed - data.MinSpeed);
        // The branch order is swapped from the other checks, but the result is the same: a lower
        // min speed prints red with -.
        if (TempEngineData.MinSpeed - data.MinSpeed < 0)
        {
            CompareTextList[3].color = Color.red;
            CompareTextList[3].text = "-" + minSpeedDistance.ToString("F2");
        }
        else if (TempEngineData.MinSpeed - data.MinSpeed > 0)
        {
            CompareTextList[3].color = Color.green;
            CompareTextList[3].text = "+" + minSpeedDistance.ToString("F2");
        }
        else if (minSpeedDistance == 0)
        {
            CompareTextList[3].color = Color.yellow;
            CompareTextList[3].text = "--";

        }
    }
    /// <summary>
    /// Core compares only mass in slot 0; the clear just before leaves every other slot empty.
    /// </summary>
    public void CompareCoreProperty(MachineLabUI.CoreDataForUI data)
    {
        ShowCompareText(true);
        ClearCompareText();
        float massDistance = Mathf.Abs(TempCoreData.Mass - data.Mass);
        if (TempCoreData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (massDistance / 100f).ToString();
        }
        else if (TempCoreData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (massDistance / 100f).ToString();
        }
        else if (massDistance == 0)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";

        }
    }
    #endregion


}

#endregion
