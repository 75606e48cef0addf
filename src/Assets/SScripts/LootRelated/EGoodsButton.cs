/*
 * A shop slot that sells one piece of equipment for synthetic metal. InitLootButton fills the slot
 * and stores the shop price in Cost. UpdatePriceColor colours that price against the current metal
 * balance. Confirming goes through OnBeChosen, which charges Cost, plays the recycle effect over
 * the slot and calls RecycleEquipment. RecycleEquipment gives the gear to the machine lab and
 * returns this button to the loot info manager. Hovering shows the merchant detail panel rather
 * than the base loot one.
 */
using UnityEngine;
using UnityEngine.UI;

public class EGoodsButton : ELootButton {

    /// <summary>
    /// The shop price for MyEquipmentID, taken from CurrencyMng in InitLootButton. Both the price
    /// colour and the purchase check in OnBeChosen compare it with the metal balance.
    /// </summary>
    public int Cost;

    [Tooltip("售价显示用文本框")]
    public Text PriceText;

    [Tooltip("背景图以外所有图片根节点")]
    public GameObject ImageGroupObj;

    public override void InitLootButton(int EID) {
        base.InitLootButton(EID);
        ImageGroupObj.gameObject.SetActive(true);
        IconImage.sprite = IconManager.GetEquipIcon(EID);
        Cost = CurrencyMng.CurrencyMngIns.GetGearShopPrice(EID);
        UpdatePriceColor();
    }

    public void ClearButton() {
        ChangeButtonActionState(1, false);
        ToggleInteractPermit(false);
        ImageGroupObj.gameObject.SetActive(false);
        PriceText.text = string.Empty;
    }

    /// <summary>
    /// A price counts as affordable when Cost is at most the balance. With 50 metal, a cost of 50
    /// shows green and a cost of 51 shows red.
    /// </summary>
    public void UpdatePriceColor() {
        string PriceString;
        if(Cost <= CurrencyMng.CurrencyMngIns.SynMetalNum) {
            PriceString = "<color=\"green\">" + Cost + "</color>";
        }
        else {
            PriceString = "<color=\"red\">" + Cost + "</color>";
        }
        PriceText.text = PriceString;
    }

    public void FillDetailData(EquipmentDetailTextBox detailBox) {
    }

    public override void OnBeChosen() {
        // This override does not call base.OnBeChosen. On this path the money check, the charge
        // and the hand-off through RecycleEquipment replace the base choose flow.
        if(Cost <= CurrencyMng.CurrencyMngIns.SynMetalNum) {
            ToggleInteractPermit(false);
            CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, Cost);
            RectTransform EffInst = MetalMindGameManager.GMInstance.UIPool.Spawn(LootManager.LootMngIns.LootInfoMng.RecycleEffect).GetComponent<RectTransform>();
            EffInst.SetParent(transform.parent);
            EffInst.offsetMin = ButtonRectTrans.offsetMin;
            EffInst.offsetMax = ButtonRectTrans.offsetMax;
            EffInst.position = ButtonRectTrans.position;
            EffInst.localScale = Vector3.one;
            RecycleEquipment();
        }
        else {
            LootInfoListMng.DisplayNotEnoughCash();
        }
    }

    public void RecycleEquipment() {
        Equipment gear = MetalMindGameManager.GMInstance.GenerateEquipmentByID(MyEquipmentID);
        if (gear) {
            MachineLabUI.Instance.AddRecycledEquipment(gear, true);
            gear.BeHidden(1);
        }
        LootManager.LootMngIns.LootInfoMng.RecycleEGoodsButton(this);
    }

    public override void PointerFunc_PEnter() {
        if(CanBePEnterState) {
            ChangeButtonActionState(1, true);
        }
        // MyInfoMng is only assigned in InitLootButton, so hovering a button that was never
        // initialised skips the detail panel.
        if(MyInfoMng) {
            MyInfoMng.ShowMerELootDetailInfo(this);
        }
    }

    public override void PointerFunc_PExit() {
        if(CanBePEnterState) {
            ChangeButtonActionState(1, false);
        }
        if(MyInfoMng) {
            MyInfoMng.CloseMerELootDetailInfo();
        }
    }

}
