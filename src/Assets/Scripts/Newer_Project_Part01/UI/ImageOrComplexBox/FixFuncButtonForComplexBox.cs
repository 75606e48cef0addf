/*
 * A button with a fixed role inside a complex box. On a confirm click it either exits, or calls
 * the owner box's ConfirmFunc or RejectFunc. In each case it then asks UIManager to hide
 * OwnerComplexBoxUI. OwnerComplexBoxUI must be set before a click, as BasicConfirmBox.Awake does.
 */
using UnityEngine;

/// <summary>
/// 用于复合框体的固定功能按钮类
/// </summary>
public class FixFuncButtonForComplexBox : BasicSingleButton
{
    public enum TypeOfFixFunc
    {
        Exit,
        Confirm,
        Reject,
    }

    [Header("复合框体的固定功能按钮")]

    [Tooltip("固定功能类型")]
    public TypeOfFixFunc FixFuncType;

    [Tooltip("是否影响UI的可交互性")]
    public bool CanEffectCanAct;

    [HideInInspector]
    public BasicComplexBoxUI OwnerComplexBoxUI;

    public FixFuncButtonForComplexBox() : base() { }

    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();

        switch (FixFuncType)
        {
            case TypeOfFixFunc.Exit:
                // CanEffectCanAct is only read for Exit, where it restores MachineLabUI action
                // permission.
                if (CanEffectCanAct)
                {
                    MachineLabUI.Instance.ToggleActPermission(true, gameObject);
                }
                UIManager.UIMInstance.ToggleComplexTipBoxUI(OwnerComplexBoxUI, false);
                break;
            case TypeOfFixFunc.Confirm:
                // Confirm and Reject require the owner's object to carry a BasicConfirmBox or a
                // subclass. The box's own handler runs before UIManager hides it.
                OwnerComplexBoxUI.GetComponent<BasicConfirmBox>().ConfirmFunc();
                UIManager.UIMInstance.ToggleComplexTipBoxUI(OwnerComplexBoxUI, false);
                break;
            case TypeOfFixFunc.Reject:
                OwnerComplexBoxUI.GetComponent<BasicConfirmBox>().RejectFunc();
                UIManager.UIMInstance.ToggleComplexTipBoxUI(OwnerComplexBoxUI, false);
                break;
        }
    }

}
