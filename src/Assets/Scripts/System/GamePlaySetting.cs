/*
 * Gameplay settings page for the weapon HUD, enemy HP bars, battle info, enemy position tips and
 * language. Each option has one handler that sets the UI control and copies its value into a
 * public field. Only when the current base scene is the main level does the handler also push the
 * value to BattleInfoShowMng or the game manager. User input, saved data in UpdateSettingByFile
 * and defaults in UseDefValue all go through these handlers. Labels refresh through AdjustText at
 * start and on every language change event.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class GamePlaySetting : BasicSettingPage
{

    #region ToggleWeaponHUD
    [Tooltip("")]
    public Toggle ToggleWeaponHUD;

    [Tooltip("")]
    public Text TWHUDText;

    /// <summary>
    /// Mirrors the toggle state after its handler runs; the other If* fields and LanguageIndex work
    /// the same way.
    /// </summary>
    [HideInInspector]
    public bool IfShowWeaponHUD;
    #endregion

    #region ToggleEnemyHP
    [Tooltip("")]
    public Toggle ToggleEnemyHP;

    [Tooltip("")]
    public Text TEHPText;

    [HideInInspector]
    public bool IfShowEnemyHP;
    #endregion

    #region ToggleBattleInfor

    [Tooltip("")]
    public Toggle ToggleBattleInfor;

    [Tooltip("")]
    public Text TBIText;

    [HideInInspector]
    public bool IfShowBattleInfo;
    #endregion

    [Tooltip("")]
    public Toggle ToggleEnemyPos;

    [Tooltip("")]
    public Text TEnemyPosText;

    [HideInInspector]
    public bool IfShowEnemyPos = false;

    #region languageSelect

    [Tooltip("")]
    public Dropdown LanguageSelector;

    [Tooltip("")]
    public Text LanguageTitle;

    [HideInInspector]
    public int LanguageIndex=0;
    #endregion

    /// <summary>
    /// Reads every label from UITextManager's current strings, so a language switch relabels the
    /// whole page.
    /// </summary>
    private void AdjustText()
    {
        TWHUDText.text = UITextManager.PM_Sec_GameSetting_DisPlayWeaponHUD;
        TEHPText.text = UITextManager.PM_Sec_GameSetting_DisPlayEnemyHP;
        TBIText.text = UITextManager.PM_Sec_GameSetting_DisBattleInfor;
        TEnemyPosText.text = UITextManager.PM_Sec_GameSetting_DisplayEnemyPos;

        LanguageTitle.text = UITextManager.PM_Sec_GameSetting_LanguageTitle;
    }



    // Use this for initialization
    void Start ()
    {
        // OnDestroy removes this subscription, so the event does not call into a destroyed page.
        UITextManager.UITextDefIns.OnLangChangeEvent += AdjustText;
        AdjustText();
        ToggleWeaponHUD.onValueChanged.AddListener(ToggleWeaponHUDFun);
        ToggleEnemyHP.onValueChanged.AddListener(ToggleEnemyHPFun);
        ToggleBattleInfor.onValueChanged.AddListener(ToggleBattleInforFun);
        ToggleEnemyPos.onValueChanged.AddListener(ToggleEnemyPosFun);
        LanguageSelector.onValueChanged.AddListener(LanguageSelectFunc);
    }

    private void OnEnable()
    {
        // Each time the page is shown it starts with no pending change.
        m_HaveAnyChange = false;
    }

    private void OnDestroy()
    {
        UITextManager.UITextDefIns.OnLangChangeEvent -= AdjustText;
    }

    /// <summary>
    /// Saved values run through the same handlers as user input, so outside the main level only the
    /// controls and fields change.
    /// </summary>
    public override void UpdateSettingByFile(MMArchiveData.GameSettingData data)
    {
        ToggleWeaponHUDFun(data.IfShowWeaponHUD);
        ToggleEnemyHPFun(data.IfShowEnemyHP);
        ToggleBattleInforFun(data.IfShownBattleInfo);
        LanguageSelectFunc(data.LanguageIndex);
        ToggleEnemyPosFun(data.IfShowEnemyPos);
    }


    public void ToggleWeaponHUDFun(bool flag)
    {
        // Setting isOn fires onValueChanged when the value differs, which re-enters this handler
        // once; the nested call finds no change and fires nothing more.
        ToggleWeaponHUD.isOn = flag;
        IfShowWeaponHUD = ToggleWeaponHUD.isOn;
        if (TotalMMManager.TotalMMMng.CurBaseScene
           == TotalMMManager.GameBaseScene.MainLevel)//如果不在主战斗场景，就不用管
        {
            BattleInfoShowMng.BIMInstance.IfToggleWRotHUDBySetting = IfShowWeaponHUD;
        }
    }

    public void ToggleEnemyHPFun(bool flag)
    {
        ToggleEnemyHP.isOn = flag;
        IfShowEnemyHP = ToggleEnemyHP.isOn;
        if (TotalMMManager.TotalMMMng.CurBaseScene
           == TotalMMManager.GameBaseScene.MainLevel)//如果不在主战斗场景，就不用管
        {
            BattleInfoShowMng.BIMInstance.IfToggleEnemyHPBarBySystem
                = IfShowEnemyHP;

            // Besides setting the flag, existing bars are respawned or all despawned, so the
            // change shows at once.
            if (IfShowEnemyHP)
            {
                //显示血条
                BattleInfoShowMng.RespawnEnemyHPBar();
            }
            else
            {
                //不显示血条
                BattleInfoShowMng.BIMInstance.DespawnAllEnemyHPBar();
            }
        }
    }

    public void ToggleBattleInforFun(bool flag)
    {
        ToggleBattleInfor.isOn = flag;
        IfShowBattleInfo = ToggleBattleInfor.isOn;
        if (TotalMMManager.TotalMMMng.CurBaseScene
           == TotalMMManager.GameBaseScene.MainLevel)//如果不在主战斗场景，就不用管
        {
            BattleInfoShowMng.BIMInstance.IfShowBattleInforBySetting = IfShowBattleInfo;
        }
    }

    public void ToggleEnemyPosFun(bool flag)
    {
        ToggleEnemyPos.isOn = flag;
        IfShowEnemyPos = flag;
        if (TotalMMManager.TotalMMMng.CurBaseScene
           == TotalMMManager.GameBaseScene.MainLevel)//如果不在主战斗场景，就不用管
        {
            if (flag)
            {
                BattleInfoShowMng.SOEnemyPosTip();
            }
            else
            {
                BattleInfoShowMng.SOffEnemyPosTip();
            }
        }
    }

    public void LanguageSelectFunc(int index)
    {
        // Assigning the dropdown value re-enters this method through onValueChanged when it
        // differs, as with the toggles.
        LanguageSelector.value = index;
        LanguageIndex = index;
        // Example: index 1 sets English and switches UITextManager to EN. Index 2 only sets
        // Japanese on the game manager and makes no LangChange call. Any other index changes only
        // the dropdown and LanguageIndex.
        switch (LanguageIndex)
        {
            case 0:
                TotalMMManager.TotalMMMng.GameLanguage
                    = TotalMMManager.LanguageOfGame.Chinese;
                UITextManager.LangChange(UITextManager.LangSelect.CN);
                break;
            case 1:
                TotalMMManager.TotalMMMng.GameLanguage
                    = TotalMMManager.LanguageOfGame.English;
                UITextManager.LangChange(UITextManager.LangSelect.EN);
                break;
            case 2:
                TotalMMManager.TotalMMMng.GameLanguage
                    = TotalMMManager.LanguageOfGame.Japanese;
                break;
        }
        if (TotalMMManager.TotalMMMng.CurBaseScene
            == TotalMMManager.GameBaseScene.MainLevel)//如果不在主战斗场景，就不用管
        {
            MetalMindGameManager.GMInstance.SwitchLanguageByLangSetting();
        }
    }

    public override void ConfirmChange()
    {
        // Confirming only clears the flag, because every handler has already applied its value.
        m_HaveAnyChange = false;
    }

    public override void UseDefValue()
    {
        // The defaults turn all four toggles on; the language is left as it is.
        ToggleWeaponHUDFun(true);//-默认
        ToggleEnemyHPFun(true);//-默认
        ToggleBattleInforFun(true);//-默认
        ToggleEnemyPosFun(true);//-默认
        m_HaveAnyChange = false;
    }

    /// <summary>
    /// Returns true so the caller can leave at once. Otherwise it shows the confirm box and returns
    /// false, and the button the player picks finishes the navigation.
    /// </summary>
    public override bool CheckCanDireQuit(bool isExitCheck)
    {
        if (m_HaveAnyChange == false)
        {
            return true;
        }
        else
        {
            UIConfirmBox curConfirmBox =
            TotalSettingMenu.ShowOutConfirBox(UITextManager.PM_Sec_IfComfirmChange);


            // The left button keeps the changes and the right button discards them. Either one
            // closes the box and then leaves the menu or moves to the next page, depending on
            // isExitCheck.
            curConfirmBox.LeftButton.MyButtonComp.onClick.AddListener(
                () =>
                {
                    ConfirmChange();
                    TotalSettingMenu.CloseConfirBox();

                    if (isExitCheck)
                    {
                        TotalSettingMenu.CheckBackToPauseMenuOrLeaveSettingMenu();
                    }
                    else
                    {
                        TotalSettingMenu.JumpToNextPage();
                    }
                    curConfirmBox.ClearAllEvent();
                }
            );

            curConfirmBox.RightButton.MyButtonComp.onClick.AddListener(
                () =>
                {
                    GiveUpChange();
                    TotalSettingMenu.CloseConfirBox();

                    if (isExitCheck)
                    {
                        TotalSettingMenu.CheckBackToPauseMenuOrLeaveSettingMenu();
                    }
                    else
                    {
                        TotalSettingMenu.JumpToNextPage();
                    }
                    curConfirmBox.ClearAllEvent();
                }
            );

        }
        return false;
    }

    public override void GiveUpChange()
    {
        m_HaveAnyChange = false;
    }







}
