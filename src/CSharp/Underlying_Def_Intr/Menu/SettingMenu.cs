/*
 * Drives a settings menu with game, graphics and sound categories, used both on the title screen
 * and in the in-level pause menu. The category buttons call the Show methods, which swap the
 * visible sub-page and tell either the pause menu or the title interface which menu level is
 * current. m_LastSingleButton and m_LastPage remember the current category and link these calls. A
 * page with unsaved edits can refuse to be left. The switch is then queued on CheckEndEvent and
 * replayed by JumpToNextPage once the page's confirm box is answered. The menu also owns the
 * shared confirm box and its input-blocking mask, which pages open through ShowOutConfirBox.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingMenu : MonoBehaviour
{
    [Header("")]
    [Tooltip("")]
    public GameObject BtnRoot;

    [Tooltip("")]
    public EventSingleButton Btn_GameSetting;

    [Tooltip("")]
    public EventSingleButton Btn_GraphSetting;

    [Tooltip("")]
    public EventSingleButton Btn_SoundSetting;

    [Tooltip("")]
    public GamePlaySetting SubPage_GameSettingRoot;

    [Tooltip("")]
    public BasicSettingPage SubPage_GraphSettingRoot;

    [Tooltip("")]
    public SoundSetting SubPage_SoundSettingRoot;

    [Tooltip("")]
    public Text Lab_SubPage;

    /// <summary>
    /// Category button picked last. During a deferred switch it already names the target while
    /// m_LastPage still holds the page being left, which lets the replayed Show call skip the
    /// pending-change check.
    /// </summary>
    protected EventSingleButton m_LastSingleButton;

    [Header("通用按钮相关")]
    [Tooltip("")]
    public EventSingleButton Btn_UseDefVal;

    [Tooltip("")]
    public EventSingleButton Btn_Comfirm;

    [Tooltip("")]
    public EventSingleButton Btn_Back;

    [Tooltip("子页面跳出按钮")]
    public EventSingleButton Btn_SubPageBack;

    /// <summary>
    /// Handlers queued by a Show call that was held back by pending changes. JumpToNextPage runs
    /// every queued handler once and then empties the list.
    /// </summary>
    public delegate void CheckEndHandle();
    public event CheckEndHandle CheckEndEvent;
    /// <summary>
    /// Sub-page currently or most recently shown. It is first set together with m_LastSingleButton
    /// in OnEnable, so whenever that button is set this field is set too.
    /// </summary>
    protected BasicSettingPage m_LastPage;

    [Header("通用确认框相关")]
    [Tooltip("通用确认框")]
    public UIConfirmBox ConfirmBox;

    [Tooltip("")]
    public GameObject ControlBlocklMask;

    /// <summary>
    /// Gives each button's normal label and pointer-over label the same localized string. Start
    /// subscribes it to OnLangChangeEvent so it reruns whenever the language changes.
    /// </summary>
    private void UpdateUIText()
    {
        Btn_GameSetting.RelText.text
            = Btn_GameSetting.RelTextOnPEnter.text
            = UITextManager.PM_Sec_GameSetting;
        Btn_GraphSetting.RelText.text
            = Btn_GraphSetting.RelTextOnPEnter.text
            = UITextManager.PM_Sec_GraphSetting;
        Btn_SoundSetting.RelText.text
            = Btn_SoundSetting.RelTextOnPEnter.text
            = UITextManager.PM_Sec_SoundSetting;

        Btn_UseDefVal.RelText.text
            = Btn_UseDefVal.RelTextOnPEnter.text
            = UITextManager.PM_Sec_UseDefValue;
        Btn_Comfirm.RelText.text
            = Btn_Comfirm.RelTextOnPEnter.text
            = UITextManager.PM_Sec_Confirm;
        Btn_Back.RelText.text
            = Btn_Back.RelTextOnPEnter.text
            = UITextManager.PM_Sec_Back;
        Btn_SubPageBack.RelText.text
            = Btn_SubPageBack.RelTextOnPEnter.text
            = UITextManager.PM_Sec_Back;
    }

    private void Start()
    {
        // Each sub-page gets a back-reference so it can open the confirm box and call
        // JumpToNextPage or CheckBackToPauseMenuOrLeaveSettingMenu.
        SubPage_GameSettingRoot.TotalSettingMenu = 
            SubPage_GraphSettingRoot.TotalSettingMenu = 
            SubPage_SoundSettingRoot.TotalSettingMenu = this;

        UpdateUIText();
        // OnDestroy removes this subscription, so the language manager does not call into a
        // destroyed menu.
        UITextManager.UITextDefIns.OnLangChangeEvent += UpdateUIText;

        Btn_GameSetting.OnClickEvent += ShowGameSetting;
        Btn_GraphSetting.OnClickEvent += ShowGraphSetting;
        Btn_SoundSetting.OnClickEvent += ShowSoundSetting;
        Btn_UseDefVal.OnClickEvent += UseDefValue;
        Btn_Comfirm.OnClickEvent += ConfirmAdjust;
        Btn_Back.OnClickEvent += CloseCurThirdPage;
        // The sub-page back button leaves differently per base scene. On the title screen it
        // closes the option page; in a level it hides itself and calls MainPauseMenu.CallbackMenu.
        // In any other scene it gets no handler.
        switch (TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene: Btn_SubPageBack.OnClickEvent += QuitAsGameTitleOptionPage; break;
            case TotalMMManager.GameBaseScene.MainLevel:
                Btn_SubPageBack.OnClickEvent += () =>
                {
                    Btn_SubPageBack.gameObject.SetActive(false);
                    MainPauseMenu.CallbackMenu();
                };
                break;
        }
        // Unity already ran OnEnable before Start and made the game page current. This second call
        // finds that button set, so it hides the game page and clears its states before restoring
        // the defaults.
        OnEnable();
    }

    /// <summary>
    /// Each time the menu is shown, it hides whatever page was left open and clears states 2 and 1
    /// of that page's button. It then resets to the game category with the sub-page back button
    /// visible, so reopening never leaves the previous page showing.
    /// </summary>
    private void OnEnable()
    {
        if (m_LastSingleButton)
        {
            m_LastPage.gameObject.SetActive(false);
            m_LastSingleButton.ChangeButtonActionState(2, false);
            m_LastSingleButton.ChangeButtonActionState(1, false);
        }

        m_LastPage = SubPage_GameSettingRoot;
        m_LastSingleButton = Btn_GameSetting;
        Btn_SubPageBack.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        UITextManager.UITextDefIns.OnLangChangeEvent -= UpdateUIText;
    }

    /// <summary>
    /// Used when leaving the whole menu. Passing true makes a page with pending edits route its
    /// confirm-box answer to CheckBackToPauseMenuOrLeaveSettingMenu. Returns false when no page is
    /// remembered.
    /// </summary>
    public bool CanDireQuit()
    {
        return m_LastPage ? m_LastPage.CheckCanDireQuit(true) : false;
    }

    /// <summary>
    /// The label and menu level are updated first, even when the switch itself is then deferred.
    /// </summary>
    public void ShowGameSetting()
    {
        Lab_SubPage.text = UITextManager.PM_Sec_GameSetting;

        // An existing MainPauseMenu instance means the menu runs inside a level's pause menu;
        // otherwise it acts as the title screen's option page.
        if (MainPauseMenu.InsMenu)
        {
            MainPauseMenu.InsMenu.OnMenuLevelChange(MainPauseMenu.LEVEL_OF_MENU.Third);
        }
        else
        {
            TitleInterfaceMng.TitleInfMngIns.CurTitleInterfaceModule = TitleInterfaceMng.ModuleOfTitleInterface.OptionDetail;
        }
        // When coming from another category whose page reports pending changes, it only queues
        // itself and records the target button. The page's confirm box later calls JumpToNextPage,
        // and this method runs again with m_LastSingleButton already equal to Btn_GameSetting. It
        // skips this check and completes the swap from the still-remembered old page. Clicking the
        // current category never triggers the check.
        if (m_LastSingleButton != Btn_GameSetting && !m_LastPage.CheckCanDireQuit(false))
        {
            CheckEndEvent += ShowGameSetting;
            m_LastSingleButton.ChangeButtonActionState(2, false);
            m_LastSingleButton = Btn_GameSetting;
            return;
        }
        m_LastSingleButton.ChangeButtonActionState(2, false);
        m_LastSingleButton = Btn_GameSetting;
        m_LastSingleButton.ChangeButtonActionState(2, true);


        m_LastPage.gameObject.SetActive(false);
        m_LastPage = SubPage_GameSettingRoot;
        m_LastPage.gameObject.SetActive(true);
        BtnRoot.SetActive(false);
        // The game and sound pages hide the confirm button; only ShowGraphSetting shows it.
        Btn_Comfirm.gameObject.SetActive(false);
        Btn_Back.gameObject.SetActive(true);
        Btn_SubPageBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flow as ShowGameSetting for the graphics page, the one category that shows the confirm
    /// button.
    /// </summary>
    public void ShowGraphSetting()
    {
        Lab_SubPage.text = UITextManager.PM_Sec_GraphSetting;
        if (MainPauseMenu.InsMenu)
        {
            MainPauseMenu.InsMenu.OnMenuLevelChange(MainPauseMenu.LEVEL_OF_MENU.Third);
        }
        else
        {
            TitleInterfaceMng.TitleInfMngIns.CurTitleInterfaceModule = TitleInterfaceMng.ModuleOfTitleInterface.OptionDetail;
        }
        if (m_LastSingleButton != Btn_GraphSetting && !m_LastPage.CheckCanDireQuit(false))
        {
            CheckEndEvent += ShowGraphSetting;
            m_LastSingleButton.ChangeButtonActionState(2, false);
            m_LastSingleButton = Btn_GraphSetting;
            return;
        }
        m_LastSingleButton.ChangeButtonActionState(2, false);
        m_LastSingleButton = Btn_GraphSetting;
        m_LastSingleButton.ChangeButtonActionState(2, true);
        m_LastPage.gameObject.SetActive(false);
        m_LastPage = SubPage_GraphSettingRoot;
        m_LastPage.gameObject.SetActive(true);
        BtnRoot.SetActive(false);
        Btn_Comfirm.gameObject.SetActive(true);
        Btn_Back.gameObject.SetActive(true);
        Btn_SubPageBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flow as ShowGameSetting for the sound page, with the confirm button hidden.
    /// </summary>
    public void ShowSoundSetting()
    {
        Lab_SubPage.text = UITextManager.PM_Sec_SoundSetting;
        if (MainPauseMenu.InsMenu)
        {
            MainPauseMenu.InsMenu.OnMenuLevelChange(MainPauseMenu.LEVEL_OF_MENU.Third);
        }
        else
        {
            TitleInterfaceMng.TitleInfMngIns.CurTitleInterfaceModule = TitleInterfaceMng.ModuleOfTitleInterface.OptionDetail;
        }
        if (m_LastSingleButton != Btn_SoundSetting && !m_LastPage.CheckCanDireQuit(false))
        {
            CheckEndEvent += ShowSoundSetting;
            m_LastSingleButton.ChangeButtonActionState(2, false);
            m_LastSingleButton = Btn_SoundSetting;
            return;
        }
        m_LastSingleButton.ChangeButtonActionState(2, false);
        m_LastSingleButton = Btn_SoundSetting;
        m_LastSingleButton.ChangeButtonActionState(2, true);
        m_LastPage.gameObject.SetActive(false);
        m_LastPage = SubPage_SoundSettingRoot;
        m_LastPage.gameObject.SetActive(true);
        BtnRoot.SetActive(false);
        Btn_Comfirm.gameObject.SetActive(false);
        Btn_Back.gameObject.SetActive(true);
        Btn_SubPageBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Replays the switch deferred by a Show method. A page calls it after its confirm box is
    /// answered. It does nothing when no switch is pending.
    /// </summary>
    public void JumpToNextPage()
    {
        if (CheckEndEvent != null)
        {
            CheckEndEvent();
            CheckEndEvent = null;
        }
    }

    /// <summary>
    /// Acts on the page currently shown, then persists all settings through SettingRecordMng;
    /// ConfirmAdjust does the same with ConfirmChange.
    /// </summary>
    public void UseDefValue()
    {
        m_LastPage.UseDefValue();
        SettingRecordMng.GameSettingMngIns.SaveGameSetting();
    }

    public void ConfirmAdjust()
    {
        m_LastPage.ConfirmChange();
        SettingRecordMng.GameSettingMngIns.SaveGameSetting();
    }

    /// <summary>
    /// Goes back from a sub-page to the category level. It hides the page, clears states 1 and 2 of
    /// its button, and shows the three category buttons, their root and the sub-page back button.
    /// It then resets the label and sets the menu level to Second, or the title module to Option.
    /// m_LastPage stays remembered, so a later Show call still checks that page for pending
    /// changes.
    /// </summary>
    public void CloseCurThirdPage()
    {
        m_LastPage.gameObject.SetActive(false);
        m_LastSingleButton.ChangeButtonActionState(1, false);
        m_LastSingleButton.ChangeButtonActionState(2, false);

        Btn_GameSetting.gameObject.SetActive(true);
        Btn_GraphSetting.gameObject.SetActive(true);
        Btn_SoundSetting.gameObject.SetActive(true);

        Btn_Comfirm.gameObject.SetActive(false);
        Btn_Back.gameObject.SetActive(false);
        Btn_SubPageBack.gameObject.SetActive(true);

        BtnRoot.SetActive(true);
        Lab_SubPage.text = UITextManager.PM_Primary_Setting;
        if (MainPauseMenu.InsMenu)
        {
            MainPauseMenu.InsMenu.OnMenuLevelChange(MainPauseMenu.LEVEL_OF_MENU.Second);
        }
        else
        {
            TitleInterfaceMng.TitleInfMngIns.CurTitleInterfaceModule = TitleInterfaceMng.ModuleOfTitleInterface.Option;
        }
    }

    /// <summary>
    /// Clears only state 1, on the category buttons and the sub-page back button. State 2 and page
    /// visibility are left as they are.
    /// </summary>
    public void ResetBtnState()
    {
        Btn_GameSetting.ChangeButtonActionState(1, false);
        Btn_GraphSetting.ChangeButtonActionState(1, false);
        Btn_SoundSetting.ChangeButtonActionState(1, false);
        Btn_SubPageBack.ChangeButtonActionState(1, false);
    }

    /// <summary>
    /// Any scene other than the two matched here does nothing.
    /// </summary>
    public void CheckBackToPauseMenuOrLeaveSettingMenu()
    {
        switch (TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene: QuitAsGameTitleOptionPage(); break;
            case TotalMMManager.GameBaseScene.MainLevel: MainPauseMenu.CallbackMenu(); break;
        }
    }

    #region TitleUI Related

    /// <summary>
    /// Activating the object triggers OnEnable, which resets the menu to the game category.
    /// </summary>
    public void BeOpenedAsTitlePageOption()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves settings before hiding. It then closes the remembered page, clears button states,
    /// hides confirm and back, and returns the title interface to Origin.
    /// </summary>
    public void QuitAsGameTitleOptionPage()
    {
        SettingRecordMng.GameSettingMngIns.SaveGameSetting();
        gameObject.SetActive(false);
        if (m_LastPage)
        {
            m_LastPage.gameObject.SetActive(false);
            m_LastSingleButton.ChangeButtonActionState(2, false);
            m_LastSingleButton.ChangeButtonActionState(1, false);
        }
        Btn_GameSetting.ChangeButtonActionState(1, false);
        Btn_GraphSetting.ChangeButtonActionState(1, false);
        Btn_SoundSetting.ChangeButtonActionState(1, false);

        Btn_Comfirm.gameObject.SetActive(false);
        Btn_Back.gameObject.SetActive(false);
        TitleInterfaceMng.TitleInfMngIns.CurTitleInterfaceModule = TitleInterfaceMng.ModuleOfTitleInterface.Origin;
    }

    #endregion TitleUI Related

    #region Confirm Box

    /// <summary>
    /// Fills the shared box with localized confirm and cancel labels and the given prompt, and
    /// shows it with the blocking mask by scaling both to one. It returns the box so the caller
    /// attaches its own listeners. CloseConfirBox scales both back to zero, so neither object is
    /// ever deactivated.
    /// </summary>
    public UIConfirmBox ShowOutConfirBox(string confirmStr)
    {
        ConfirmBox.LeftButton.RelText.text
            = ConfirmBox.LeftButton.RelTextOnPEnter.text
            = UITextManager.Confirm;
        ConfirmBox.RightButton.RelText.text
            = ConfirmBox.RightButton.RelTextOnPEnter.text
            = UITextManager.Cancle;
        ConfirmBox.TipText.text = confirmStr;
        ControlBlocklMask.transform.localScale = Vector3.one;
        ConfirmBox.transform.localScale = Vector3.one;
        return ConfirmBox;
    }

    public void CloseConfirBox()
    {
        ControlBlocklMask.transform.localScale = Vector3.zero;
        ConfirmBox.transform.localScale = Vector3.zero;
    }

    #endregion Confirm Box

    #region Update Setting File on Archive Loaded

    /// <summary>
    /// Only the game and sound pages are refreshed from loaded data; the graphics page is not
    /// touched here.
    /// </summary>
    public void UpdateCurSituationBySettingFile(MMArchiveData.GameSettingData data)
    {
        SubPage_GameSettingRoot.UpdateSettingByFile(data);
        SubPage_SoundSettingRoot.UpdateSettingByFile(data);
    }

    #endregion Update Setting File on Archive Loaded
}
