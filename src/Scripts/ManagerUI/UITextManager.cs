/*
 * Loads the UI strings for one language from a CSV table and writes each row's text, by
 * reflection, into the public static field whose name equals the row's Key; other code can then
 * read these fields directly. LangChange can be called again at any time: it reloads the table,
 * overwrites the matching fields and then raises OnLangChangeEvent on the registered instance. The
 * loaded rows stay in a static array that GetUITextDataByID searches by ID.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// 游戏UI文本管理器：按当前语言从文本表（Resources/CSV/TextData/语言/UIText_语言）读取所有UI文本，
/// 语言切换后通过OnLangChangeEvent通知各UI刷新文本
/// 文本表每行为 ID|Key|Text，Key与下列静态文本同名
/// </summary>
public class UITextManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. LangChange raises the event only through this instance, so a load before Awake
    /// updates the fields but notifies no one.
    /// </summary>
    public static UITextManager UITextDefIns;

    /// <summary>
    /// 有文本表的语言
    /// </summary>
    public enum LangSelect
    {
        /// <summary>
        /// Member names go verbatim into the resource path, so EN reads CSV/TextData/EN/UIText_EN.
        /// </summary>
        CN, EN
    }

    /// <summary>
    /// Handlers take no arguments; they read the static fields, which are already updated when the
    /// event fires.
    /// </summary>
    public delegate void OnLangChangeHandle();
    /// <summary>
    /// 语言切换、文本更新后触发
    /// </summary>
    public event OnLangChangeHandle OnLangChangeEvent;

    private static string m_textDataPath = "CSV/TextData/";
    /// <summary>
    /// Null until the first LangChange; row 0 is never read as text by either loop below.
    /// </summary>
    private static string[][] m_UITextDataArray;   //当前语言的文本表

    #region 通用
    /// <summary>
    /// A field below is filled only when a table row's Key spells its name exactly, including case.
    /// A field with no matching row keeps its previous value, or null before the first load.
    /// Renaming a field unlinks it from its row.
    /// </summary>
    public static string ActionCauseOWNeedRbEquip;
    public static string ActionCauseOWNeedUnloadAP;
    public static string AllArmorPiecesWillBeUnloadNum;
    public static string ArmorBox;
    public static string Automata;
    public static string Cancle;
    public static string CantEquipTip;
    public static string Confirm;
    public static string Confirm2RemoveEffect;
    public static string CoreBox;
    public static string EngineBox;
    public static string EquipActiveSkill;
    public static string EquipPassiveSkill;
    public static string ExpectShieldNumAfterAction;
    public static string ExtraWeight;
    public static string Fortess;
    public static string Gen;
    public static string HeatDiss;
    public static string HeatPower;
    public static string NeedMoreRoom;
    public static string NoChipNow;
    public static string NoEnoughCash;
    public static string NoFixedTalentNow;
    public static string NoRandomTalentNow;
    public static string NoSpaceTip;
    public static string NormalDestroyAlter;
    public static string Or;
    public static string OverWeightTip;
    public static string OverWeightWillNeed2UnloadArmorPieces;
    public static string Recycle;
    public static string Refresh;
    public static string SLEffect;
    public static string Skill;
    public static string SkillCost;
    public static string SkillLv2;
    public static string SkillLv3;
    public static string WeaponBox;
    #endregion

    #region 战斗提示
    public static string BattleTip_UneffectAtk;
    #endregion

    #region 装备详情
    public static string ED_Armor_CurStruct;
    public static string ED_Armor_DmgAvoid;
    public static string ED_Armor_Mass;
    public static string ED_Armor_MaxShield;
    public static string ED_Armor_MaxSturct;
    public static string ED_Core_EleLim;
    public static string ED_Core_EleRec;
    public static string ED_Core_Mass;
    public static string ED_Engine_Mass;
    public static string ED_Engine_MaxCarry;
    public static string ED_Engine_MaxSpd;
    public static string ED_Engine_MinSpd;
    public static string ED_Equipped;
    public static string ED_Weapon_AtkSpd;
    public static string ED_Weapon_CritChance;
    public static string ED_Weapon_Dmg;
    public static string ED_Weapon_HeatInc;
    public static string ED_Weapon_HeatTime;
    public static string ED_Weapon_Mass;
    public static string ED_Weapon_RotateSpd;
    #endregion

    #region 装备品级
    public static string ELv_Classified;
    public static string ELv_General;
    public static string ELv_Superior;
    public static string ELv_Titan;
    #endregion

    #region 主界面
    public static string MainUI_SkillTag;
    public static string MainUI_TranTag;
    #endregion

    #region 地图标签
    public static string MapTag_Map;
    public static string MapTag_Overview;
    #endregion

    #region 地图图例
    public static string MapTip_BossRoom;
    public static string MapTip_LootBox;
    public static string MapTip_Portal;
    public static string MapTip_Shop;
    public static string MapTip_ToNextLv;
    public static string MapTip_TranMachine;
    public static string MapTip_UnknowRoom;
    #endregion

    #region 暂停菜单
    public static string PM_Primary_BackToHall;
    public static string PM_Primary_Help;
    public static string PM_Primary_OnPause;
    public static string PM_Primary_QuitGame;
    public static string PM_Primary_Resume;
    public static string PM_Primary_Setting;
    public static string PM_Sec_Back;
    public static string PM_Sec_Confirm;
    public static string PM_Sec_GameSetting;
    public static string PM_Sec_GameSetting_DisBattleInfor;
    public static string PM_Sec_GameSetting_DisPlayEnemyHP;
    public static string PM_Sec_GameSetting_DisPlayWeaponHUD;
    public static string PM_Sec_GameSetting_DisplayEnemyPos;
    public static string PM_Sec_GameSetting_LanguageTitle;
    public static string PM_Sec_GraphSetting;
    public static string PM_Sec_IfComfirmChange;
    public static string PM_Sec_SoundSetting;
    public static string PM_Sec_SoundSetting_BGMVol;
    public static string PM_Sec_SoundSetting_MasterVol;
    public static string PM_Sec_SoundSetting_SEVol;
    public static string PM_Sec_UseDefValue;
    public static string PM_SureToCloseGame;
    #endregion

    #region 玩家详情面板
    public static string PlayDetail_AbilityDes;
    public static string PlayDetail_AbilityLv;
    public static string PlayDetail_AbilitySth;
    public static string PlayDetail_ActDissHeatCD;
    public static string PlayDetail_ActDissHeatRate;
    public static string PlayDetail_AdvanPAb;
    public static string PlayDetail_BasicPAb;
    public static string PlayDetail_Chip;
    public static string PlayDetail_CritChance;
    public static string PlayDetail_CritDmg;
    public static string PlayDetail_DmgAvoid;
    public static string PlayDetail_ElecRecSpd;
    public static string PlayDetail_HeatSpd;
    public static string PlayDetail_HeatTime;
    public static string PlayDetail_MoveSpd;
    public static string PlayDetail_Properties;
    public static string PlayDetail_RotateSpd;
    public static string PlayDetail_StatusPanel;
    public static string PlayDetail_WeaponAtkSpd;
    public static string PlayDetail_WeaponDmg;
    public static string PlayDetail_WeightPunish;
    #endregion

    #region 技能子页
    public static string SubSkill_AdvanSkill;
    public static string SubSkill_BasicSkill;
    public static string SubSkill_Chip;
    #endregion

    #region 改装子页
    public static string SubTran_AdjustShieldButton;
    public static string SubTran_EquipButton;
    public static string SubTran_SelectWeaponSlot;
    public static string SubTran_UnloadButton;
    #endregion

    #region 科技升级
    public static string Tech_MaxLv;
    public static string Tech_MinLv;
    #endregion

    #region 标题界面
    public static string TitlePage_Option;
    public static string TitlePage_QuitGame;
    public static string TitlePage_StartGame;
    #endregion

    #region 教程内容
    public static string TutCont_AAb_AAbLv;
    public static string TutCont_AAb_AAbStrDes;
    public static string TutCont_Aromr_AbilityDes;
    public static string TutCont_Aromr_AromrDes;
    public static string TutCont_Aromr_ShieldDes;
    public static string TutCont_Aromr_StructDes;
    public static string TutCont_BaseIntro_MachineDetail;
    public static string TutCont_BaseIntro_RobotDescript;
    public static string TutCont_Core_CoreDes;
    public static string TutCont_Core_ElecDes;
    public static string TutCont_Engine_EngineDes;
    public static string TutCont_Engine_Skill;
    public static string TutCont_Map_MapDes;
    public static string TutCont_Map_TransDes;
    public static string TutCont_Weapon_ActiveDissHeat;
    public static string TutCont_Weapon_HeatDes;
    public static string TutCont_Weapon_OverHeat;
    public static string TutCont_Weapon_SwDes;
    public static string TutCont_Weapon_WeaponDes;
    public static string TutCont_Weight_WeightDes;
    public static string TutCont_Weight_WeightPunish;
    #endregion

    #region 教程标签
    public static string TutTag_Armor;
    public static string TutTag_BaseIntro;
    public static string TutTag_CarryWeight;
    public static string TutTag_Core;
    public static string TutTag_Engine;
    public static string TutTag_MapTransport;
    public static string TutTag_Weapon;
    #endregion

    #region 按键提示
    public static string UITip_Close;
    public static string UITip_DowngradeNUninstall;
    public static string UITip_ExchangeWeapon;
    public static string UITip_ShowOverview;
    public static string UITip_ShowTutor;
    public static string UITip_Transport;
    public static string UITip_UpgradeNInstall;
    #endregion

    #region 解锁
    public static string UnlockEquip_Title;
    #endregion

    #region 解锁
    public static string UnlockPAb_KeyTip;
    public static string UnlockPAb_Title;
    #endregion

    private void Awake()
    {
        // Assigned before the load below so that it can raise OnLangChangeEvent; handlers that
        // subscribe later miss this first event.
        UITextDefIns = this;

        //按当前游戏语言读取文本，默认为中文
        if (TotalMMManager.TotalMMMng && TotalMMManager.TotalMMMng.GameLanguage == TotalMMManager.LanguageOfGame.English)
        {
            LangChange(LangSelect.EN);
        }
        else
        {
            LangChange(LangSelect.CN);
        }
    }

    /// <summary>
    /// 切换语言：读取对应语言的文本表，为同名的静态文本赋值后通知各UI
    /// </summary>
    /// <param name="lang"></param>
    public static void LangChange(LangSelect lang)
    {
        // The path is built from the enum name, so CN reads "CSV/TextData/CN/UIText_CN". The
        // result replaces the table that GetUITextDataByID searches.
        m_UITextDataArray = CSVLoader.ReadCSV(m_textDataPath + lang + "/UIText_" + lang);

        // Starts at 1 to skip row 0. Column 1 names the target field and column 2 holds its text,
        // so every row needs at least three columns.
        for (int i = 1; i < m_UITextDataArray.Length; i++)
        {
            // Only public static fields of this class can match. GetField returns null for an
            // unknown Key, and that row is skipped.
            FieldInfo textField = typeof(UITextManager).GetField(m_UITextDataArray[i][1], BindingFlags.Public | BindingFlags.Static);
            if (textField != null)
            {
                // The target is null because the fields are static.
                textField.SetValue(null, m_UITextDataArray[i][2]);
            }
        }

        // Fires only after every row is applied, so handlers see the complete new language.
        if (UITextDefIns != null && UITextDefIns.OnLangChangeEvent != null)
        {
            UITextDefIns.OnLangChangeEvent();
        }
    }

    /// <summary>
    /// 按ID获取当前语言文本表中的一行（[0]ID，[1]Key，[2]文本）
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string[] GetUITextDataByID(int id)
    {
        // Linear search comparing the trimmed ID column with id as text: " 12" matches 12, but
        // "012" does not. Returns the first matching row, or logs and returns null.
        for (int i = 1; i < m_UITextDataArray.Length; i++)
        {
            if (m_UITextDataArray[i][0].Trim() == id.ToString())
            {
                return m_UITextDataArray[i];
            }
        }
        Debug.Log("无法找到对应ID : " + id);
        return null;
    }
}
