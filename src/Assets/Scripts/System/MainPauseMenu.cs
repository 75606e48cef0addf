/*
 * Pause menu held as a static singleton, so CalloutMenu, CallbackMenu and the confirm box helpers
 * work without a reference. CalloutMenu opens the primary page, freezes time, and blocks player
 * input and camera follow. CallbackMenu acts as a back key and steps down one level according to
 * m_curMenuLevel; only the primary level closes the menu fully. The button handlers move between
 * levels. The shared confirm box and its input mask are shown and hidden by scaling them, not by
 * activating them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class MainPauseMenu : MonoBehaviour
{
    /// <summary>
    /// CallbackMenu reads the current level to decide what going back means.
    /// </summary>
    public enum LEVEL_OF_MENU
    {
        Primary,
        Second,
        TipBox,
        Third,
    }

    [HideInInspector]
    public static MainPauseMenu InsMenu;

    [Tooltip("")]
    public GameObject Background;

    [Tooltip("")]
    public GameObject ControlBlocklMask;

    public UIConfirmBox ConfirmBox;

    [Header("初级页面相关")]
    [Tooltip("")]
    public GameObject PrimaryMenuRoot;

    [Tooltip("")]
    public EventSingleButton SettingButton;

    [Tooltip("")]
    public EventSingleButton GiveUpButton;

    [Tooltip("")]
    public EventSingleButton HelpButton;

    [Tooltip("")]
    public TutorialBookMng HelpPage;

    [Tooltip("")]
    public EventSingleButton QuitButton;

    [Tooltip("")]
    public EventSingleButton ResumeButton;

    [Tooltip("")]
    public Text Lab_Pause;

    [Tooltip("")]
    public Text Lab_SubPage;

    [Header("二级页面_设置页面相关")]
    [Tooltip("二级页面根节点")]
    public SettingMenu Second_SettingPage;

    private LEVEL_OF_MENU m_curMenuLevel;
    /// <summary>
    /// Holds the UI camera state at the last callout, restored when the menu closes. It defaults to
    /// true, so a close without a recorded callout leaves the camera alone.
    /// </summary>
    protected bool m_camEnableInLastCallout = true;

    /// <summary>
    /// Public setter for the level, which decides what the next CallbackMenu does.
    /// </summary>
    public void OnMenuLevelChange(LEVEL_OF_MENU newLv)
    {
        m_curMenuLevel = newLv;
    }

    // Use this for initialization
    private void Awake()
    {
        // Set in Awake so the static methods can use InsMenu from any Start onward.
        InsMenu = this;
    }

    void Start()
    {
        SettingButton.OnClickEvent += SettingFun;
        GiveUpButton.OnClickEvent += GiveUpFun;
        // HelpButton is optional, and every use checks it first.
        if (HelpButton)
        {
            HelpButton.OnClickEvent += HelpFun;
        }
        QuitButton.OnClickEvent += QuitFun;
        ResumeButton.OnClickEvent += ResumeFun;
        UITextManager.UITextDefIns.OnLangChangeEvent += SetUIText;
        SetUIText();
    }

    /// <summary>
    /// Each button gets the same string on its normal label and its pointer-enter label; runs at
    /// start and on each language change.
    /// </summary>
    protected void SetUIText()
    {

        string tempStr;
        Text tempTex;

        tempTex = SettingButton.RelText;
        tempStr = UITextManager.PM_Primary_Setting;
        SettingButton.RelTextOnPEnter.text = tempStr;
        tempTex.text = tempStr;

        tempTex = GiveUpButton.RelText;
        tempStr = UITextManager.PM_Primary_BackToHall;
        GiveUpButton.RelTextOnPEnter.text = tempStr;
        tempTex.text = tempStr;


        if (HelpButton)
        {
            tempTex = HelpButton.RelText;
            tempStr = UITextManager.PM_Primary_Help;
            HelpButton.RelTextOnPEnter.text = tempStr;
            tempTex.text = tempStr;
        }


        tempTex = QuitButton.RelText;
        tempStr = UITextManager.PM_Primary_QuitGame;
        QuitButton.RelTextOnPEnter.text = tempStr;
        tempTex.text = tempStr;

        tempTex = ResumeButton.RelText;
        tempStr = UITextManager.PM_Primary_Resume;
        ResumeButton.RelTextOnPEnter.text = tempStr;
        tempTex.text = tempStr;

        Lab_Pause.text = UITextManager.PM_Primary_OnPause;
        Lab_SubPage.text = UITextManager.PM_Primary_Setting;

    }




    public static void CalloutMenu()
    {
        SceneCurtainCtrl.CurtainCtrlIns.gameObject.SetActive(false);
        // Remembers whether the UI camera was running, so CallbackMenu can switch it off again if
        // the menu had to turn it on.
        InsMenu.m_camEnableInLastCallout
            = UIManager.UIMInstance.UICamera.isActiveAndEnabled;
        if (!InsMenu.m_camEnableInLastCallout)
        {
            UIManager.UIMInstance.ToggleUICamera(true);
        }
        InsMenu.m_curMenuLevel = LEVEL_OF_MENU.Primary;

        InsMenu.ResumeButton.gameObject.SetActive(true);
        InsMenu.SettingButton.gameObject.SetActive(true);
       
        // The give-up button is hidden when GamePart holds the default value of its enum, and the
        // help button is hidden during the tutorial.
        InsMenu.GiveUpButton.gameObject.SetActive
            (MetalMindGameManager.GMInstance.GamePart
            == default(MetalMindGameManager.PartOfGame) ? false : true);

        //-TUTORIAL_VER_based
        if (InsMenu.HelpButton)
        {
            InsMenu.HelpButton.gameObject.SetActive
                (MetalMindGameManager.GMInstance.GamePart
                == MetalMindGameManager.PartOfGame.InTutorial ? false : true);
        }

        InsMenu.QuitButton.gameObject.SetActive(true);
        InsMenu.Background.SetActive(true);
        InsMenu.PrimaryMenuRoot.SetActive(true);

        UIManager.UIMInstance.AssignCurUITotalModule(UIManager.TotalModuleOfUI.System);

        // Player actions and camera follow are turned off with this menu's object as the second
        // argument; the close path passes the same object when it turns them back on.
        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(false, InsMenu.gameObject);
        MetalMindGameManager.GMInstance.
            ToggleCameraFollow(false, InsMenu.gameObject);
        Time.timeScale = 0f;
    }

    public static void CallbackMenu()
    {
        // Only the main level is handled; in the title scene or any other base scene, going back
        // does nothing.
        switch (TotalMMManager.TotalMMMng.CurBaseScene)
        {
            case TotalMMManager.GameBaseScene.TitleScene:
                break;
            case TotalMMManager.GameBaseScene.MainLevel:

                switch (InsMenu.m_curMenuLevel)
                {
                    // Primary is the only level that closes the menu. It undoes CalloutMenu:
                    // input, camera follow, time scale, the curtain and, if it was off before, the
                    // UI camera.
                    case LEVEL_OF_MENU.Primary:
                        InsMenu.ResumeButton.ChangeButtonActionState(1, false);//点关掉
                        InsMenu.SettingButton.ChangeButtonActionState(1, false);//点关掉
                        InsMenu.GiveUpButton.ChangeButtonActionState(1, false);//点关掉
                        InsMenu.QuitButton.ChangeButtonActionState(1, false);//点关掉

                        InsMenu.Background.SetActive(false);
                        InsMenu.PrimaryMenuRoot.SetActive(false);

                        UIManager.UIMInstance.AssignCurUITotalModule
                            (UIManager.TotalModuleOfUI.Null);
                        MetalMindGameManager.PlayerSc.TogglePlayerActionPermit(true, InsMenu.gameObject);
                        MetalMindGameManager.GMInstance.ToggleCameraFollow(true, InsMenu.gameObject);

                        Time.timeScale = 1f;
                        SceneCurtainCtrl.CurtainCtrlIns.gameObject.SetActive(true);
                        if (!InsMenu.m_camEnableInLastCallout)
                        {
                            UIManager.UIMInstance.ToggleUICamera(false);
                        }
                        InsMenu.m_camEnableInLastCallout = true;
                        break;
                    case LEVEL_OF_MENU.Second:
                        // Returns to the primary page and saves the settings only when the
                        // settings page reports it can be left; otherwise the level stays Second.
                        if (InsMenu.Second_SettingPage.CanDireQuit() == true)
                        {
                            InsMenu.Second_SettingPage.gameObject.SetActive(false);
                            InsMenu.PrimaryMenuRoot.gameObject.SetActive(true);
                            InsMenu.m_curMenuLevel = LEVEL_OF_MENU.Primary;
                            SettingRecordMng.GameSettingMngIns.SaveGameSetting();
                            InsMenu.Second_SettingPage.ResetBtnState();
                        }
                        break;
                    case LEVEL_OF_MENU.Third:
                        InsMenu.Second_SettingPage.CloseCurThirdPage();
                        break;
                    // While a confirm box is open the back request is ignored, so the player must
                    // pick one of its buttons.
                    case LEVEL_OF_MENU.TipBox:
                        break;
                }
                break;
        }
    }

    protected void ClosePrimMenu()
    {
        PrimaryMenuRoot.SetActive(false);
    }


    public void ResumeFun()
    {
        CallbackMenu();
    }

    public void SettingFun()
    {
        ClosePrimMenu();
        // The level becomes Second so the next back request goes through the settings page's quit
        // check.
        m_curMenuLevel = LEVEL_OF_MENU.Second;
        Second_SettingPage.gameObject.SetActive(true);
    }

    public void GiveUpFun()
    {
        UIConfirmBox curConfirmBox =
            ShowOutConfirBox(UITextManager.PM_Primary_BackToHall);
        // TipBox holds off CallbackMenu until one of the box's buttons resets the level to
        // Primary.
        InsMenu.m_curMenuLevel = MainPauseMenu.LEVEL_OF_MENU.TipBox;
        curConfirmBox.LeftButton.MyButtonComp.onClick.AddListener(
       () =>
       {
           // The level returns to Primary before the CallbackMenu call at the end, so that call
           // closes the whole menu and restores input, camera and time.
           InsMenu.m_curMenuLevel = MainPauseMenu.LEVEL_OF_MENU.Primary;
           StartCoroutine
              (MetalMindGameManager.GMInstance.BackToBornPlace());
           curConfirmBox.ClearAllEvent();
           CloseConfirBox();
           Time.timeScale = 1f;
           SceneCurtainCtrl.CurtainCtrlIns.gameObject.SetActive(true);
           Debug.Log("需要对数据进行还原");
           CallbackMenu();
           curConfirmBox.LeftButton.MyButtonComp.onClick.RemoveAllListeners();
       }
       );
        curConfirmBox.RightButton.MyButtonComp.onClick.AddListener(
            () =>
            {
                // Cancel only hides the box and leaves the pause menu open at the primary page.
                InsMenu.m_curMenuLevel = MainPauseMenu.LEVEL_OF_MENU.Primary;
                CloseConfirBox();
                curConfirmBox.ClearAllEvent();
                curConfirmBox.LeftButton.MyButtonComp.onClick.RemoveAllListeners();
            }
       ); 
    }

    public void HelpFun()
    {
        //-TUTORIAL_VER_based
        ResumeFun();
        // ResumeFun closes the menu and sets the time scale to 1, so the scale is set back to 0
        // after the tutorial book opens, keeping the game paused.
        HelpPage.UnlockAllTag();
        HelpPage.ToggleTutorialBookPanel(true);
        Time.timeScale = 0f;
    }

    public void QuitFun()
    {
        UIConfirmBox curConfBox =
            ShowOutConfirBox(UITextManager.PM_SureToCloseGame);
        InsMenu.m_curMenuLevel = MainPauseMenu.LEVEL_OF_MENU.TipBox;
        curConfBox.LeftButton.MyButtonComp.onClick.AddListener(
       () =>
       {
           // The archive is saved before QuitTheGame is called.
           MMArchiveManager.ArchiveMngIns.SaveArchive();
           InsMenu.m_curMenuLevel = MainPauseMenu.LEVEL_OF_MENU.Primary;
           MetalMindGameManager.GMInstance.QuitTheGame();
           curConfBox.ClearAllEvent();
           curConfBox.LeftButton.MyButtonComp.onClick.RemoveAllListeners();
       }
       );
        curConfBox.RightButton.MyButtonComp.onClick.AddListener(
           () =>
           {
               InsMenu.m_curMenuLevel = MainPauseMenu.LEVEL_OF_MENU.Primary;
               CloseConfirBox();
               curConfBox.ClearAllEvent();
               curConfBox.LeftButton.MyButtonComp.onClick.RemoveAllListeners();
           }
       );
    }

    /// <summary>
    /// Fills the single shared confirm box with confirm and cancel labels and the given prompt,
    /// then shows it and the input mask by scaling them to one. Callers attach their own listeners
    /// to the returned box.
    /// </summary>
    public static UIConfirmBox ShowOutConfirBox(string confirmStr)
    {
        string tempStr;
        Text tempTex;
        tempTex = InsMenu.ConfirmBox.LeftButton.RelText;
        tempStr = UITextManager.Confirm;
        InsMenu.ConfirmBox.LeftButton.RelTextOnPEnter.text = tempStr;
        tempTex.text = tempStr;
        tempTex = InsMenu.ConfirmBox.RightButton.RelText;
        tempStr = UITextManager.Cancle;
        InsMenu.ConfirmBox.RightButton.RelTextOnPEnter.text = tempStr;
        tempTex.text = tempStr;
        InsMenu.ConfirmBox.TipText.text = confirmStr;
        InsMenu.ControlBlocklMask.transform.localScale = Vector3.one;

        InsMenu.ConfirmBox.transform.localScale = Vector3.one;
        return InsMenu.ConfirmBox;
    }

    public static void CloseConfirBox()
    {
        // Hides by zero scale to match ShowOutConfirBox; both objects stay active.
        InsMenu.ControlBlocklMask.transform.localScale = Vector3.zero;
        InsMenu.ConfirmBox.transform.localScale = Vector3.zero;
    }



   

}
