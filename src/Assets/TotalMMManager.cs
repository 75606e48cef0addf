/*
 * Keeps one object alive across scene loads that holds the current base scene, language and input
 * device, reachable through a static field, and picks the title screen's language option from the
 * operating system language.
 */
using UnityEngine;

public class TotalMMManager : MonoBehaviour
{
    public static TotalMMManager TotalMMMng;

    public GameBaseScene CurBaseScene;
    public enum GameBaseScene
    {
        TitleScene, LoadingScene, MainLevel
    }

    public LanguageOfGame GameLanguage; //默认值为中文
    public enum LanguageOfGame
    {
        Chinese, English, Japanese
    }

    public TypeOfInputEquipment InputEquipmentType;
    public enum TypeOfInputEquipment
    {
        KeyboardAndMouse, Controller
    }

    private void Awake()
    {
        // Set in Awake so other scripts can read TotalMMMng from their Start.
        TotalMMMng = this;
        DontDestroyOnLoad(gameObject);       
    }

    private void Start()
    {
        TotalMMMng.CurBaseScene = GameBaseScene.TitleScene;
    }

    /// <summary>
    /// Needs TitleInterfaceMng.TitleInfMngIns and its option interface to exist when called.
    /// </summary>
    public void SwitchLanguageByWindowsSystemLang()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                TitleInterfaceMng.TitleInfMngIns.OptionInterface.SubPage_GameSettingRoot.LanguageSelectFunc(0);
                break;
            case SystemLanguage.English:
                TitleInterfaceMng.TitleInfMngIns.OptionInterface.SubPage_GameSettingRoot.LanguageSelectFunc(1);
                break;
            // Any other system language, Japanese included, gets option 1, the same as English.
            default:
                TitleInterfaceMng.TitleInfMngIns.OptionInterface.SubPage_GameSettingRoot.LanguageSelectFunc(1);
                break;
        }
    }
}
