/*
 * Tracks the highlighted recycle-category tab and forwards tab selection to MachineLabUI, which
 * does the actual filtering. Start selects tab 2, which highlights button 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RecycledETagManager : TagButtonManager
{
    /// <summary>
    /// 装备分类面板使用的控件对象.
    /// </summary>
    [HideInInspector]
    public int CurSelectedIndex;

    [Tooltip("关联Tab按钮")]
    public List<BasicSingleButton> RelativeTabButtonList = new List<BasicSingleButton>();

    public void Start()
    {
        SelectTabStyle(2);
    }

    public void SelectTabStyle(int index)
    {
        // Both MachineLabUI gates must be true; otherwise the call, including the one from Start,
        // changes nothing.
        if (!MachineLabUI.Instance.CanAct || !MachineLabUI.Instance.CanSubPageUIWork)
        {
            return;
        }
        MachineLabUI.Instance.SelectTagType(index);

        RelativeTabButtonList[CurSelectedIndex].ChangeButtonActionState(2, false);
        // The tag index maps to a button slot as 0→0 and n→n−1, so tags 0 and 1 both highlight
        // button 0; Start's tag 2 highlights button 1.
        CurSelectedIndex = (index == 0) ? 0 : (int)(index - 1);
        RelativeTabButtonList[CurSelectedIndex].ChangeButtonActionState(2, true);

        // If no equipped item is selected but a previous selection remains, its highlight and
        // selection are cleared when the tab changes.
        if (MachineLabUI.Instance.CurSelectedEquippedE == null && MachineLabUI.Instance.LastSelectedEBUI!=null)
        {
            MachineLabUI.Instance.LastSelectedEBUI.ChangeButtonActionState(2, false);
            MachineLabUI.Instance.UnenableSelectionWhenChangeRecycleTab();
        }
    }

}
