/*
 * Runs a single scene-wide manager that loads the equipment, description and enemy tables, then
 * drives the game through its phases: build the home base, install the player robot, launch into a
 * dungeon or tutorial, and tear everything down to return or regenerate. Each phase is a coroutine
 * that puts up the generation curtain and blocks player input. It then clears or recreates the
 * per-run SpawnPools, calls the dungeon, UI, loot and lab singletons in a fixed order, and waits
 * CurtainWaitingTime before PlayerOnStage reveals the player. The same component spawns and
 * recycles equipment and enemies and swaps gear on the player. It also mediates Time.timeScale
 * requests from many sources and, every LateUpdate while GameState is Ongoing, orders registered
 * objects by height. State shared across these paths lives in GameState, GamePart, GameActionMode,
 * the pool fields, PlayerSc and the render and time-request collections.
 */
using PathologicalGames;
using Pixeye.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Weapon;

/// <summary>
/// Scene singleton. Awake publishes it through GMInstance, so other components must not read
/// GMInstance or PlayerSc before this Awake has run.
/// </summary>
public class MetalMindGameManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; the static PlayerSc property also reads through it, so both fail with a null
    /// reference until this component has awoken.
    /// </summary>
    [HideInInspector]
    public static MetalMindGameManager GMInstance = null;

    #region 引用场景中的对象

    [Header("与场景中对象相关")]
    public GameObject MainCamera;

    [HideInInspector]
    public CameraController MainCamControl;

    /// <summary>
    /// Pools created at run time by CreateRelativePools are parented here so they sit under one
    /// node in the hierarchy.
    /// </summary>
    [Tooltip("SpawnPool总父节点")]
    public Transform SpawnPoolRootTrans;
    public SpawnPool EquipmentPool;
    public SpawnPool PlayerPool;
    /// <summary>
    /// Enemy, enemy projectile, effect and gizmo pools are rebuilt for every run:
    /// CleanRelativePools destroys them and CreateRelativePools recreates any of the four whose
    /// field then reads as null.
    /// </summary>
    public SpawnPool EnemyPool;
    public SpawnPool PlayerProjectilePool;
    public SpawnPool EnermyProjectilePool;
    public SpawnPool AutomataPool;
    public SpawnPool GPComponentPool;
    public SpawnPool EffectPool;
    public SpawnPool GizmosPool;
    public SpawnPool BuffPool;
    public SpawnPool AbilityPool;
    public SpawnPool UIPool;
    public SpawnPool AudioPool;
    public SpawnPool InteractObjPool;
    
    public GameObject DespawnedProjectileGrave;
    /// <summary>
    /// Where both robot install routines place the freshly spawned player before it is staged.
    /// </summary>
    public Transform PosforTest;
    public Transform PosforEnermy;
    
    #endregion

    #region 玩家独有

    [HideInInspector]
    public List<GameObject> PlayerProjInService;

    [HideInInspector]
    public GameObject PlayerObj;
    protected Player m_PlayerSc;
    /// <summary>
    /// Static shortcut over GMInstance.m_PlayerSc, assigned when the robot frame is spawned in
    /// OriInstallPlayerRobot or CustomInstallPlayerRobot; null before that, which
    /// TogglePlayerActionPermit and PlayerGetRookieWeapons check for.
    /// </summary>
    public static Player PlayerSc
    {
        get
        {
            return GMInstance.m_PlayerSc;
        }
        set
        {
            GMInstance.m_PlayerSc = value;
        }
    }

    [Header("通用预制体")]
    [Tooltip("玩家机甲所用的框架")]
    public GameObject PlayerRobotFrame;

    [Tooltip("玩家无人机管理节点")]
    public AutomataManager PlayerAmManager;

    [Tooltip("玩家传送特效")]
    public GameObject PlayerTransportEffect;

    [Tooltip("回收装备飞行器特效")]
    public GameObject RecycleBotEffect;

    #endregion
    #region csv数据相关
    private static string m_textDataPath01 = "CSV/TextData/";
    public static string TextDataPath01
    {
        get
        {
            return m_textDataPath01;
        }
    }
    private string BaseDataPath01 = "CSV/BaseData/";

    /// <summary>
    /// Each table keeps its raw lines and the split rows side by side; lookups walk the line count
    /// and read the matching row index, so both arrays of a table must come from the same read.
    /// </summary>
    private string[][] EDataArray;
    private string[][] EDesArray;
    private string[] ELineDesArray;
    private string[] ELineArray;

    /// <summary>
    /// Last row returned by GetEDataByID; it is overwritten on every successful lookup.
    /// </summary>
    private string[] CurrentEDataArray;//当前玩家的装备信息

    private string[][] EInfoArray;
    private string[] EInfoLineArray;
    private string[] CurEInfoArray;

    private string[][] EnermyDataArray;
    private string[] EnermyLineArray;
    /// <summary>
    /// Last row returned by GetEnermyDataByID, also refreshed when CheckIfExistEnemyID succeeds
    /// because it calls that lookup.
    /// </summary>
    private string[] CurrentEnermyDataArray;//当前生成的敌人信息
    #endregion
    /// <summary>
    /// Every enemy spawn method appends here and RemoveEnemy takes dead ones out; nothing else in
    /// this class clears it.
    /// </summary>
    [HideInInspector]
    public List<BasicAvatar> ActivedEnemies;//激活态的敌人
    /// <summary>
    /// Only Ongoing lets LateUpdate re-sort render order; Generating and Initialization are set
    /// while the curtain is up so sorting pauses during level building.
    /// </summary>
    public  enum GameTotalState//游戏进行大状态
    {
        Initialization,
        Generating,
        Ongoing,
        OnPause,
    }
    /// <summary>
    /// Static, so it outlives reloads of this scene; StageOnBornRoom clears it the first time the
    /// player lands at the base.
    /// </summary>
    [HideInInspector]
    public static bool IsFirstTimeToEnterGame = true;

    public GameTotalState GameState;
    public enum ActionModeOfGame
    {
        PeaceMode,
        FightMode
    }
    public ActionModeOfGame GameActionMode;
    public enum PartOfGame
    {
        AtBornPlace,
        InDungeon,
        InTutorial
    }
    public PartOfGame GamePart;

    #region 各对象池管理
    private string EnemyPoolName = "Enemy";
    private string EnermyProPoolName = "EnermyPro";
    private string EffectPoolName = "Effect";
    private string GizmosPoolName = "Gizmos";
    //因为生成装备物发射的时候只能生成一个静态形态，使用这个缓存missile的移动装动作
    [HideInInspector]
    public List<Equipment> CurCollectingEList = new List<Equipment>();
    #endregion

    #region 渲染顺序相关
    [Foldout("渲染排序相关", true)]
    public List<BasicObj> OrderRenderSortObjList = new List<BasicObj>();
    [HideInInspector]
    public int TempSortLayer;
    /// <summary>
    /// Step between neighbours in the height sort: with 5, the highest object gets 5, the next 10,
    /// the next 15, leaving room for several sprite layers per object.
    /// </summary>
    [Tooltip("每一段定义的层级包含多少个图片层级")]
    public int LayersNumPerUnit = 5;
    //屏幕最上方渲染，优先级最高
    [Tooltip("发射物以及大部分特效的渲染层级")]
    public int TopRenderSortLayer = 550;
    //屏幕上的地面特效渲染层级最下，以下内容目前不会再被修改，保留了修改接口
    [Tooltip("地面特效所在渲染层级")]
    public int GroundEffectRenderSort = -1;
    [Tooltip("BasicObj影子所在渲染层级")]
    public int ShadowRenderSort = -1;
    [Tooltip("地面装饰物所在渲染层级")]
    public int GroundGizmosRenderSort = -4;
    //因为已经几乎没有空气墙之类的东西了，基础贴图可能会将部分对象的尾巴遮住，所以将各个渲染层级+2
    [Foldout("渲染排序相关", false)]
    [Tooltip("悬崖背景渲染层级")]
    public int CliffBackRenderSort = -17;
    #endregion

    #region 场景控制相关
    [Tooltip("过场基础等待时间")]
    public float CurtainWaitingTime = 2f;
    /// <summary>
    /// Pause after tearing a run down and before building the next, giving the resource unload
    /// started in CleanRelativeObjAndDataThisGame time to run.
    /// </summary>
    protected float unloadResWaitingTime = 0.5f;
    #endregion

    public void ToggleCursor(bool toggle)
    {
    }

    void Awake()
    {
        GMInstance = this;
    }
    private void EnterMainLevelFromTitleScene()
    {
        // Records in the cross-scene manager that the main level is now the active base scene,
        // then lets audio and the virtual cursor set themselves up for it.
        TotalMMManager.TotalMMMng.CurBaseScene = TotalMMManager.GameBaseScene.MainLevel;
        //初始化音频管理中的数据
        AudioManager.AudioMngIns.InitAfterEnterMainLevel();
        VirtualCursorManager.VCursorMngIns.OnEnterMainLevelScene();
    }
    /// <summary>
    /// Startup order matters: the scene UI pool is handed over, the curtain goes up, all tables are
    /// loaded before anything looks up ids, then the camera, save archive and settings are read
    /// before the base-building coroutine starts.
    /// </summary>
    void Start()
    {
        //先检测SpawnPoolRootTrans下有几个SpawnPool，如果有，先赋值到原始的池子中去
        AssignOriginPool();
        EnterMainLevelFromTitleScene();

        showTestButton = false;
        ToggleGenerationCurtain(true);
        #region 基础数据读入

        ReadEquipmentCSV(BaseDataPath01 + "Equipment");
        ReadEquipmentDesCSV(m_textDataPath01 + "CN/EquipmentDescInfo_CN");
        ReadEnermyCSV(BaseDataPath01 + "Enemy");
        MachineLabUI.Instance.TalentPoolManager.ReadAllTalentCSV();
        #endregion
        OrderRenderSortObjList.Clear();
        MainCamControl = MainCamera.GetComponent<CameraController>();
        MainCamControl.InitCamera();
        //读取存档
        MMArchiveManager.ArchiveMngIns.ReadArchive();
        //读取当前各种设置下的数据
        SettingRecordMng.GameSettingMngIns.ReadGameSetting();

        StartCoroutine(InitialBornPlace());
        //二次初始化一些类，因为一次初始化时部分数据还没有读入
        this.Invoke("InitialOthers", 0.02f);
        ToggleTestCanvas(false);
    }
    private void InitialOthers()
    {
        BattleInfoShowMng.BIMInstance.InitialOutside();
        LootManager.LootMngIns.LootInfoMng.EUnlockPanel.UpdateEquipmentData();
    }
    /// <summary>
    /// 读取装备表 
    /// </summary>
    /// <param name="path">装备表的路径</param>
    private void ReadEquipmentCSV(string path)
    {
        // Splitting on carriage returns alone leaves a leading newline on every line after the
        // first when the asset uses CRLF endings, which is why lookups compare the first column
        // against a newline followed by the id.
        TextAsset binAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        ELineArray = binAsset.text.Split("\r"[0]);
        // The loop starts at 1 and stops before the last segment, so the header line and the
        // trailing fragment after the final line break are never parsed and EDataArray[0] stays
        // null.
        EDataArray = new string[ELineArray.Length - 1][];
        for (int i = 1; i < ELineArray.Length - 1; i++)
        {
            EDataArray[i] = ELineArray[i].Split('|');//按 | 号进行分列
        }
    }
    //传入id，获取当前装备的信息
    public string[] GetEDataByID(int id)
    {
        for (int i = 1; i < ELineArray.Length - 1; i++)
        {
            // Builds the key in the same form the split rows carry, for example id 10102 is
            // matched against a first column of a newline then 10102; a row without that leading
            // newline is never found.
            string fN = string.Format("\n{0}", id);
            if (EDataArray[i][0] == fN)
            {
                CurrentEDataArray = EDataArray[i];
                return CurrentEDataArray;
            }
        }
        return null;
    }
    /// <summary>
    /// 根据传入的id查看是否存在对应装备
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckIfExistEID(int id)
    {
        // Same scan as GetEDataByID but without updating CurrentEDataArray.
        for (int i = 1; i < ELineArray.Length - 1; i++)
        {
            string fN = string.Format("\n{0}", id);
            if (EDataArray[i][0] == fN)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 读取装备描述表
    /// </summary>
    /// <param name="path">装备的路径</param>
    private void ReadEquipmentDesCSV(string path)
    {
        TextAsset binAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;

        // Parsed like the equipment table; index 0 is left null and the final segment is skipped,
        // and every parsed row must have at least five columns because columns 3 and 4 are read
        // unconditionally.
        ELineDesArray = binAsset.text.Split("\r"[0]);
        EDesArray = new string[ELineDesArray.Length - 1][];
        for (int i = 1; i < ELineDesArray.Length - 1; i++)
        {
            EDesArray[i] = ELineDesArray[i].Split('|');//按|号进行分列
            //以下几行原本是为了显示数据时去除csv相关符号用的
            if (EDesArray[i][3].Contains("\""))
            {
                EDesArray[i][3] = EDesArray[i][3].Trim('"');
                EDesArray[i][3] = EDesArray[i][3].Trim();
                EDesArray[i][3] = EDesArray[i][3].Replace("\"\"", "\"");
            }
            if (EDesArray[i][4].Contains("\""))
            {
                EDesArray[i][4] = EDesArray[i][4].Trim('"');
                EDesArray[i][4] = EDesArray[i][4].Trim();

                EDesArray[i][4] = EDesArray[i][4].Replace("\"\"", "\"");
            }

        }
    }
    /// <summary>
    /// 根据id 获取对应装备的描述信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string[] GetEDesByID(int id)
    {
        // Unlike the data lookups, the key is built once before the scan; returns null when no row
        // matches.
        string fN = string.Format("\n{0}", id);
        for (int i = 1; i < ELineDesArray.Length - 1; i++)
        {
            if (EDesArray[i][0] == fN)
            {
                return EDesArray[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 读取敌人表
    /// </summary>
    /// <param name="path">配置文件路径</param>
    private void ReadEnermyCSV(string path)
    {
        TextAsset binAsset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        // Same layout rules as the equipment table: CR-split lines, header and final segment
        // skipped, row 0 left null, pipe-separated columns.
        EnermyLineArray = binAsset.text.Split("\r"[0]);
        EnermyDataArray = new string[EnermyLineArray.Length - 1][];
        for (int i = 1; i < EnermyLineArray.Length - 1; i++)
        {
            EnermyDataArray[i] = EnermyLineArray[i].Split('|');//按 | 号进行分列
        }
    }
    //传入id，获取当前敌人的信息
    public string[] GetEnermyDataByID(int id)
    {
        for (int i = 1; i < EnermyLineArray.Length - 1; i++)
        {
            string fN = string.Format("\n{0}", id);
            if (EnermyDataArray[i][0] == fN)
            {
                CurrentEnermyDataArray = EnermyDataArray[i];
                return CurrentEnermyDataArray;
            }
        }
        return null;
    }

    /// <summary>
    /// True when the enemy table has a row for the id; because it goes through GetEnermyDataByID, a
    /// hit also replaces CurrentEnermyDataArray.
    /// </summary>
    public bool CheckIfExistEnemyID(int enermyID)
    {
        string[] tarString = GetEnermyDataByID(enermyID);
        if (tarString == null)
        {
            return false;
        }
        return true;
    }
    #region 多语言切换相关
    /// <summary>
    /// 等待游戏设置数据读取后执行
    /// </summary>
    public void SwitchLanguageByLangSetting()
    {
        // Reloads the equipment and talent description tables for the chosen language; Japanese
        // and any other value reload nothing, so whatever text was loaded last stays in use before
        // the refresh calls below.
        switch (TotalMMManager.TotalMMMng.GameLanguage)
        {
            case TotalMMManager.LanguageOfGame.Chinese:
                ReadEquipmentDesCSV(m_textDataPath01 + "CN/EquipmentDescInfo_CN");
                
                MachineLabUI.Instance.TalentPoolManager.ReadTalentDesCSV(m_textDataPath01 + "CN/TalentPoolPAbInfo_CN");
                break;
            case TotalMMManager.LanguageOfGame.English:
                ReadEquipmentDesCSV(m_textDataPath01 + "EN/EquipmentDescInfo_EN");
                
                MachineLabUI.Instance.TalentPoolManager.ReadTalentDesCSV(m_textDataPath01 + "EN/TalentPoolPAbInfo_EN");
                break;
            case TotalMMManager.LanguageOfGame.Japanese:
                break;
            default:
                break;
        }
        //刷新所有被动天赋的文本引用
        MachineLabUI.Instance.TalentPoolManager.UpdateAllPAbText();
        //对对话管理器赋语言值
        DialogueUIManager.DialogueMng.SwitchLanguage();


    }
    #endregion

    #region 对象池相关
    #region 对象管理
    /// <summary>
    /// Hands the scene UIPool to the UI manager; Start calls it first so UI spawns during the rest
    /// of startup have a pool.
    /// </summary>
    protected void AssignOriginPool()
    {
        UIManager.UIMInstance.UIPool = UIPool;
    }
    /// <summary>
    /// Rebuilds only pools whose field reads as null, reparents them under SpawnPoolRootTrans, lets
    /// the UI manager do the same, then pushes the new references to every holder through
    /// ReAssignPool.
    /// </summary>
    public void CreateRelativePools()
    {
        #region 面板相关的池创建
        if (EnemyPool == null)
        {
            EnemyPool = PoolManager.Pools.Create(EnemyPoolName);
            EnemyPool.transform.parent = SpawnPoolRootTrans;
        }
        if (EnermyProjectilePool == null)
        {
            EnermyProjectilePool = PoolManager.Pools.Create(EnermyProPoolName);
            EnermyProjectilePool.transform.parent = SpawnPoolRootTrans;
        }
        if (EffectPool == null)
        {
            EffectPool = PoolManager.Pools.Create(EffectPoolName);
            EffectPool.transform.parent = SpawnPoolRootTrans;
        }
        if (GizmosPool == null)
        {
            GizmosPool = PoolManager.Pools.Create(GizmosPoolName);
            GizmosPool.transform.parent = SpawnPoolRootTrans;
        }
        UIManager.UIMInstance.CreateRelativePools();
        ReAssignPool();
        #endregion
    }
    /// <summary>
    /// The player, each of its automata and the machine lab keep their own pool references, so they
    /// must be refreshed after pools are recreated; the player part is skipped while no player
    /// exists.
    /// </summary>
    public void ReAssignPool()
    {
        if (PlayerSc)
        {
            PlayerSc.AssignPlayerCurPools();
            for (int i = 0; i < PlayerSc.MyAutomataList.Count; i++)
            {
                PlayerSc.MyAutomataList[i].AssignCurPools();
            }

        }

        MachineLabUI.Instance.AssignECurPool();
    }
    /// <summary>
    /// Destroys the four per-run pools by name rather than emptying them, but only despawns the
    /// player projectile pool, which is kept across runs.
    /// </summary>
    public void CleanRelativePools()
    {
        #region 面板相关的池回收
        PoolManager.Pools.Destroy(EnemyPool.poolName);
        PoolManager.Pools.Destroy(EnermyProjectilePool.poolName);
        PoolManager.Pools.Destroy(EffectPool.poolName);
        PoolManager.Pools.Destroy(GizmosPool.poolName);
        PlayerProjectilePool.DespawnAll();
        UIManager.UIMInstance.CleanRelativePools();
        #endregion
    }
    #endregion

    #region 安装角色
    /// <summary>
    /// 初始化生成复活点
    /// </summary>
    /// <returns></returns>
    public IEnumerator InitialBornPlace()
    {
        // One WaitForSeconds instance for the curtain delay. The sequence sets peace mode at the
        // base, builds pools and the base, waits, then installs the player robot while the tech
        // upgrades initialise in the same frame.
        WaitForSeconds curWaitTime = new WaitForSeconds(CurtainWaitingTime);
        GameActionMode = ActionModeOfGame.PeaceMode;
        GamePart = PartOfGame.AtBornPlace;
        CreateRelativePools();
        BornPlaceManager.BornPlaceMIns.GenerateOriginPlace();
        yield return curWaitTime;
        StartCoroutine(OriInstallPlayerRobot());
        TechUpgradeManager.TechUpgradeManagerIns.InitTechUpgrade();
    }
    /// <summary>
    /// 玩家在原始地点，开始出征
    /// </summary>
    public IEnumerator LaunchRocketToStartLevel()
    {
        // Hides the weapon rotation HUD, blocks input and raises the curtain before the dungeon
        // for level index 1 and its minimap are generated underneath it.
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, PlayerObj);
        TogglePlayerActionPermit(false, gameObject);
        ToggleGenerationCurtain(true);

        MMDungeonGenerator.MMDGIns.SelectLevelIndex(1);
        MMDungeonGenerator.MMDGIns.GenerateTheDungeon();
        UIManager.UIMInstance.LMapManager.GenerateLittleMap();
        yield return new WaitForSeconds(0.2f);
        // Runs after a 0.2 second pause; it returns early when the player already has a current
        // weapon, so starter weapons are only handed out to an unarmed robot.
        PlayerGetRookieWeapons();
        yield return new WaitForSeconds(CurtainWaitingTime);

        // The player is staged into the dungeon before the base is destroyed and unused assets are
        // unloaded, and the weapon state box is only shown at the very end.
        PlayerOnStage(PartOfGame.InDungeon);
        BornPlaceManager.BornPlaceMIns.DestroyOriginPlace();
        Resources.UnloadUnusedAssets();

        //暂时把各项生成以后再紧接着激活
        
        UIManager.UIMInstance.WeaponStateBoxMng.gameObject.SetActive(true);
    }
    /// <summary>
    /// 玩家返回出生点
    /// </summary>
    /// <returns></returns>
    public IEnumerator BackToBornPlace()
    {
        // Teardown order for a failed run: hide the weapon box, fade music, tell the player's room
        // about the failure, stop other coroutines on this component, block input under the
        // curtain, then clear the run's objects, minimap and lab.
        UIManager.UIMInstance.WeaponStateBoxMng.ResetWeaponStateBox();
        UIManager.UIMInstance.WeaponStateBoxMng.gameObject.SetActive(false);

        AudioManager.AudioMngIns.StopCurBGM(MusicObj.TypeOfMusicStop.FadeGradually);

        PlayerSc.RelativeDungRoom.OnPlayFailedInTheRoom();
        StopAllCoroutines();

        TogglePlayerActionPermit(false, gameObject);
        ToggleGenerationCurtain(true);
        // Generating stops LateUpdate from re-sorting while objects are being destroyed and
        // rebuilt.
        GameState = GameTotalState.Generating;
        PlayerSc.ActionBeforeRespawn();
        UIManager.UIMInstance.ShowBattleStateBox(false, false);
        CleanRelativeObjAndDataThisGame();

        //清除地图数据
        UIManager.UIMInstance.LMapManager.CleanCurMapData();
        UIManager.UIMInstance.LMapManager.CleanLMapShowLimit();
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

        //清除工作台上的装备
        MachineLabUI.Instance.LeaveMachineLab();
        // After the unload wait the base is rebuilt exactly as at startup, but the existing player
        // is reused and restaged instead of being reinstalled.
        yield return new WaitForSeconds(unloadResWaitingTime);

        CreateRelativePools();
        BornPlaceManager.BornPlaceMIns.GenerateOriginPlace();
        yield return new WaitForSeconds(CurtainWaitingTime);
        PlayerOnStage(PartOfGame.AtBornPlace);
        GameState = GameTotalState.Ongoing;
        TogglePlayerActionPermit(true, gameObject);
        // Strips all gear and faces the robot right once it is back at the base.
        TransformPlayerFitToOrigin();
    }
    /// <summary>
    /// 清除当前游戏进行过程中产生的数据以及生成的对象
    /// </summary>
    public void CleanRelativeObjAndDataThisGame()
    {
        OrderRenderSortObjList.Clear();
        CleanRelativePools();

        //清除UI
        BattleInfoShowMng.BIMInstance.DespawnAllBattleInfoUI();

        //清除地牢的数据
        MMDungeonGenerator.MMDGIns.DestroyAllDungeonObj();
        //清除出生点
        BornPlaceManager.BornPlaceMIns.DestroyOriginPlace();
        #region 重新初始化
        MachineLabUI.Instance.ResetInventoryToOrigin();
        MMDungeonGenerator.MMDGIns.CleanFormerLevelData();
        //重置货币的相关数据
        CurrencyMng.CurrencyMngIns.ResetCurrencyAfterPlayFail();
        //重置出征时选择的被动技能数据
        MachineLabUI.Instance.TalentPoolManager.ResetAllTalentChoose();
        MachineLabUI.Instance.TalentPoolManager.ResetAllUIDisplay();
        MachineLabUI.Instance.TalentPoolManager.ClearStoreData();
        //引导处理
        TutorialManager.TutorialMngIns.FuncOnLeaveTutorial();
        //掉落相关
        LootManager.LootMngIns.ResetAllLootSituation();
        //科技相关的鉴别
        TechUpgradeManager.TechUpgradeManagerIns.DismissTech();
        //音频
        AudioManager.AudioMngIns.RefreshDataOnBackToBornPlace();
        #endregion

        //主动回收资源
        Resources.UnloadUnusedAssets();
    }

    #region 玩家再次重开对局相关
    /// <summary>
    /// Restarts a dungeon without returning to base: input and player behaviour are suspended, the
    /// run is cleared, pools are rebuilt and a new dungeon and minimap are generated. After 0.2
    /// seconds plus the curtain delay the player is staged into it and GameState returns to
    /// Ongoing.
    /// </summary>
    public IEnumerator ReGenerateLevel()
    {
        //制止输入动作
        PlayerSc.TogglePlayerActionPermit(false, gameObject);
        //停止玩家的各项活动
        PlayerSc.SuspendAllBehaviour();
        BattleInfoShowMng.BIMInstance.ToggleWeaponRotHUDByGo(false, PlayerObj);
        
        ToggleGenerationCurtain(true);
        GameState = GameTotalState.Generating;
        CleanRelativeObjAndDataThisGame();
        yield return new WaitForSeconds(unloadResWaitingTime);
        CreateRelativePools();
        MMDungeonGenerator.MMDGIns.CleanFormerLevelData();
        MMDungeonGenerator.MMDGIns.GenerateTheDungeon();
        UIManager.UIMInstance.LMapManager.GenerateLittleMap();
        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(CurtainWaitingTime);

        PlayerOnStage(PartOfGame.InDungeon);
        
        GameState = GameTotalState.Ongoing;
    }

    /// <summary>
    /// Adds the player with List.Add rather than AddToRenderSortList, so no duplicate check is made
    /// before staging.
    /// </summary>
    public void AfterReGenerateLevel(PartOfGame gamepart)
    {
        OrderRenderSortObjList.Add(PlayerSc);
        //玩家上场
        PlayerOnStage(gamepart);
        ToggleCursor(true);
    }
    #endregion

    #region 引导流程相关
    /// <summary>
    /// 启动第一个引导关卡
    /// </summary>
    /// <returns></returns>
    public IEnumerator EnterTutorialLevel()
    {
        // Input is blocked, then after 0.75 seconds the player is parked at (-30, -30, 0) outside
        // render sorting with the camera detached while the tutorial level is generated behind the
        // curtain.
        TogglePlayerActionPermit(false, gameObject);
        yield return new WaitForSeconds(0.75f);
        PlayerSc.AssignNewPosition(new Vector3(-30, -30, 0));
        PlayerSc.MoveOutRenderSort();
        ToggleCameraFollow(false, gameObject);
        ToggleGenerationCurtain(true);

        MMDungeonGenerator.MMDGIns.GenerateTutorialLevel();
        UIManager.UIMInstance.LMapManager.GenerateLittleMap();
        TransformPlayerFitToTutorial();

        // Pushes the player's sprites far down to -30 while the curtain is still up; staging into
        // the tutorial later moves it back into the render sort.
        PlayerSc.UpdateSpriteRenderSort(-30);
        yield return new WaitForSeconds(CurtainWaitingTime);
        BornPlaceManager.BornPlaceMIns.DestroyOriginPlace();
        Resources.UnloadUnusedAssets();

        PlayerOnStage(PartOfGame.InTutorial);

    }
    #endregion
    #endregion
    #endregion
    #region 装备物生成与回收

    /// <summary>
    /// Loads the prefab from a folder chosen by equipment type. A type outside the four cases
    /// leaves the folder prefix empty. A missing prefab is only logged before spawning is
    /// attempted.
    /// </summary>
    public Equipment GenerateEquipmentByName(string EName, Equipment.EquipmentType type, Transform pos)
    {
        string path = string.Empty;
        switch (type)
        {
            case Equipment.EquipmentType.Weapon:
                path = "Equipment/Weapon/";
                break;
            case Equipment.EquipmentType.Armor:
                path = "Equipment/Armor/";
                break;
            case Equipment.EquipmentType.Engine:
                path = "Equipment/Engine/";
                break;
            case Equipment.EquipmentType.Core:
                path = "Equipment/Core/";
                break;
        }

        Transform weaponPrefab = Resources.Load<Transform>(path + EName);

        if (weaponPrefab == null)
        {
            Debug.Log("pre is null  " + path + EName);
        }
        Transform curPrefab = EquipmentPool.Spawn(weaponPrefab);
        curPrefab.position = pos.position;
        Equipment pe = curPrefab.GetComponent<Equipment>();
        // Every generated item starts in its locked animation state.
        pe.SetAnimToLocked();

        //判断是否需要记录该装备是否已经被生成过了，若该装备不需要被记录，如未来武器的第一段等
        int id = pe.EquipmentID;
        // Ids 20000 and 30000 are the starting armor and engine created during robot install;
        // every other generated item bans further drops of its id in the loot manager until it is
        // recycled.
        if (!(id == 20000 || id == 30000))
        {
            LootManager.LootMngIns.BanGearDropPermission(id);
        }

        return pe;
    }
    /// <summary>
    /// 通过id生成装备
    /// </summary>
    /// <param name="EID">装备id</param>
    /// <returns></returns>
    public Equipment GenerateEquipmentByID(int EID)
    {
        // Resolves the prefab from the loot manager's equipment dictionary instead of Resources.
        // An unknown id logs and returns null, so callers that chain GetComponent on the result
        // need a valid id.
        if (!LootManager.LootMngIns.AllEquipmentDict.ContainsKey(EID))
        {
            Debug.Log("  !!无该ID装备： id " + EID);
            return null;
        }

        //判断是否需要记录该装备是否已经被生成过了，若该装备不需要被记录，如未来武器的第一段等
        if (!(EID == 20000 || EID == 30000))
        {
            LootManager.LootMngIns.BanGearDropPermission(EID);
        }

        GameObject EPrefab = LootManager.LootMngIns.AllEquipmentDict[EID];
        if (EPrefab == null)
        {
            return null;
        }
        Transform curPrefab = EquipmentPool.Spawn(EPrefab);
        // Spawned at the world origin; callers that need it elsewhere, such as equipping, move it
        // afterwards.
        curPrefab.position = new Vector3(0, 0, 0);
        Equipment pe = curPrefab.GetComponent<Equipment>();
        pe.SetAnimToLocked();

        return pe;
    }
    /// <summary>
    /// 回收装备
    /// </summary>
    /// <param name="e"></param>
    public void RecycleEquipment(Equipment e)
    {
        // Takes the item out of the lab inventory, parents it back under the equipment pool and
        // despawns it only if the pool still tracks it as spawned, so a second recycle does not
        // despawn twice.
        MachineLabUI.Instance.RemoveGearFromInventory(e.EquipmentID);
        e.transform.parent = EquipmentPool.transform;

        if (EquipmentPool.IsSpawned(e.transform))
        {
            EquipmentPool.Despawn(e.transform);
        }

        //如果回收对象是被记录生成过的，就释放锁定
        if (!(e.EquipmentID == 20000 || e.EquipmentID == 30000))
        {
            LootManager.LootMngIns.RecoverGearDropPermission(e.EquipmentID);
        }
    }
    #endregion

    #region GM游戏管理器暂时提供管理接口用的
    public List<BasicAvatar> GetActivedEnemies()
    {
        return ActivedEnemies;
    }
    /// <summary>
    /// Only removes when present, so reporting the same dead enemy twice is harmless.
    /// </summary>
    public void RemoveEnemy(BasicAvatar deadEnemy)
    {
        if (ActivedEnemies.Contains(deadEnemy))
        {
            ActivedEnemies.Remove(deadEnemy);
        }
    }

    #endregion

    #region 安装玩家机器人
    /// <summary>
    /// Spawns the robot frame and prepares player, UI, loot and archive data. It then creates the
    /// starting armor and engine, registers them in the lab and equips the engine then the armor.
    /// Next it initialises the avatar and fills the shield to the armor's CurMaxShieldV.
    /// </summary>
    public IEnumerator OriInstallPlayerRobot()
    {
        GameState = GameTotalState.Initialization;
        PlayerObj = PlayerPool.Spawn(PlayerRobotFrame).gameObject;
        PlayerSc = PlayerObj.GetComponent<Player>();
        PlayerSc.PreInitPropertyData();
        PlayerObj.transform.rotation = Quaternion.identity;
        UIManager.UIMInstance.InitAllUIData();
        LootManager.LootMngIns.InitAllData();
        MMArchiveManager.ArchiveMngIns.GetRelativeData();

        Equipment origArmor = GenerateEquipmentByID(20000);
        Equipment origEngine = GenerateEquipmentByID(30000);

        MachineLabUI.Instance.AddSpecialEquipment(origArmor);
        MachineLabUI.Instance.AddSpecialEquipment(origEngine);

        PlayerSc.OriginEquiping(origEngine.gameObject);
        PlayerSc.OriginEquiping(origArmor.gameObject);

        PlayerSc.InitAvatar();
        PlayerSc.GetMyOriginBodyGear(origArmor.GetComponent<BasicArmor>(), origEngine.GetComponent<BasicEngine>());
        PlayerSc.AddShieldOnce(origArmor.GetComponent<BasicArmor>().CurMaxShieldV);
        PlayerSc.AssignNewPosition(PosforTest.position);

        MachineLabUI.Instance.GetCurrentAllEData();

        // A 0.1 second pause before AfterFinishInstallingPlayer, which then reads the mounted gear
        // and runs their init actions.
        yield return new WaitForSeconds(0.1f);

        AfterFinishInstallingPlayer();
    }

    /// <summary>
    /// Generates two fixed starter weapons and mounts them directly into slot 1 and slot 2; skipped
    /// when there is no player or the player already carries a weapon.
    /// </summary>
    protected void PlayerGetRookieWeapons()
    {
        if (PlayerSc == null)
        {
            return;
        }
        if (PlayerSc.CurrentWeapon)//说明当前有武器，本次出征携带的武器
        {
            return;
        }

        //生成菜枪
        BasicWeapon rookieW_01 = GenerateEquipmentByID(10102).GetComponent<BasicWeapon>();
        BasicWeapon rookieW_02 = GenerateEquipmentByID(10103).GetComponent<BasicWeapon>();
        rookieW_01.GetMyOwner(PlayerObj);
        rookieW_02.GetMyOwner(PlayerObj);
        //默认菜枪装备在左槽
        rookieW_01.BeEquippedByMechanical(1);
        rookieW_02.BeEquippedByMechanical(2);

    }
    /// <summary>
    /// 用于测试时的装备生成
    /// </summary>
    /// <returns></returns>
    public IEnumerator CustomInstallPlayerRobot()
    {
        GameState = GameTotalState.Initialization;
        PlayerObj = PlayerPool.Spawn(PlayerRobotFrame).gameObject;
        PlayerSc = PlayerObj.GetComponent<Player>();
        PlayerSc.PreInitPropertyData();
        PlayerObj.transform.rotation = Quaternion.identity;
        UIManager.UIMInstance.InitAllUIData();
        LootManager.LootMngIns.InitAllData();
        MMArchiveManager.ArchiveMngIns.GetRelativeData();

        Equipment wbaseSp = GenerateEquipmentByID(12302);//生成武器
        Equipment wbaseSp02 = GenerateEquipmentByID(10301);
        Equipment presp = GenerateEquipmentByID(25201);
        Equipment presp1 = GenerateEquipmentByID(33202);
        Equipment presp2 = GenerateEquipmentByID(44116);

        GenerateOriginE();
        PlayerSc.OriginEquiping(wbaseSp.gameObject);
        PlayerSc.OriginEquiping(presp.gameObject);
        PlayerSc.OriginEquiping(presp1.gameObject);
        PlayerSc.OriginEquiping(presp2.gameObject);

        PlayerSc.OriginEquiping(wbaseSp02.gameObject);
        PlayerSc.InitAvatar();
        PlayerSc.AddShieldOnce(presp.GetComponent<BasicArmor>().CurMaxShieldV);
        PlayerSc.AssignNewPosition(PosforTest.position);
        
        MachineLabUI.Instance.GetCurrentAllEData();
        yield return new WaitForSeconds(0.1f);
        AfterFinishInstallingPlayer();
    }
    /// <summary>
    /// 在引导时调用
    /// </summary>
    public void TransformPlayerFitToTutorial()
    {
        PlayerSc.TakenAwayAllGears();
        PlayerSc.AssignAvaToward(BasicAvatar.CharacterToward.Right);
    }
    /// <summary>
    /// 在返回出生点后调用
    /// </summary>
    public void TransformPlayerFitToOrigin()
    {
        PlayerSc.TakenAwayAllGears();
        PlayerSc.AssignAvaToward(BasicAvatar.CharacterToward.Right);
    }
    /// <summary>
    /// 在装备了初始装备后调用
    /// </summary>
    public void AfterFinishInstallingPlayer()
    {
        AudioManager.AudioMngIns.GetPlayerIns(PlayerSc);

        PlayerSc.ArmorMode.SpecialInitAction();
        PlayerSc.EngineMode.SpecialInitAction();

        if (PlayerSc.Weapon01)
        {
            PlayerSc.Weapon01.SpecialInitAction();
        }

        if (PlayerSc.Weapon02)
        {
            PlayerSc.Weapon02.SpecialInitAction();
        }
        if (PlayerSc.CoreMode)
        {
            PlayerSc.CoreMode.SpecialInitAction();
        }

        MachineLabUI.Instance.UpdateAllPropertyBar();
        UIManager.UIMInstance.ShowBattleStateBox(false, false) ;
        UIManager.UIMInstance.UpdatePropertyScanByMechanical();
        OrderRenderSortObjList.Add(PlayerSc);
        PlayerOnStage(PartOfGame.AtBornPlace);
        PlayerAmManager.InitAmManager();
    }

    /// <summary>
    /// Drops the curtain, tells the player staging has begun, then branches. The base and tutorial
    /// branches are coroutines that finish with OnCompletePlayerStage. The dungeon branch runs
    /// immediately and does not call OnCompletePlayerStage here.
    /// </summary>
    public void PlayerOnStage(PartOfGame gamepart)
    {
        ToggleGenerationCurtain(false);
        PlayerSc.OnStageStart(gamepart);
        switch (gamepart)
        {
            case PartOfGame.AtBornPlace:
                StartCoroutine(StageOnBornRoom());
                break;
            case PartOfGame.InDungeon:
                StageOnDungeonOriRoom();
                break;
            case PartOfGame.InTutorial:
                StartCoroutine(StageOnTutorialLevel());
                break;
        }
    }
    /// <summary>
    /// Timeline: camera snaps to the base spawn point, 1 second later the transport effect and
    /// sound play and the player appears there, then 0.5 seconds later camera follow returns, the
    /// stage completes and the archive is saved.
    /// </summary>
    private IEnumerator StageOnBornRoom()
    {

        ToggleCameraFollow(false, gameObject);

        MainCamControl.ResetCamPos(BornPlaceManager.BornPlaceMIns.BornTrans.position);
        yield return new WaitForSeconds(1f);
        SpawnPlayerTransportEffect(BornPlaceManager.BornPlaceMIns.BornTrans.position);
        PlayerSc.AssignNewPosition(BornPlaceManager.BornPlaceMIns.BornTrans.position);
        AudioManager.AudioMngIns.PlayTransportArriveSE(BornPlaceManager.BornPlaceMIns.BornTrans.position);

        PlayerSc.MoveInRenderSort();
        yield return new WaitForSeconds(0.5f);
        ToggleCameraFollow(true, gameObject);
        OnCompletePlayerStage(PartOfGame.AtBornPlace);
        ToggleCursor(true);
        if (IsFirstTimeToEnterGame)
        {
            IsFirstTimeToEnterGame = false;
        }
        MMArchiveManager.ArchiveMngIns.SaveArchive();
        CurrencyMng.CurrencyMngIns.UpdateCurrencyUI();
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
    }
    /// <summary>
    /// Does nothing without an origin room. Otherwise the player is hidden from render sorting at
    /// (0, 0, 10), the room's intro show starts and the camera is pointed at the cabin spawn point
    /// without following.
    /// </summary>
    private void StageOnDungeonOriRoom()
    {
        if (MMDungeonGenerator.MMDGIns.OriginDungRoom)
        {
            PlayerSc.MoveOutRenderSort();
            PlayerSc.AssignNewPosition(new Vector3(0, 0, 10));
            
            MMDungeonGenerator.MMDGIns.OriginDungRoom.StartOriRoomShow();
            ToggleCameraFollow(false, gameObject);
            MainCamControl.ResetCamPos(MMDungeonGenerator.MMDGIns.OriginDungRoom.PlayerCabin.PlayerBornTrans.position);
            
            
        }
    }
    /// <summary>
    /// The tutorial manager is prepared and the player placed at its entry point before the camera
    /// is reset. Follow and stage completion come 0.3 seconds later.
    /// </summary>
    private IEnumerator StageOnTutorialLevel()
    {
        TutorialManager.TutorialMngIns.PreparationBeforePlayerStage();
        PlayerSc.AssignNewPosition(TutorialManager.TutorialMngIns.PlayerEnterTutoTrans.position);
        TutorialManager.TutorialMngIns.OnPlayerEnterPreRoom();
        MainCamControl.ResetCamPos(TutorialManager.TutorialMngIns.PlayerEnterTutoTrans.position);
        PlayerSc.MoveInRenderSort();
        yield return new WaitForSeconds(0.3f);
        ToggleCameraFollow(true, gameObject);
        OnCompletePlayerStage(PartOfGame.InTutorial);

    }
    /// <summary>
    /// Sets GamePart and the action mode for the new area: only the dungeon switches to FightMode
    /// and runs the tech upgrades. GameState becomes Ongoing so render sorting resumes.
    /// </summary>
    public void OnCompletePlayerStage(PartOfGame gamepart)
    {
        GamePart = gamepart;
        switch (gamepart)
        {
            case PartOfGame.AtBornPlace:
                GameActionMode = ActionModeOfGame.PeaceMode;
                break;
            case PartOfGame.InDungeon:
                GameActionMode = ActionModeOfGame.FightMode;
                TechUpgradeManager.TechUpgradeManagerIns.ExecuteTech();
                break;
            case PartOfGame.InTutorial:
                GameActionMode = ActionModeOfGame.PeaceMode;
                break;
        }

        PlayerSc.OnStageComplete(gamepart);
        GameState = GameTotalState.Ongoing;
    }
    #endregion
    #region 敌人相关
    /// <summary>
    /// Spawns from the dungeon generator's prefab table by id; an unknown id or null prefab logs
    /// and returns null. A spawned enemy is warped, initialised and added to ActivedEnemies.
    /// </summary>
    public Enemy SpawnEnemyByID(int enermyID, Vector3 spawnPos)
    {
        if (!MMDungeonGenerator.MMDGIns.EnemyPrefabDict.ContainsKey(enermyID))
        {
            Debug.Log("Enemy---" + enermyID + "  不存在====");
            return null;
        }
        GameObject enemyPrefab = MMDungeonGenerator.MMDGIns.EnemyPrefabDict[enermyID];
        if (enemyPrefab)
        {
            Transform curTrans = EnemyPool.Spawn(enemyPrefab);
            Enemy curEnemy = curTrans.GetComponent<Enemy>();
            curEnemy.WarpEnemyPosition(spawnPos);
            curEnemy.InitAvatar();
            GMInstance.ActivedEnemies.Add(curEnemy);
            return curEnemy;
        }
        else
        {
            Debug.Log("Enemy---" + enermyID + "  不存在====");
            return null;
        }
    }

    /// <summary>
    /// 在指定位置生成特定敌人，预制体类
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="spawnPos"></param>
    /// <returns></returns>
    public Enemy GenerateEnermyByPrefab(GameObject prefab, Vector3 spawnPos)
    {
        if (prefab == null)
        {
            return null;
        }

        Transform curTrans = EnemyPool.Spawn(prefab);
        Enemy curEnemy = curTrans.GetComponent<Enemy>();
        curEnemy.WarpEnemyPosition(spawnPos);
        curEnemy.InitAvatar();
        GMInstance.ActivedEnemies.Add(curEnemy);
        return curEnemy;
    }
    /// <summary>
    /// 生成敌人
    /// </summary>
    /// <param name="pathName">敌人预制体的资源路径</param>
    /// <param name="trans">生成位置</param>
    /// <returns></returns>
    public Enemy GenerateEnermyByName(string pathName, Transform trans)
    {
        GameObject enemyPrefab = Resources.Load<GameObject>(pathName);
        Transform curTrans = EnemyPool.Spawn(enemyPrefab);
        curTrans.position = trans.position;
        Enemy curEnemy = curTrans.GetComponent<Enemy>();
        curEnemy.InitAvatar();
        GMInstance.ActivedEnemies.Add(curEnemy);
        return curEnemy;
    }
    #endregion

    #region 主机器装备部分

    /// <summary>
    /// 生成初始装备
    /// </summary>
    public void GenerateOriginE()
    {
        Equipment origArmor = GenerateEquipmentByID(20000);
        Equipment origEngine = GenerateEquipmentByID(30000);

        PlayerSc.GetMyOriginBodyGear(origArmor.GetComponent<BasicArmor>(), origEngine.GetComponent<BasicEngine>());

        MachineLabUI.Instance.AddSpecialEquipment(origArmor);
        MachineLabUI.Instance.AddSpecialEquipment(origEngine);

    }
    #endregion

    #region 装备收集表现
    /// <summary>
    /// 结束装备收集表现，开始装动
    /// </summary>
    /// <param name="targetE"></param>
    public void EndCollectingE(Equipment targetE)
    {
        // Wrapper so callers without a MonoBehaviour can start the coroutine on this manager.
        StartCoroutine(EndCollectingEquipment(targetE));
    }
    public IEnumerator EndCollectingEquipment(Equipment targetE)
    {

        // Parks the item at the equipment pool's origin, then waits 0.1 seconds before dropping it
        // from CurCollectingEList.
        targetE.transform.parent = EquipmentPool.transform;
        targetE.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.1f);
        if (CurCollectingEList.Contains(targetE))
        {
            CurCollectingEList.Remove(targetE);
        }
    }
    #endregion
    #region 旧代码
    void Update()
    {
    }

    void LateUpdate()
    {
        // Runs after all Update calls so sorting uses this frame's final positions.
        RenderSortObjByYPosition();
    }
    #endregion


    #region 游戏内时间流速调整相关
    /// <summary>
    /// BulletTime requests compete and the slowest one wins; Multip requests stack multiplicatively
    /// on top of whichever BulletTime value is active.
    /// </summary>
    public enum ETypeOfTimeChange
    {
        BulletTime,
        Multip
    }
    /// <summary>
    /// Active BulletTime requests keyed by their source object, each holding its requested scale.
    /// </summary>
    protected Dictionary<GameObject, float> m_TimeChangeRequList = new Dictionary<GameObject, float>();
    /// <summary>
    /// Source whose request currently sets the bullet-time scale, which is the lowest value in
    /// m_TimeChangeRequList.
    /// </summary>
    protected GameObject m_MaxTimeEffectObject;
    /// <summary>
    /// Product of all active Multip factors; every BulletTime scale written to Time.timeScale is
    /// multiplied by it.
    /// </summary>
    protected float m_CurEffectValInMul = 1f;
    /// <summary>
    /// For BulletTime the lowest requested value among all sources drives the clock. With Multip at
    /// 0.5 and requests of 0.3 and 0.2, timeScale becomes 0.2 times 0.5, which is 0.1. Multip
    /// multiplies both timeScale and the accumulator directly.
    /// </summary>
    public void ChangeTimeScale(GameObject source, float effectValue, ETypeOfTimeChange timeChangeType)
    {
        switch (timeChangeType)
        {
            case ETypeOfTimeChange.BulletTime:
                // On the first request the entry is added here, so the ContainsKey test below
                // takes the update branch for the same source and recomputes the minimum through
                // FindMaxTimeEffect.
                if (m_TimeChangeRequList.Count == 0)
                {
                    m_MaxTimeEffectObject = source;
                    m_TimeChangeRequList.Add(source, effectValue);
                    Time.timeScale = effectValue * m_CurEffectValInMul;
                    
                }
                if (!m_TimeChangeRequList.ContainsKey(source))
                {
                    m_TimeChangeRequList.Add(source, effectValue);
                    if (effectValue < m_TimeChangeRequList[m_MaxTimeEffectObject])
                    {
                        Time.timeScale = effectValue * m_CurEffectValInMul;
                        m_MaxTimeEffectObject = source;
                    }
                }
                else
                {
                    // When the current leader changes its value the minimum may move to another
                    // source, so all entries are rescanned; otherwise a new lower value simply
                    // takes over.
                    m_TimeChangeRequList[source] = effectValue;
                    if (source == m_MaxTimeEffectObject)
                    {
                        FindMaxTimeEffect();
                    }
                    else if (effectValue < m_TimeChangeRequList[m_MaxTimeEffectObject])
                    {
                        m_MaxTimeEffectObject = source;
                        Time.timeScale = effectValue * m_CurEffectValInMul;
                    }
                }
                break;
            case ETypeOfTimeChange.Multip:
                Time.timeScale *= effectValue;
                m_CurEffectValInMul *= effectValue;
                break;
        }
    }

    /// <summary>
    /// Must be given the same source and, for Multip, the same factor that was applied, since
    /// Multip is undone by dividing both timeScale and the accumulator by that value.
    /// </summary>
    public void RestoreTimeScale(GameObject source, float effectValue, ETypeOfTimeChange timeChangeType)
    {
        switch (timeChangeType)
        {
            case ETypeOfTimeChange.BulletTime:
                if (m_TimeChangeRequList.ContainsKey(source))
                {
                    m_TimeChangeRequList.Remove(source);
                    if (source == m_MaxTimeEffectObject)
                    {
                        // With no requests left the scale returns to 1 times the Multip product;
                        // otherwise the slowest remaining request is found and applied.
                        if (m_TimeChangeRequList.Count == 0)
                        {
                            Time.timeScale = 1f * m_CurEffectValInMul;
                        }
                        else
                        {
                            FindMaxTimeEffect();
                        }
                    }
                    else
                    {
                        m_TimeChangeRequList.Remove(source);
                    }
                }
                break;
            case ETypeOfTimeChange.Multip:
                Time.timeScale /= effectValue;
                m_CurEffectValInMul /= effectValue;
                break;
        }
    }

    /// <summary>
    /// Picks the smallest requested value, the strongest slowdown, and writes it to Time.timeScale
    /// scaled by the Multip product. It needs at least one entry because First throws on an empty
    /// collection, and each caller reaches it only with the dictionary non-empty.
    /// </summary>
    protected void FindMaxTimeEffect()
    {
        Dictionary<GameObject, float>.KeyCollection keys = m_TimeChangeRequList.Keys;
        float result = m_TimeChangeRequList[keys.First()];
        m_MaxTimeEffectObject = keys.First();
        foreach (GameObject key in keys)
        {
            if (m_TimeChangeRequList[key] < result)
            {
                result = m_TimeChangeRequList[key];
                m_MaxTimeEffectObject = key;
            }
        }
        Time.timeScale = result * m_CurEffectValInMul;
    }

    #endregion


    #region 渲染
    /// <summary>
    /// Keeps the list free of duplicates so no object gets two sort steps in one frame.
    /// </summary>
    public void AddToRenderSortList(BasicObj bo)
    {
        if (!OrderRenderSortObjList.Contains(bo))
        {
            OrderRenderSortObjList.Add(bo);
        }
    }
    public void RemoveFromRenderSortList(BasicObj bo)
    {
        if (OrderRenderSortObjList.Contains(bo))
        {
            OrderRenderSortObjList.Remove(bo);
        }
    }
    //排序
    #region 新旧顺序渲染算法

    public void RenderSortObjByYPosition()
    {
        if (GameState != GameTotalState.Ongoing)
        {
            return;
        }
        TempSortLayer = 0;
        // The list is replaced by a sorted copy every frame, so references held to the old list
        // object by others stop being updated.
        OrderRenderSortObjList = OrderRenderSortObjList.OrderByDescending((o) => o.BasePoint.position.y).ToList();
        for (int i = 0; i < OrderRenderSortObjList.Count; i++)
        {
            TempSortLayer += LayersNumPerUnit;
            if (OrderRenderSortObjList[i])
            {
                OrderRenderSortObjList[i].UpdateSpriteRenderSort(TempSortLayer);
            }
            
        }
    }
    #endregion

    #endregion
    #region 相机和环境通用开关
    //一事件改变镜头位置，跟随
    public void ToggleCameraFollow(bool toggle, GameObject obj)
    {
        MainCamControl.ToggleCamFollow(toggle, obj);
    }
    /// <summary>
    /// 恢复相机的自由移动
    /// </summary>
    public void RecoverCamAllPermission()
    {
        MainCamControl.RecoverFollowPermission();
        MainCamControl.RecoverAnchorMovePermission();
    }
    /// <summary>
    /// 场景整体切换时的幕布相关
    /// </summary>
    /// <param name="toggle"></param>
    public void ToggleGenerationCurtain(bool toggle)
    {
        SceneCurtainCtrl.CurtainCtrlIns.ToggleGenerationStuff(toggle);
        UIManager.UIMInstance.ToggleUICamera(!toggle);
    }
    /// <summary>
    /// 可以切换渐变
    /// </summary>
    /// <param name="useType"></param>
    public void FadeCurtainCover(SceneCurtainCtrl.TypeForUse useType)
    {
        SceneCurtainCtrl.CurtainCtrlIns.CurtainFadeCover(useType);
        UIManager.UIMInstance.ToggleUICamera(false);
    }
    /// <summary>
    /// 擦除幕布覆盖
    /// </summary>
    public void FadeCurtainRemove(SceneCurtainCtrl.TypeForUse useType)
    {
        SceneCurtainCtrl.CurtainCtrlIns.CurtainFadeRemove(useType);
        UIManager.UIMInstance.ToggleUICamera(true);
    }
    #endregion

    #region 玩家输入许可控制
    /// <summary>
    /// 切换玩家指令是否可以执行
    /// </summary>
    /// <param name="toggle"></param>
    public void TogglePlayerActionPermit(bool toggle, GameObject sourceGo)
    {
        if (PlayerSc == null)
        {
            return;
        }
        PlayerSc.TogglePlayerActionPermit(toggle, sourceGo);
    }

    #endregion
    #region 时间流速调控
    /// <summary>
    /// 慢动作控制，一定时间后恢复原状
    /// </summary>
    /// <param name="slowScaleV"></param>
    /// <param name="slowTime"></param>
    /// <param name="speedupScaleV"></param>
    /// <param name="speedupTime"></param>
    /// <returns></returns>
    public IEnumerator ControlTimeScale(GameObject source, float slowScaleV, float slowTime, float speedupScaleV, float speedupTime)
    {
        ChangeTimeScale(source, slowScaleV, ETypeOfTimeChange.BulletTime);
        yield return new WaitForSeconds(slowTime);
        RestoreTimeScale(source, slowScaleV, ETypeOfTimeChange.BulletTime);
        ChangeTimeScale(source, speedupScaleV, ETypeOfTimeChange.BulletTime);
        yield return new WaitForSeconds(speedupTime);
        RestoreTimeScale(source, speedupScaleV, ETypeOfTimeChange.BulletTime);
    }
    #endregion

    #region 传送点传送相关
    /// <summary>
    /// 玩家传送动作
    /// </summary>
    /// <param name="targetTPM"></param>
    public void StartTranspotToTPM(TransportMachine targetTPM)
    {
        StartCoroutine(TransportToTPM(targetTPM));
    }
    /// <summary>
    /// 玩家传送至某个传送点动作
    /// </summary>
    /// <param name="targetTPM"></param>
    /// <returns></returns>
    protected IEnumerator TransportToTPM(TransportMachine targetTPM)
    {
        // Only the room mask lookup is guarded; the later steps dereference targetTPM and its room
        // directly.
        if (targetTPM && targetTPM.RelativeDungRoom && targetTPM.RelativeDungRoom.RoomMask)
        {
            targetTPM.RelativeDungRoom.RoomMask.SetActive(false);
        }

        //玩家停止输入以后，停止移动，但剩余惯性注意
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

        ToggleCameraFollow(false, targetTPM.gameObject);
        PlayerSc.TogglePlayerActionPermit(false, targetTPM.gameObject);
        targetTPM.RecordLastPosAndRoom(PlayerObj.transform.position, PlayerSc.RelativeDungRoom);//记录传送起始点和房间

        SpawnPlayerTransportEffect(PlayerObj.transform.position);
        AudioManager.AudioMngIns.PlayTransportAwaySE(PlayerObj.transform.position);
        
        PlayerSc.MoveOutRenderSort();
        yield return new WaitForSeconds(0.5f);

        MainCamControl.ResetCamPos(targetTPM.TransportTrans.position);

        MMDungeonGenerator.MMDGIns.AssignTransferAsArrived(targetTPM.RelativeDungRoom.SortIndex);
        yield return new WaitForSeconds(0.5f);

        SpawnPlayerTransportEffect(targetTPM.TransportTrans.position);
        AudioManager.AudioMngIns.PlayTransportArriveSE(targetTPM.TransportTrans.position);

        PlayerSc.AssignNewPosition(new Vector3(targetTPM.TransportTrans.position.x, targetTPM.TransportTrans.position.y, 0));

        targetTPM.RelativeDungRoom.OnPlayerEnterRoom();//玩家来到当前传送点所在的房间,取代了碰到门那一瞬间就进房间


        yield return new WaitForSeconds(0.25f);
        PlayerSc.MoveInRenderSort();

        ToggleCameraFollow(true, targetTPM.gameObject);
        PlayerSc.TogglePlayerActionPermit(true, targetTPM.gameObject);
        MMDungeonGenerator.MMDGIns.ToggleAllTransferActionPermit(true);//重新启用所有传送点的传送
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
        // In the tutorial the tutorial manager is also told which room the player arrived in.
        if (GamePart == PartOfGame.InTutorial)
        {
            TutorialManager.TutorialMngIns.DealAfterTransportToTheRoom(targetTPM.RelativeDungRoom);
        }
    }

    /// <summary>
    /// 传送到房间内的某个位置
    /// </summary>
    /// <param name="targetRoom"></param>
    /// <param name="targetPos"></param>
    public void TransportPlayerToARoomPos(DungeonRoom targetRoom, Vector3 targetPos)
    {
        StartCoroutine(TransPlayerToARoomPos(targetRoom, targetPos));
    }
    /// <summary>
    /// Same timeline as TransportToTPM but to an arbitrary position inside a given room, without
    /// recording a departure point or marking a transfer as arrived.
    /// </summary>
    protected IEnumerator TransPlayerToARoomPos(DungeonRoom targetRoom, Vector3 targetPos)
    {
        //玩家停止输入以后，停止移动，但剩余惯性注意
        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

        ToggleCameraFollow(false, targetRoom.gameObject);
        PlayerSc.TogglePlayerActionPermit(false, targetRoom.gameObject);

        SpawnPlayerTransportEffect(PlayerObj.transform.position);
        AudioManager.AudioMngIns.PlayTransportAwaySE(PlayerObj.transform.position);

        PlayerSc.MoveOutRenderSort();
        yield return new WaitForSeconds(0.5f);

        MainCamControl.ResetCamPos(targetPos);

        yield return new WaitForSeconds(0.5f);

        SpawnPlayerTransportEffect(targetPos);
        AudioManager.AudioMngIns.PlayTransportArriveSE(targetPos);

        PlayerSc.AssignNewPosition(new Vector3(targetPos.x, targetPos.y, 0));

        targetRoom.OnPlayerEnterRoom();//玩家来到当前传送点所在的房间,取代了碰到门那一瞬间就进房间

        yield return new WaitForSeconds(0.25f);
        PlayerSc.MoveInRenderSort();

        ToggleCameraFollow(true, targetRoom.gameObject);
        PlayerSc.TogglePlayerActionPermit(true, targetRoom.gameObject);
        MMDungeonGenerator.MMDGIns.ToggleAllTransferActionPermit(true);//重新启用所有传送点的传送
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
        if (GamePart == PartOfGame.InTutorial)
        {
            TutorialManager.TutorialMngIns.DealAfterTransportToTheRoom(targetRoom);
        }
    }

    /// <summary>
    /// 在房间内传送
    /// </summary>
    /// <param name="targetPos"></param>
    /// <returns></returns>
    public IEnumerator PlayerTransportToPosInTheRoom(Vector3 targetPos)
    {

        UIManager.UIMInstance.LMapManager.CloseMapAndBanShow(gameObject);

        ToggleCameraFollow(false, gameObject);
        PlayerSc.TogglePlayerActionPermit(false, gameObject);

        SpawnPlayerTransportEffect(PlayerObj.transform.position);
        AudioManager.AudioMngIns.PlayTransportAwaySE(PlayerObj.transform.position);

        PlayerSc.MoveOutRenderSort();
        yield return new WaitForSeconds(0.5f);
        MainCamControl.ResetCamPos(targetPos);

        yield return new WaitForSeconds(0.5f);

        SpawnPlayerTransportEffect(targetPos);
        AudioManager.AudioMngIns.PlayTransportArriveSE(targetPos);

        PlayerSc.AssignNewPosition(new Vector3(targetPos.x, targetPos.y, 0));

        yield return new WaitForSeconds(0.25f);
        PlayerSc.MoveInRenderSort();

        ToggleCameraFollow(true, gameObject);
        PlayerSc.TogglePlayerActionPermit(true, gameObject);
        UIManager.UIMInstance.LMapManager.ToggleLMapShowPermission(true, gameObject);
    }
    /// <summary>
    /// 产生一个玩家传送特效
    /// </summary>
    /// <param name="pos"></param>
    public void SpawnPlayerTransportEffect(Vector3 pos)
    {
        // Sorted ten above the player camera's environment curtain top layer so the effect draws
        // over that curtain.
        Transform effect = EffectPool.Spawn(PlayerTransportEffect);
        effect.position = pos;
        effect.GetComponent<EffectAnimObj>().AssignSpriteRenderSort(PlayerSc.MyCamera.EnviCurtainTopRenderSort + 10);
    }
    #endregion

    #region 测试类相关方法

    protected void ToggleTestCanvas(bool toggle)
    {
        UIManager.UIMInstance.ToggleTestButtonGroup(toggle);
    }
    private bool showTestButton;
    private void OnGUI()
    {
        if (!showTestButton)
        {
            return;
        }
    }
    /// <summary>
    /// After the delay the enemy is activated and tied to the player's current room, so the player
    /// must be in a room when it fires.
    /// </summary>
    private IEnumerator DelayActiveEnemy(Enemy enemy, float time)
    {
        yield return new WaitForSeconds(time);
        enemy.ActiveAndGetReady();
        enemy.AssignEnemyRelatedRoom(PlayerSc.RelativeDungRoom);
    }

    #endregion

    #region 更改武装部分
    /// <summary>
    /// 装备新装备时执行
    /// </summary>
    /// <param name="playerSC"></param>
    /// <param name="equipment"></param>
    /// <param name="weaponIndex">武器槽位，1 左槽 2 右槽，非武器传0</param>
    public void GetNewEqiupment(Player playerSC, GameObject equipment, int weaponIndex)
    {

        #region 读取新装备类的模式
        Equipment newE = equipment.GetComponent<Equipment>();
        newE.GetMyOwner(playerSC.gameObject);
        //如果依附新的装备PSC，确认一下装备库中是否已经包含该装备，不包含就加入
        MachineLabUI.Instance.AddToEDic(newE);
        switch (newE.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Engine:
                if (playerSC.EngineMode != null)
                {
                    playerSC.TotalMass -= playerSC.EngineMode.Mass;
                    playerSC.EngineMode.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                }
                newE.OnBeEquiped(Equipment.TypeOfEquipInstall.ByMechanical);
                break;
            case Equipment.EquipmentType.Weapon:
                BasicWeapon wp = equipment.GetComponent<BasicWeapon>();
                switch (weaponIndex)
                {
                    case 1:
                        if (playerSC.Weapon01 != null)
                        {
                            playerSC.TotalMass -= playerSC.Weapon01.Mass;
                            playerSC.Weapon01.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                        }
                        wp.BeEquippedByMechanical(weaponIndex);
                        break;
                    case 2:
                        if (playerSC.Weapon02 != null)
                        {
                            playerSC.TotalMass -= playerSC.Weapon02.Mass;
                            playerSC.Weapon02.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                        }
                        wp.BeEquippedByMechanical(weaponIndex);
                        break;
                }

                break;
            case Equipment.EquipmentType.Core:
                if (playerSC.CoreMode != null)
                {
                    playerSC.TotalMass -= playerSC.CoreMode.Mass;
                    playerSC.CoreMode.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                }
                newE.OnBeEquiped(Equipment.TypeOfEquipInstall.ByMechanical);
                break;
            case Equipment.EquipmentType.Armor:
                if (playerSC.ArmorMode != null)
                {
                    playerSC.TotalMass -= playerSC.ArmorMode.Mass;
                    playerSC.ArmorMode.OnBeUnloaded(Equipment.TypeOfEquipInstall.ByMechanical);
                }
                newE.OnBeEquiped(Equipment.TypeOfEquipInstall.ByMechanical);
                //判断是否装甲的护盾超出了当前最大值
                if (playerSC.MaxShieldValue <= playerSC.ShieldValue)
                {
                    playerSC.UnloadShield(PlayerSc.ShieldValue - PlayerSc.MaxShieldValue);
                    playerSC.ArmorMode.currentShieldV = playerSC.ShieldValue;
                }
                break;
        }
        #endregion
        // After any swap the sprites, movement speed penalty, weapon rotation, lab bars, stat scan
        // and animation events are refreshed.
        playerSC.CheckSpriteDisplay();
        playerSC.CalculateMoveSpeedPunishment();
        playerSC.CorrectWeaponRotation();
        MachineLabUI.Instance.UpdateAllPropertyBar();
        UIManager.UIMInstance.UpdatePropertyScanByMechanical();
        MachineLabUI.Instance.ScanInfoManager.UpdateInfoAfterEquiping();
        playerSC.InitAnimEvent();
    }
    #endregion
    #region 拥有的被动相关方法
    /// <summary>
    /// Loops until ActivedPAbList is empty, so it ends only if each uninstall call removes that
    /// entry from the list.
    /// </summary>
    public void RemoveAllPAbFromFixPool()
    {
        while (MachineLabUI.Instance.TalentPoolManager.ActivedPAbList.Count != 0)
        {
            MachineLabUI.Instance.TalentPoolManager.ActivedPAbList[0].UninstallMyPAbFromPlayer();
        }
    }

    /// <summary>
    /// 为玩家增加一个被动技能
    /// </summary>
    /// <param name="id"></param>
    public void AddTargetPAb(int id)
    {
        // Installs the first fixed-pool box whose ability id matches; an unknown id installs
        // nothing but the stat scan is still refreshed.
        for (int i = 0; i < MachineLabUI.Instance.TalentPoolManager.AllFixPAbBoxList.Count; i++)
        {
            if (MachineLabUI.Instance.TalentPoolManager.AllFixPAbBoxList[i].RelativePAbID == id)
            {
                MachineLabUI.Instance.TalentPoolManager.AllFixPAbBoxList[i].InstallMyPAbToPlayer();
                break;
            }
        }
        UIManager.UIMInstance.UpdatePropertyScanByMechanical();
    }

    /// <summary>
    /// Both handled passive types are instantiated against the current player, then attached and
    /// given their equip callback. The created instance is returned, not the prefab's component.
    /// </summary>
    public BasicPassiveAbility AddTargetPAbByPrefab(GameObject pabPre)
    {
        BasicPassiveAbility tempPAb = pabPre.GetComponent<BasicPassiveAbility>();
        BasicPassiveAbility originPAb = null;
        switch (tempPAb.PassiveTotalType)
        {
            case BasicPassiveAbility.TotalTypeOfPassive.TriggerType:
                originPAb = tempPAb.InstanPAb(PlayerSc);
                break;
            case BasicPassiveAbility.TotalTypeOfPassive.LongTermWork:
                originPAb = tempPAb.InstanPAb(PlayerSc);
                break;
        }

        originPAb.AttachToOwner();
        originPAb.OnEquipedFunc();
        return originPAb;
    }
    #endregion
    #region 直接装备与移除装备使用的方法
    /// <summary>
    /// 通过id生成装备，并安装到玩家机器上
    /// </summary>
    /// <param name="weapon01ID"></param>
    /// <param name="weapon02ID"></param>
    /// <param name="armorID"></param>
    /// <param name="engineID"></param>
    /// <param name="coreID"></param>
    public void GenerateAndEquipE(int weapon01ID, int weapon02ID, int armorID, int engineID, int coreID)
    {
        #region 优先存储已甩出的装备
        Equipment curE_W1 = null;
        Equipment curE_W2 = null;
        Equipment curE_Armor = null;
        Equipment curE_Engine = null;
        Equipment curE_Core = null;

        int tID = 0;
        // Each stored item is matched against the ids in order and claimed by the first one it
        // equals, so it fills at most one role.
        for (int i = 0; i < MachineLabUI.Instance.StoredEquipmentList.Count; i++)
        {
            tID = MachineLabUI.Instance.StoredEquipmentList[i].EquipmentID;
            if (weapon01ID == tID)
            {
                curE_W1 = MachineLabUI.Instance.StoredEquipmentList[i];
            }
            else if (weapon02ID == tID)
            {
                curE_W2 = MachineLabUI.Instance.StoredEquipmentList[i];
            }
            else if (tID == armorID)
            {
                curE_Armor = MachineLabUI.Instance.StoredEquipmentList[i];
            }
            else if (tID == engineID)
            {
                curE_Engine = MachineLabUI.Instance.StoredEquipmentList[i];
            }
            else if (tID == coreID)
            {
                curE_Core = MachineLabUI.Instance.StoredEquipmentList[i];
            }
        }
        #endregion

        #region 分析当前机器的部件顺序，思索是否待会要将两个槽的装备交换一下
        // Slot plan: w1 and w2 hold the slot to install each requested weapon into, 0 meaning it
        // is already mounted and left alone. With left A and right B and a request for B then C, B
        // is found on the right, so realPosW1 is 2 and C is sent to slot 1.
        int w1 = 0;//需要交换并装备的武器，0无需交换 1左槽 2右槽；若序号原本就处在正确的位置，先不管它
        int w2 = 0;//需要交换并装备的武器，0无需交换 1左槽 2右槽；若序号原本就处在正确的位置，先不管它
        int realPosW1 = 0;//武器1匹配生成的序号，0原本就有，装备新位置时不动，1已经装备在左槽，2已经装备在右槽
        bool isTheseSameW1 = false;
        if (PlayerSc.Weapon01)
        {
            isTheseSameW1 = (weapon01ID == PlayerSc.Weapon01.EquipmentID);//以下要生成的位置上已经装备着
        }
        bool isTheseSameW2 = false;
        if (PlayerSc.Weapon02)
        {
            isTheseSameW2 = (weapon01ID == PlayerSc.Weapon02.EquipmentID);
        }

        if (!isTheseSameW1 && !isTheseSameW2)
        {
            //该武器目前没有出现在2个武器槽，即需要特地安装，一定不在左槽，所以
            w1 = 1;
        }
        else if (isTheseSameW1)
        {
            w1 = 0;
            realPosW1 = 1;
        }
        else
        {
            w1 = 0;
            realPosW1 = 2;
        }
        //----
        if (PlayerSc.Weapon01)
        {
            isTheseSameW1 = (weapon02ID == PlayerSc.Weapon01.EquipmentID);//以下要生成的位置上已经装备着
        }
        if (PlayerSc.Weapon02)
        {
            isTheseSameW2 = (weapon02ID == PlayerSc.Weapon02.EquipmentID);
        }
        if (!isTheseSameW1 && !isTheseSameW2)
        {
            //该武器目前没有出现在2个武器槽，即需要特地安装，一定不在左槽，所以

            w2 = 2;//该装备需要安装
            if (realPosW1 == 2)
            {
                //说明上一把武器已经在左槽已经匹配，此次给右槽安装
                w2 = 1;
            }

        }
        else if (isTheseSameW1)
        {
            //说明这把武器现在并不在央求的地方，但需要，且在左槽上，所以
            w2 = 0;
            // The second requested weapon already sits on the left, so a first weapon that still
            // needs installing goes to the right instead.
            if (w1 == 1)
            {
                w1 = 2;
            }
        }
        else
        {
            //说明这把武器现在并不在央求的地方，但需要，且在右槽上，所以
            w2 = 0;
            if (w1 == 2)
            {
                w1 = 1;
            }
        }
        #endregion
        #region 安装护甲、安装引擎
        if (armorID != PlayerSc.ArmorMode.EquipmentID)
        {
            if (curE_Armor == null)
            {
                curE_Armor = GenerateEquipmentByID(armorID);
            }
            else
            {
                //str为被拆下来甩出在外并且存储的装备，如果所需要装备的装备在此次配置中作为还需要用的装备，现场取出数据重新装备
                GetAndRemoveRelBox(armorID);
            }

            GetNewEqiupment(PlayerSc, curE_Armor.gameObject, 0);
        }

        if (engineID != PlayerSc.EngineMode.EquipmentID)
        {
            if (curE_Engine == null)
            {
                curE_Engine = GenerateEquipmentByID(engineID);
            }
            else
            {

                GetAndRemoveRelBox(engineID);
            }
            GetNewEqiupment(PlayerSc, curE_Engine.gameObject, 0);
        }

        #endregion
        #region 安装战术核心，如果当前玩家有核心，传参，否则直接实例化
        // With a core mounted it is swapped only for a different id; without one the requested
        // core is always installed.
        if (PlayerSc.CoreMode)
        {
            if (coreID != PlayerSc.CoreMode.EquipmentID)
            {
                if (curE_Core == null)
                {
                    curE_Core = GenerateEquipmentByID(coreID);
                }
                else
                {
                    GetAndRemoveRelBox(coreID);
                }

                GetNewEqiupment(PlayerSc, curE_Core.gameObject, 0);
            }
        }
        else
        {
            if (curE_Core == null)
            {
                curE_Core = GenerateEquipmentByID(coreID);
            }
            else
            {
                GetAndRemoveRelBox(coreID);
            }

            GetNewEqiupment(PlayerSc, curE_Core.gameObject, 0);
        }
        #endregion
        #region 安装武器
        // Weapons are mounted last, after armor, engine and core, each into the slot picked by the
        // plan.
        if (w1 != 0)
        {
            if (curE_W1 == null)
            {
                curE_W1 = GenerateEquipmentByID(weapon01ID);
            }
            else
            {
                GetAndRemoveRelBox(weapon01ID);
            }

            GetNewEqiupment(PlayerSc, curE_W1.gameObject, w1);
        }
        if (w2 != 0)
        {
            if (curE_W2 == null)
            {
                curE_W2 = GenerateEquipmentByID(weapon02ID);
            }
            else
            {
                GetAndRemoveRelBox(weapon02ID);
            }

            GetNewEqiupment(PlayerSc, curE_W2.gameObject, w2);
        }

        #endregion
    }
    /// <summary>
    /// Replaces all active passive abilities with the given ids, installed in list order.
    /// </summary>
    public void AddTemplatePAbByID(List<int> idList)
    {
        RemoveAllPAbFromFixPool();
        for (int i = 0; i < idList.Count; i++)
        {
            AddTargetPAb(idList[i]);
        }
    }
    /// <summary>
    /// Removes the first lab container whose stored equipment has the id; no match leaves the
    /// inventory unchanged.
    /// </summary>
    public void GetAndRemoveRelBox(int eID)
    {
        int tEIDIndex = 0;
        for (int i = 0; i < MachineLabUI.Instance.CurContainerList.Count; i++)
        {
            tEIDIndex = MachineLabUI.Instance.CurContainerList[i].StoredEquipment.EquipmentID;
            if (eID == tEIDIndex)
            {
                MachineLabUI.Instance.RemoveEBoxFromInventory(MachineLabUI.Instance.CurContainerList[i]);
                break;
            }
        }
    }
    #endregion

    #region 面板UI控制按键方法
    public void QuitTheGame()
    {
        Application.Quit();
    }
    #endregion

    #region 为开发测试添加的一些方法
    public void TestTimeScaleCamShake()
    {
        // Developer check that overlaps two camera shakes with a slow then fast time-scale burst
        // on this object.
        MainCamControl.DoCameraShake(Vector3.right, 50, 0.2f, 4, 0.6f);
        StartCoroutine(ControlTimeScale(gameObject, 0.1f, 0.03f, 1.5f, 0.4f));
        MainCamControl.DoCameraShake(Vector3.one, 40, 0.1f, 4, 0.4f);
    }
    #endregion


}
