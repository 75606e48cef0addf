/*
 * Tab button for stored equipment categories. Choosing a tab selects that type by TagIndex, clears
 * the current selection, empties and hides both the inventory and equipped-gear detail panels, and
 * closes the payload changer.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoredETagButton : BasicTagButton
{
    #region Basic Set

    #endregion

    #region Action When Tag Chosen
    /// <summary>
    /// 选取某个标签具体要干什么
    /// </summary>
    public override void ActualChooseTagFunc()
    {
        base.ActualChooseTagFunc();

        MachineLabUI.Instance.SelectTagType(TagIndex);
        MachineLabUI.Instance.UnenableSelectionWhenChangeRecycleTab();

        MachineLabUI.Instance.InventoryDetailPanel.CleanDetailPanel();
        MachineLabUI.Instance.InventoryDetailPanel.gameObject.SetActive(false);

        MachineLabUI.ClosePayloadChanger();

        MachineLabUI.Instance.EquippedGearDetailPanel.CleanDetailPanel();
        MachineLabUI.Instance.EquippedGearDetailPanel.gameObject.SetActive(false);
    }





    #endregion
}
