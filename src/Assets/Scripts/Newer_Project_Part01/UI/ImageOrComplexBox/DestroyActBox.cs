/*
 * Confirms a destroy action in MachineLabUI. InitComfirmBox stores the content type, sets the tip
 * text and opens the box. Confirming calls ConfirmToDestroyE and closes the box, while rejecting
 * only closes it. Entering the box blocks MachineLabUI actions, and exiting restores them.
 */
using UnityEngine;

public class DestroyActBox : BasicConfirmBox
{
    public enum TypeOfContent
    { 
        DestroyE = 0,
    }

    [HideInInspector]
    public TypeOfContent ConfirmContentType;

    public DestroyActBox() : base() { }

    public void InitComfirmBox(TypeOfContent confirmType)
    {
        ConfirmContentType = confirmType;

        switch (ConfirmContentType)
        { 
            case TypeOfContent.DestroyE:
                TipText.text = UITextManager.NormalDestroyAlter;
                break;
        }

        EnterThisBox();
    }

    public override void ConfirmFunc()
    {
        base.ConfirmFunc();

        switch (ConfirmContentType)
        { 
            // With only a default branch, every content type confirms as a destroy.
            default:
                MachineLabUI.Instance.ConfirmToDestroyE();
                break;
        }

        ExitThisBox();
    }

    public override void RejectFunc()
    {
        base.RejectFunc(); 

        ExitThisBox();
    }

    public override void EnterThisBox()
    {
        base.EnterThisBox();

        // This pairs with the restore in ExitThisBox, so every path that closes the box gives back
        // action permission.
        MachineLabUI.Instance.ToggleActPermission(false, gameObject);
    }

    public override void ExitThisBox()
    {
        base.ExitThisBox();

        MachineLabUI.Instance.ToggleActPermission(true, gameObject);
    }
}
