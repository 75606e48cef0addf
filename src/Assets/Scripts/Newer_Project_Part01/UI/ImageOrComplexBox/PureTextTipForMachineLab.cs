/*
 * A text tip box for the machine lab that blocks MachineLabUI actions while it is shown. On exit
 * it restores permissions, re-enables sub-page UI, resets the recycle-tab selection and clears
 * UIManager.IsTipsShowing. Helper methods set canned or custom messages.
 */
using UnityEngine;

public class PureTextTipForMachineLab : PureTextTipBox
{
    public PureTextTipForMachineLab() : base() { }

    public override void EnterThisBox()
    {
        base.EnterThisBox();

        MachineLabUI.Instance.ToggleActPermission(false, gameObject);
    }

    public override void ExitThisBox()
    {
        base.ExitThisBox();

        MachineLabUI.Instance.ToggleActPermission(true, gameObject);
        MachineLabUI.Instance.CanSubPageUIWork = true;
        MachineLabUI.Instance.UnenableSelectionWhenChangeRecycleTab();

        // Restores permission for MachineLabUI's own object as well as for this box's object.
        MachineLabUI.Instance.ToggleActPermission(true, MachineLabUI.Instance.gameObject);

        UIManager.UIMInstance.IsTipsShowing = false;
    }

    public void OverWeightTip()
    {
        InfoText.text = UITextManager.OverWeightTip;
    }

    public void CantEquipTip()
    {
        InfoText.text = UITextManager.CantEquipTip;
    }

    public void NoSpaceTip()
    {
        InfoText.text = UITextManager.NoSpaceTip;
    }

    public void CustomTip(string str)
    {
        InfoText.text = str;
    }
}
