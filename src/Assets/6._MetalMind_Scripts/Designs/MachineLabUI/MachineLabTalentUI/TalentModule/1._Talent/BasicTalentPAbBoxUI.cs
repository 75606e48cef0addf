/*
 * Runs one talent slot in the machine-lab talent pool: hovering shows a shared info panel and a
 * payload preview, holding confirm installs or levels up the linked passive abilities, and holding
 * cancel levels them down or uninstalls them. InitPAbBoxData loads the description and cost rows
 * from TalentPoolManager, then takes the level cap from the first prefab. Before a hold-triggered
 * change, CheckBeforeActingPAbBox predicts the carry weight after the change. It then either
 * applies the change or opens a confirm box that offers to unload shield. Install, level change
 * and uninstall move SecrectData currency, player extra mass and the manager's active lists, with
 * shield and struct values snapshotted before the change and restored after it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overrides the pointer hooks of MachineLabUIButton to drive hover and hold behaviour.
/// HoldActionPassedTime is the one timer shared by the confirm hold and the cancel hold.
/// </summary>
public class BasicTalentPAbBoxUI : MachineLabUIButton
{
    /// <summary>
    /// 天赋使用
    /// 被动的实际安装方式：
    /// 
    /// ByOnce 使用于中枢进行安装且只能安一级
    /// ByLevelUpdate 使用于中枢进行安装且可以升级
    /// </summary>
    public enum TypeOfPAbInstall
    {
        /// <summary>
        /// InitPAbBoxData forces ByOnce when the first related prefab has an empty level list.
        /// </summary>
        ByOnce,
        ByLevelUpdate
    }


    /// <summary>
    /// 天赋使用
    /// 被动UI框体的类型：
    /// 
    /// FixPoolBox 代表直接出现在页面上且最多只有8个的框体，被动类型必须是ByOnce或者ByLevelUpdate
    /// RandomPoolBox 代表随机天赋池内的天赋框体，仅在天赋中枢进行的随机天赋池内显示，安装方式必然为ByOnce
    /// ChipPoolBox 代表芯片框体
    /// UnlockBox 代表解锁后才会使用的框体
    /// </summary>
    public enum TypeOfPAbBox
    {
        FixPoolBox,
        RandomPoolBox,
        ChipPoolBox,
        UnlockBox
    }


    /// <summary>
    /// 天赋使用
    /// UIBox的解锁情况
    /// 
    /// Locked 未解锁
    /// Unlocked 已解锁
    /// </summary>
    public enum StateOfUnlock
    {
        Locked,
        Unlocked
    }


    /// <summary>
    /// 天赋使用
    /// UIBox随机生产的情况
    /// 
    /// NotSpawned 还没生成
    /// HasSpawned 已经生成过了
    /// </summary>
    public enum StateOfRandomBox
    {
        NotSpawned,
        HasSpawned
    }


    /// <summary>
    /// Passed to CheckBeforeActingPAbBox and to the confirm box. Null matches no case in the mass
    /// or buff switches, so it leaves mass and buff values unchanged.
    /// </summary>
    public enum TypeOfAction
    {
        Null,
        Install,
        Uninstall,
        LevelUp,
        LevelDown
    }


    [Header("天赋被动框体相关")]

    [Tooltip("被动框类型")]
    public TypeOfPAbBox PAbBoxType;

    /// <summary>
    /// InitPAbBoxData sets Unlocked for fixed, random and chip boxes, but gives UnlockBox no value,
    /// so it keeps Locked, the enum default, unless set elsewhere. While the state is not Unlocked,
    /// both hold handlers return at once and CheckIfPassClickCondition fails.
    /// </summary>
    [HideInInspector]
    public StateOfUnlock UnlockState;

    protected Transform LockedImg;

    /// <summary>
    /// Set when a RandomPoolBox is spawned from the pool and reset when it is despawned.
    /// </summary>
    [HideInInspector]
    public StateOfRandomBox RandomBoxState;

    protected TypeOfAction ActionType;

    [Tooltip("所关联的被动ID")]
    public int RelativePAbID;

    /// <summary>
    /// Filled from the description row by GetPAbDescInfo. UpdateDescript overwrites PAbOriginDesc
    /// with the header plus the per-level lines, so the raw text is kept separately in
    /// PAbDescHeader.
    /// </summary>
    protected string PAbName;
    protected string PAbOriginDesc;
    protected string PAbDescHeader;
    protected string finalPAbDescStr;

    /// <summary>
    /// Raw per-level effect strings taken from row indices 3 to 7. Empty ones are left out of
    /// AllLvEffectStrList.
    /// </summary>
    protected string Lv1ValueOriStr;
    protected string Lv2ValueOriStr;
    protected string Lv3ValueOriStr;
    protected string Lv4ValueOriStr;
    protected string Lv5ValueOriStr;

    protected string[] Lv1ValueStrArray;
    protected string[] Lv2ValueStrArray;
    protected string[] Lv3ValueStrArray;
    protected string[] Lv4ValueStrArray;
    protected string[] Lv5ValueStrArray;

    /// <summary>
    /// The default 2 is replaced by table index 4 for leveling boxes, and then by the level count
    /// of the first related prefab when any prefab is assigned.
    /// </summary>
    [Tooltip("被动等级上限")]
    public int PAbMaxLevel = 2;

    [HideInInspector]
    public TalentPAbPoolManager TalentPoolManager;

    /// <summary>
    /// One spawned instance per related prefab, in prefab order, created on install. Level changes
    /// re-apply it, and uninstall fails it, detaches it and clears it.
    /// </summary>
    protected List<BasicPassiveAbility> m_SpawnedPAbList = new List<BasicPassiveAbility>();

    [Tooltip("相关被动prefab List(所携带的被动里，能影响最大负重的LTW只能最多一个)")]
    public List<GameObject> RelativePAbPreList;

    /// <summary>
    /// Searched for a PropertyBuff of type MaxCarryWeight. The position of that buff in
    /// RelativeBuffPreList also indexes its value in each level's LTWBuffValueThisLv and in
    /// EffectValueList.
    /// </summary>
    [Tooltip("会影响负重上限的LTWPAb（规定一个天赋内只存在一个）")]
    public LTWPropertyPAb LTWWhichEffectMaxCW;

    [Tooltip("会影响最大装甲值的LTWPAb")]
    public LTWPropertyPAb LTWWhichEffectMaxShield;

    /// <summary>
    /// Having this field assigned is enough to set IfEffectMaxStruct on hover. No buff lookup is
    /// done for it.
    /// </summary>
    [Tooltip("会影响最大结构值的LTWPAb")]
    public LTWPropertyPAb LTWWhichEffectMaxStruct;
    
    [Tooltip("被动的安装类型")]
    public TypeOfPAbInstall PAbInstallType;

    /// <summary>
    /// Level 0 means not installed. Install sets it to 1, and level changes move it one step at a
    /// time up to PAbMaxLevel.
    /// </summary>
    public int CurPAbLevel;

    #region 关于开销
    /// <summary>
    /// Charged on install and refunded in full on uninstall. UpgradeCostCurrency is charged per
    /// level-up and refunded per level-down.
    /// </summary>
    [Tooltip("安装所消耗的货币(初始安装时)")]
    public int InstallCostCurrency;

    [Tooltip("随后每一级升级所消耗的货币")]
    public int UpgradeCostCurrency;

    /// <summary>
    /// Added to player extra mass on install and removed on uninstall. DeltaMassEachLv is added on
    /// each level-up and removed on each level-down.
    /// </summary>
    [Tooltip("安装所增加的质量(初始安装)")]
    public int DeltaMassOnInstall;

    protected int DeltaMassEachLv;
    #endregion

    protected Player m_Player;

    #region 关于负重状况
    /// <summary>
    /// Preview values sent to MachineLabUI.PayloadChange on hover: the player's mass after the next
    /// step, and the carry capacity CalculateExpectCarryWeight predicts.
    /// </summary>
    protected float m_ExpectWeight;
    protected float m_ExpectPayload;

    /// <summary>
    /// Shared by CalculateExpectCarryWeight and CheckBeforeActingPAbBox. Only the latter resets it
    /// to null before searching.
    /// </summary>
    protected PropertyBuff TheBuffEffectMaxCW;
    /// <summary>
    /// Fractional buff rates for the carry-weight buff before and after the pending action.
    /// CheckPropAboutMaxCW uses them as 1 + value for buffs and 1 - value for debuffs.
    /// </summary>
    protected float CWBuffValue_BeforeActingPAb;
    protected float CWBuffValue_ToBeChanged;

    /// <summary>
    /// Outputs of CheckPropAboutMaxCW. The first says the action would leave mass above capacity;
    /// the second says unloading shield units could cover the excess.
    /// </summary>
    protected bool WillOWAfterChangeCW;
    protected bool CanVoidOWByUnloadShield;

    /// <summary>
    /// Shield units needed to cover the excess mass, or 0 when the player's shield value is too
    /// small to cover it.
    /// </summary>
    [HideInInspector]
    public int ShieldWillUnloadWhenChangeCW;
    #endregion

    /// <summary>
    /// Flags refreshed on hover. Before and after an install, level change or uninstall they decide
    /// whether shield and struct values are snapshotted and restored.
    /// </summary>
    protected PropertyBuff TheBuffEffectMaxShield;
    protected bool IfEffectMaxShield;
    protected bool IfEffectMaxStruct;
    protected int PlayerShieldVBeforeChangeMaxShield;
    protected int PlayerStructVBeforeChangeMaxStruct;

    #region
    /// <summary>
    /// Set true on install and false on uninstall or forced removal. Hold logic and cost choice
    /// branch on it.
    /// </summary>
    [HideInInspector]
    public bool HasBeenInstalled;

    /// <summary>
    /// Initialised only for ByLevelUpdate boxes. Its lit points follow CurPAbLevel.
    /// </summary>
    [Tooltip("升级点图片组")]
    public TalentLvPointGroup LvPointBox;
    #endregion

    [Tooltip("用于直接显示安装/升级相关开销的文本框")]
    public Text CurrencyText;

    /// <summary>
    /// Its alpha drops to 0.4 while the shown cost is more than the SecrectData held.
    /// </summary>
    [Tooltip("")]
    public Image BaseImg;

    protected string PAbDetailDes = string.Empty;

    /// <summary>
    /// Non-empty level strings in level order. UpdateDescript numbers them Lv1 upward.
    /// </summary>
    protected List<string> AllLvEffectStrList = new List<string>();

    /// <summary>
    /// Builds up with unscaled delta time while a button is held, so paused game time does not
    /// stall it. Releasing either button resets it to 0.
    /// </summary>
    protected float HoldActionPassedTime;

    /// <summary>
    /// Hold times in seconds: 1 to install or level up, 1.5 to level down or uninstall, and 2.7
    /// when a random-pool box would be fully uninstalled.
    /// </summary>
    protected float HoldTimeForInstall = 1f;
    protected float HoldTimeForUninstall = 1.5f;
    protected float HoldTimeForAdvTalentUninstall = 2.7f;

    /// <summary>
    /// Chosen by UpdateCurUninstallHoldTime from the box type and level.
    /// </summary>
    protected float CurHoldTimeForUninstall = 1.5f;

    /// <summary>
    /// Set by a confirm click on this box and cleared on pointer exit or disable. A confirm hold
    /// counts only while it is set.
    /// </summary>
    protected bool m_ClickFromHere;

    /// <summary>
    /// The 0.5-second cooldown started after an install or level-up. While it is running, confirm
    /// holds are ignored.
    /// </summary>
    protected Coroutine m_DelyCoro;

    public override void OnSpawned(SpawnPool pool)
    {
        base.OnSpawned(pool);
        // Marks a random-pool box as live so the pool manager can tell spawned boxes from free
        // ones.
        if (PAbBoxType == TypeOfPAbBox.RandomPoolBox)
        {
            RandomBoxState = StateOfRandomBox.HasSpawned;
        }
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
        ToggleInteractPermit(false);
        if (PAbBoxType == TypeOfPAbBox.RandomPoolBox)
        {
            RandomBoxState = StateOfRandomBox.NotSpawned;
            // Button action state 2 is the one set on install and cleared on uninstall. Clearing
            // states 1 and 2 means a recycled random box starts unmarked.
            this.ChangeButtonActionState(1, false);
            this.ChangeButtonActionState(2, false);
        }
    }


    /// <summary>
    /// Unity stops a behaviour's coroutines when it is disabled. Nulling m_DelyCoro here keeps a
    /// half-finished cooldown from blocking confirm holds for good after the box is enabled again.
    /// </summary>
    private void OnDisable()
    {
        m_ClickFromHere = false;
        StopDelyCoro();
    }


    /// <summary>
    /// Shows the cost and dims the box when it cannot be paid. Example: cost 30 with SecDataNum 20
    /// gives a red "30", with base, hover, chosen and level-point images at alpha 0.4. Cost 20 with
    /// SecDataNum 20 keeps full alpha.
    /// </summary>
    protected void ChangeCurrecnyText(int cost)
    {
        if (CurrencyText)
        {
            string text = cost.ToString();
            text = (cost > CurrencyMng.CurrencyMngIns.SecDataNum) ? ColorDef.GetColoredString(text, Color.red) : text;
            CurrencyText.text = text;
        }

        if (BaseImg)
        {
            if (cost > CurrencyMng.CurrencyMngIns.SecDataNum)
            {
                BaseImg.color = new Color(BaseImg.color.r, BaseImg.color.g, BaseImg.color.b, 0.4f);
                if (CanBePEnterState)
                {
                    ImageOnPEnter.color = new Color(ImageOnPEnter.color.r, ImageOnPEnter.color.g, ImageOnPEnter.color.b, 0.4f);
                }
                if (CanBeChosenState)
                {
                    ImageOnChosen.color = new Color(ImageOnChosen.color.r, ImageOnChosen.color.g, ImageOnChosen.color.b, 0.4f);
                }
                if (LvPointBox)
                {
                    LvPointBox.UpdateLvPointAlpha(0.4f);
                }
            }
            else
            {
                BaseImg.color = new Color(BaseImg.color.r, BaseImg.color.g, BaseImg.color.b, 1f);
                if (CanBePEnterState)
                {
                    ImageOnPEnter.color = new Color(ImageOnPEnter.color.r, ImageOnPEnter.color.g, ImageOnPEnter.color.b, 1f);
                }
                if (CanBeChosenState)
                {
                    ImageOnChosen.color = new Color(ImageOnChosen.color.r, ImageOnChosen.color.g, ImageOnChosen.color.b, 1f);
                }
                if (LvPointBox)
                {
                    LvPointBox.UpdateLvPointAlpha(1f);
                }
            }

        }
    }


    /// <summary>
    /// A leveling box that is already installed shows the upgrade cost. Any other box shows the
    /// install cost. CheckIfEnoughCurrency chooses its cost the same way.
    /// </summary>
    public void RecheckCurrency()
    {
        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && CurPAbLevel != 0)
        {
            this.ChangeCurrecnyText(UpgradeCostCurrency);
        }
        else
        {
            this.ChangeCurrecnyText(InstallCostCurrency);
        }
    }

    public virtual void InitOutsideData(Player player)
    {
        m_Player = player;
    }

    /// <summary>
    /// Reads index 1 as name, 2 as description and 3 to 7 as level effects. With a null row only
    /// the name and description are blanked, so the level strings keep their earlier values.
    /// </summary>
    protected void GetPAbDescInfo(string[] infoArray)
    {
        AllLvEffectStrList.Clear();
        if (infoArray != null)
        {
            PAbName = infoArray[1];
            PAbOriginDesc = infoArray[2];
            Lv1ValueOriStr = infoArray[3];
            Lv2ValueOriStr = infoArray[4];
            Lv3ValueOriStr = infoArray[5];
            Lv4ValueOriStr = infoArray[6];
            Lv5ValueOriStr = infoArray[7];
        }
        else
        {
            this.PAbName = string.Empty;
            this.PAbOriginDesc = string.Empty;
        }

        // Keeps an untouched copy because UpdateDescript rebuilds PAbOriginDesc from this header
        // on each call. Without the copy, repeated calls would stack the level lines.
        PAbDescHeader = PAbOriginDesc;

        PAbDetailDes = string.Empty;

        if (Lv1ValueOriStr != string.Empty)
        {
            AllLvEffectStrList.Add(Lv1ValueOriStr);
            PAbDetailDes += Lv1ValueOriStr;
        }
        if (Lv2ValueOriStr != string.Empty)
        {
            AllLvEffectStrList.Add(Lv2ValueOriStr);
            PAbDetailDes += "\n" + Lv2ValueOriStr;
        }
        if (Lv3ValueOriStr != string.Empty)
        {
            AllLvEffectStrList.Add(Lv3ValueOriStr);
            PAbDetailDes += "\n" + Lv3ValueOriStr;
        }
        if (Lv4ValueOriStr != string.Empty)
        {
            AllLvEffectStrList.Add(Lv4ValueOriStr);
            PAbDetailDes += "\n" + Lv4ValueOriStr;
        }
        if (Lv5ValueOriStr != string.Empty)
        {
            AllLvEffectStrList.Add(Lv5ValueOriStr);
            PAbDetailDes += "\n" + Lv5ValueOriStr;
        }
    }



    protected void FormDescStrByLv()
    {

    }

    /// <summary>
    /// Splits on underscores. Example: "5_10_15" gives ["5", "10", "15"]. A string with no
    /// underscore gives a one-element array.
    /// </summary>
    protected string[] GetLvValueStrFromOriStr(string oriStr)
    {
        string[] resultStrArray;

        resultStrArray = oriStr.Split(new char[] { '_' });

        return resultStrArray;
    }

    /// <summary>
    /// Rebuilds both description strings as "LvN : effect" lines and colours the line whose number
    /// equals targetLv. Level 0 colours none. It then pushes the result into the shared info panel.
    /// </summary>
    public void UpdateDescript(int targetLv)
    {

        PAbOriginDesc = PAbDescHeader + "\n";
        PAbDetailDes = string.Empty;

        // A target past the list is pulled back to Count - 1. Example: three level strings and
        // targetLv 5 give 2, so the Lv2 line is highlighted.
        targetLv = (targetLv > AllLvEffectStrList.Count) ? AllLvEffectStrList.Count - 1 : targetLv;

        for (int i = 0; i < AllLvEffectStrList.Count; i++)
        {
            string newAllLvEffectStr = "Lv" + (i + 1) + " : " + AllLvEffectStrList[i] + "\n";
            newAllLvEffectStr = (targetLv == i + 1) ? ColorDef.GetColoredString(newAllLvEffectStr, ColorDef.PAbDesCurLvColor) : newAllLvEffectStr;
            PAbOriginDesc += newAllLvEffectStr;
            PAbDetailDes += newAllLvEffectStr;
        }

        FillStringIntoPAbInfoBox();
    }

    public virtual void InitPAbBoxData()
    {
        // Fetched first because UpdateUIText, GetTalentPointData and the pointer handlers all go
        // through this manager.
        TalentPoolManager = MachineLabUI.Instance.TalentPoolManager;
        UIPool = TalentPoolManager.UIPool;

        switch (PAbBoxType)
        {
            case TypeOfPAbBox.FixPoolBox:
                UnlockState = StateOfUnlock.Unlocked;
                break;
            case TypeOfPAbBox.RandomPoolBox:
                UnlockState = StateOfUnlock.Unlocked;
                break;
            case TypeOfPAbBox.ChipPoolBox:
                UnlockState = StateOfUnlock.Unlocked;
                // Chip boxes add no mass. GetTalentPointData also zeroes their costs.
                DeltaMassOnInstall = 0;
                break;
        }

        // RecheckCurrency here sees the costs left from before, and GetTalentPointData repaints
        // the text with the freshly read install cost.
        UpdateUIText();

        GetTalentPointData();

        if (RelativePAbPreList.Count != 0)
        {
            // The prefab's level count overrides the table's cap because it is read after
            // GetTalentPointData. A prefab with no levels turns the box into a one-shot install.
            PAbMaxLevel = RelativePAbPreList[0].GetComponent<BasicPassiveAbility>().LvEffectList.Count;

            if (PAbMaxLevel == 0)
            {
                PAbInstallType = TypeOfPAbInstall.ByOnce;
            }
        }

        // Runs after the install type is final, so a box switched to ByOnce above gets no level
        // points.
        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && LvPointBox)
        {
            LvPointBox.InitLvPointGroup(this);
        }

        // Chooses the uninstall hold time from the level the box was initialised with.
        UpdateCurUninstallHoldTime();

        ToggleInteractPermit(true);

    }

    public void UpdateUIText()
    {
        // A null row leaves the descriptions blank but still refreshes the cost display.
        var localPAbTalentTable = TalentPoolManager.GetTalentDesByID(this.RelativePAbID);

        if (localPAbTalentTable != null)
        {
            GetPAbDescInfo(localPAbTalentTable);
            UpdateDescript(CurPAbLevel);
        }
        else
        {
            this.PAbName = string.Empty;
            this.PAbOriginDesc = string.Empty;
        }

        RecheckCurrency();
    }

    /// <summary>
    /// Point table columns, as read here: 4 is the level cap (used only by leveling boxes), 5 is
    /// install mass, 6 is per-level mass, 7 is install cost and 8 is upgrade cost. Blank 6 or 8
    /// become 0. Other non-numeric entries make int.Parse throw FormatException. Chip boxes skip
    /// the table and cost nothing.
    /// </summary>
    protected void GetTalentPointData()
    {
        if (PAbBoxType != TypeOfPAbBox.ChipPoolBox)
        {
            var pointTable = TalentPoolManager.GetTalentPointDataByID(RelativePAbID);

            if (pointTable != null)
            {
                if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate)
                {
                    PAbMaxLevel = int.Parse(pointTable[4]);
                }
                DeltaMassOnInstall = int.Parse(pointTable[5]);
                if (pointTable[6] != string.Empty)
                {
                    DeltaMassEachLv = int.Parse(pointTable[6]);
                }
                else
                {
                    DeltaMassEachLv = 0;
                }
                InstallCostCurrency = int.Parse(pointTable[7]);
                if (pointTable[8] != string.Empty)
                {
                    UpgradeCostCurrency = int.Parse(pointTable[8]);
                }
                else
                {
                    UpgradeCostCurrency = 0;
                }
            }
        }
        else
        {
            DeltaMassOnInstall = 0;
            DeltaMassEachLv = 0;
            InstallCostCurrency = 0;
            UpgradeCostCurrency = 0;
        }
        ChangeCurrecnyText(InstallCostCurrency);
    }


    /// <summary>
    /// Predicts carry capacity after the next level-up for the hover preview. Example: at level 1
    /// of 3, the new value comes from LvEffectList[1] and the previous one from LvEffectList[0]. At
    /// the cap, or with no carry buff, it reports the player's current max carry weight.
    /// </summary>
    protected void CalculateExpectCarryWeight()
    {
        var indexOfPropertyBuff = 0;
        var lastBuffValue = 0f;

        // The null test in the loop condition skips the search when no carry-weight LTW is
        // assigned.
        for (int i = 0; LTWWhichEffectMaxCW && i < LTWWhichEffectMaxCW.RelativeBuffPreList.Count; i++)
        {
            TheBuffEffectMaxCW = LTWWhichEffectMaxCW.RelativeBuffPreList[i].GetComponent<PropertyBuff>();

            if (TheBuffEffectMaxCW.PropertyType == PropertyBuff.TypeOfProperty.MaxCarryWeight)
            {
                indexOfPropertyBuff = i;
                break;
            }
        }


        if (TheBuffEffectMaxCW && CurPAbLevel != PAbMaxLevel)
        {
            if (LTWWhichEffectMaxCW.LvEffectList.Count > 0)
            {
                CWBuffValue_ToBeChanged = LTWWhichEffectMaxCW.LvEffectList[CurPAbLevel].LTWBuffValueThisLv[indexOfPropertyBuff];

                lastBuffValue = (CurPAbLevel == 0) ? 0f : LTWWhichEffectMaxCW.LvEffectList[CurPAbLevel - 1].LTWBuffValueThisLv[indexOfPropertyBuff];
            }
            else
            {
                // With no level table a single flat value is used, and lastBuffValue stays 0.
                CWBuffValue_ToBeChanged = LTWWhichEffectMaxCW.EffectValueList[indexOfPropertyBuff];
            }

            m_ExpectPayload = MetalMindGameManager.PlayerSc.CalculateExpectPayload(TheBuffEffectMaxCW, CWBuffValue_ToBeChanged, lastBuffValue);
        }
        else
        {
            m_ExpectPayload = MetalMindGameManager.PlayerSc.CurMaxCarryWeight;
        }
    }

    /// <summary>
    /// Sets the flag only when the assigned shield LTW carries a MaxShieldV buff.
    /// TheBuffEffectMaxShield is left holding the last buff it checked.
    /// </summary>
    protected void CheckIfEffectMaxShieldV()
    {
        IfEffectMaxShield = false;
        if (LTWWhichEffectMaxShield)
        {
            for (int i = 0; i < LTWWhichEffectMaxShield.RelativeBuffPreList.Count; i++)
            {
                TheBuffEffectMaxShield = LTWWhichEffectMaxShield.RelativeBuffPreList[i].GetComponent<PropertyBuff>();

                if (TheBuffEffectMaxShield.PropertyType == PropertyBuff.TypeOfProperty.MaxShieldV)
                {
                    IfEffectMaxShield = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fills the info panel, then shows the mass and cost of the next step. ByOnce shows the
    /// install cost. A leveling box shows install figures before install and per-level figures
    /// after. Chip boxes hide mass and cost.
    /// </summary>
    protected virtual void UpdatePAbInfoBoxByCurSituation()
    {
        FillStringIntoPAbInfoBox();
        if (PAbBoxType != TypeOfPAbBox.ChipPoolBox)
        {
            m_ExpectWeight = m_Player.TotalMass;
            switch (PAbInstallType)
            {
                case TypeOfPAbInstall.ByOnce:
                    TalentPoolManager.PAbInfoBox.UpdateCostCurrencyInfo(InstallCostCurrency, false);
                    if (!HasBeenInstalled)
                    {
                        m_ExpectWeight += DeltaMassOnInstall;
                    }
                    break;
                case TypeOfPAbInstall.ByLevelUpdate:
                    if (!HasBeenInstalled)
                    {
                        m_ExpectWeight += DeltaMassOnInstall;
                        TalentPoolManager.PAbInfoBox.UpdateDeltaMassInfo(DeltaMassOnInstall);
                        TalentPoolManager.PAbInfoBox.UpdateCostCurrencyInfo(InstallCostCurrency, false);
                    }
                    else
                    {
                        m_ExpectWeight += DeltaMassEachLv;
                        TalentPoolManager.PAbInfoBox.UpdateDeltaMassInfo(DeltaMassEachLv);
                        TalentPoolManager.PAbInfoBox.UpdateCostCurrencyInfo(UpgradeCostCurrency, false);
                    }
                    break;
            }
            // Runs after m_ExpectWeight is final so the payload preview pairs the new mass with
            // the predicted capacity.
            CalculateExpectCarryWeight();

            MachineLabUI.PayloadChange(m_ExpectWeight, m_ExpectPayload);

            // The shield and struct flags used by the before and after steps are refreshed only
            // here, so hovering a box arms the snapshot and restore for its later hold actions.
            CheckIfEffectMaxShieldV();
            if (LTWWhichEffectMaxStruct)
            {
                IfEffectMaxStruct = true;
            }
        }
        else
        {
            TalentPoolManager.PAbInfoBox.HideMassAndCurrencyInfo();
        }
    }

    public override void PointerFunc_ConfirmButtonClick()
    {
        base.PointerFunc_ConfirmButtonClick();
        // Marks that the press began on this box. Without it PointerFunc_ConfirmButtonDown ignores
        // the hold.
        m_ClickFromHere = true;
    }

    public override void PointerFunc_PEnter()
    {
        base.PointerFunc_PEnter();

        // Registers this box as the hovered one, then shows the shared panel, fills it and finally
        // places it beside the box once its layout has been rebuilt.
        TalentPoolManager.ReceiveCurPEnterBox(this);

        TogglePAbInfoBox(true);

        UpdatePAbInfoBoxByCurSituation();

        SetInfoBoxBesideThisBox();
    }

    public override void PointerFunc_PExit()
    {
        base.PointerFunc_PExit();

        // Undoes the hover. Clearing m_ClickFromHere means a hold must restart with a fresh click
        // on this box.
        TalentPoolManager.CleanCurPEnterBox(this);

        TogglePAbInfoBox(false);

        MachineLabUI.ClosePayloadChanger();

        m_ClickFromHere = false;
    }

    /// <summary>
    /// Called for each frame the confirm button is held. The guards, in order, require a click that
    /// began here, no cooldown, an unlocked box, an unfinished hold, room to level and enough
    /// currency. Example: after 0.25 s the bar is at 0.25, and at 1 s the action fires.
    /// </summary>
    public override void PointerFunc_ConfirmButtonDown()
    {
        if (!m_ClickFromHere)
        {
            return;
        }

        if (m_DelyCoro != null)
        {
            return;
        }

        if (this.UnlockState != StateOfUnlock.Unlocked)
        {
            return;
        }

        if (this.HoldActionPassedTime >= this.HoldTimeForInstall)
        {
            return;
        }

        if (CheckIfReachedMaxLevel())
        {
            return;
        }

        if (!CheckIfEnoughCurrency(true))
        {
            return;
        }



        this.HoldActionPassedTime += Time.unscaledDeltaTime;
        TalentPoolManager.PAbInfoBox.KeepInstallBarGrow(this.HoldActionPassedTime / HoldTimeForInstall);
        TalentPoolManager.PlayHoldTalentSFX(1);
        if (this.HoldActionPassedTime >= this.HoldTimeForInstall)
        {
            this.HoldActionPassedTime = this.HoldTimeForInstall;
            // ReadyToInstallOrLvUp resets the timer through PointerFunc_ConfirmButtonUp. The
            // cooldown started next is what holds off the next level-up for 0.5 s while the button
            // stays down.
            this.ReadyToInstallOrLvUp();
            m_DelyCoro = StartCoroutine(DelyBtnDown());
            TalentPoolManager.StopHoldTalentSFX();
        }
    }


    /// <summary>
    /// Clears m_DelyCoro after 0.5 s of scaled time, which lets confirm holds count again.
    /// </summary>
    protected IEnumerator DelyBtnDown()
    {
        yield return new WaitForSeconds(0.5f);
        m_DelyCoro = null;
    }


    protected void StopDelyCoro()
    {
        if (m_DelyCoro != null)
        {
            StopCoroutine(m_DelyCoro);
            m_DelyCoro = null;
        }
    }

    /// <summary>
    /// Resets the shared timer and bar, and stops any cooldown. The click-origin flag stays set, so
    /// a new press on the same box can hold again.
    /// </summary>
    public override void PointerFunc_ConfirmButtonUp()
    {
        this.HoldActionPassedTime = 0f;
        TalentPoolManager.PAbInfoBox.StopInstallProcess();
        TalentPoolManager.StopHoldTalentSFX();
        StopDelyCoro();
    }

    /// <summary>
    /// Called for each frame the cancel button is held. Unlike the confirm hold, it needs no click
    /// origin and has no cooldown, but the box must be installed.
    /// </summary>
    public override void PointerFunc_CancelButtonDown()
    {
        if (this.UnlockState != StateOfUnlock.Unlocked)
        {
            return;
        }

        if (this.HoldActionPassedTime >= this.CurHoldTimeForUninstall)
        {
            return;
        }

        if (!this.HasBeenInstalled)
        {
            return;
        }

        this.HoldActionPassedTime += Time.unscaledDeltaTime;
        TalentPoolManager.PlayHoldTalentSFX(2);
        if (this.HoldActionPassedTime >= this.CurHoldTimeForUninstall)
        {
            this.HoldActionPassedTime = CurHoldTimeForUninstall;
            this.ReadyToUninstallOrLvDown();
            TalentPoolManager.StopHoldTalentSFX();
        }

        // Runs after the trigger check. On the frame that fires, PointerFunc_CancelButtonUp has
        // already reset the timer, so the bar is given 0.
        TalentPoolManager.PAbInfoBox.KeepUninstallBarGrow(this.HoldActionPassedTime / this.CurHoldTimeForUninstall);
    }

    public override void PointerFunc_CancelButtonUp()
    {
        this.HoldActionPassedTime = 0f;

        TalentPoolManager.PAbInfoBox.StopUninstallProcess();
        TalentPoolManager.StopHoldTalentSFX();
    }


    /// <summary>
    /// Before install, random-pool boxes also need a free selected slot. When the change would
    /// leave the player overweight, the panel closes and a confirm box opens, saying either that
    /// shield must be unloaded or that equipment must change. Otherwise the change is applied at
    /// once. A level-up that cannot be paid ends the hover.
    /// </summary>
    protected void ReadyToInstallOrLvUp()
    {


        if (!this.HasBeenInstalled)
        {
            if (CheckIfEnoughCurrency(true))
            {
                if (PAbBoxType == TypeOfPAbBox.RandomPoolBox ? CheckEnoughSpace() : true)
                {
                    CheckBeforeActingPAbBox(TypeOfAction.Install);
                    if (WillOWAfterChangeCW)
                    {
                        TogglePAbInfoBox(false);
                        if (CanVoidOWByUnloadShield)
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, TypeOfAction.Install, ConfirmActionTalentBox.TypeOfContent.NeedToUnloadShield);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                        else
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, TypeOfAction.Install, ConfirmActionTalentBox.TypeOfContent.NeedToChangeE);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                    }
                    else
                    {
                        InstallMyPAbToPlayer();
                    }
                }
            }
        }
        else
        {
            if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && CurPAbLevel < PAbMaxLevel)
            {
                if (CheckIfEnoughCurrency(true))
                {
                    CheckBeforeActingPAbBox(TypeOfAction.LevelUp);
                    if (!WillOWAfterChangeCW)
                    {
                        UpdateMyPAbToLvEffect(CurPAbLevel + 1);
                    }
                    else
                    {
                        TogglePAbInfoBox(false);
                        if (CanVoidOWByUnloadShield)
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, TypeOfAction.LevelUp, ConfirmActionTalentBox.TypeOfContent.NeedToUnloadShield);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                        else
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, TypeOfAction.LevelUp, ConfirmActionTalentBox.TypeOfContent.NeedToChangeE);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                    }
                }
                else
                {
                    this.PointerFunc_PExit();
                }
            }
        }

        // The level may have changed, so the uninstall hold time is chosen again before the hold
        // state is reset.
        UpdateCurUninstallHoldTime();
        this.PointerFunc_ConfirmButtonUp();
    }

    /// <summary>
    /// A ByOnce box, or a leveling box at level 1, is uninstalled. Higher levels step down by one.
    /// Each path runs the overweight check, and an overweight result routes through the same
    /// confirm box as install.
    /// </summary>
    protected void ReadyToUninstallOrLvDown()
    {
        if (this.HasBeenInstalled)
        {
            switch (PAbInstallType)
            {
                case TypeOfPAbInstall.ByOnce:
                    CheckBeforeActingPAbBox(TypeOfAction.Uninstall);
                    if (WillOWAfterChangeCW)
                    {
                        if (CanVoidOWByUnloadShield)
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, TypeOfAction.Uninstall, ConfirmActionTalentBox.TypeOfContent.NeedToUnloadShield);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                        else
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, TypeOfAction.Uninstall, ConfirmActionTalentBox.TypeOfContent.NeedToChangeE);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                    }
                    else
                    {
                        UninstallMyPAbFromPlayer();
                    }
                    break;
                case TypeOfPAbInstall.ByLevelUpdate:
                    TypeOfAction whichType;
                    if (CurPAbLevel > 1)
                    {
                        CheckBeforeActingPAbBox(TypeOfAction.LevelDown);
                        whichType = TypeOfAction.LevelDown;
                    }
                    else
                    {
                        CheckBeforeActingPAbBox(TypeOfAction.Uninstall);
                        whichType = TypeOfAction.Uninstall;
                    }


                    if (WillOWAfterChangeCW)
                    {
                        if (CanVoidOWByUnloadShield)
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, whichType, ConfirmActionTalentBox.TypeOfContent.NeedToUnloadShield);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                        else
                        {
                            TalentPoolManager.ConfirmRemoveBox.InitComfirmBox(this, whichType, ConfirmActionTalentBox.TypeOfContent.NeedToChangeE);
                            UIManager.UIMInstance.ToggleComplexTipBoxUI(TalentPoolManager.ConfirmRemoveBox, true);
                        }
                    }
                    else
                    {
                        if (CurPAbLevel > 1)
                        {
                            UpdateMyPAbToLvEffect(CurPAbLevel - 1);
                        }
                        else
                        {
                            UninstallMyPAbFromPlayer();
                        }
                    }

                    break;
            }
            // Refreshes the panel so it shows the next step from the new level.
            UpdatePAbInfoBoxByCurSituation();
        }
        UpdateCurUninstallHoldTime();
        this.PointerFunc_CancelButtonUp();
    }

    /// <summary>
    /// A leveling box is capped at PAbMaxLevel. A one-shot box is capped once installed.
    /// </summary>
    protected bool CheckIfReachedMaxLevel()
    {
        bool ifReached = false;

        switch (PAbInstallType)
        {
            case TypeOfPAbInstall.ByLevelUpdate:
                if (CurPAbLevel >= PAbMaxLevel)
                {
                    ifReached = true;
                }
                break;
            case TypeOfPAbInstall.ByOnce:
                if (HasBeenInstalled)
                {
                    ifReached = true;
                }
                break;
        }
        return ifReached;
    }

    /// <summary>
    /// A random-pool box needs the longer 2.7 s hold when the next cancel would fully uninstall it:
    /// always for ByOnce, and at level 1 for ByLevelUpdate. Any other case uses 1.5 s.
    /// </summary>
    protected void UpdateCurUninstallHoldTime()
    {
        this.CurHoldTimeForUninstall = this.HoldTimeForUninstall;

        if (PAbBoxType == TypeOfPAbBox.RandomPoolBox)
        {
            switch (PAbInstallType)
            {
                case TypeOfPAbInstall.ByOnce:
                    CurHoldTimeForUninstall = HoldTimeForAdvTalentUninstall;
                    break;
                case TypeOfPAbInstall.ByLevelUpdate:
                    if (CurPAbLevel == 1)
                    {
                        CurHoldTimeForUninstall = HoldTimeForAdvTalentUninstall;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Same currency test as the hold, but without the tip and without ending the hover.
    /// </summary>
    public override bool CheckIfPassClickCondition()
    {
        var enoughCurrency = CheckIfEnoughCurrency(false);
        var ifUnlocked = (UnlockState == StateOfUnlock.Unlocked ? true : false);

        return enoughCurrency && ifUnlocked;
    }

    /// <summary>
    /// Random boxes compare the manager's selected count with its limit. At the limit a tip is
    /// shown and the hover ends.
    /// </summary>
    protected bool CheckEnoughSpace()
    {
        if (MachineLabUI.Instance.TalentPoolManager.CurSelectedRandomPAbNum < MachineLabUI.Instance.TalentPoolManager.RandomTalentLimitNum)
        {
            return true;
        }
        else
        {
            UIManager.UIMInstance.ShowCustomTip(UITextManager.NeedMoreRoom);
            PointerFunc_PExit();

            return false;
        }
    }



    /// <summary>
    /// Example: a leveling box at level 2 with upgrade cost 40 checks 40 SecrectData. At level 0 it
    /// checks InstallCostCurrency. When displayTip is set, a shortfall shows a tip and ends the
    /// hover.
    /// </summary>
    protected bool CheckIfEnoughCurrency(bool displayTip)
    {
        bool ifEnough = false;
        int thisCost = InstallCostCurrency;

        switch (PAbInstallType)
        {
            case TypeOfPAbInstall.ByOnce:
                break;
            case TypeOfPAbInstall.ByLevelUpdate:
                if (CurPAbLevel > 0)
                {
                    thisCost = UpgradeCostCurrency;
                }
                break;
        }

        ifEnough = CurrencyMng.CurrencyMngIns.CheckHasEnoughCurreny(CurrencyMng.TypeOfCurrency.SecrectData, thisCost);
        if (displayTip && !ifEnough)
        {
            UIManager.UIMInstance.ShowCustomTip(UITextManager.NoEnoughCash);
            PointerFunc_PExit();
        }

        return ifEnough;
    }

    /// <summary>
    /// Snapshots shield and struct, registers the box in the manager's active lists, moves a random
    /// box to the selected area, sets level 1 and spawns each related passive at level 1. It then
    /// charges mass and currency and restores shield and struct.
    /// </summary>
    public virtual void InstallMyPAbToPlayer()
    {
        this.BeforePAbInstallSituChange();

        this.ChangeButtonActionState(2, true);
        TalentPoolManager.ActivedPAbList.Add(this);
        TalentPoolManager.ActivedPAbIDList.Add(this.RelativePAbID);

        if (PAbBoxType == TypeOfPAbBox.RandomPoolBox)
        {
            TalentPoolManager.MoveThePAbBoxToSelectedArea(this);
        }
        this.CurPAbLevel = 1;

        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(CurPAbLevel);
        }

        // Cleared before spawning so a reinstall does not keep instances from an earlier install.
        this.m_SpawnedPAbList.Clear();

        if (RelativePAbPreList.Count > 0)
        {
            for (int i = 0; i < RelativePAbPreList.Count; i++)
            {
                var spawnedPAb = ActiveRelativePAb(RelativePAbPreList[i].GetComponent<BasicPassiveAbility>());
                m_SpawnedPAbList.Add(spawnedPAb);
                spawnedPAb.UpdatePAbToLvEffect(this.CurPAbLevel);
                UpdateDescript(this.CurPAbLevel);
            }
        }

        // Set before the panel refresh below, so the preview shows the first upgrade instead of
        // the install.
        this.HasBeenInstalled = true;

        MachineLabUI.Instance.ScanInfoManager.UpdateInfoAfterEquiping();

        if (this.PAbBoxType != TypeOfPAbBox.ChipPoolBox)
        {
            m_Player.AddExtraMassFromTalentPool(DeltaMassOnInstall);
            CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SecrectData, InstallCostCurrency);
            // The shared panel is refreshed only while the talent pool module is the one open.
            if (MachineLabUI.Instance.CurMachineLabModule == MachineLabUI.ModuleOfMachineLab.TalentPool)
            {
                UpdatePAbInfoBoxByCurSituation();
            }
        }
        this.AfterPABInstallSituChanged();
        TalentPoolManager.PlayAddTalentSFX();


    }


    /// <summary>
    /// On the hold path a leveling box gets here only from level 1. Higher levels step down first,
    /// each refunding UpgradeCostCurrency and removing DeltaMassEachLv, so here only the install
    /// mass and install cost are returned.
    /// </summary>
    public virtual void UninstallMyPAbFromPlayer()
    {
        if (LvPointBox)
        {
            LvPointBox.CloseLvPoint();
        }
        this.BeforePAbInstallSituChange();

        this.ChangeButtonActionState(2, false);
        TogglePAbInfoBox(false);

        if (TalentPoolManager.ActivedPAbList.Contains(this))
        {
            TalentPoolManager.ActivedPAbList.Remove(this);
            // List.Remove drops only the first matching ID.
            TalentPoolManager.ActivedPAbIDList.Remove(this.RelativePAbID);
        }

        switch (PAbBoxType)
        {
            case TypeOfPAbBox.RandomPoolBox:
                TalentPoolManager.RecycleThePAbBoxToArea(this);
                break;
            case TypeOfPAbBox.ChipPoolBox:
                TalentPoolManager.RecycleChipPAb(this);
                break;
        }

        m_Player.RemoveExtraMassFromTalentPool(DeltaMassOnInstall);

        if (this.m_SpawnedPAbList.Count > 0)
        {
            for (int i = 0; i < this.m_SpawnedPAbList.Count; i++)
            {
                m_SpawnedPAbList[i].TotalFailureAbility();
                m_SpawnedPAbList[i].DetachFromOwner();
            }
            m_SpawnedPAbList.Clear();
        }


        CurPAbLevel = 0;

        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(CurPAbLevel);
        }

        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData, this.InstallCostCurrency);

        // Runs after CurPAbLevel is 0, so RecheckCurrency inside it shows the install cost again.
        this.AfterPABInstallSituChanged();

        this.HasBeenInstalled = false;

        this.UpdateDescript(CurPAbLevel);

        MachineLabUI.Instance.ScanInfoManager.UpdateInfoAfterEquiping();

        TalentPoolManager.PlayRemoveTalentSFX();
    }


    /// <summary>
    /// Clears the box without the hold flow. It removes per-level mass above level 1 and then the
    /// install mass. Example: level 3, per-level mass 5, install mass 10 removes 10 and then 10.
    /// Unlike UninstallMyPAbFromPlayer, it refunds no currency and clears the instance list without
    /// calling TotalFailureAbility or DetachFromOwner.
    /// </summary>
    public void ForceToRemove()
    {
        this.ChangeButtonActionState(2, false);
        TogglePAbInfoBox(false);

        if (TalentPoolManager.ActivedPAbList.Contains(this))
        {
            TalentPoolManager.ActivedPAbList.Remove(this);
            TalentPoolManager.ActivedPAbIDList.Remove(this.RelativePAbID);
        }

        if (this.m_SpawnedPAbList.Count > 0)
        {
            m_SpawnedPAbList.Clear();
        }

        if (CurPAbLevel > 1)
        {
            m_Player.RemoveExtraMassFromTalentPool(DeltaMassEachLv * (CurPAbLevel - 1));
        }

        CurPAbLevel = 0;

        if (PAbInstallType == TypeOfPAbInstall.ByLevelUpdate && LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(CurPAbLevel);
        }

        this.HasBeenInstalled = false;

        this.UpdateDescript(CurPAbLevel);

        // Boxes other than fixed-pool ones go back to the game manager's UI pool, but only if that
        // pool reports them as spawned.
        if (this.PAbBoxType != TypeOfPAbBox.FixPoolBox)
        {
            if (MetalMindGameManager.GMInstance.UIPool.IsSpawned(this.transform))
            {
                MetalMindGameManager.GMInstance.UIPool.Despawn(this.transform);
            }
        }

        m_Player.RemoveExtraMassFromTalentPool(DeltaMassOnInstall);
    }

    protected virtual void GeneralUninstallPAb()
    {

    }

    /// <summary>
    /// Both passive types spawn an instance owned by the player, which is then attached and
    /// equipped. A prefab of any other type leaves finnalPAb null, and AttachToOwner then throws
    /// NullReferenceException.
    /// </summary>
    protected virtual BasicPassiveAbility ActiveRelativePAb(BasicPassiveAbility thePAb)
    {
        BasicPassiveAbility finnalPAb = null;

        switch (thePAb.PassiveTotalType)
        {
            case BasicPassiveAbility.TotalTypeOfPassive.TriggerType:
                finnalPAb = thePAb.InstanPAb(m_Player);
                break;
            case BasicPassiveAbility.TotalTypeOfPassive.LongTermWork:
                finnalPAb = thePAb.InstanPAb(m_Player);
                break;
        }

        finnalPAb.AttachToOwner();
        finnalPAb.OnEquipedFunc();

        return finnalPAb;
    }

    protected virtual void FillStringIntoPAbInfoBox()
    {
        // The four panel slots are filled in a fixed order: header, level lines, install mass,
        // name.
        List<string> DescStrList = new List<string>(new string[4]);

        DescStrList[0] = this.PAbDescHeader;
        DescStrList[1] = this.PAbDetailDes;
        DescStrList[2] = DeltaMassOnInstall.ToString();
        DescStrList[3] = this.PAbName;

        TalentPoolManager.UpdatePAbInfoBox(DescStrList);
        TalentPoolManager.PAbInfoBox.ShowPAbIcon(ImageOnChosen.sprite);

        // Forces the text group layout to rebuild now so the panel size matches the new text in
        // the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(MachineLabUI.Instance.TalentPoolManager.DesTextGroup);
    }

    protected void UpdateExtraMassUIInfo()
    {

    }

    /// <summary>
    /// The panel is one object shared by all boxes. Hiding it also clears its content so the next
    /// box starts empty.
    /// </summary>
    public void TogglePAbInfoBox(bool toggle)
    {
        TalentPoolManager.PAbInfoBox.gameObject.SetActive(toggle);
        if (!toggle)
        {
            ClearPAbInforBox();
        }
    }

    public void SetInfoBoxBesideThisBox()
    {
        UIManager.UIMInstance.SetDetailPanelPosBesideAnBox(TalentPoolManager.PAbInfoBox.transform, this.transform, 0, 0, 0);
    }

    protected void ClearPAbInforBox()
    {
        TalentPoolManager.PAbInfoBox.ClearAllBoxInfo();
    }


    /// <summary>
    /// Returns two entries, the name first and the raw description second.
    /// </summary>
    public List<string> GetInfor()
    {
        List<string> infor = new List<string>();
        infor.Add(this.PAbName);
        infor.Add(this.PAbDescHeader);
        return infor;
    }


    /// <summary>
    /// Finds the MaxCarryWeight buff at index i and picks the buff values before and after the
    /// action. Install and uninstall use level row 0. Level-up from level 2 moves from row 1 to row
    /// 2. Level-down from level 3 moves from row 2 to row 1. It then always runs the mass check.
    /// </summary>
    protected void CheckBeforeActingPAbBox(TypeOfAction actionType)
    {
        /// 负重
        TheBuffEffectMaxCW = null;
        if (LTWWhichEffectMaxCW)
        {

            for (int i = 0; i < LTWWhichEffectMaxCW.RelativeBuffPreList.Count; i++)
            {
                PropertyBuff tempProperBuff = LTWWhichEffectMaxCW.RelativeBuffPreList[i].GetComponent<PropertyBuff>();
                if (tempProperBuff.PropertyType == PropertyBuff.TypeOfProperty.MaxCarryWeight)
                {
                    TheBuffEffectMaxCW = tempProperBuff;
                    var sourceLv = 1;
                    switch (actionType)
                    {
                        case TypeOfAction.Install:
                        case TypeOfAction.Uninstall:
                            sourceLv = 1;
                            break;
                        case TypeOfAction.LevelUp:
                        case TypeOfAction.LevelDown:
                            sourceLv = CurPAbLevel;
                            break;
                    }

                    if (LTWWhichEffectMaxCW.LvEffectList.Count > 0)
                    {
                        // When a row's value count differs from the buff count, only the new value
                        // is zeroed. The before-value keeps whatever the last call left.
                        if (LTWWhichEffectMaxCW.RelativeBuffPreList.Count != LTWWhichEffectMaxCW.LvEffectList[sourceLv - 1].LTWBuffValueThisLv.Count)
                        {
                            CWBuffValue_ToBeChanged = 0f;
                        }
                        else
                        {
                            switch (actionType)
                            {
                                case TypeOfAction.Install:
                                    CWBuffValue_BeforeActingPAb = 0f;
                                    CWBuffValue_ToBeChanged = LTWWhichEffectMaxCW.LvEffectList[0].LTWBuffValueThisLv[i];
                                    break;
                                case TypeOfAction.Uninstall:
                                    CWBuffValue_BeforeActingPAb = LTWWhichEffectMaxCW.LvEffectList[0].LTWBuffValueThisLv[i];
                                    CWBuffValue_ToBeChanged = 0f;
                                    break;
                                case TypeOfAction.LevelUp:
                                    CWBuffValue_BeforeActingPAb = LTWWhichEffectMaxCW.LvEffectList[sourceLv - 1].LTWBuffValueThisLv[i];
                                    CWBuffValue_ToBeChanged = LTWWhichEffectMaxCW.LvEffectList[sourceLv].LTWBuffValueThisLv[i];
                                    break;
                                case TypeOfAction.LevelDown:
                                    CWBuffValue_BeforeActingPAb = LTWWhichEffectMaxCW.LvEffectList[sourceLv - 1].LTWBuffValueThisLv[i];
                                    CWBuffValue_ToBeChanged = LTWWhichEffectMaxCW.LvEffectList[sourceLv - 2].LTWBuffValueThisLv[i];
                                    break;
                            }

                        }
                    }
                    else
                    {
                        if (LTWWhichEffectMaxCW.EffectValueList.Count != LTWWhichEffectMaxCW.RelativeBuffPreList.Count)
                        {
                            CWBuffValue_ToBeChanged = 0f;
                        }
                        else
                        {
                            // With a flat value list, install starts from 0 and uninstall ends at
                            // 0. Level actions use the same value on both sides, so they do not
                            // change the rate.
                            CWBuffValue_BeforeActingPAb = (actionType == TypeOfAction.Install) ? 0f : LTWWhichEffectMaxCW.EffectValueList[i];
                            CWBuffValue_ToBeChanged = (actionType == TypeOfAction.Uninstall) ? 0f : LTWWhichEffectMaxCW.EffectValueList[i];
                        }
                    }
                    break;
                }
            }
        }

        CheckPropAboutMaxCW(actionType);
    }


    /// <summary>
    /// Adjusts mass for the action, then recomputes capacity. The global rate is divided by the old
    /// buff factor, multiplied by the new one, applied to the original max carry weight, rounded
    /// and clamped to the player's limits. Without a carry buff the current capacity is used.
    /// </summary>
    protected void CheckPropAboutMaxCW(TypeOfAction actionType)
    {
        int totalMass = m_Player.TotalMass;
        var totalMaxCW = m_Player.CurMaxCarryWeight;
        float cwMultiRate = m_Player.GlobalMaxCarryWeightRate;
        int evalCW = totalMaxCW;

        switch (actionType)
        {
            case TypeOfAction.Install:
                totalMass += DeltaMassOnInstall;
                break;
            case TypeOfAction.Uninstall:
                totalMass -= DeltaMassOnInstall;
                break;
            case TypeOfAction.LevelUp:
                totalMass += DeltaMassEachLv;
                break;
            case TypeOfAction.LevelDown:
                totalMass -= DeltaMassEachLv;
                break;
        }

        if (TheBuffEffectMaxCW)
        {
            switch (TheBuffEffectMaxCW.BuffTotalType)
            {
                case Buff.TotalTypeOfBuff.PropertyBuff:
                    // Example: rate 1.2 with before 0.2 and after 0.5 gives 1.2 / 1.2 × 1.5 = 1.5.
                    // With an original capacity of 100 that is 150, or 140 if the upper limit is
                    // 140.
                    cwMultiRate /= 1f + CWBuffValue_BeforeActingPAb;
                    cwMultiRate *= 1f + CWBuffValue_ToBeChanged;

                    break;
                case Buff.TotalTypeOfBuff.PropertyDebuff:
                    if (1f - CWBuffValue_ToBeChanged > 0)
                    {
                        cwMultiRate /= 1f - CWBuffValue_BeforeActingPAb;
                        cwMultiRate *= 1f - CWBuffValue_ToBeChanged;
                    }
                    else
                    {
                        // A debuff that would reach 100 % or more zeroes the rate, so capacity
                        // falls to the lower limit.
                        cwMultiRate = 0f;
                    }

                    break;
            }

            evalCW = Mathf.RoundToInt(m_Player.OriMaxCarryWeight * cwMultiRate);

            if (evalCW > m_Player.MaxCarryWeightUpperLim)
            {
                totalMaxCW = m_Player.MaxCarryWeightUpperLim;
            }
            else if (evalCW < m_Player.MaxCarryWeightLowerLim)
            {
                totalMaxCW = m_Player.MaxCarryWeightLowerLim;
            }
            else
            {
                totalMaxCW = evalCW;
            }

        }


        if (totalMass <= totalMaxCW)
        {
            WillOWAfterChangeCW = false;
        }
        else
        {
            WillOWAfterChangeCW = true;
            int diff = totalMass - totalMaxCW;
            // Rounds the excess up to whole shield units. Example: mass 163, capacity 150 and 5
            // mass per unit give (13 + 4) / 5 = 3 units. PerShieldMass must be positive, or the
            // integer division throws.
            int unloadShield = (diff + m_Player.PerShieldMass - 1) / m_Player.PerShieldMass;
            if (unloadShield <= m_Player.ShieldValue)
            {
                CanVoidOWByUnloadShield = true;
                this.ShieldWillUnloadWhenChangeCW = unloadShield;
            }
            else
            {
                CanVoidOWByUnloadShield = false;
                this.ShieldWillUnloadWhenChangeCW = 0;
            }
        }
    }


    /// <summary>
    /// Moves to LvIndex, never below 1. Each instance that has that many levels is reset, set to
    /// the level and equipped again. The direction comes from comparing with CurPAbLevel before it
    /// changes: going up adds per-level mass and charges UpgradeCostCurrency, going down removes
    /// mass and refunds it.
    /// </summary>
    public virtual void UpdateMyPAbToLvEffect(int LvIndex)
    {
        if (LvIndex < 1)
        {
            LvIndex = 1;
        }

        if (LvPointBox)
        {
            LvPointBox.UpdateLvPointLitUp(LvIndex);
        }

        this.BeforePAbInstallSituChange();

        for (int i = 0; i < m_SpawnedPAbList.Count; i++)
        {
            // Instances with fewer levels than LvIndex are left at their current effect.
            if (m_SpawnedPAbList[i].LvEffectList.Count >= LvIndex)
            {
                m_SpawnedPAbList[i].TotalFailureAbility();
                m_SpawnedPAbList[i].UpdatePAbToLvEffect(LvIndex);
                m_SpawnedPAbList[i].OnEquipedFunc();
            }

        }

        if (CurPAbLevel < LvIndex)
        {
            if (LvIndex >= 2)
            {
                m_Player.AddExtraMassFromTalentPool(DeltaMassEachLv);
            }
            CurrencyMng.CurrencyMngIns.CostCurrency(CurrencyMng.TypeOfCurrency.SecrectData, UpgradeCostCurrency);

            TalentPoolManager.PlayAddTalentSFX();
        }
        else
        {
            m_Player.RemoveExtraMassFromTalentPool(DeltaMassEachLv);
            CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData, UpgradeCostCurrency);
            TalentPoolManager.PlayRemoveTalentSFX();
        }


        this.UpdateDescript(LvIndex);

        // Set after UpdateDescript and before AfterPABInstallSituChanged, so RecheckCurrency and
        // the panel refresh see the new level.
        this.CurPAbLevel = LvIndex;

        this.AfterPABInstallSituChanged();

        this.UpdatePAbInfoBoxByCurSituation();
    }

    /// <summary>
    /// Must run before the change so the after-step can compare against the old shield and struct
    /// values.
    /// </summary>
    protected void BeforePAbInstallSituChange()
    {
        if (IfEffectMaxShield)
        {
            this.FuncBeforeChangeMaxShieldV();
        }
        if (IfEffectMaxStruct)
        {
            this.FuncBeforeChangeMaxStruct();
        }
    }


    protected void AfterPABInstallSituChanged()
    {
        if (IfEffectMaxShield)
        {
            this.FuncAfterChangeMaxShieldV();
        }
        if (IfEffectMaxStruct)
        {
            this.FuncAfterChangeMaxStructV();
        }

        // Repaints the cost, because install state or level may have switched it between install
        // and upgrade cost.
        RecheckCurrency();

    }


    protected void FuncBeforeChangeMaxShieldV()
    {
        PlayerShieldVBeforeChangeMaxShield = m_Player.ShieldValue;
    }

    protected void FuncBeforeChangeMaxStruct()
    {
        PlayerStructVBeforeChangeMaxStruct = m_Player.StructValue;
    }

    /// <summary>
    /// If the new max shield is below the old shield value, the shield is topped up to the new max
    /// when it sits below it, and each lost unit is paid back through ShieldActManager. Example:
    /// old 12 and new max 10 pays back 2. Otherwise, any old shield above the armor's original max
    /// is added back, for example old 12 and original max 10 adds 2.
    /// </summary>
    protected void FuncAfterChangeMaxShieldV()
    {
        if (m_Player.MaxShieldValue < PlayerShieldVBeforeChangeMaxShield)
        {
            if (m_Player.ShieldValue < m_Player.MaxShieldValue)
            {
                m_Player.AddShieldOnce(m_Player.MaxShieldValue - m_Player.ShieldValue);
            }
            var lostNum = (PlayerShieldVBeforeChangeMaxShield - m_Player.MaxShieldValue);
            MachineLabUI.Instance.ShieldActManager.GetCurrencyByUnloadShield(lostNum);

        }
        else
        {
            if (PlayerShieldVBeforeChangeMaxShield > m_Player.ArmorMode.OriMaxShieldValue)
            {
                m_Player.AddShieldOnce(PlayerShieldVBeforeChangeMaxShield - m_Player.ArmorMode.OriMaxShieldValue);
            }
        }
    }


    protected void FuncAfterChangeMaxStructV()
    {
        // If the struct value dropped during the change, the armor's assigned struct is set back
        // to the earlier value.
        if (m_Player.StructValue < PlayerStructVBeforeChangeMaxStruct)
        {
            m_Player.ArmorMode.SetArmorAssignedStruct(PlayerStructVBeforeChangeMaxStruct);
        }
        else
        {
        }
    }

    /// <summary>
    /// Spawns and levels the related passives directly, with no currency, mass, level, active-list
    /// or install-flag bookkeeping.
    /// </summary>
    public void Test_AddPAbToPlayer(int lv)
    {
        for (int i = 0; i < RelativePAbPreList.Count; i++)
        {
            var spawnedPAb = ActiveRelativePAb(RelativePAbPreList[i].GetComponent<BasicPassiveAbility>());
            m_SpawnedPAbList.Add(spawnedPAb);
            spawnedPAb.UpdatePAbToLvEffect(lv);
        }
    }
}
