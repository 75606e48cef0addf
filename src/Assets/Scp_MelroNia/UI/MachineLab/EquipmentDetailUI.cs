/*
 * Fills an equipment detail board: UpdateDetailData writes strings into TextList and hides any box
 * whose entry is string.Empty, and UpdateBarValue sets each bar's fill from a rate list. Both walk
 * the UI list by index, so the input list needs at least as many entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
//详情板用绑定类，附属于EquipmentDetailPanel
public class EquipmentDetailUI : BasicPureInfoBoxUI
{
    //板子类别
    public InfoType BoxInfoType;
    /// <summary> 文字框参考 </summary>
    public List<Text> TextList;
    /// <summary> 数据条参考 </summary>
    public List<GameObject> BarList;

    public enum InfoType
    {
        /// <summary> 机械实验室信息板 </summary>
        MachineLabDetailBox = 1,
        /// <summary> 机械实验室简要信息板 </summary>
        MachineLabSimpleBox,
        /// <summary> 拾取时的信息板 </summary>
        LootDetailBox,
    }
    /// <summary> 更新
    /// </summary>
    /// <param name="data"></param>
    public virtual void UpdateDetailData(List<string> data)
    {
        for (int i = 0; i < TextList.Count; i++)
        {
            if (data[i] == string.Empty)
            {
                TextList[i].gameObject.SetActive(false);
                continue;
            }
            TextList[i].gameObject.SetActive(true);
            TextList[i].text = data[i];
        }
    }
    public virtual void UpdateBarValue(List<float> rateList)
    {
        for (int i = 0; i < BarList.Count; i++)
        {
            // Bars are looked up by the child names FrontBar and Text, so the prefab hierarchy
            // must keep those names.
            var t = BarList[i].transform.Find("FrontBar").GetComponent<Image>();
            t.fillAmount = rateList[i];
            if (BoxInfoType == InfoType.MachineLabDetailBox)
            {
                // Percentage text is written only on MachineLabDetailBox boards; a rate of 0.8
                // shows as "80%".
                Text tt = BarList[i].transform.Find("Text").GetComponent<Text>();
                tt.text = (rateList[i] * 100).ToString("F0") + "%";
            }
        }
    }
}
