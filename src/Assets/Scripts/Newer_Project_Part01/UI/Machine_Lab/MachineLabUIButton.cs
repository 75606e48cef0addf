/*
 * Base button for the machine lab that gates its click, cancel, enter and exit handlers on
 * IfMachineLabCanWork. By default that needs both CanAct and CanSubPageUIWork, and subclasses can
 * loosen it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MachineLabUIButton : BasicSingleButton
{
    public MachineLabUIButton() : base() { }

    //广义函数有了新的执行时机标准
    public override void ExePFunc_ConfirmButtonClick()
    {
        // Returning before the base call means no part of the base handler runs while the lab is
        // blocked.
        if (!IfMachineLabCanWork()) 
        {
            return;
        }

        base.ExePFunc_ConfirmButtonClick();
    }

    public override void ExePFunc_CancelButtonClick()
    {
        if (!IfMachineLabCanWork())
        {
            return;
        }

        base.ExePFunc_CancelButtonClick(); 
    }

    public override void ExePFunc_PointerEnter()
    {
        if (!IfMachineLabCanWork())
        {
            return;
        }

        base.ExePFunc_PointerEnter();
    }

    public override void ExePFunc_PointerExit()
    {
        if (!IfMachineLabCanWork())
        {
            return;
        }

        base.ExePFunc_PointerExit();
    }

    public virtual bool IfMachineLabCanWork()
    {
        return MachineLabUI.Instance.CanAct && MachineLabUI.Instance.CanSubPageUIWork;
    }
}
