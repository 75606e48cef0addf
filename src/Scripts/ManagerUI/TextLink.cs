/*
 * Writes localized UI strings from UITextManager into the Text components assigned in the
 * inspector. Start subscribes InitialText to UITextManager.UITextDefIns.OnLangChangeEvent and then
 * runs it once. The labels are filled on load and rewritten on every language change. The Foldout
 * attributes only group fields in the inspector and have no runtime effect.
 */
using UnityEngine;
using Pixeye.Unity;
using UnityEngine.UI;

//专门给界面上的文字赋值的组件
public class TextLink : MonoBehaviour
{
    
    /// <summary>
    /// Each array receives one string for every element, so the same label can appear on several
    /// screens.
    /// </summary>
    [Foldout("最上层界面相关", true)]//字段筛选组
    [Tooltip("")]
    public Text[] MainTag_Transform;
    [Foldout("最上层界面相关", false)]//字段筛选组
    [Tooltip("")]
    public Text[] MainTag_Skill;

    [Foldout("组装界面相关", true)]//字段筛选组
    [Tooltip("")]
    public Text[] SubTran_UnloadButton;
    [Tooltip("")]
    public Text[] SubTran_EquipButton;
    [Tooltip("")]
    public Text[] SubTran_DestroyButton;
    /// <summary>
    /// Single Text fields are written without null checks and must be assigned in the inspector.
    /// </summary>
    [Tooltip("选择武器安装槽位")]
    public Text SubTran_WeaponInstallSlot;
    [Tooltip("")]
    public Text[] SubTran_AdjustShieldButton;

    [Foldout("改造界面相关", true)]//字段筛选组
    [Tooltip("")]
    public Text[] SubSkill_BasicSkill;
    [Tooltip("")]
    public Text[] SubSkill_AdvanSkill;

    [Foldout("改造界面相关", false)]//字段筛选组
    [Tooltip("")]
    public Text[] SubSkill_Chip;

    [Foldout("操作提示相关", true)]//字段筛选组
    [Tooltip("")]
    public Text[] UITip_Close;
    [Tooltip("")]
    public Text[] UITip_ExchangeWeapon;
    [Tooltip("")]
    public Text[] UITip_ShowTutor;
    [Tooltip("")]
    public Text[] UITip_ShowOverview;
    [Tooltip("")]
    public Text[] UITip_UpgradeNInstall;
    [Tooltip("")]
    public Text[] UITip_DowngradeNUninstall;
    [Tooltip("")]
    public RectTransform UITipRect;

    [Foldout("操作提示相关", false)]//字段筛选组
    [Tooltip("")]
    public Text UITip_Transport;


    /// <summary>
    /// Loose "or" labels, each set to the same UITextManager.Or string.
    /// </summary>
    [Tooltip("散装的或者")]
    public Text[] OrText;
    /// <summary>
    /// Loose "equipped" labels, each set to UITextManager.ED_Equipped.
    /// </summary>
    [Tooltip("散装的已装备")]
    public Text[] Equipped;

    [Tooltip("")]
    public Text Lab_Armor;
    [Tooltip("")]
    public Text Lab_Core;
    [Tooltip("")]
    public Text Lab_Engine;
    [Tooltip("")]
    public Text Lab_Weapon_T;
    [Tooltip("")]
    public Text Lab_Weapon_B;
    // Start is called before the first frame update
    void Start()
    {
        // Subscribes before the first fill, so a language change raised from now on also updates
        // these labels.
        UITextManager.UITextDefIns.OnLangChangeEvent += InitialText;

        InitialText();
    }


    /// <summary>
    /// Values are re-read from UITextManager's static members on each call, so they reflect the
    /// current language. An empty array is simply skipped, but an unassigned single Text stops the
    /// remaining assignments with an exception.
    /// </summary>
    private void InitialText()
    {
        foreach (var item in MainTag_Transform)
        {
            item.text = UITextManager.MainUI_TranTag;
        }
        foreach (var item in MainTag_Skill)
        {
            item.text = UITextManager.MainUI_SkillTag;
        }
        foreach (var item in SubTran_UnloadButton)
        {
            item.text = UITextManager.SubTran_UnloadButton;
        }
        foreach (var item in SubTran_EquipButton)
        {
            item.text = UITextManager.SubTran_EquipButton;
        }
        foreach (var item in SubTran_DestroyButton)
        {
            // Destroy buttons are labelled with the recycle string, not a destroy string.
            item.text = UITextManager.Recycle;
        }
        SubTran_WeaponInstallSlot.text = UITextManager.SubTran_SelectWeaponSlot;
        foreach (var item in SubTran_AdjustShieldButton)
        {
            item.text = UITextManager.SubTran_AdjustShieldButton;
        }
        foreach (var item in SubSkill_BasicSkill)
        {
            item.text = UITextManager.SubSkill_BasicSkill;
        }
        foreach (var item in SubSkill_AdvanSkill)
        {
            item.text = UITextManager.SubSkill_AdvanSkill;
        }
        foreach (var item in SubSkill_Chip)
        {
            item.text = UITextManager.SubSkill_Chip;
        }
        foreach (var item in UITip_Close)
        {
            item.text = UITextManager.UITip_Close;
        }
        foreach (var item in UITip_ExchangeWeapon)
        {
            item.text = UITextManager.UITip_ExchangeWeapon;
        }
        foreach (var item in UITip_ShowTutor)
        {
            item.text = UITextManager.UITip_ShowTutor;
        }
        foreach (var item in UITip_ShowOverview)
        {
            item.text = UITextManager.UITip_ShowOverview;
        }
        foreach (var item in UITip_UpgradeNInstall)
        {
            item.text = UITextManager.UITip_UpgradeNInstall;
        }
        foreach (var item in UITip_DowngradeNUninstall)
        {
            item.text = UITextManager.UITip_DowngradeNUninstall;
        }
        // The transport tip is one Text, not an array, so it is assigned directly.
        UITip_Transport.text = UITextManager.UITip_Transport;

        foreach (var item in OrText)
        {
            item.text = UITextManager.Or;
        }
        foreach (var item in Equipped)
        {
            item.text = UITextManager.ED_Equipped;
        }
        Lab_Armor.text = UITextManager.ArmorBox;
        Lab_Core.text = UITextManager.CoreBox;
        Lab_Engine.text = UITextManager.EngineBox;
        // Top and bottom weapon labels share the same WeaponBox string.
        Lab_Weapon_T.text = UITextManager.WeaponBox;
        Lab_Weapon_B.text = UITextManager.WeaponBox;
    }
}
