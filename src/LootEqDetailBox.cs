/*
 * Fills a column of labels that compare the stats of the item this box shows against another item
 * of the same kind, for weapons, armor, engines and cores. A caller first assigns the matching
 * My...Data field and then calls the matching Compare method with the other item. Each Compare
 * call turns on every label through ShowCompareText and then writes one label per stat. Each label
 * gets a color and a signed magnitude: green when this box's item is better, red when it is worse,
 * and yellow "--" when the two are equal. Which label index holds which stat differs for each item
 * kind, so the order of the list has to match the layout each method writes.
 */
using System.Collections.Generic;
using static MachineLabUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps one data field per item kind, but each Compare method reads only the field for its own
/// kind, so the other three can stay unset.
/// </summary>
public class LootEqDetailBox : EquipmentDetailTextBox
{
    /// <summary>
    /// Labels are addressed by position, not by name. The weapon comparison writes indices 0
    /// through 6, armor and engine write 0 through 3, and core writes 0 through 2. Comparing
    /// weapons therefore needs at least seven entries, or the List indexer throws partway through
    /// the update and leaves the labels half written.
    /// </summary>
    [Tooltip("数据比较框")]
    public List<Text> CompareTextList;

    /// <summary>
    /// The item this box is showing. Every difference below is computed as this value minus the
    /// other item's value, so it must be assigned before CompareWeaponProperty is called.
    /// </summary>
    public WeaponDataForUI MyWeaponData;
    public ArmorDataForUI MyArmorData;
    public EngineDataForUI MyEngineData;
    public CoreDataForUI MyCoreData;

    protected List<string> StrDataList = new List<string>();

    /// <summary>
    /// Sets the active state of all labels at once. Each Compare method calls it with true before
    /// writing, so passing false is the way to hide the column again.
    /// </summary>
    public void ShowCompareText(bool b)
    {
        for (int i = 0; i < CompareTextList.Count; i++)
        {
            CompareTextList[i].gameObject.SetActive(b);
        }
    }

    public void CompareWeaponProperty(WeaponDataForUI data)
    {
        ShowCompareText(true);
        // Mass is compared as an integer and shown divided by 100 with two decimals. More mass
        // counts against the item. For example, 1250 against 1000 gives num 250 and a red "+2.50".
        int num = Mathf.Abs(MyWeaponData.Mass - data.Mass);
        if (MyWeaponData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (num / 100f).ToString("F2");
        }
        else if (MyWeaponData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (num / 100f).ToString("F2");
        }
        else if (MyWeaponData.Mass - data.Mass == 0)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }
        // Higher damage is green and formatted with one decimal.
        float num2 = Mathf.Abs(MyWeaponData.Dmg - data.Dmg);
        if (MyWeaponData.Dmg - data.Dmg > 0)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + num2.ToString("F1");
        }
        else if (MyWeaponData.Dmg - data.Dmg < 0)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + num2.ToString();
        }
        else if (MyWeaponData.Dmg - data.Dmg == 0)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }
        // A lower attack-speed value counts as better, and the sign follows that judgement rather
        // than the direction of the change. For example, 0.5 against 0.8 gives num3 0.3 and a
        // green "+0.3". This stat goes to label 6, the last slot.
        float num3 = Mathf.Abs(MyWeaponData.AtkSpd - data.AtkSpd);
        if (MyWeaponData.AtkSpd - data.AtkSpd < 0)
        {
            CompareTextList[6].color = Color.green;
            CompareTextList[6].text = "+" + num3.ToString("F1");
        }
        else if (MyWeaponData.AtkSpd - data.AtkSpd > 0f)
        {
            CompareTextList[6].color = Color.red;
            CompareTextList[6].text = "-" + num3.ToString();
        }
        else if (MyWeaponData.AtkSpd - data.AtkSpd == 0f)
        {
            CompareTextList[6].color = Color.yellow;
            CompareTextList[6].text = "--";
        }
        // Crit chance is a fraction shown in percent points with no fixed decimal count. For
        // example, 0.15 against 0.10 is shown as a green "+5%".
        float num4 = Mathf.Abs(MyWeaponData.CritChance - data.CritChance);
        if (MyWeaponData.CritChance - data.CritChance > 0f)
        {
            CompareTextList[3].color = Color.green;
            CompareTextList[3].text = "+" + (num4 * 100f).ToString() + "%";
        }
        else if (MyWeaponData.CritChance - data.CritChance < 0f)
        {
            CompareTextList[3].color = Color.red;
            CompareTextList[3].text = "-" + (num4 * 100f).ToString() + "%";
        }
        else if (MyWeaponData.CritChance - data.CritChance == 0f)
        {
            CompareTextList[3].color = Color.yellow;
            CompareTextList[3].text = "--";
        }
        // As with attack speed, a lower heat increase counts as better and is shown green with a
        // "+" sign.
        float num5 = Mathf.Abs(MyWeaponData.HeatIncr - data.HeatIncr);
        if (MyWeaponData.HeatIncr - data.HeatIncr < 0f)
        {
            CompareTextList[4].color = Color.green;
            CompareTextList[4].text = "+" + num5.ToString("F2");
        }
        else if (MyWeaponData.HeatIncr - data.HeatIncr > 0f)
        {
            CompareTextList[4].color = Color.red;
            CompareTextList[4].text = "-" + num5.ToString("F2");
        }
        else if (MyWeaponData.HeatIncr - data.HeatIncr == 0f)
        {
            CompareTextList[4].color = Color.yellow;
            CompareTextList[4].text = "--";
        }
        // A lower heat time also counts as better, but here the sign follows the actual direction.
        // So a lower value shows a green "-", and a higher one shows a red "+".
        float num6 = Mathf.Abs(MyWeaponData.HeatTime - data.HeatTime);
        if (MyWeaponData.HeatTime - data.HeatTime < 0f)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "-" + num6.ToString("F2");
        }
        else if (MyWeaponData.HeatTime - data.HeatTime > 0f)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "+" + num6.ToString("F2");
        }
        else if (MyWeaponData.HeatTime - data.HeatTime == 0f)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }
        // A higher rotate speed is green and goes to label 5, with two decimals.
        float num7 = Mathf.Abs(MyWeaponData.RotateSpeed - data.RotateSpeed);
        if (MyWeaponData.RotateSpeed - data.RotateSpeed > 0f)
        {
            CompareTextList[5].color = Color.green;
            CompareTextList[5].text = "+" + num7.ToString("F2");
        }
        else if (MyWeaponData.RotateSpeed - data.RotateSpeed < 0f)
        {
            CompareTextList[5].color = Color.red;
            CompareTextList[5].text = "-" + num7.ToString("F2");
        }
        else if (MyWeaponData.RotateSpeed - data.RotateSpeed == 0f)
        {
            CompareTextList[5].color = Color.yellow;
            CompareTextList[5].text = "--";
        }
    }

    /// <summary>
    /// Armor uses the same scheme on labels 0 to 3. Mass is again divided by 100 but printed
    /// without a fixed decimal count, so a difference of 250 shows "+2.5".
    /// </summary>
    public void CompareArmorProperty(ArmorDataForUI data)
    {
        ShowCompareText(true);
        float num = Mathf.Abs(MyArmorData.Mass - data.Mass);
        if (MyArmorData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (num / 100f).ToString();
        }
        else if (MyArmorData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (num / 100f).ToString();
        }
        else if (MyArmorData.Mass - data.Mass == 0)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }
        // A higher VoidDamageRate is green and is shown in percent points, like crit chance.
        float num2 = Mathf.Abs(MyArmorData.VoidDamageRate - data.VoidDamageRate);
        if (MyArmorData.VoidDamageRate - data.VoidDamageRate > 0f)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + (num2 * 100f).ToString() + "%";
        }
        else if (MyArmorData.VoidDamageRate - data.VoidDamageRate < 0f)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + (num2 * 100f).ToString() + "%";
        }
        else if (MyArmorData.VoidDamageRate - data.VoidDamageRate == 0f)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }
        // The shield and structure maxima are integer differences shown as they are. The equal
        // branch tests num3 == 0, which is the same case as the difference being zero.
        int num3 = Mathf.Abs(MyArmorData.MaxSieldValue - data.MaxSieldValue);
        if (MyArmorData.MaxSieldValue - data.MaxSieldValue > 0)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "+" + num3.ToString();
        }
        else if (MyArmorData.MaxSieldValue - data.MaxSieldValue < 0)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "-" + num3.ToString();
        }
        else if (num3 == 0)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }
        int num4 = Mathf.Abs(MyArmorData.MaxStructValue - data.MaxStructValue);
        if (MyArmorData.MaxStructValue - data.MaxStructValue > 0)
        {
            CompareTextList[3].color = Color.green;
            CompareTextList[3].text = "+" + num4.ToString();
        }
        else if (MyArmorData.MaxStructValue - data.MaxStructValue < 0)
        {
            CompareTextList[3].color = Color.red;
            CompareTextList[3].text = "-" + num4.ToString();
        }
        else if (num4 == 0)
        {
            CompareTextList[3].color = Color.yellow;
            CompareTextList[3].text = "--";
        }
    }

    /// <summary>
    /// Engines use labels 0 to 3: mass, where heavier is red; carry weight, where more is green and
    /// the value is also divided by 100; and maximum and minimum speed with two decimals.
    /// </summary>
    public void CompareEngineProperty(EngineDataForUI data)
    {
        ShowCompareText(true);
        float num = Mathf.Abs(MyEngineData.Mass - data.Mass);
        if (MyEngineData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (num / 100f).ToString();
        }
        else if (MyEngineData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (num / 100f).ToString();
        }
        else if (num == 0f)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }
        float num2 = Mathf.Abs(MyEngineData.CarryWeight - data.CarryWeight);
        if (MyEngineData.CarryWeight - data.CarryWeight > 0)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + (num2 / 100f).ToString();
        }
        else if (MyEngineData.CarryWeight - data.CarryWeight < 0)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + (num2 / 100f).ToString();
        }
        else if (num2 == 0f)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }
        float num3 = Mathf.Abs(MyEngineData.MaxSpeed - data.MaxSpeed);
        if (MyEngineData.MaxSpeed - data.MaxSpeed > 0f)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "+" + num3.ToString("F2");
        }
        else if (MyEngineData.MaxSpeed - data.MaxSpeed < 0f)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "-" + num3.ToString("F2");
        }
        else if (num3 == 0f)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }
        // MinSpeed tests the lower case first, but the result matches the other stats: higher is a
        // green "+" and lower a red "-". For example, 1.5 against 2.0 gives a red "-0.50".
        float num4 = Mathf.Abs(MyEngineData.MinSpeed - data.MinSpeed);
        if (MyEngineData.MinSpeed - data.MinSpeed < 0f)
        {
            CompareTextList[3].color = Color.red;
            CompareTextList[3].text = "-" + num4.ToString("F2");
        }
        else if (MyEngineData.MinSpeed - data.MinSpeed > 0f)
        {
            CompareTextList[3].color = Color.green;
            CompareTextList[3].text = "+" + num4.ToString("F2");
        }
        else if (num4 == 0f)
        {
            CompareTextList[3].color = Color.yellow;
            CompareTextList[3].text = "--";
        }
    }

    /// <summary>
    /// Cores use labels 0 to 2. After mass, a higher ElecLimDelta and a higher ElecRecover are both
    /// green, and both are printed without a fixed format.
    /// </summary>
    public void CompareCoreProperty(CoreDataForUI data)
    {
        ShowCompareText(true);
        float num = Mathf.Abs(MyCoreData.Mass - data.Mass);
        if (MyCoreData.Mass - data.Mass > 0)
        {
            CompareTextList[0].color = Color.red;
            CompareTextList[0].text = "+" + (num / 100f).ToString();
        }
        else if (MyCoreData.Mass - data.Mass < 0)
        {
            CompareTextList[0].color = Color.green;
            CompareTextList[0].text = "-" + (num / 100f).ToString();
        }
        else if (num == 0f)
        {
            CompareTextList[0].color = Color.yellow;
            CompareTextList[0].text = "--";
        }
        float num2 = Mathf.Abs(MyCoreData.ElecLimDelta - data.ElecLimDelta);
        if (MyCoreData.ElecLimDelta - data.ElecLimDelta > 0f)
        {
            CompareTextList[1].color = Color.green;
            CompareTextList[1].text = "+" + num2.ToString();
        }
        else if (MyCoreData.ElecLimDelta - data.ElecLimDelta < 0f)
        {
            CompareTextList[1].color = Color.red;
            CompareTextList[1].text = "-" + num2.ToString();
        }
        else if (num2 == 0f)
        {
            CompareTextList[1].color = Color.yellow;
            CompareTextList[1].text = "--";
        }
        float num3 = Mathf.Abs(MyCoreData.ElecRecover - data.ElecRecover);
        if (MyCoreData.ElecRecover - data.ElecRecover > 0f)
        {
            CompareTextList[2].color = Color.green;
            CompareTextList[2].text = "+" + num3.ToString();
        }
        else if (MyCoreData.ElecRecover - data.ElecRecover < 0f)
        {
            CompareTextList[2].color = Color.red;
            CompareTextList[2].text = "-" + num3.ToString();
        }
        else if (num3 == 0f)
        {
            CompareTextList[2].color = Color.yellow;
            CompareTextList[2].text = "--";
        }
    }
}
