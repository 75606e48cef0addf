/*
 * Runs the title screen. On Start it subscribes to language changes, switches language from the
 * system setting and reads saved settings. It then hides the root, the two decorative animations
 * and every button, and shows the root after 3 seconds. ShowTitle turns on the logo, starts each
 * animation after a random 3 to 5 s delay and shows all buttons a second later;
 * WaitForGiz01NextShow and WaitForGiz02NextShow hide one animation and bring it back after 5 to
 * 6.5 s. Escape is routed by CurTitleInterfaceModule, and StartGame loads the loading scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 开始界面管理器
/// </summary>
public class TitleInterfaceMng : MonoBehaviour
{
    /// <summary>
    /// 界面模块
    /// </summary>
    public enum ModuleOfTitleInterface 
    {
        /// <summary>
        /// 原始界面
        /// </summary>
        Origin,
        /// <summary>
        /// 主要选项界面
        /// </summary>
        Option,
        /// <summary>
        /// 细节选项界面
        /// </summary>
        OptionDetail
    }

    /// <summary>
    /// Assigned in Awake; the instance that wakes last holds it.
    /// </summary>
    public static TitleInterfaceMng TitleInfMngIns;

    [Header("UI相关")]
    public Canvas UICanvas;
    public Camera UICamera;
    [Tooltip("虚拟光标的UI父节点")]
    public Transform VCursorParent;
    [Tooltip("")]
    public PathologicalGames.SpawnPool UIPool;

    [Header("动画表现相关")]
    [Tooltip("")]
    public GameObject RootObj;
    [Tooltip("Title Logo")]
    public GameObject TitleLogoObj;
    [Tooltip("1号giz动画")]
    public GameObject GizAnim01;
    [Tooltip("2号giz动画")]
    public GameObject GizAnim02;
    /// <summary>
    /// Seconds until each animation's next appearance, reassigned before the coroutine that reads
    /// it starts.
    /// </summary>
    protected float m_NextTimeFor01;
    protected float m_NextTimeFor02;
    private AsyncOperation LoadingSceneAsync;
    [Tooltip("")]
    public GameObject OpeningLogoSFXPre;
    /// <summary>
    /// Set by PlayLogoSFX; StartGame tests it before stopping the sound.
    /// </summary>
    protected SoundEffectObj LogoSFX;

    [Header("操作")]
    public BasicSingleButton StartButton;
    public BasicSingleButton OptionButton;
    public BasicSingleButton QuitButton;
    public SettingMenu OptionInterface;
    public BasicSingleButton Btn_Discord;
    public BasicSingleButton Btn_QQ;
    public BasicSingleButton Btn_Twitter;
    public BasicSingleButton Btn_Weibo;
    public Text Lab_Option;

    public ModuleOfTitleInterface CurTitleInterfaceModule;




    private void Awake()
    {
        TitleInfMngIns = this;
    }

    void Start()
    {
        //语言跟着UITextManager变动
        UITextManager.UITextDefIns.OnLangChangeEvent += SetButtonText;
        //初始界面时读取Windows语言切换语言
        TotalMMManager.TotalMMMng.SwitchLanguageByWindowsSystemLang();
        //读取游戏设置
        SettingRecordMng.GameSettingMngIns.ReadGameSetting();
        // Language and settings are applied first, so the SetButtonText call inside
        // InitInterfaceElement uses the chosen language.
        InitInterfaceElement();
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the text manager from calling into this object after it is
        // destroyed.
        UITextManager.UITextDefIns.OnLangChangeEvent -= SetButtonText;
    }

    /// <summary>
    /// 设置按钮上的文字
    /// </summary>
    protected void SetButtonText() 
    {
        Text tRelText;
        tRelText = StartButton.RelText;
        string tDeltaStr = UITextManager.TitlePage_StartGame;
        // RelText, RelTextOnPEnter and RelTextOnChoose all get the same string, so the label reads
        // the same in every button state.
        StartButton.RelTextOnPEnter.text = tDeltaStr;
        StartButton.RelTextOnChoose.text = tDeltaStr;
        tRelText.text = tDeltaStr;

        tRelText = OptionButton.RelText;
        tDeltaStr = UITextManager.TitlePage_Option;
        OptionButton.RelTextOnPEnter.text = tDeltaStr;
        OptionButton.RelTextOnChoose.text = tDeltaStr;
        tRelText.text = tDeltaStr;


        tRelText = QuitButton.RelText;
        tDeltaStr = UITextManager.TitlePage_QuitGame;
        QuitButton.RelTextOnPEnter.text = tDeltaStr;
        QuitButton.RelTextOnChoose.text = tDeltaStr;
        tRelText.text = tDeltaStr;


        Lab_Option.text = UITextManager.PM_Primary_Setting;
    }

    /// <summary>
    /// 初始界面元素初始化
    /// </summary>
    protected void InitInterfaceElement() 
    {
        // Everything starts hidden, but SetButtonText still fills the labels so they are ready
        // when DelayShowButton activates the buttons.
        RootObj.SetActive(false);
        GizAnim01.SetActive(false);
        GizAnim02.SetActive(false);
        StartButton.gameObject.SetActive(false);
        OptionButton.gameObject.SetActive(false);
        QuitButton.gameObject.SetActive(false);
        Btn_Discord.gameObject.SetActive(false);
        Btn_QQ.gameObject.SetActive(false);
        Btn_Twitter.gameObject.SetActive(false);
        Btn_Weibo.gameObject.SetActive(false);
        SetButtonText();
        StartCoroutine(DelayPlay());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            // Escape steps back one level. From Origin it quits. From Option it closes the page
            // only when CanDireQuit allows. From OptionDetail it closes the current page and
            // leaves CurTitleInterfaceModule unchanged.
            switch (CurTitleInterfaceModule)
            {
                case ModuleOfTitleInterface.Origin:
                    QuitGame();
                    break;
                case ModuleOfTitleInterface.Option:
                    if (OptionInterface.CanDireQuit())
                    {
                        OptionInterface.QuitAsGameTitleOptionPage();
                        CurTitleInterfaceModule = ModuleOfTitleInterface.Origin;
                    }
                    break;
                case ModuleOfTitleInterface.OptionDetail:
                    OptionInterface.CloseCurThirdPage();
                    break;
            }
        }
        
    }

    /// <summary>
    /// 延时开场
    /// </summary>
    /// <returns></returns>
    private IEnumerator DelayPlay() 
    {
        yield return new WaitForSeconds(3.0f);
        RootObj.SetActive(true);
    }

    /// <summary>
    /// 延时打开全部的Giz界面动画
    /// 
    /// 两个GIZ界面动画错开播放
    /// </summary>
    private void DelayShowAllGizAnim() 
    {
        // Independent random delays, for example 3.4 s and 4.7 s, so the two animations start at
        // different moments.
        m_NextTimeFor01 = Random.Range(3f, 5f);
        m_NextTimeFor02 = Random.Range(3f, 5f);
        StartCoroutine(DelayShowGiz01());
        StartCoroutine(DelayShowGiz02());
    }
    private IEnumerator DelayShowGiz01() 
    {
        yield return new WaitForSeconds(m_NextTimeFor01);
        GizAnim01.SetActive(true);
    }
    private IEnumerator DelayShowGiz02()
    {
        yield return new WaitForSeconds(m_NextTimeFor02);
        GizAnim02.SetActive(true);
    }

    /// <summary>
    /// 触发logo音效
    /// </summary>
    public void PlayLogoSFX() 
    {
        // The returned object is kept so StartGame can stop the logo sound if it is still playing.
        LogoSFX = AudioManager.PlaySoundEffect(OpeningLogoSFXPre, transform.position);
    }
    /// <summary>
    /// 触发带着Giz动画表演的logo动画表演
    /// </summary>
    public void ShowTitle() 
    {
        TitleLogoObj.SetActive(true);
        DelayShowAllGizAnim();
        StartCoroutine(DelayShowButton());
    }

    public void WaitForGiz01NextShow() 
    {
        GizAnim01.SetActive(false);
        // With one float argument the float overload of Random.Range is used, giving a value from
        // 5 to 6.5, longer than the first 3 to 5 s wait.
        m_NextTimeFor01 = Random.Range(5, 6.5f);
        StartCoroutine(DelayShowGiz01());
    }
    public void WaitForGiz02NextShow()
    {
        GizAnim02.SetActive(false);
        m_NextTimeFor02 = Random.Range(5, 6.5f);
        StartCoroutine(DelayShowGiz02());
    }

    private IEnumerator DelayShowButton() 
    {
        yield return new WaitForSeconds(1.0f);
        StartButton.gameObject.SetActive(true);
        OptionButton.gameObject.SetActive(true);
        QuitButton.gameObject.SetActive(true);
        Btn_Discord.gameObject.SetActive(true);
        Btn_QQ.gameObject.SetActive(true);
        Btn_Twitter.gameObject.SetActive(true);
        Btn_Weibo.gameObject.SetActive(true);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame() 
    {
        // LoadScene completes on a later frame, so the following lines still run here: the
        // base-scene state is updated, the virtual cursor despawned and the logo sound stopped.
        SceneManager.LoadScene("LoadingScene");
        TotalMMManager.TotalMMMng.CurBaseScene = TotalMMManager.GameBaseScene.LoadingScene;
        VirtualCursorManager.VCursorMngIns.DespawnCurrentCursor();
        //如果LogoSFX还存在的话，让LogoSFX停止
        if (LogoSFX) 
        {
            LogoSFX.StopAndDespawnSFX();
        }
    }

    /// <summary>
    /// 打开设置界面
    /// </summary>
    public void OpenOption() 
    {
        // Within this class, only this call and the Escape handling in Update change
        // CurTitleInterfaceModule.
        OptionInterface.BeOpenedAsTitlePageOption();
        CurTitleInterfaceModule = ModuleOfTitleInterface.Option;
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void QuitGame() 
    {
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }

    /// <summary>
    /// Both community methods open the same fixed address in the default browser.
    /// </summary>
    public void OpenCommunityURL01() 
    {
        Application.OpenURL("www.baidu.com");
    }

    public void OpenCommunityURL02()
    {
        Application.OpenURL("www.baidu.com");
    }

    public void OpenWeibo()
    {
        Application.OpenURL("https://weibo.com/example-studio");
    }

    public void OpenDiscord()
    {
        Application.OpenURL("https://discord.com/invite/EXAMPLE_INVITE");
    }

    public void OpenQQ()
    {
        Application.OpenURL("https://qm.qq.com/cgi-bin/qm/qr?k=YOUR_QQ_GROUP_KEY&jump_from=webapi");
    }

    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/example_studio");
    }
}
