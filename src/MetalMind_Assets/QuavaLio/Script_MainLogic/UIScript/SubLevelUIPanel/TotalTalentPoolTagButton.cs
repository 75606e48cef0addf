/*
 * After the base confirm-click handling, tells the talent pool manager to show the content for
 * this button's TagIndex.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.UI;

public class TotalTalentPoolTagButton : BasicTagButton
{
    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
        MachineLabUI.Instance.TalentPoolManager.SwitchTotalTagContent(TagIndex);
    }
}
