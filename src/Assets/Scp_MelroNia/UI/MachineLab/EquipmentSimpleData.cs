/*
 * Writes a list of strings into the simple board's TextList by index, so the input needs at least
 * TextList.Count entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EquipmentSimpleData : BasicUI
{
    /// <summary>简要板属性值文本引用列表
    /// </summary>
    public List<Text> TextList;
    /// <summary>简要板属性值进度条强调
    /// </summary>
    public List<GameObject> BarList;
    public void UpdateSimpleData(List<string> data)
    {
        for (int i = 0; i < TextList.Count; i++)
        {
            TextList[i].text = data[i];
        }
    }
}
