/*
 * Keeps display, language and volume settings in a file under the persistent data path and moves
 * them between that file and whichever settings menu the current base scene uses. Saving reads the
 * menu's sub-pages into private fields, copies them into the static CurGameSettingData, and writes
 * a GameSettingData built from it. Reading deserializes the file and hands it to the menu. When no
 * file exists, the menu is reset to defaults, the language follows the system, and that state is
 * saved and applied.
 */
using static TotalMMManager;
using UnityEngine;
using MMArchiveData;
using UnityEngine.Serialization;

public class SettingRecordMng : MonoBehaviour
{
    //主体注意是在Title阶段，在MM中该脚本可能被销毁

    public static SettingRecordMng GameSettingMngIns;

    /// <summary>
    /// Carries values from the private fields to GameSettingData; its IfShownBattleInfo is fed from
    /// the private IfShowBattleInfo.
    /// </summary>
    public struct SettingDataStruct
    {
        public bool IfShowWeaponHUD;
        public bool IfShowEnemyHP;
        public bool IfShownBattleInfo;
        public int LanguageIndex;
        public bool IfShowEnemyPos;

        public float TotalVolume;
        public float SEVolume;
        public float MusicVolume;
    }

    /// <summary>
    /// Looked up again on every read, save or default reset, because the menu differs between
    /// scenes.
    /// </summary>
    private SettingMenu CurrentGameSettingMenu;

    //关于UI画面的设定
    private bool IfShowWeaponHUD;
    private bool IfShowEnemyHP;
    private bool IfShowBattleInfo;
    private int LanguageIndex;
    private bool m_ifShowEnemyPos;

    //关于声音的设定
    private float TotalVolume;
    private float MusicVolume;
    private float SEVolume;

    public static SettingDataStruct CurGameSettingData;


    /// <summary>
    /// Last settings read from file or built from defaults, exposed read-only through
    /// CurReadGSettingData.
    /// </summary>
    private GameSettingData m_curReadGSettingData;

    public GameSettingData CurReadGSettingData
    {
        get { return m_curReadGSettingData; }
    }

    void Awake()
    {
        GameSettingMngIns = this;

        // Kept across scene loads so the same instance serves both the title scene and the main
        // level.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Only the title scene and the main level are handled; for any other base scene the field
    /// keeps the menu found last time, or stays null if none was ever found.
    /// </summary>
    protected void GetCurGameSettingPage()
    {
        //找到当前的Setting菜单
        switch (TotalMMMng.CurBaseScene)
        {
            case GameBaseScene.TitleScene:
                CurrentGameSettingMenu = TitleInterfaceMng.TitleInfMngIns.OptionInterface;
                break;
            case GameBaseScene.MainLevel:
                CurrentGameSettingMenu = MainPauseMenu.InsMenu.Second_SettingPage;
                break;
        }
    }

    //获取当前的游戏设定
    public void GetCurGameSetting()
    {
        GetCurGameSettingPage();


        IfShowWeaponHUD = CurrentGameSettingMenu.SubPage_GameSettingRoot.IfShowWeaponHUD;
        IfShowEnemyHP = CurrentGameSettingMenu.SubPage_GameSettingRoot.IfShowEnemyHP;
        IfShowBattleInfo = CurrentGameSettingMenu.SubPage_GameSettingRoot.IfShowBattleInfo;
        LanguageIndex = CurrentGameSettingMenu.SubPage_GameSettingRoot.LanguageIndex;
        m_ifShowEnemyPos = CurrentGameSettingMenu.SubPage_GameSettingRoot.IfShowEnemyPos;

        TotalVolume = CurrentGameSettingMenu.SubPage_SoundSettingRoot.TotalVolumeV;
        MusicVolume = CurrentGameSettingMenu.SubPage_SoundSettingRoot.MusicVolumeV;
        SEVolume = CurrentGameSettingMenu.SubPage_SoundSettingRoot.SEVolumeV;

        // CurGameSettingData is only current after this call, and SaveGameSetting relies on it.
        UpdateGameSettingStruct(); //更新游戏设定结构体
    }

    private void UpdateGameSettingStruct()
    {
        CurGameSettingData.IfShowWeaponHUD = IfShowWeaponHUD;
        CurGameSettingData.IfShowEnemyHP = IfShowEnemyHP;
        CurGameSettingData.IfShownBattleInfo = IfShowBattleInfo;
        CurGameSettingData.LanguageIndex = LanguageIndex;
        CurGameSettingData.IfShowEnemyPos = m_ifShowEnemyPos;

        CurGameSettingData.TotalVolume = TotalVolume;
        CurGameSettingData.MusicVolume = MusicVolume;
        CurGameSettingData.SEVolume = SEVolume;
    }

    public void SaveGameSetting()
    {
        // Pulls the menu's current values first, so the file matches what the menu shows.
        GetCurGameSetting();


        // The file lives at <persistentDataPath>/GameSetting/MMGameSetting.sav; ReadGameSetting
        // uses the same path.
        var GameSettingPath = Application.persistentDataPath + "/GameSetting";
        IOHelper.CreateDirectory(GameSettingPath);
        string filePath = GameSettingPath + "/MMGameSetting.sav";

        GameSettingData FileSettingData = new GameSettingData();
        FileSettingData.UpdateGameSettingData(CurGameSettingData);

        IOHelper.SetData(filePath, FileSettingData);
    }

    //每次场景读取时自动读取
    public void ReadGameSetting()
    {
        var GameSettingPath = Application.persistentDataPath + "/GameSetting";
        IOHelper.CreateDirectory(GameSettingPath);
        string filePath = GameSettingPath + "/MMGameSetting.sav";

        if (IOHelper.IsFileExists(filePath))
        {
            m_curReadGSettingData =
                (GameSettingData)IOHelper.GetData(filePath, typeof(GameSettingData));

            UpdateGameSettingByDataFile();
        }
        else
        {
            //如果文件不存在的话，使用默认设定
            UseDefaultSettingThenSaveAndRead();
        }
    }

    //使用默认的游戏配置
    private void UseDefaultSettingThenSaveAndRead()
    {
        // Order matters: the menu pages are reset and the language set before SaveGameSetting
        // reads those values back from the menu.
        GetCurGameSettingPage();

        CurrentGameSettingMenu.SubPage_GameSettingRoot.UseDefValue();
        CurrentGameSettingMenu.SubPage_SoundSettingRoot.UseDefValue();

        //读取windows本地系统语言类型
        TotalMMMng.SwitchLanguageByWindowsSystemLang();

        // Leaves CurGameSettingData holding the defaults just written, and the lines below reuse
        // it instead of reading the file back.
        SaveGameSetting();

        //读取数据
        GameSettingData FileSettingData = m_curReadGSettingData = new GameSettingData();
        // The fresh object is also kept as CurReadGSettingData, so later reads see the defaults
        // that were just saved.
        FileSettingData.UpdateGameSettingData(CurGameSettingData);
        CurrentGameSettingMenu.UpdateCurSituationBySettingFile(FileSettingData);
    }

    //外部读取设定
    public void UpdateGameSettingByDataFile()
    {
        // Needs m_curReadGSettingData, which ReadGameSetting or the default path sets.
        GetCurGameSettingPage();

        CurrentGameSettingMenu.UpdateCurSituationBySettingFile(m_curReadGSettingData);
    }
}
