/*
 * Base for info box UIs that write a list of strings into their text boxes in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 纯文本信息框UI的基类，按顺序把信息写入各个文本框
/// </summary>
public class BasicPureInfoBoxUI : BasicUI
{
    [Tooltip("按顺序显示信息的文本框")]
    public List<Text> TextBoxList = new List<Text>();

    /// <summary>
    /// 为各文本框按顺序赋信息值，多出的文本框清空
    /// </summary>
    /// <param name="strList"></param>
    public virtual void AssignTextBoxValue(List<string> strList)
    {
        for (int i = 0; i < TextBoxList.Count; i++)
        {
            // With 3 boxes and 2 strings, the third box is cleared; strings beyond the box count
            // are ignored.
            TextBoxList[i].text = i < strList.Count ? strList[i] : string.Empty;
        }
    }
}
