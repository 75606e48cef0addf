/*
 * Holds the list of description Text elements for a tutorial content panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 教程图文内容面板
/// </summary>
public class TutorialContentPanel : BasicUI
{
    [Header("教程图文内容面板")]
    [Tooltip("各描述文本")]
    public List<Text> DescTextList;

}
