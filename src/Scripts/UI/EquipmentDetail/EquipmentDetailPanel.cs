/*
 * Drives a Unity equipment detail panel. Given an equipment ID and type, ShowEqDetailInfo tints
 * the panel by the item's quality tier, activates the one detail box for that type and has
 * ConvertProperty load, format and push the item's rows into it. Loading caches the parsed stats
 * in MyWData, MyAData, MyEData or MyCData, and CompareProperty and ShowAllPositive later read
 * those caches, so they only match the screen after the same type was shown. The tier colors
 * chosen on show are reused by UpdateSkillColor to light the upgrade row for the player's active
 * ability level. The remaining methods toggle key hints, recycle prices, the decompose fill and
 * scrolling.
 */
using Pixeye.Unity;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

/// <summary>
/// A few references are null-checked in places (RecycleGroup, RecycleText, GenETypeText,
/// Img_TypeIcon, MyScroll, DecomposeProgressImg). Every other serialized reference is dereferenced
/// directly, so those must be assigned in the Inspector.
/// </summary>
public class EquipmentDetailPanel : MonoBehaviour
{
    public enum AreaOfUsing
    {
        Inventory, Equipped
    }

    /// <summary>
    /// Tells ComparePropertyValue which direction is better. With Positive, a larger own value is
    /// Stronger. With Negative, a larger own value is Weaker, as used for mass and heat.
    /// </summary>
    public enum PolarityOfProp { Positive, Negative }

    /// <summary>
    /// Verdict for the shown item against the other value. Equal only results when the two floats
    /// are exactly equal.
    /// </summary>
    public enum ResultOfCompareV { Stronger, Weaker , Equal}
    /// <summary>
    /// Selects how ConvertCompareString formats a value. Origin honours the requested decimal
    /// count. MassType divides by 100 and always shows two decimals. RateType multiplies by 100 and
    /// always shows one decimal plus a percent sign.
    /// </summary>
    public enum ShowTypeOfProp
    {
        Origin,MassType,RateType
    }

    /// <summary>
    /// One compare cell. Value holds the shown item's own value, already formatted, not the
    /// difference. Result holds the verdict the detail box uses to style it.
    /// </summary>
    public struct OutputOfCompareV
    {
        public string Value;

        public ResultOfCompareV Result;
    }


    #region 箱头文本
    /// <summary>
    /// Caption Text objects grouped by equipment type. UpdateLabText writes a localized caption
    /// into each of them except the TypeText fields.
    /// </summary>
    [Foldout("装甲", true)]
    // 装甲文本
    [Tooltip("")]
    public Text ED_Armor_Mass;
    [TooltipAttribute("")]
    public Text ED_Armor_TypeText;
    [TooltipAttribute("")]
    public Text ED_Armor_DmgAvoid;
    [TooltipAttribute("")]
    public Text ED_Armor_MaxShield;
    [TooltipAttribute("")]
    public Text ED_Armor_MaxSturct;
    [Foldout("装甲",false)]
    [TooltipAttribute("")]
    public Text ED_Armor_CurStruct;
    [Foldout("核心", true)]
    [TooltipAttribute("")]
    // 核心文本
    public Text ED_Core_Mass;
    [TooltipAttribute("")]
    public Text ED_Core_TypeText;
    [TooltipAttribute("")]
    public Text ED_Core_EleLim;
    [Foldout("核心",false)]
    [TooltipAttribute("")]
    public Text ED_Core_EleRec;
    [Foldout("引擎", true)]
    [TooltipAttribute("")]
    // 引擎文本
    public Text ED_Engine_Mass;
    [TooltipAttribute("")]
    public Text ED_Engine_TypeText;
    [TooltipAttribute("")]
    public Text ED_Engine_MaxCarry;
    [TooltipAttribute("")]
    public Text ED_Engine_MaxSpd;
    [Foldout("引擎", false)]
    [TooltipAttribute("")]
    public Text ED_Engine_MinSpd;
    [Foldout("武器", true)]
    [TooltipAttribute("")]
    // 武器文本
    public Text ED_Weapon_Mass;
    [TooltipAttribute("")]
    public Text ED_Weapon_TypeText;
    [TooltipAttribute("")]
    public Text ED_Weapon_Dmg;
    [TooltipAttribute("")]
    public Text ED_Weapon_AtkSpd;
    [TooltipAttribute("")]
    public Text ED_Weapon_CritChance;
    [TooltipAttribute("")]
    public Text ED_Weapon_HeatInc;
    [TooltipAttribute("")]
    public Text ED_Weapon_HeatTime;
    [Foldout("武器", false)]
    [TooltipAttribute("")]
    public Text ED_Weapon_RotateSpd;
    #endregion

    [HideInInspector]
    // 当前面板打开的界面（背包/装备）
    public AreaOfUsing UsingArea;
    /// <summary>
    /// Written by both ShowEqDetailInfo and ConvertProperty with the type last shown.
    /// </summary>
    [HideInInspector]
    // 信息栏类型
    public Equipment.EquipmentType CurrentEInfoType;

    [TooltipAttribute("Detail详细信息框父节点")]
    // 详细信息框父节点
    public GameObject DetailDescBoxParent;
    /// <summary>
    /// Layout root that ShowEqDetailInfo rebuilds after changing content.
    /// </summary>
    [Tooltip("具体内容父节点")]
    public RectTransform ContentParent;

    
    [Foldout("按键操作相关",true)]
    [TooltipAttribute("Scroll节点")]
    public ScrollRect MyScroll;
    /// <summary>
    /// Scroll rate in normalized units per real-time second for KeepScrollUp and KeepScrollDown. At
    /// 10, the whole scroll range passes in a tenth of a second.
    /// </summary>
    protected float ScrollSpd = 10f;
    [TooltipAttribute("操作提示总结点")]
    public GameObject KeyTipGroup;
    [TooltipAttribute("安装操作提示")]
    public GameObject InstallKeyTip;
    [TooltipAttribute("卸载操作提示")]
    public GameObject UnloadKeyTip;
    /// <summary>
    /// DecomposeProgressBar is the hint object; DecomposeProgressImg below is its fill image,
    /// driven by UpdateDecomposeBarImg.
    /// </summary>
    [TooltipAttribute("分解操作提示")]
    public GameObject DecomposeProgressBar;
    [Foldout("按键操作相关", false)]
    [Tooltip("分解进度条图片")]
    public Image DecomposeProgressImg;
    /// <summary>
    /// ShowEqDetailInfo picks boxes by fixed index: 0 weapon, 1 armor, 2 engine, 3 core. Each box's
    /// TextList must also line up with the row strings ConvertProperty builds for that type.
    /// </summary>
    [TooltipAttribute("请遵循放置顺序“武器，装甲，引擎，核心”")]
    // 装备信息文本List
    public List<EquipmentDetailTextBox> DetailBoxList;
    [TooltipAttribute("技能标题框")]
    // 技能标题Box
    public GameObject AbilityTitleBox;
    [TooltipAttribute("技能标题文本")]
    // 技能标题文本
    public Text AbilityTitleText;
    [TooltipAttribute("技能描述部分根节点")]
    // 技能描述父节点
    public GameObject AbilityDesBoxRoot;
    [TooltipAttribute("被动/主动技 描述文本")]
    // 技能描述文本
    public Text AbilityDescText;

    //第一次升级后图片，升级后Active状态（开启）
    [TooltipAttribute("技能第一次强度升级后 小标识")]
    public Image AbilityUp1Icon;
    [TooltipAttribute("技能第一次强度升级后 文本")]
    public Text AbilityUp1Text;
    [TooltipAttribute("技能第一次强度升级后 根节点")]
    public GameObject AbilityUp1IconParent;

    //第二次升级后图Inacive状态（开启）
    [TooltipAttribute("技能第二次强度升级后 小标识")]
    public Image AbilityUp2Icon;
    [TooltipAttribute("技能第二次强度升级后 文本")]
    public Text AbilityUp2Text;
    [TooltipAttribute("技能第二次强度升级后 根节点")]
    public GameObject AbilityUp2IconParent;

    /// <summary>
    /// Shown only for armor or engines whose equipment object has an active ability.
    /// </summary>
    [TooltipAttribute("电力消耗数值文本")]
    public Text ElecCostTxt;

    /// <summary>
    /// Shown only when an armor or engine carries a per-point upgrade text.
    /// </summary>
    [TooltipAttribute("每点技能强度Title")]
    // 每点技能强度数值Label
    public Text PerPointAbTile;

    /// <summary>
    /// Box currently shown. ConvertProperty, ShowCompareText and every compare method write into
    /// it, so ShowEqDetailInfo must have set it first.
    /// </summary>
    [HideInInspector]
    // 当前信息栏
    public EquipmentDetailTextBox CurrentDetailBox;

    /// <summary>
    /// Scratch buffer shared by the GetXDataByID methods. Each method first reads the stat row,
    /// then overwrites it with the description row of the same ID.
    /// </summary>
    protected string[] tempEqData;
    /// <summary>
    /// Last parsed stats per type, kept between calls and read by CompareProperty and
    /// ShowAllPositive. An empty slot (ID 0) does not reload them, so they keep the previous item's
    /// values.
    /// </summary>
    protected MachineLabUI.WeaponDataForUI MyWData;
    protected MachineLabUI.ArmorDataForUI MyAData;
    protected MachineLabUI.EngineDataForUI MyEData;
    protected MachineLabUI.CoreDataForUI MyCData;

    /// <summary>
    /// Level 2 and level 3 upgrade texts of the last armor or engine shown, rendered by
    /// UpdateSkillColor. Showing a weapon or core leaves them untouched and hides their rows
    /// instead.
    /// </summary>
    protected string m_CurLv2AbilityDesc;
    protected string m_CurLv3AbilityDesc;

    #region 属性比较 相关
    [Header("属性比较 相关")]
    [TooltipAttribute("属性比较文本List")]
    // 比较框文本List
    public List<Text> CompareTextList;

    /// <summary>
    /// Reused buffer. Each compare method clears it, adds one entry per compared stat and hands it
    /// to the detail box.
    /// </summary>
    protected List<OutputOfCompareV> CompVOutputList = new List<OutputOfCompareV>();
    #endregion

    #region 回收价格相关
    [Header("回收价格相关")]
    [TooltipAttribute("\"回收\"文本")]
    public Text RecycleText;
    [TooltipAttribute("回收合成金属")]
    public Text RecycleSMText;
    [TooltipAttribute("回收机密数据")]
    public Text RecycleSDText;
    #endregion

    #region Ui详细信息根节点
    [TooltipAttribute("")]
    // UI节点
    public GameObject RecycleGroup;
    [TooltipAttribute("")]
    public GameObject StoryGroup;
    #endregion

    [TooltipAttribute("")]
    // 装备类型文本
    public Text GenETypeText;

    #region 品质颜色变换相关
    [TooltipAttribute("")]
    // 技能标题背景
    public Image AbilityTitleImg;
    [TooltipAttribute("")]
    // 技能描述背景
    public Image AbilityBackImg;
    /// <summary>
    /// Every image and text in these lists is recolored by ShowEqDetailInfo: the plain lists get
    /// the tier color, the grey lists get the tier's grey.
    /// </summary>
    [Header("品质相关")]
    [TooltipAttribute("需要根据品质调节颜色的图片部分")]
    public List<Image> QualityImgList = new List<Image>();
    [TooltipAttribute("需要根据品质调节颜色的文本部分")]
    public List<Text> QualityTextList = new List<Text>();
    [TooltipAttribute("需要根据品质调节灰度颜色的图片部分")]
    public List<Image> QualityGreyImgList = new List<Image>();
    [TooltipAttribute("需要根据品质调节灰度颜色的文本部分")]
    public List<Text> QualityGreyTextList = new List<Text>();

    /// <summary>
    /// Set to the tier name in ShowEqDetailInfo; unknown tiers show the General label.
    /// </summary>
    [TooltipAttribute("品质文本")]
    // 读当级别文本
    public Text Label_Quality;
    [TooltipAttribute("装备类型Icon")]
    // 装备类型图标
    public Image Img_TypeIcon;
    #endregion

    /// <summary>
    /// Chosen per quality tier in ShowEqDetailInfo. The active color marks tinted parts and the
    /// reached upgrade row; the inactive grey marks the rest.
    /// </summary>
    protected Color m_InActiveColor;
    protected Color m_ActiveColor;

    /// <summary>
    /// Fills the captions once, then again whenever UITextManager raises its language change event.
    /// </summary>
    private void Start()
    {
        UpdateLabText();
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateLabText;
    }

    /// <summary>
    /// Activates the panel and moves it to the given transform's world position; rotation and scale
    /// are left as they are.
    /// </summary>
    public void ShowAtAssignedTrans(Transform trans)
    {
        gameObject.SetActive(true);
        transform.position = trans.position;
    }

    /// <summary>
    /// Copies localized captions from UITextManager into the caption fields, on Start and on each
    /// language change.
    /// </summary>
    protected void UpdateLabText()
    {
        ED_Armor_Mass.text = UITextManager.ED_Armor_Mass;
        ED_Armor_DmgAvoid.text = UITextManager.ED_Armor_DmgAvoid;
        ED_Armor_MaxShield.text = UITextManager.ED_Armor_MaxShield;
        ED_Armor_MaxSturct.text = UITextManager.ED_Armor_MaxSturct;
        ED_Armor_CurStruct.text = UITextManager.ED_Armor_CurStruct;
        ED_Core_Mass.text = UITextManager.ED_Core_Mass;
        ED_Core_EleLim.text = UITextManager.ED_Core_EleLim;
        ED_Core_EleRec.text = UITextManager.ED_Core_EleRec;
        ED_Engine_Mass.text = UITextManager.ED_Engine_Mass;
        ED_Engine_MaxCarry.text = UITextManager.ED_Engine_MaxCarry;
        ED_Engine_MaxSpd.text = UITextManager.ED_Engine_MaxSpd;
        ED_Engine_MinSpd.text = UITextManager.ED_Engine_MinSpd;
        ED_Weapon_Mass.text = UITextManager.ED_Weapon_Mass;
        ED_Weapon_Dmg.text = UITextManager.ED_Weapon_Dmg;
        ED_Weapon_AtkSpd.text = UITextManager.ED_Weapon_AtkSpd;
        ED_Weapon_CritChance.text = UITextManager.ED_Weapon_CritChance;
        ED_Weapon_HeatInc.text = UITextManager.ED_Weapon_HeatInc;  
        ED_Weapon_HeatTime.text = UITextManager.ED_Weapon_HeatTime;
        ED_Weapon_RotateSpd.text = UITextManager.ED_Weapon_RotateSpd;

        // RecycleText is optional; a panel without a recycle section leaves it unassigned.
        if (RecycleText)
        {
            RecycleText.text = UITextManager.Recycle;
        }
    }

    /// <summary>
    /// Hides every detail box plus the recycle, story and ability description sections.
    /// ShowEqDetailInfo turns the needed ones back on.
    /// </summary>
    public void CleanDetailPanel()
    {
        for(int i = 0;i<DetailBoxList.Count;i++)
        {
            DetailBoxList[i].gameObject.SetActive(false);
        }

        if(RecycleGroup)
        {
            RecycleGroup.SetActive(false);
        }
        StoryGroup.SetActive(false);
        AbilityDesBoxRoot.SetActive(false);
    }

    /// <summary>
    /// Resets both recycle price texts to zero, but only on panels that have a recycle group.
    /// </summary>
    public void ClearRecycleInfor()
    {
        if (RecycleGroup)
        {
            RecycleSDText.text = "0";
            RecycleSMText.text = "0";
        }
    }

    /// <summary>
    /// 为装备详细信息面板 展开某一装备详细信息
    /// </summary>
    /// <param name="eid"></param>
    /// <param name="type"></param>
    public void ShowEqDetailInfo(int eid, Equipment.EquipmentType type)
    {
        // Reopens the sections that CleanDetailPanel may have hidden. ConvertProperty later hides
        // the ability parts again if the item has no ability text.
        if (RecycleGroup)
        {
            RecycleGroup.SetActive(true);
        }
       
        StoryGroup.SetActive(true);
        AbilityTitleBox.SetActive(true);
        AbilityDesBoxRoot.SetActive(true);

        // Column 4 of the stat row holds the quality tier. An unknown ID gives a null row, maps to
        // -1 and falls into the default branch.
        string[] tempData = MetalMindGameManager.GMInstance.GetEDataByID(eid);

        // Tiers 1 to 4 each set an active color, a grey color, the ability title and background
        // colors, and the quality label. Any other value uses the tier 1 set; for example, a row
        // with "3" in column 4 gets the Classified colors and label.
        switch (tempData == null ?  -1: int.Parse(tempData[4]))
        {
            case 1:
                m_ActiveColor = ColorDef.ColorIns.QualityColorDef.LvGeneralColor;
                m_InActiveColor = ColorDef.ColorIns.QualityColorDef.LvGeneralGreyColor;
                AbilityTitleImg.color = ColorDef.ColorIns.QualityColorDef.LvGeneralAbilityTitleColor;
                AbilityBackImg.color = ColorDef.ColorIns.QualityColorDef.LvGeneralAbilityDesColor;
                Label_Quality.text = UITextManager.ELv_General;
                break;
            case 2:
                m_ActiveColor = ColorDef.ColorIns.QualityColorDef.LvSuperiorColor;
                m_InActiveColor = ColorDef.ColorIns.QualityColorDef.LvSuperiorGreyColor;
                AbilityTitleImg.color = ColorDef.ColorIns.QualityColorDef.LvSuperiorAbilityTitleColor;
                AbilityBackImg.color = ColorDef.ColorIns.QualityColorDef.LvSuperiorAbilityDesColor;
                Label_Quality.text = UITextManager.ELv_Superior;
                break;
            case 3:
                m_ActiveColor = ColorDef.ColorIns.QualityColorDef.LvClassifiedColor;
                m_InActiveColor = ColorDef.ColorIns.QualityColorDef.LvClassifiedGreyColor;
                AbilityTitleImg.color = ColorDef.ColorIns.QualityColorDef.LvClassifiedAbilityTitleColor;
                AbilityBackImg.color = ColorDef.ColorIns.QualityColorDef.LvClassifiedAbilityDesColor;
                Label_Quality.text = UITextManager.ELv_Classified;
                break;
            case 4:
                m_ActiveColor = ColorDef.ColorIns.QualityColorDef.LvTitanColor;
                m_InActiveColor = ColorDef.ColorIns.QualityColorDef.LvTitanGreyColor;
                AbilityTitleImg.color = ColorDef.ColorIns.QualityColorDef.LvTitanAbilityTitleColor;
                AbilityBackImg.color = ColorDef.ColorIns.QualityColorDef.LvTitanAbilityDesColor;
                Label_Quality.text = UITextManager.ELv_Titan;
                break;
            default:
                m_ActiveColor = ColorDef.ColorIns.QualityColorDef.LvGeneralColor;
                m_InActiveColor = ColorDef.ColorIns.QualityColorDef.LvGeneralGreyColor;
                AbilityTitleImg.color = ColorDef.ColorIns.QualityColorDef.LvGeneralAbilityTitleColor;
                AbilityBackImg.color = ColorDef.ColorIns.QualityColorDef.LvGeneralAbilityDesColor;
                Label_Quality.text = UITextManager.ELv_General;
                break;
        }

        // Pushes the tier colors onto every Inspector-listed quality part, so the whole panel
        // matches the item's tier.
        for(int i = 0;i<QualityImgList.Count;i++)
        {
            QualityImgList[i].color = m_ActiveColor;
        }

        for (int i = 0; i < QualityTextList.Count; i++)
        {
            QualityTextList[i].color = m_ActiveColor;
        }

        for (int i = 0; i < QualityGreyImgList.Count; i++)
        {
            QualityGreyImgList[i].color = m_InActiveColor;
        }

        for (int i = 0; i < QualityGreyTextList.Count; i++)
        {
            QualityGreyTextList[i].color = m_InActiveColor;
        }

        CurrentEInfoType = type;
        // Stays 0 for any type outside the four cases, which then shows the weapon box.
        int DetailBoxListIndex = 0;
        switch (type)
        {
            case Equipment.EquipmentType.Weapon:
                if (GenETypeText)
                {
                    GenETypeText.text = UITextManager.WeaponBox;
                }
                if (Img_TypeIcon)
                {
                    Img_TypeIcon.sprite = IconManager.IconIns.UI_WeaponIcon;
                }
                DetailBoxListIndex = 0;
                break;
            case Equipment.EquipmentType.Armor:
                if (GenETypeText)
                {
                    GenETypeText.text = UITextManager.ArmorBox;
                }
                if (Img_TypeIcon)
                {
                    Img_TypeIcon.sprite = IconManager.IconIns.UI_ArmorIcon;
                }
                DetailBoxListIndex = 1;
                break;
            case Equipment.EquipmentType.Engine:
                if (GenETypeText)
                {
                    GenETypeText.text = UITextManager.EngineBox;
                }
                if (Img_TypeIcon)
                {
                    Img_TypeIcon.sprite = IconManager.IconIns.UI_EngineIcon;
                }
                DetailBoxListIndex = 2;
                break;
            case Equipment.EquipmentType.Core:
                if (GenETypeText)
                {
                    GenETypeText.text = UITextManager.CoreBox;
                }
                if (Img_TypeIcon)
                {
                    Img_TypeIcon.sprite = IconManager.IconIns.UI_CoreIcon;
                }
                DetailBoxListIndex = 3;
                break;
        }

        // Activates only the box for this type and fills it through ConvertProperty.
        // CurrentDetailBox must be set before that call, because ConvertProperty writes into it.
        // If the list is shorter than the index, no box is filled.
        for (int i = 0;i<DetailBoxList.Count;i++)
        {
            if(i == DetailBoxListIndex)
            {
                DetailBoxList[i].gameObject.SetActive(true);
                CurrentDetailBox = DetailBoxList[i];
                ConvertProperty(eid, type);
            }
            else
            {
                DetailBoxList[i].gameObject.SetActive(false);
            }
        }

        // Forces the layout to recompute now, so sizes reflect the toggled sections and new texts
        // within this same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(ContentParent);
    }

    /// <summary>
    /// Shows or hides both upgrade tier rows together.
    /// </summary>
    public void ToggleAbUpPart(bool toggle)
    {
        AbilityUp1IconParent.SetActive(toggle);
        AbilityUp2IconParent.SetActive(toggle);
    }

    /// <summary>
    /// Parses weapon stat columns 5 to 11, reading floats with the invariant culture so a comma
    /// locale cannot break them. It then reads name, story and ability text from the description
    /// row. A non-numeric column makes Parse throw.
    /// </summary>
    protected void GetWeaponDataByID(int EID)
    {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        // Mass is an integer in hundredths of a tonne; display code divides it by 100.
        MyWData.Mass = int.Parse(tempEqData[5]);
        MyWData.Dmg = int.Parse(tempEqData[6]);
        MyWData.AtkSpd = float.Parse(tempEqData[7], CultureInfo.InvariantCulture);
        MyWData.HeatIncr = float.Parse(tempEqData[8], CultureInfo.InvariantCulture);
        MyWData.HeatTime = float.Parse(tempEqData[9], CultureInfo.InvariantCulture);
        MyWData.RotateSpeed = float.Parse(tempEqData[10], CultureInfo.InvariantCulture);
        MyWData.CritChance = float.Parse(tempEqData[11], CultureInfo.InvariantCulture);

        // The description row replaces the stat row in the shared buffer.
        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        MyWData.Name = tempEqData[2];
        MyWData.Description = tempEqData[3];
        MyWData.AbilityDescription = tempEqData[4];


    }

    /// <summary>
    /// Armor loader following the weapon pattern. It adds the current structure and reads the two
    /// upgrade texts and the per-point text from description columns 5 to 7.
    /// </summary>
    protected void GetArmorDataByID(int EID)
    {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MyAData.Mass = int.Parse(tempEqData[5]);
        MyAData.VoidDamageRate = float.Parse(tempEqData[14], CultureInfo.InvariantCulture);
        MyAData.MaxSieldValue = int.Parse(tempEqData[12]);
        MyAData.MaxStructValue = int.Parse(tempEqData[13]);
        
        //护甲要分两种情况！！！
        if(MachineLabUI.Instance.AllEverSpawnedEDict.ContainsKey(EID))
        {
            // An armor already spawned in the lab reports its live structure value.
            MyAData.CurrentStructValue = (MachineLabUI.Instance.AllEverSpawnedEDict[EID] as BasicArmor).currentStructV;
        }
        else
        {
            // Otherwise the item is treated as undamaged, so current structure equals the maximum.
            MyAData.CurrentStructValue = MyAData.MaxStructValue;
        }

        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        MyAData.Name = tempEqData[2];
        MyAData.Description = tempEqData[3];
        MyAData.AbilityDescription = tempEqData[4];
        MyAData.AbilityDescriptionUp1 = tempEqData[5];
        MyAData.AbilityDescriptionUp2 = tempEqData[6];
        MyAData.PerPointAbUpDesc = tempEqData[7];    
    }

    /// <summary>
    /// Engine loader using stat columns 5 and 15 to 17. It reads the same description columns as
    /// armor, including the upgrade texts.
    /// </summary>
    protected void GetEngineDataByID(int EID)
    {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MyEData.Mass = int.Parse(tempEqData[5]);
        MyEData.CarryWeight = int.Parse(tempEqData[15]);
        MyEData.MaxSpeed = float.Parse(tempEqData[16], CultureInfo.InvariantCulture);
        MyEData.MinSpeed = float.Parse(tempEqData[17], CultureInfo.InvariantCulture);

        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        MyEData.Name = tempEqData[2];
        MyEData.Description = tempEqData[3];
        MyEData.AbilityDescription = tempEqData[4];
        MyEData.AbilityDescriptionUp1 = tempEqData[5];
        MyEData.AbilityDescriptionUp2 = tempEqData[6];
        MyEData.PerPointAbUpDesc = tempEqData[7];
    }

    /// <summary>
    /// Core loader using stat columns 5, 19 and 20. It reads only name, story and ability text,
    /// since cores carry no upgrade texts.
    /// </summary>
    protected void GetCoreDataByID(int EID)
    {
        tempEqData = MetalMindGameManager.GMInstance.GetEDataByID(EID);
        MyCData.Mass = int.Parse(tempEqData[5]);
        MyCData.ElecLimDelta = float.Parse(tempEqData[19], CultureInfo.InvariantCulture); 
        MyCData.ElecRecover = float.Parse(tempEqData[20], CultureInfo.InvariantCulture);

        tempEqData = MetalMindGameManager.GMInstance.GetEDesByID(EID);
        MyCData.Name = tempEqData[2];
        MyCData.Description = tempEqData[3];
        MyCData.AbilityDescription = tempEqData[4];
    }

    /// <summary>
    /// Builds the ordered row strings and bar values for CurrentDetailBox, then sets up the ability
    /// section. ID 0 stands for an empty slot and fills every row with "--". The order of propTxt
    /// entries must match the box's TextList, since rows are matched by position.
    /// </summary>
    protected void ConvertProperty(int id, Equipment.EquipmentType type)
    {
        if (RecycleGroup)
        {
            RecycleGroup.SetActive(true);
        }
        StoryGroup.SetActive(true);
        AbilityDesBoxRoot.SetActive(true);
        CurrentEInfoType = type;
        // propTxt holds one string per text row; extraBarPropValue holds fill values for the box's
        // bars.
        List<string> propTxt = new List<string>();
        List<float> extraBarPropValue = new List<float>();
        //默认不启用主动技能
        ElecCostTxt.gameObject.SetActive(false);
        // Because the panel is reused between items, cost and per-point parts are hidden up front.
        // Only the branches that need them switch them back on.
        ElecCostTxt.transform.parent.gameObject.SetActive(false);
        ToggleAbUpPart(false);
        PerPointAbTile.transform.parent.gameObject.SetActive(false);
        PerPointAbTile.gameObject.SetActive(false);

        switch (type)
        {
            // ——————————————————武器——————————————————
            case Equipment.EquipmentType.Weapon:
                // Empty slot: "--" in every row, the second-to-last row blanked, one zero bar, and
                // the ability section hidden.
                if (id == 0)
                {
                    for (int i = 0; i < CurrentDetailBox.TextList.Count; i++)
                    {
                        propTxt.Add("--");
                    }
                    propTxt[propTxt.Count - 2] = string.Empty;
                    extraBarPropValue.Add(0f);
                    ToggleAbUpPart(false);
                    CheckAbTitleBoxNDesBos(string.Empty);
                }
                else
                {
                    GetWeaponDataByID(id);
                    propTxt.Add(MyWData.Name);
                    // Mass in hundredths of a tonne: 250 shows as "2.5t". Crit chance is a
                    // fraction: 0.15 shows as "15%".
                    propTxt.Add((MyWData.Mass / 100f).ToString()+"t");
                    propTxt.Add(MyWData.Dmg.ToString());
                    propTxt.Add(MyWData.AtkSpd.ToString());
                    propTxt.Add((MyWData.CritChance*100f).ToString()+"%");
                    propTxt.Add(MyWData.HeatIncr.ToString());
                    propTxt.Add(MyWData.HeatTime.ToString());
                    propTxt.Add(MyWData.RotateSpeed.ToString());

                    //被动技有“升级前后两种状态”，但是主动技能没有
                    ToggleAbUpPart(false);
                    // Ability text comes before the story text, matching the weapon box's row
                    // order.
                    propTxt.Add(MyWData.AbilityDescription);
                    propTxt.Add(MyWData.Description);
                    CheckAbTitleBoxNDesBos(MyWData.AbilityDescription);
                }
                break;

            // ——————————————————装甲——————————————————
            case Equipment.EquipmentType.Armor:
                if (id == 0)
                {
                    for (int i = 0; i < CurrentDetailBox.TextList.Count; i++)
                    {
                        propTxt.Add("--");
                    }
                    propTxt[propTxt.Count - 2] = string.Empty;

                    // Armor's empty slot supplies two zero bar values, while a filled armor
                    // supplies only the structure ratio.
                    for (int i = 0; i < 2; i++)
                    {
                        extraBarPropValue.Add(0f);
                    }
                    ToggleAbUpPart(false);
                    CheckAbTitleBoxNDesBos(string.Empty);
                }
                else
                {
                    GetArmorDataByID(id);
                    propTxt.Add(MyAData.Name);
                    propTxt.Add((MyAData.Mass / 100f).ToString() + "t");
                    // Damage avoidance is a fraction shown as a percent: 0.2 becomes "20%".
                    propTxt.Add((MyAData.VoidDamageRate*100).ToString()+ "%");
                    propTxt.Add(MyAData.MaxSieldValue.ToString());
                    propTxt.Add(MyAData.MaxStructValue.ToString());
                    // Upgrade rows appear when either upgrade text is non-empty.
                    if(MyAData.AbilityDescriptionUp1 != string.Empty || MyAData.AbilityDescriptionUp2 != string.Empty)
                    {
                        ToggleAbUpPart(true);
                    }
                    else
                    {
                        ToggleAbUpPart(false);
                    }

                    //只要一个升级文本框，将两个升级文本做对比即可
                    if (MyAData.PerPointAbUpDesc != string.Empty)
                    {
                        PerPointAbTile.gameObject.SetActive(true);
                        PerPointAbTile.transform.parent.gameObject.SetActive(true);
                    }
                    else if (MyAData.AbilityDescriptionUp1 != string.Empty || MyAData.AbilityDescriptionUp2 != string.Empty)
                    {
                        // Upgrade texts without a per-point text are reported to the console, and
                        // display goes on.
                        Debug.LogError("You find something should not exist");
                    }

                    propTxt.Add(MyAData.AbilityDescription);
                    // The per-point row gets the localized SLEffect prefix. An empty string still
                    // occupies the slot, so the story row stays at its position.
                    if (MyAData.PerPointAbUpDesc != string.Empty)
                    {
                        propTxt.Add(UITextManager.SLEffect+MyAData.PerPointAbUpDesc);
                    }
                    else
                    {
                        propTxt.Add(string.Empty);
                    }

                    m_CurLv2AbilityDesc = MyAData.AbilityDescriptionUp1;
                    m_CurLv3AbilityDesc = MyAData.AbilityDescriptionUp2;

                    propTxt.Add(MyAData.Description);
                    CheckAbTitleBoxNDesBos(MyAData.AbilityDescription);
                    // Structure bar fill is current divided by max: 300 of 400 gives 0.75.
                    extraBarPropValue.Add( ((float)MyAData.CurrentStructValue / (float)MyAData.MaxStructValue) );
                }
                break;

            // ——————————————————护盾引擎——————————————————
            case Equipment.EquipmentType.Engine:
                if (id == 0)
                {
                    for (int i = 0; i < CurrentDetailBox.TextList.Count; i++)
                    {
                        propTxt.Add("--");
                    }
                    propTxt[propTxt.Count - 2] = string.Empty;

                    extraBarPropValue.Add(0f);
                    ToggleAbUpPart(false);
                    CheckAbTitleBoxNDesBos(string.Empty);
                }
                else
                {
                    GetEngineDataByID(id);

                    propTxt.Add(MyEData.Name);
                    propTxt.Add((MyEData.Mass / 100f).ToString() + "t");
                    // Carry weight uses the same hundredths-of-a-tonne scale as mass: 1500 shows
                    // as "15t".
                    propTxt.Add((MyEData.CarryWeight / 100f).ToString() + "t");
                    propTxt.Add(MyEData.MaxSpeed.ToString());
                    propTxt.Add(MyEData.MinSpeed.ToString());

                    //只要一个升级文本框，将两个升级文本做对比即可
                    if (MyEData.AbilityDescriptionUp1 != string.Empty || MyEData.AbilityDescriptionUp2 != string.Empty)
                    {
                        ToggleAbUpPart(true);
                    }
                    else
                    {
                        ToggleAbUpPart(false);
                    }

                    // Unlike armor, engine upgrade texts without a per-point text log nothing.
                    if (MyEData.PerPointAbUpDesc != string.Empty)
                    {
                        PerPointAbTile.gameObject.SetActive(true);
                        PerPointAbTile.transform.parent.gameObject.SetActive(true);
                    }

                    propTxt.Add(MyEData.AbilityDescription);
                    if (MyEData.PerPointAbUpDesc != string.Empty)
                    {
                        propTxt.Add(UITextManager.SLEffect+MyEData.PerPointAbUpDesc);
                    }
                    else
                    {
                        propTxt.Add(string.Empty);

                    }

                    m_CurLv2AbilityDesc = MyEData.AbilityDescriptionUp1;
                    m_CurLv3AbilityDesc = MyEData.AbilityDescriptionUp2;

                    propTxt.Add(MyEData.Description);
                    CheckAbTitleBoxNDesBos(MyEData.AbilityDescription);
                }
                break;
            // ——————————————————电力核心——————————————————
            case Equipment.EquipmentType.Core:
                if (id == 0)
                {
                    for (int i = 0; i < CurrentDetailBox.TextList.Count; i++)
                    {
                        propTxt.Add("--");
                    }
                    // A core's empty slot adds no bar value.
                    propTxt[propTxt.Count - 2] = string.Empty;
                    ToggleAbUpPart(false);
                    CheckAbTitleBoxNDesBos(string.Empty);
                }
                else
                {
                    GetCoreDataByID(id);
                    propTxt.Add(MyCData.Name);
                    propTxt.Add((MyCData.Mass / 100f).ToString() + "t");
                    // Concatenating with an empty string turns the float into text.
                    propTxt.Add(MyCData.ElecLimDelta + "");
                    propTxt.Add(MyCData.ElecRecover + "");
                    ToggleAbUpPart(false);
                    propTxt.Add(MyCData.AbilityDescription);
                    propTxt.Add(MyCData.Description);
                    CheckAbTitleBoxNDesBos(MyCData.AbilityDescription);
                }
                break;
        }
        // The box receives rows and bars only after a branch has built both lists.
        CurrentDetailBox.UpdateDetailData(propTxt);
        CurrentDetailBox.UpdateBarValue(extraBarPropValue);

        // Recolors the upgrade rows with the tier colors from ShowEqDetailInfo and the upgrade
        // texts stored above.
        UpdateSkillColor();

        // Weapons and cores always get the passive title. Armor and engines choose active or
        // passive from the equipment object's ability component.
        switch (type)
        {
            //被动技
            case Equipment.EquipmentType.Weapon:
            case Equipment.EquipmentType.Core:
                AbilityTitleText.text = UITextManager.EquipPassiveSkill;
                break;
            //主动技
            case Equipment.EquipmentType.Armor:
            case Equipment.EquipmentType.Engine:
                CompleteBodyEquipmentAAbInfo(id);
                break;
        }
    }

    /// <summary>
    /// Hides both the ability title and its description box when the text is empty, otherwise shows
    /// both.
    /// </summary>
    private void CheckAbTitleBoxNDesBos(string abilityDes)
    {
        if(abilityDes.Equals(string.Empty))
        {
            AbilityTitleBox.SetActive(false);
            AbilityDesBoxRoot.SetActive(false);
        }
        else
        {
            AbilityDesBoxRoot.SetActive(true);
            AbilityTitleBox.SetActive(true);
        }
    }

    /// <summary>
    /// Lights at most one upgrade row from the player's active ability level. Lv2 lights the level
    /// 2 row; Lv3 lights the level 3 row and leaves level 2 grey; Lv1 or any other value leaves
    /// both grey. Each row's icon, caption and text share one color.
    /// </summary>
    public void UpdateSkillColor()
    {
        switch(MetalMindGameManager.PlayerSc.CurAAbLevel)
        {
            case BasicBEActiveAb.LevelOfAAb.Lv1:
            default:
                AbilityUp1Icon.color = m_InActiveColor;
                AbilityUp1Text.text = ColorDef.GetColoredString(UITextManager.SkillLv2, m_InActiveColor) +
                    ColorDef.GetColoredString(m_CurLv2AbilityDesc, m_InActiveColor);
                AbilityUp2Icon.color = m_InActiveColor;
                AbilityUp2Text.text = ColorDef.GetColoredString(UITextManager.SkillLv3, m_InActiveColor) + 
                    ColorDef.GetColoredString(m_CurLv3AbilityDesc, m_InActiveColor);
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv2:
                AbilityUp1Icon.color = m_ActiveColor;
                AbilityUp1Text.text = ColorDef.GetColoredString(UITextManager.SkillLv2, m_ActiveColor) + 
                    ColorDef.GetColoredString(m_CurLv2AbilityDesc, m_ActiveColor);
                AbilityUp2Icon.color = m_InActiveColor;
                AbilityUp2Text.text = ColorDef.GetColoredString(UITextManager.SkillLv3, m_InActiveColor) + 
                    ColorDef.GetColoredString(m_CurLv3AbilityDesc, m_InActiveColor);
                break;
            case BasicBEActiveAb.LevelOfAAb.Lv3:
                AbilityUp1Icon.color = m_InActiveColor;
                AbilityUp1Text.text = ColorDef.GetColoredString(UITextManager.SkillLv2, m_InActiveColor) + 
                    ColorDef.GetColoredString(m_CurLv2AbilityDesc, m_InActiveColor);
                AbilityUp2Icon.color = m_ActiveColor;
                AbilityUp2Text.text = ColorDef.GetColoredString(UITextManager.SkillLv3, m_ActiveColor) + 
                    ColorDef.GetColoredString(m_CurLv3AbilityDesc, m_ActiveColor);
                break;
        }
    }

    /// <summary>
    /// 找到由EID指识别的装备物体，然后补全身体主动技能部分
    /// </summary>
    /// <param name="eid"></param>
    public void CompleteBodyEquipmentAAbInfo(int eid)
    {
        // Looks first for the live object spawned in the lab, then falls back to the object the
        // loot manager registered under this ID.
        BodyEquipment tempBE = null;

        if(MachineLabUI.Instance.AllEverSpawnedEDict.ContainsKey(eid))
        {
            tempBE = MachineLabUI.Instance.AllEverSpawnedEDict[eid].GetComponent<BodyEquipment>();
        }
        else
        {
            GameObject tempEqObj = LootManager.LootMngIns.AllEquipmentDict[eid];
            if(tempEqObj)
            {
                tempBE = tempEqObj.GetComponent<BodyEquipment>();
            }
        }
        
        // With an active ability, shows the active title and the ability's fixed electric cost.
        // Without one, shows the passive title and hides and clears the cost. If no BodyEquipment
        // is found, the cost is hidden and the title keeps whatever it already showed.
        if(tempBE)
        {
            if(tempBE.MyActiveAbility)
            {
                AbilityTitleText.text = UITextManager.EquipActiveSkill;
                ElecCostTxt.transform.parent.gameObject.SetActive(true);
                ElecCostTxt.gameObject.SetActive(true);
                ElecCostTxt.text = UITextManager.SkillCost + tempBE.MyActiveAbility.ElecFixedCost;
            } 
            else
            {
                AbilityTitleText.text = UITextManager.EquipPassiveSkill;
                ElecCostTxt.transform.parent.gameObject.SetActive(false);
                ElecCostTxt.gameObject.SetActive(false);
                ElecCostTxt.text = string.Empty;
            }
        }
        else
        {
            ElecCostTxt.transform.parent.gameObject.SetActive(false);
            ElecCostTxt.gameObject.SetActive(false);
            ElecCostTxt.text = string.Empty;
        }

    }

    /// <summary>
    /// Compares the shown item's cached stats against MachineLabUI's cached UI data for targetEID.
    /// ID 0 means an empty slot and leaves the compare cells unchanged. The type must match the
    /// item last loaded, since the cache for that type is compared.
    /// </summary>
    public void CompareProperty(int targetEID, Equipment.EquipmentType type)
    {
        if (targetEID == 0)
        {
            return;
        }
  
        //武器
        switch (type)
        {
            case Equipment.EquipmentType.Weapon:
                MachineLabUI.WeaponDataForUI tempWData = MachineLabUI.Instance.WeaponUIDataDic[targetEID];
                CompareWeaponProperty(MyWData, tempWData);
                break;
            // 护盾
            case Equipment.EquipmentType.Armor:
                MachineLabUI.ArmorDataForUI tempAData = MachineLabUI.Instance.ArmorUIDataDic[targetEID];
                CompareArmorProperty(MyAData, tempAData);
                break;
            // 引擎
            case Equipment.EquipmentType.Engine:
                MachineLabUI.EngineDataForUI tempEData = MachineLabUI.Instance.EngineUIDataDic[targetEID];
                CompareEngineProperty(MyEData, tempEData);
                break;
            case Equipment.EquipmentType.Core:
                MachineLabUI.CoreDataForUI tempCData = MachineLabUI.Instance.CoreUIDataDic[targetEID];
                CompareCoreProperty(MyCData, tempCData);
                break;
        }
    }

    /// <summary>
    /// Fills the compare cells with the shown item measured against zero. Any stat above zero reads
    /// Stronger when larger is better and Weaker when smaller is better; zero reads Equal.
    /// </summary>
    public void ShowAllPositive(Equipment.EquipmentType type)
    {
        CompVOutputList.Clear();

        switch (type)
        {
            case Equipment.EquipmentType.Armor:
                CompareArmorProperty(MyAData);
                break;
            case Equipment.EquipmentType.Core:
                CompareCoreProperty(MyCData);
                break;
            case Equipment.EquipmentType.Engine:
                CompareEngineProperty(MyEData);
                break;
            case Equipment.EquipmentType.Weapon:
                CompareWeaponProperty(MyWData);
                break;
        }

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// 是否显示比较用文本框
    /// </summary>
    /// <param name="b"></param>
    public void ShowCompareText(bool b)
    {
        // Replaces CompareTextList with the current box's compare texts, so the list set in the
        // Inspector is overwritten on first call.
        CompareTextList = CurrentDetailBox.PropCompareTextList;

        for (int i = 0; i < CompareTextList.Count; i++)
        {
            CompareTextList[i].gameObject.SetActive(b);
        }
    }

    /// <summary>
    /// Judges myProp against targetProp by polarity, and formats myProp itself for display rather
    /// than the gap. Example: myProp 5, targetProp 3, Negative gives Weaker with Value "5" at 0
    /// decimals.
    /// </summary>
    protected OutputOfCompareV ComparePropertyValue(float myProp, float targetProp, ShowTypeOfProp showType, PolarityOfProp polarity, int decimalCount)
    {
        OutputOfCompareV output = new OutputOfCompareV();

        float gap = Mathf.Abs(myProp - targetProp);

        if (myProp > targetProp)
        {
            switch (polarity)
            {
                case PolarityOfProp.Positive:
                    output.Result = ResultOfCompareV.Stronger;
                    break;
                case PolarityOfProp.Negative: 
                    output.Result = ResultOfCompareV.Weaker;
                    break;
            }
        }
        else if (myProp < targetProp)
        {
            switch (polarity)
            {
                case PolarityOfProp.Positive:
                    output.Result = ResultOfCompareV.Weaker;
                    break;
                case PolarityOfProp.Negative: 
                    output.Result = ResultOfCompareV.Stronger;
                    break;
            }
        }
        else
        {
            output.Result = ResultOfCompareV.Equal;
        }

        string valueStr = ConvertCompareString(myProp, showType,decimalCount);

        output.Value = valueStr;

        return output;
    }

    protected string ConvertCompareString(float originValue, ShowTypeOfProp showType, int decimalCount)
    {
        string txt = string.Empty;

        // Only 0, 1 and 2 decimals are mapped; any other count falls back to whole numbers.
        string decimalStr = "F0";
        switch (decimalCount)
        {
            case 0:
                decimalStr = "F0";
                break;
            case 1:
                decimalStr = "F1";
                break;
            case 2:
                decimalStr = "F2";
                break;
        }
       
        // Here decimalCount only affects Origin: mass 250 gives "2.50" and rate 0.125 gives
        // "12.5%".
        switch (showType)
        {
            case ShowTypeOfProp.Origin: //没有单位的
                txt = originValue.ToString(decimalStr);
                break;
            case ShowTypeOfProp.MassType: //质量
                txt = (originValue / 100f).ToString("F2");
                break;
            case ShowTypeOfProp.RateType: //%为单位的
                txt = (originValue * 100f).ToString("F1") + "%";
                break;
        }

        return txt;
    }

    /// <summary>
    /// Weapon entries go in the order mass, damage, attack speed, crit, heat gain, heat time,
    /// rotation, and the detail box must expect that order. Mass, attack speed, heat gain and heat
    /// time count as better when smaller.
    /// </summary>
    protected void CompareWeaponProperty(MachineLabUI.WeaponDataForUI myData, MachineLabUI.WeaponDataForUI data)
    {
        CompVOutputList.Clear();
        OutputOfCompareV outputOfCompareV =  ComparePropertyValue(myData.Mass,data.Mass,ShowTypeOfProp.MassType , PolarityOfProp.Negative, 2);
        // The tonne unit is appended here because MassType formatting adds none.
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);

        outputOfCompareV = ComparePropertyValue(myData.Dmg, data.Dmg, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.AtkSpd, data.AtkSpd, ShowTypeOfProp.Origin, PolarityOfProp.Negative, 2);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.CritChance, data.CritChance, ShowTypeOfProp.RateType, PolarityOfProp.Positive, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.HeatIncr, data.HeatIncr, ShowTypeOfProp.Origin, PolarityOfProp.Negative, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.HeatTime, data.HeatTime, ShowTypeOfProp.Origin, PolarityOfProp.Negative, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.RotateSpeed, data.RotateSpeed, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Zero-baseline twin of the weapon comparison used by ShowAllPositive, with the same entry
    /// order and polarities.
    /// </summary>
    protected void CompareWeaponProperty(MachineLabUI.WeaponDataForUI myData)
    {
        CompVOutputList.Clear();


        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, 0, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);

        outputOfCompareV = ComparePropertyValue(myData.Dmg, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.AtkSpd, 0, ShowTypeOfProp.Origin, PolarityOfProp.Negative, 2);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.CritChance, 0, ShowTypeOfProp.RateType, PolarityOfProp.Positive, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.HeatIncr, 0, ShowTypeOfProp.Origin, PolarityOfProp.Negative, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.HeatTime, 0, ShowTypeOfProp.Origin, PolarityOfProp.Negative, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.RotateSpeed, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Armor entries go in the order mass, damage avoidance rate, max shield, max structure. Only
    /// mass counts as better when smaller.
    /// </summary>
    protected void CompareArmorProperty(MachineLabUI.ArmorDataForUI myData, MachineLabUI.ArmorDataForUI data)
    {
        CompVOutputList.Clear();

        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, data.Mass, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.VoidDamageRate, data.VoidDamageRate, ShowTypeOfProp.RateType, PolarityOfProp.Positive, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MaxSieldValue, data.MaxSieldValue, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MaxStructValue, data.MaxStructValue, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Zero-baseline twin of the armor comparison, with the same order and polarities.
    /// </summary>
    protected void CompareArmorProperty(MachineLabUI.ArmorDataForUI myData)
    {
        CompVOutputList.Clear();

        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, 0, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.VoidDamageRate, 0, ShowTypeOfProp.RateType, PolarityOfProp.Positive, 1);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MaxSieldValue, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MaxStructValue, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Engine entries go in the order mass, carry weight, max speed, min speed. Carry weight is
    /// shown in tonnes like mass but counts as better when larger.
    /// </summary>
    protected void CompareEngineProperty(MachineLabUI.EngineDataForUI myData, MachineLabUI.EngineDataForUI data)
    {
        CompVOutputList.Clear();

        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, data.Mass, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);

        outputOfCompareV = ComparePropertyValue(myData.CarryWeight, data.CarryWeight, ShowTypeOfProp.MassType, PolarityOfProp.Positive,2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MaxSpeed, data.MaxSpeed, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MinSpeed, data.MinSpeed, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Zero-baseline twin of the engine comparison, with the same order and polarities.
    /// </summary>
    protected void CompareEngineProperty(MachineLabUI.EngineDataForUI myData)
    {
        CompVOutputList.Clear();

        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, 0, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.CarryWeight, 0, ShowTypeOfProp.MassType, PolarityOfProp.Positive, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MaxSpeed, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.MinSpeed, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Core entries go in the order mass, electric limit change at whole numbers, and electric
    /// recovery at two decimals.
    /// </summary>
    protected void CompareCoreProperty(MachineLabUI.CoreDataForUI myData, MachineLabUI.CoreDataForUI data)
    {
        CompVOutputList.Clear();

        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, data.Mass, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.ElecLimDelta, data.ElecLimDelta, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.ElecRecover, data.ElecRecover, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }
    /// <summary>
    /// Zero-baseline twin of the core comparison, with the same order and polarities.
    /// </summary>
    protected void CompareCoreProperty(MachineLabUI.CoreDataForUI myData)
    {
        CompVOutputList.Clear();

        OutputOfCompareV outputOfCompareV = ComparePropertyValue(myData.Mass, 0, ShowTypeOfProp.MassType, PolarityOfProp.Negative, 2);
        outputOfCompareV.Value += "t";
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.ElecLimDelta, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 0);
        CompVOutputList.Add(outputOfCompareV);
        outputOfCompareV = ComparePropertyValue(myData.ElecRecover, 0, ShowTypeOfProp.Origin, PolarityOfProp.Positive, 2);
        CompVOutputList.Add(outputOfCompareV);

        CurrentDetailBox.UpdateCompareData(CompVOutputList);
    }

    /// <summary>
    /// Shows the item's two recycle yields: element 0 of the price array goes to RecycleSMText,
    /// element 1 to RecycleSDText. The price is looked up once per text.
    /// </summary>
    public void ShowRecyclePrice(int EID)
    {
        RecycleSMText.gameObject.SetActive(true);
        RecycleSMText.text = CurrencyMng.CurrencyMngIns.GetGearRecyclePrice(EID)[0].ToString();
        RecycleSDText.gameObject.SetActive(true);
        RecycleSDText.text = CurrencyMng.CurrencyMngIns.GetGearRecyclePrice(EID)[1].ToString();
    }

    /// <summary>
    /// Moves the scroll view up at ScrollSpd per real second. Unscaled time keeps it moving while
    /// Time.timeScale is 0. Scaling by frame time gives a steady speed when called each frame; at
    /// 60 frames per second each call adds about 0.17.
    /// </summary>
    public void KeepScrollUp()
    {
        if (MyScroll == null)
        {
            return;
        }

        MyScroll.normalizedPosition += new Vector2(0, ScrollSpd) * Time.unscaledDeltaTime;

    }

    /// <summary>
    /// Mirror of KeepScrollUp with a negative step.
    /// </summary>
    public void KeepScrollDown()
    {
        if (MyScroll == null)
        {
            return;
        }

        MyScroll.normalizedPosition += new Vector2(0, -ScrollSpd) * Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Inventory hints show install and decompose and hide unload; the decompose fill restarts at
    /// zero.
    /// </summary>
    public void SwitchKeyTipToInventoryMode()
    {
        KeyTipGroup.SetActive(true);

        InstallKeyTip.SetActive(true);
        UnloadKeyTip.SetActive(false);
        DecomposeProgressBar.SetActive(true);
        DecomposeProgressImg.gameObject.SetActive(true);

        UpdateDecomposeBarImg(0);
    }

    /// <summary>
    /// Equipped hints show only unload; decompose is hidden and its fill reset.
    /// </summary>
    public void SwitchKeyTipToEquippedEMode()
    {
        KeyTipGroup.SetActive(true);

        InstallKeyTip.SetActive(false);
        UnloadKeyTip.SetActive(true);
        DecomposeProgressBar.SetActive(false);
        DecomposeProgressImg.gameObject.SetActive(false);

        UpdateDecomposeBarImg(0);
    }

    /// <summary>
    /// Hides all hints and clears decompose progress, so it does not carry over to the next item.
    /// </summary>
    public void CloseKeyTipGroup()
    {
        KeyTipGroup.SetActive(false);
        UpdateDecomposeBarImg(0);
    }

    /// <summary>
    /// Sets the decompose fill. Image.fillAmount covers 0 to 1 and clamps values outside that
    /// range.
    /// </summary>
    public void UpdateDecomposeBarImg(float rate)
    {
        if (DecomposeProgressImg == null)
        {
            return;
        }

        DecomposeProgressImg.fillAmount = rate;
    }

}
