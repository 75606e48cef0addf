/*
 * Drives the merchant's goods panel, with one paid refresh button for each equipment type and a
 * close button. Start wires up the language and animation callbacks. A refresh runs in two steps:
 * RefreshGearList checks the money and stock, charges the cost and turns on the refresh animation
 * object. When the animation's open completes, ActuRefresh asks the merchant to reroll the goods,
 * and OnRefreshAnimComplete hides the animation again. CheckAllRefreshButtonShow reloads the four
 * refresh prices and recolours each button against the metal balance. Closing and exiting both
 * route through RelMerchant.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoodsSellPanel : MonoBehaviour {

    [Header("相关按钮")]

    [Tooltip("关闭商店页面按钮")]
    public EventSingleButton CloseButton;

    [Tooltip("黑色叠底")]
    public Image BlackMask;

    [Tooltip("刷新按钮上层背景图")]
    public RectTransform ButtonTopBanner;

    [Tooltip("刷新用动画事件")]
    public BoxUIAnimEvent RefreshEvent;

    [Tooltip("刷新文本提示")]
    public Text Lab_Refresh;

    [Tooltip("武器标签文本")]
    public Text Lab_Weapon;

    [Tooltip("装甲标签文本")]
    public Text Lab_Armor;

    [Tooltip("引擎标签文本")]
    public Text Lab_Engine;

    [Tooltip("核心标签文本")]
    public Text Lab_Core;

    [Tooltip("武器刷新按钮")]
    public BasicSingleButton WeaponRefreshButton;

    [Tooltip("身体刷新按钮")]
    public BasicSingleButton ArmorRefreshButton;

    [Tooltip("引擎刷新按钮")]
    public BasicSingleButton EngineRefreshButton;

    [Tooltip("核心刷新按钮")]
    public BasicSingleButton CoreRefreshButton;

    /// <summary>
    /// The gear filter chosen by the latest RefreshGearList call. It is stored in a field because
    /// ActuRefresh reads it later, from the animation callback.
    /// </summary>
    protected LootManager.LimitTypeOfGearDrop CurGearLimitType;

    /// <summary>
    /// The cached refresh prices stay at 0 until CheckAllRefreshButtonShow loads them from
    /// CurrencyMng. RefreshGearList reads these cached values and does not fetch them again.
    /// </summary>
    protected int WeaponRefreshCost;
    protected int ArmorRefreshCost;
    protected int EngineRefreshCost;
    protected int CoreRefreshCost;
    protected int CurRefreshCost;

    [HideInInspector]
    public MerchantNPC RelMerchant;

    private void Start() {
        CloseButton.OnClickEvent += CloseButtonClickEvent;
        UpdateText();
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateText;
        // The banner starts collapsed on X. ToggleButtons then tweens it open and closed along
        // with the refresh buttons.
        ButtonTopBanner.localScale = new Vector3(0f, 1f, 1f);
        // Subscribing here links the refresh steps. The animation's open-complete performs the
        // real reroll, and its recycle event ends the sequence.
        RefreshEvent.OnOpenCompleteEvent += ActuRefresh;
        RefreshEvent.OnRecycleEvent += OnRefreshAnimComplete;
    }

    protected void UpdateText() {
        Lab_Weapon.text = UITextManager.WeaponBox;
        Lab_Armor.text = UITextManager.ArmorBox;
        Lab_Core.text = UITextManager.CoreBox;
        Lab_Engine.text = UITextManager.EngineBox;
        Lab_Refresh.text = UITextManager.Refresh;
    }

    // 设置内容开关状态
    public void ToggleButtons(bool toggleFlag) {
        CloseButton.gameObject.SetActive(toggleFlag);
        WeaponRefreshButton.gameObject.SetActive(toggleFlag);
        // Each button is activated or deactivated at once, and its X scale is tweened to 1 or 0
        // over 0.2 seconds.
        WeaponRefreshButton.transform.DOScaleX(toggleFlag ? 1 : 0, 0.2f);
        ArmorRefreshButton.gameObject.SetActive(toggleFlag);
        ArmorRefreshButton.transform.DOScaleX(toggleFlag ? 1 : 0, 0.2f);
        EngineRefreshButton.gameObject.SetActive(toggleFlag);
        EngineRefreshButton.transform.DOScaleX(toggleFlag ? 1 : 0, 0.2f);
        CoreRefreshButton.gameObject.SetActive(toggleFlag);
        CoreRefreshButton.transform.DOScaleX(toggleFlag ? 1 : 0, 0.2f);
        ButtonTopBanner.DOScaleX(toggleFlag ? 1 : 0, 0.2f);
        BlackMask.enabled = toggleFlag;
        // On hiding, each refresh button's action state 1 is cleared, so a button hidden mid-hover
        // does not stay in that state.
        if (!toggleFlag) {
            WeaponRefreshButton.ChangeButtonActionState(
                1, false);
            ArmorRefreshButton.ChangeButtonActionState(
                1, false);
            CoreRefreshButton.ChangeButtonActionState(
                1, false);
            EngineRefreshButton.ChangeButtonActionState(
                1, false);
        }
    }

    // 关闭商店页面时
    public void CloseButtonClickEvent() {
        RelMerchant.CloseSellPanel();
    }

    // 手动刷新时
    public void RefreshGearList(int gearTypeIndex) {
        // Index 0 means any type, and indices 1 to 4 mean weapon, armor, engine and core. An index
        // outside 0 to 4 keeps the filter and cost from the previous call.
        switch (gearTypeIndex) {
            case 0:
                CurGearLimitType = LootManager.LimitTypeOfGearDrop.AnyType;
                CurRefreshCost = WeaponRefreshCost;
                break;
            case 1:
                CurGearLimitType = LootManager.LimitTypeOfGearDrop.Weapon;
                CurRefreshCost = WeaponRefreshCost;
                break;
            case 2:
                CurGearLimitType = LootManager.LimitTypeOfGearDrop.Armor;
                CurRefreshCost = ArmorRefreshCost;
                break;
            case 3:
                CurGearLimitType = LootManager.LimitTypeOfGearDrop.Engine;
                CurRefreshCost = EngineRefreshCost;
                break;
            case 4:
                CurGearLimitType = LootManager.LimitTypeOfGearDrop.Core;
                CurRefreshCost = CoreRefreshCost;
                break;
        }
        if (CurRefreshCost <= CurrencyMng.CurrencyMngIns.SynMetalNum) {
            // A refresh needs two things: the loot manager must still be able to drop gear of the
            // chosen type, and the current loot list must not be empty. Otherwise the merchant
            // says there are no more goods and no money is taken.
            if (LootManager.LootMngIns.CheckIfCanDropEquip(CurGearLimitType) && LootManager.LootMngIns.LootInfoMng.CurrentELootList.Count != 0) {
                RefreshEvent.gameObject.SetActive(true);
                // The cost is taken as soon as the refresh starts, before the animated reroll. The
                // button colours are then updated for the new balance.
                CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, CurRefreshCost);
                CheckAllRefreshButtonShow();
            }
            else {
                RelMerchant.ArticleDisplay(MerchantNPC.TypeOfArticle.NoMoreGoods);
                CheckAllRefreshButtonShow();
            }
        }
        else {
            RelMerchant.PlayFailActionAnim();
            RelMerchant.ArticleDisplay(MerchantNPC.TypeOfArticle.NotEnoughCash);
        }
    }

    protected void ActuRefresh() {
        RelMerchant.RefreshItem(CurGearLimitType);
        // The prices and colours are checked again after the reroll, because CurrencyMng may quote
        // different refresh prices by then.
        CheckAllRefreshButtonShow();
    }

    protected void OnRefreshAnimComplete() {
        RefreshEvent.gameObject.SetActive(false);
        RelMerchant.ArticleDisplay(MerchantNPC.TypeOfArticle.Refresh);
    }

    // 检查所有刷新按钮状态
    public void CheckAllRefreshButtonShow() {
        // The prices are reloaded before any button is checked, because CheckRefreshButtonShow
        // reads the cached cost fields.
        WeaponRefreshCost = CurrencyMng.CurrencyMngIns.GetGearRefreshPrice(Equipment.EquipmentType.Weapon);
        ArmorRefreshCost = CurrencyMng.CurrencyMngIns.GetGearRefreshPrice(Equipment.EquipmentType.Armor);
        EngineRefreshCost = CurrencyMng.CurrencyMngIns.GetGearRefreshPrice(Equipment.EquipmentType.Engine);
        CoreRefreshCost = CurrencyMng.CurrencyMngIns.GetGearRefreshPrice(Equipment.EquipmentType.Core);
        CheckRefreshButtonShow(Equipment.EquipmentType.Weapon);
        CheckRefreshButtonShow(Equipment.EquipmentType.Armor);
        CheckRefreshButtonShow(Equipment.EquipmentType.Engine);
        CheckRefreshButtonShow(Equipment.EquipmentType.Core);
    }

    // 检查某个类型的刷新按钮状态
    public void CheckRefreshButtonShow(Equipment.EquipmentType eType) {
        // A type not matched below falls back to the weapon button with a cost of 0.
        BasicSingleButton Button = WeaponRefreshButton;
        int Cost = 0;
        switch (eType) {
            case Equipment.EquipmentType.Weapon:
                Button = WeaponRefreshButton;
                Cost = WeaponRefreshCost;
                break;
            case Equipment.EquipmentType.Armor:
                Button = ArmorRefreshButton;
                Cost = ArmorRefreshCost;
                break;
            case Equipment.EquipmentType.Engine:
                Button = EngineRefreshButton;
                Cost = EngineRefreshCost;
                break;
            case Equipment.EquipmentType.Core:
                Button = CoreRefreshButton;
                Cost = CoreRefreshCost;
                break;
        }
        // With 30 metal, a cost of 30 shows green with state 2 off, and a cost of 31 shows red
        // with state 2 on.
        if (CurrencyMng.CurrencyMngIns.SynMetalNum >= Cost) {
            Button.RelText.text = "<color=\"green\">" + Cost + "</color>";
            Button.ChangeButtonActionState(2, false);
        }
        else {
            Button.RelText.text = "<color=\"red\">" + Cost + "</color>";
            Button.ChangeButtonActionState(2, true);
        }
    }

    public void ExitMerchantPanel() {
        // The merchant's dialogue is stopped first, then the panel closes through the same path as
        // the close button.
        RelMerchant.StopMyDialogue();
        CloseButtonClickEvent();
    }

}
