/*
 * Fills one equipment detail board from lists prepared elsewhere: UpdateDetailData writes strings
 * into TextList, UpdateBarValue sets the fill of each bar in BarList, and UpdateCompareData writes
 * comparison values and tints each comparison row by its result. Each method walks its UI list by
 * index and reads the incoming list at the same index. So each incoming list must hold at least as
 * many entries as the UI list it feeds. An empty string in the input hides the matching element
 * instead of showing blank text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
//详情板用绑定类，附属于EquipmentDetailPanel
public class EquipmentDetailTextBox : BasicPureInfoBoxUI
{
    //板子类别
    public InfoType BoxInfoType;
    /// <summary> 文字框参考 </summary>
    public List<Text> TextList;
    /// <summary> 数据条参考 </summary>
    public List<GameObject> BarList;

    #region 比较数据相关    
    [Header("属性比较相关")]
    /// <summary> 比较用图片框 </summary>
    [Tooltip("比较用图片框")]
    public List<Image> PropCompareIconList;
    /// <summary> 比较用标签框 </summary>
    [Tooltip("比较用标签框")]
    public List<Text> PropCompareLabelList;
    /// <summary> 比较数据用文本框 </summary>
    [Tooltip("比较数据用文本框")]
    public List<Text> PropCompareTextList;
    /// <summary> 比较变化值三角图片引用 </summary>
    [Tooltip("比较变化值三角图片引用")]
    public Image[] CompareTriangleImg;
    #endregion
    /// <summary>
    /// Numbering starts at 1, so a BoxInfoType left at the default 0 matches none of these members
    /// and gets no percentage labels in UpdateBarValue.
    /// </summary>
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
            // Only string.Empty hides the box; a null entry is not equal to it, so the box is
            // shown with that value.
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
            // Each bar object needs a child named FrontBar with an Image on it; without one, Find
            // returns null and the GetComponent call throws.
            var t = BarList[i].transform.Find("FrontBar").GetComponent<Image>();
            t.fillAmount = rateList[i];
            if (BoxInfoType == InfoType.MachineLabDetailBox)
            {
                Text tt = BarList[i].transform.Find("Text").GetComponent<Text>();
                // Example: a rate of 0.456 becomes 45.6, which is formatted with no decimals as
                // "46%".
                tt.text = (rateList[i] * 100).ToString("F0") + "%";
            }
        }
    }
    public virtual void UpdateCompareData(List<EquipmentDetailPanel.OutputOfCompareV> data)
    {
        for (int i = 0; i < PropCompareTextList.Count; i++)
        {
            // Clearing first means a row hidden below holds no stale text, though its colors and
            // triangle sprite stay as they were.
            PropCompareTextList[i].text = string.Empty;
            if (data[i].Value == string.Empty)
            {
                PropCompareTextList[i].gameObject.SetActive(false);
                
                continue;
            }
            PropCompareTextList[i].gameObject.SetActive(true);
            PropCompareTextList[i].text = data[i].Value;
            switch (data[i].Result)
            {
                case EquipmentDetailPanel.ResultOfCompareV.Stronger:
                    PropCompareIconList[i].color = ColorDef.ColorIns.StrongerStrColor;
                    PropCompareLabelList[i].color = ColorDef.ColorIns.StrongerStrColor;
                    PropCompareTextList[i].color = ColorDef.ColorIns.StrongerStrColor;
                    CompareTriangleImg[i].sprite = IconManager.GetInforTriangle(IconManager.TypeOfTriangle.Stronger);
                    break;
                case EquipmentDetailPanel.ResultOfCompareV.Weaker:
                    PropCompareIconList[i].color = ColorDef.ColorIns.WeakerStrColor;
                    PropCompareLabelList[i].color = ColorDef.ColorIns.WeakerStrColor;
                    PropCompareTextList[i].color = ColorDef.ColorIns.WeakerStrColor;
                    CompareTriangleImg[i].sprite = IconManager.GetInforTriangle(IconManager.TypeOfTriangle.Weaker);
                    break;
                case EquipmentDetailPanel.ResultOfCompareV.Equal:
                    PropCompareIconList[i].color = ColorDef.ColorIns.NormalStrColor;
                    PropCompareLabelList[i].color = ColorDef.ColorIns.NormalStrColor;
                    PropCompareTextList[i].color = ColorDef.ColorIns.NormalStrColor;
                    CompareTriangleImg[i].sprite = IconManager.GetInforTriangle(IconManager.TypeOfTriangle.Equal);
                    break;
                // Any other result keeps the colors and triangle sprite from the previous update.
                default:
                    break;
            }
        }
    }
}
