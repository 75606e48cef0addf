/*
 * Closing the weapon-slot selection box resets the lab's selected slot sort to None, disables
 * recycle-tab selection and restores lab interaction.
 */
using BehaviorDesigner.Runtime;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static BehaviorDesigner.Runtime.BehaviorTree;

public class WeaponSlotSelectionBox : BasicComplexBoxUI
{
    public override void ExitThisBox()
    {
        base.ExitThisBox();

        MachineLabUI.Instance.SelectedWSort = WeaponSlotDIYSection.ESortSelected.None;//重置初始选项

        MachineLabUI.Instance.UnenableSelectionWhenChangeRecycleTab();

        //恢复机体实验室ui的点击交互
        MachineLabUI.Instance.ToggleActPermission(true, MachineLabUI.Instance.gameObject);
    }
}
