using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// The start of the game: the title scene, the loading scene and the main level, built as their scenes hold them.
public class StartTests
{
    static void NewWorld()
    {
        NewScene();
        VIDE_Data.VD.EndDialogue(); // a new game: no talk of a former one goes on (the dialogue plug-in's state is static)
        TutorialManager.HasCompletedTutorial = false; // nor a tutorial done (static too, read from the archive if any)
        FreshDataFolder("MMStartTests");
    }

    // Scene objects are made inactive and woken together by Open, as a scene load does once all is in place.
    static readonly List<GameObject> s_Made = new List<GameObject>();
    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent);
        return go;
    }
    static T Make<T>(string name) where T : Component
    {
        T c = InactiveUI<T>(name);
        s_Made.Add(c.gameObject);
        return c;
    }
    static void Open()
    {
        foreach (GameObject go in s_Made) go.SetActive(true);
        s_Made.Clear();
    }

    // A sound effect or music prefab, as the sound fields hold.
    static GameObject Sound() => Audio<SoundEffectObj>();
    static GameObject Audio<T>() where T : BasicAudioObj
    {
        var se = InactiveUI<T>(typeof(T).Name);
        Wire(se).MyAS = se.gameObject.AddComponent<AudioSource>();
        se.MyAS.clip = new AudioClip { length = 0.5f };
        return se.gameObject;
    }

    // As the inspector does: each empty reference gets an object of its own (the game's own parts filled in turn),
    // a manager the scene holds once is the one already made, and lists start empty. World objects (BasicObj:
    // gear, avatars, gizmos) come from the pools while playing: they are left empty unless a test places them.
    static T Wire<T>(T c, int depth = 6, params string[] skip) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                     .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !skip.Contains(f.Name)))
        {
            Type t = f.FieldType;
            object value = f.GetValue(c);
            if (value is UnityEngine.Object o ? o : value != null) continue;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(t)); continue; }
            if (t.IsArray && t.GetArrayRank() == 1) { f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0)); continue; }
            if (f.IsDefined(typeof(HideInInspector)) || t.IsAbstract || typeof(BasicObj).IsAssignableFrom(t)) continue;
            FieldInfo single = t.GetFields(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(s => s.FieldType == t);
            bool game = t.Assembly == typeof(MetalMindGameManager).Assembly;
            if (single != null) f.SetValue(c, UnityEngine.Object.FindObjectOfType(t, true));
            else if (t == typeof(GameObject) && f.Name.StartsWith("BGM_")) f.SetValue(c, Audio<MusicObj>());
            else if (t == typeof(GameObject) && (f.Name.StartsWith("SE_") || f.Name.EndsWith("SEPre") || f.Name.Contains("SFX"))) f.SetValue(c, Sound());
            else if (t == typeof(GameObject)) f.SetValue(c, Child(f.Name, c.transform));
            else if (t == typeof(Transform) || t == typeof(RectTransform)) f.SetValue(c, Child(f.Name, c.transform).transform);
            else if (typeof(Component).IsAssignableFrom(t) && (!game || depth > 0))
            {
                Component part = Child(c.name + f.Name, c.transform).AddComponent(t);
                if (game) Wire(part, depth - 1);
                f.SetValue(c, part);
            }
        }
        return c;
    }

    // The settings menu of the title page and of the pause menu.
    static SettingMenu SettingPage()
    {
        var option = Make<SettingMenu>("Option");
        option.SubPage_GraphSettingRoot = Wire(Make<GraphSetting>("Graph"));
        return Wire(option);
    }

    static void BuildTitleScene()
    {
        Make<UITextManager>("UITextManager");
        SettingMenu option = SettingPage();
        var title = Make<TitleInterfaceMng>("Title");
        title.OptionInterface = option;
        Wire(title);
        Open();
    }

    static T Part<T>(Component owner, string name) where T : Component => Wire(Child(name, owner.transform).AddComponent<T>());

    // An equipment prefab as LootManager finds it under Resources/Equipment/InUse: its data come from its ID's rows.
    static T Gear<T>(int id) where T : Equipment
    {
        T gear = InactiveUI<T>("Gear" + id);
        gear.EquipmentID = id;
        Wire(gear, 6, "IndiePartObj");
        gear.MySprite.AddComponent<SpriteRenderer>();
        gear.MySprite.AddComponent<SpriteCustomRender>();
        gear.MySprite.AddComponent<BodyEquipAnimEvent>();
        gear.EquipmentAnim = gear.MySprite.AddComponent<Animator>();
        return gear;
    }

    static Weapon.BasicWeapon Gun(int id)
    {
        var gun = Gear<Weapon.BasicWeapon>(id);
        gun.DefFirePosition.gameObject.AddComponent<FirePositionDetect>();
        gun.MySprite.AddComponent<WeaponAnimEvent>();
        return gun;
    }

    // A transport machine, with its animators' event receiver.
    static TransportMachine Transporter(Component owner, string name)
    {
        var tpm = Part<TransportMachine>(owner, name);
        tpm.PillarPart.AddComponent<BasicObj>();
        tpm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
        tpm.BottomAnim.gameObject.AddComponent<TPMachineAnimEvent>();
        return tpm;
    }

    // The main level: its managers and UI, the born place and player prefabs, the origin armour and engine.
    static void BuildMainLevel()
    {
        Make<UITextManager>("UITextManager");
        var gm = Make<MetalMindGameManager>("GM");
        Make<SceneCurtainCtrl>("Curtain");
        var ui = Make<UIManager>("UI");
        var lab = Make<MachineLabUI>("MachineLab");
        Make<MMArchiveManager>("Archive");
        var born = Wire(InactiveUI<BornPlace>("BornPlacePre"));
        born.MyTPM01 = Transporter(born, "TPM01");
        born.MyTPM02 = Transporter(born, "TPM02");
        var bornMng = Make<BornPlaceManager>("BornPlace");
        bornMng.BornPlacePrefab = born.gameObject;
        bornMng.BornPlaceTrans = Child("BornPlaceTrans", bornMng.transform).transform;
        bornMng.BornPlaceTrans.position = new Vector3(40f, 12f, 0f);
        born.PlayerBornTrans = Child("PlayerBorn", born.transform).transform;
        born.PlayerBornTrans.localPosition = new Vector3(2f, -3f, 0f);
        Make<IconManager>("Icons");
        Make<BuffPrefabBase>("Buffs").PlayerDotPrefab = InactiveUI<DurationBuff>("PlayerDot").gameObject;
        Make<ColorDef>("Colors");
        var loot = Make<LootManager>("Loot");
        loot.AllEqPrefabList.AddRange(new Equipment[] { Gear<BasicArmor>(20000), Gear<BasicEngine>(30000), Gun(10102), Gun(10103), Gun(10301) }.Select(e => e.gameObject));
        Make<TechUpgradeManager>("Tech");
        Make<BattleInfoShowMng>("BattleInfo");
        Make<CurrencyMng>("Currency");
        Make<MMDungeonGenerator>("Dungeon");
        Make<DialogueUIManager>("Dialogue");
        Make<TutorialManager>("Tutorial");
        Make<MainPauseMenu>("Pause").Second_SettingPage = SettingPage();
        var cam = Make<CameraController>("MainCamera");
        cam.gameObject.AddComponent<Camera>();
        cam.gameObject.tag = "MainCamera";
        gm.MainCamera = cam.gameObject;
        var player = InactiveUI<Player>("PlayerFrame");
        player.gameObject.AddComponent<Rigidbody>();
        Wire(player);
        player.MyRadar.SearchCollider = player.MyRadar.SearchCollider.gameObject.AddComponent<SphereCollider>();
        foreach (string n in new[] { "BuffGroup", "AbilityInstGroup", "EquipmentLocPAbGroup" }) Child(n, player.transform);
        player.LogicCollider.AddComponent<AvaSelfCollDetecter>();
        player.BasePoint.gameObject.AddComponent<AvaSelfCollDetecter>();
        player.LogicCollider.AddComponent<BoxCollider>();
        player.LogicCollider.layer = 10;
        player.BaseSprite.gameObject.AddComponent<Animator>();
        gm.PlayerTransportEffect = Wire(InactiveUI<EffectAnimObj>("TransportEffect")).gameObject;
        player.DeathEffect01 = player.DeathEffect02 = Wire(InactiveUI<EffectAnimObj>("DeathBoom")).gameObject;
        gm.PlayerRobotFrame = player.gameObject;
        foreach (GameObject go in s_Made.ToArray())
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Wire(mb, 6, "EnemyPool", "EnermyProjectilePool", "EffectPool", "GizmosPool");
        // The machine lab's fixed contents: its property headers, the first box of each list and the five equipped slots.
        var gearBox = Wire(InactiveUI<EquipmentSelectBoxUI>("EquipmentBox"));
        gearBox.EImage = Part<Image>(gearBox, "Icon"); // held by the prefab, though hidden in the inspector
        lab.ESelectBoxUIPre = gearBox.gameObject;
        ScanPropInfoManager scan = lab.ScanInfoManager;
        for (int i = 0; i < 19; i++) scan.PropertiesHeader.Add(Part<Text>(scan, "Header" + i));
        foreach (Transform node in new[] { scan.FixedPAbParentNode, scan.RandomPAbParentNode, scan.ChipParentNode }) Part<ImageTextBox>(node, "Box");
        for (int i = 0; i < 5; i++) Part<EquippedGearBox>(lab.EquippedEBoxParent, "Slot" + i);
        foreach (GameObject bar in new[] { lab.CarryWeightBar, lab.ShieldBar, lab.StructBar, lab.ElectricityBar }) Part<Image>(bar.transform, "FrontBar");
        Part<Text>(lab.CarryWeightBar.transform, "ContentText");
        Wire(ui.ShieldActPanel.AddComponent<ShieldActionManager>());
        Wire(loot.LootInfoMng.GoodsPanel.AddComponent<GoodsSellPanel>());
        lab.TalentPoolManager.TotalTagManager.TagButtonList.Add(Part<BasicTagButton>(lab.TalentPoolManager.TotalTagManager, "Tag"));
        loot.LootInfoMng.EUnlockPanel.gameObject.SetActive(false); // opened later, by its NPC
        // the little map: its room prefab with a link each way, the mini map's roads and nearby rooms (up, down, left, right)
        var lmRoom = Wire(InactiveUI<LittleMapRoom>("LMRoom"));
        for (int i = 0; i < 4; i++)
        {
            Child("Link" + i, lmRoom.LinkObjParent);
            ui.LMapManager.MiniMapRoadList.Add(Part<Image>(ui.LMapManager, "Road" + i));
            ui.LMapManager.MiniMapNearbyRoomList.Add(Part<Image>(ui.LMapManager, "Nearby" + i));
        }
        ui.LMapManager.GenerLMRoom = lmRoom.gameObject;
        Open();
    }

    // The game starts in the title scene with what lives across scenes (DontDestroyOnLoad); the scenes of the build.
    static void StartGame()
    {
        Wire(Make<TotalMMManager>("TotalMM"));
        Wire(Make<SettingRecordMng>("Settings"));
        Wire(Make<VirtualCursorManager>("VCursor"));
        Wire(Make<AudioManager>("Audio"));
        Open();
        SceneManager.RegisterScene("TitleScene", BuildTitleScene);
        SceneManager.RegisterScene("LoadingScene", () => { Make<LoadingScene>("Loading"); Open(); });
        SceneManager.RegisterScene("MainLevel", BuildMainLevel);
        SceneManager.LoadScene("TitleScene");
        UnityHost.Run(10);
    }

    static void Save(string folder, string file, object data)
    {
        IOHelper.CreateDirectory(Application.persistentDataPath + folder);
        IOHelper.SetData(Application.persistentDataPath + folder + file, data);
    }

    // The main level, entered from the title with settings saved before (in English), played until the player stands in it.
    static void PlayMainLevel()
    {
        var settings = new MMArchiveData.GameSettingData();
        settings.UpdateGameSettingData(new SettingRecordMng.SettingDataStruct { LanguageIndex = 1, TotalVolume = 1f, MusicVolume = 1f, SEVolume = 1f });
        Save("/GameSetting", "/MMGameSetting.sav", settings);
        StartGame();
        SceneManager.LoadScene("MainLevel");
        UnityHost.Run(300);
        NoErrors();
    }

    [Fact]
    public void StartButtonLeadsThroughTheLoadingSceneToTheMainLevel()
    {
        NewWorld();
        StartGame();
        TitleInterfaceMng.TitleInfMngIns.StartGame();
        UnityHost.Run(1);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal(TotalMMManager.GameBaseScene.LoadingScene, TotalMMManager.TotalMMMng.CurBaseScene);

        UnityHost.Run(3);
        Assert.Equal("MainLevel", SceneManager.GetActiveScene().name);
        Assert.Equal(TotalMMManager.GameBaseScene.MainLevel, TotalMMManager.TotalMMMng.CurBaseScene);
        NoErrors();
    }

    [Fact]
    public void MainLevelStartReadsTheTablesAndTheArchiveAndPlacesThePlayerAtTheBornPlace()
    {
        NewWorld();
        var archive = new MMArchiveData.MMArchive();
        archive.UpdateArchive(new MMArchiveManager.ArchiveDataStruct
        {
            IsFirstTimeToEnterGame = true, SynMetalNum = 120, CurUnlockedEquipmentIDList = new List<int> { 12302, 10301, 99999 }, AllUnlockedTalentIDList = new List<int>(),
        });
        Save("/Save", "/MMArchive.sav", archive);
        PlayMainLevel();

        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Player player = MetalMindGameManager.PlayerSc;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.AtBornPlace), (gm.GameState, gm.GamePart));
        Assert.Equal(BornPlaceManager.BornPlaceMIns.BornTrans.position, player.transform.position);
        // the armour's values come from its rows of the equipment tables, its name in the language of the settings
        Assert.Equal((20000, 40, 100, "Origin Armor"), (player.ArmorMode.EquipmentID, player.ArmorMode.OriMaxShieldValue, player.ArmorMode.OriMaxStructValue, player.ArmorMode.EquipmentName));
        // the archive's values: of its unlocked gear, only what the table knows and has locked at first; the first entry is saved as done
        Assert.Equal(120, CurrencyMng.CurrencyMngIns.SynMetalNum);
        Assert.Equal(new List<int> { 12302 }, LootManager.LootMngIns.CurUnlockedEIDList);
        var saved = (MMArchiveData.MMArchive)IOHelper.GetData(Application.persistentDataPath + "/Save/MMArchive.sav", typeof(MMArchiveData.MMArchive));
        Assert.False(saved.IsFirstTimeToEnterGame);
    }

    [Fact]
    public void EscapePausesTheMainLevelAndEscapeAgainResumesIt()
    {
        NewWorld();
        PlayMainLevel();
        Press(KeyCode.Escape);
        Assert.Equal((0f, UIManager.TotalModuleOfUI.System), (Time.timeScale, UIManager.UIMInstance.CurUITotalModule));
        Assert.True(MainPauseMenu.InsMenu.PrimaryMenuRoot.activeSelf);

        Press(KeyCode.Escape);
        Assert.Equal((1f, UIManager.TotalModuleOfUI.Null), (Time.timeScale, UIManager.UIMInstance.CurUITotalModule));
        Assert.False(MainPauseMenu.InsMenu.PrimaryMenuRoot.activeSelf);
        NoErrors();
    }

    // A room prefab, the rest as the inspector fills it.
    static GameObject Room<T>(DungeonRoom.ClassOfRoom roomClass) where T : DungeonRoom =>
        Wire(RoomPrefab<T>(typeof(T).Name, roomClass).GetComponent<T>(), 2).gameObject;

    static GameObject RoadUnit(Vector3 toward)
    {
        var unit = Wire(InactiveUI<RoadUnit>("RoadUnit"));
        unit.AnchorPos.localPosition = toward * 4f;
        return unit.gameObject;
    }

    static void Roads(MMDungeonGenerator gen)
    {
        (gen.HorRoadGroupPre, gen.VerRoadGroupPre) = (Wire(InactiveUI<RoadGroup>("HorRoad")).gameObject, Wire(InactiveUI<RoadGroup>("VerRoad")).gameObject);
        (gen.HorRoadUnitPre, gen.VerRoadUnitPre) = (RoadUnit(Vector3.right), RoadUnit(Vector3.up));
    }

    // The first level as the dungeon generator's inspector holds it: the origin room with its landing cabin,
    // one normal room, the boss room and the end room; the doors the rooms load.
    static void FirstLevel()
    {
        Doors();
        var level = Wire(InactiveUI<PropertyForPlacingRoom>("Level1"));
        level.NormalRoomPreNumInfo.Add(new PropertyForPlacingRoom.DunRoomNumInfo { RoomCount = 1 });
        level.BossRoomPreList.Add(Room<BasicBossRoom>(DungeonRoom.ClassOfRoom.BossRoom));
        level.EndRoomPrefab = Room<EndRoom>(DungeonRoom.ClassOfRoom.EndRoom);
        var npc = level.EndRoomPrefab.GetComponent<EndRoom>().RelNPC = Part<BasicNPC>(level.EndRoomPrefab.transform, "NPC");
        npc.InteractAreaSprite.AddComponent<SpriteCustomRender>();
        (level.MainPath1Length, level.NormalRoomTargetNum) = (2, 1);
        MMDungeonGenerator gen = MMDungeonGenerator.MMDGIns;
        gen.LevelPropList.Add(level);
        Roads(gen);
        GameObject normal = Room<NormalDungRoom>(DungeonRoom.ClassOfRoom.Normal); // one wave of one enemy (row 1001)
        var wave = Part<RoomActions.SpawnSpecificWaveEnemy>(normal.transform, "Wave");
        Child("SpawnPoint", wave.transform);
        wave.BaseWaveEnemyInfoList.Add(new RoomActions.SpawnSpecificWaveEnemy.SpawnEnemyInfo { IfFixedEnemyPrefab = true, EnemyID = 1001 });
        normal.GetComponent<DungeonRoom>().SpawnSpecWaveEActList.Add(wave);
        gen.NormalRoomPreGroupList.Add(new MMDungeonGenerator.RoomPreGroup { RoomPreList = { normal } });
        gen.EnemySpawnEffectPre = Wire(InactiveUI<EnemySpawnEffect>("SpawnEffect")).gameObject;
        gen.MerchantRoomPrefab = null; // no merchant on this level
        gen.OriginRoomPrefab = Room<OriginDungRoom>(DungeonRoom.ClassOfRoom.Origin);
        var origin = gen.OriginRoomPrefab.GetComponent<OriginDungRoom>();
        origin.PlayerCabin = Part<OriRoomCabin>(origin, "Cabin");
        origin.PlayerCabin.MyOriRoom = origin;
        origin.PoorRobot.AddComponent<OriRoomPoorRobAnimEvent>().MyOriRoom = origin;
        origin.Mlm = Part<MachineLabMachine>(origin, "MachineLab");
        origin.Mlm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
    }

    // From the born place the rocket launches (its animation ends: the host's event), and the player lands in the first level.
    static void LaunchIntoTheDungeon()
    {
        FirstLevel();
        BornPlace born = BornPlaceManager.BornPlaceMIns.TheBornPlace;
        born.LaunchRocketAndEnterDungeon();
        Assert.True(born.RocketDoorAnim.GetBool("Launch"));
        born.OnCompleteLaunchAnim();
        UnityHost.Run(200);
        OriginDungRoom origin = MMDungeonGenerator.MMDGIns.OriginDungRoom;
        Assert.True(origin.PoorRobot.activeSelf);
        origin.PoorRobot.GetComponent<OriRoomPoorRobAnimEvent>().StartOriRoomCabinShow(); // the robot's animation event calls the cabin
        UnityHost.Run(20);
        origin.PlayerCabin.SpawnLandEffect(); // the cabin's landing animation event
        UnityHost.Run(200);
        NoErrors();
    }

    // The tutorial level as the generator's inspector holds it: its five rooms in a row from (0,0), each with a place
    // for Hank to stand and a transport machine; Hank's prefab is the tutorial manager's.
    static void TutorialLevel()
    {
        Doors();
        Roads(MMDungeonGenerator.MMDGIns);
        T Place<T>() where T : BasicTutorialRoom
        {
            var room = Room<T>(DungeonRoom.ClassOfRoom.TutorialRoom).GetComponent<T>();
            room.TutoNPCStandPosList.Add(Child("HankStand", room.transform).transform);
            room.MyTPM = Transporter(room, "TPM");
            MMDungeonGenerator.MMDGIns.TutorialRoomInfoList.Add(new MMDungeonGenerator.TutorialRoomInfo { RoomPrefab = room.gameObject, Coordinate = new Vector2Int(MMDungeonGenerator.MMDGIns.TutorialRoomInfoList.Count, 0) });
            return room;
        }
        var pre = Place<TutorialPreRoom>();
        pre.ExitArea = Part<LevelEntranceTriggerArea>(pre, "ExitArea");
        pre.ExitArea.InteractAreaSprite.AddComponent<SpriteCustomRender>();
        pre.PlayerStopPos.localPosition = new Vector3(3f, 0f, 0f); // the player walks in from its entry
        pre.TutorialGuideBrickList.Add(Wire(Child("GuideBrick", pre.transform).AddComponent<EffectAnimObj>())); // to the warehouse
        Place<TutorialWareHouse>();
        var lab = Place<TutorialLabRoom>();
        lab.Mlm = Part<MachineLabMachine>(lab, "MachineLab");
        lab.Mlm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
        lab.IfClearedAtBegin = true; // no fight there: it closes its doors itself when the tutorial needs it
        Place<TutorialRangeRoom>(); Place<TutorialTrapRoom>();
        var hank = Wire(InactiveUI<TutorialNPC>("Hank"));
        hank.InteractAreaSprite.AddComponent<SpriteCustomRender>();
        TutorialManager.TutorialMngIns.TutorialNPCPrefab = hank.gameObject;
    }

    // From the main level into the tutorial: the player walks in and Hank greets him (node 0); his node 10 is said in the lab.
    static TutorialManager EnterTutorial()
    {
        NewWorld();
        PlayMainLevel();
        TutorialLevel();
        TutorialManager tutorial = TutorialManager.TutorialMngIns;
        tutorial.EnterToTutorialLevel();
        UnityHost.Run(60); // Hank is made with the rooms: what he says comes with him
        var talk = Enumerable.Range(0, 22).Select(i => new VIDE_Data.VD.NodeData { comments = new[] { i == 0 ? "Wake up, pilot." : "Node " + i } }).ToList();
        VIDE_Data.VD.Dialogues[tutorial.TutorialRob.MyDialogue] = talk;
        UnityHost.Run(400);
        NoErrors();
        return tutorial;
    }

    [Fact]
    public void EnteringTheTutorialBuildsItsRoomsAndMapAndThePlayerWalksInToHanksGreeting()
    {
        TutorialManager tutorial = EnterTutorial();
        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Player player = MetalMindGameManager.PlayerSc;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.InTutorial), (gm.GameState, gm.GamePart));
        Assert.Same(tutorial.MyPreRoom, player.RelativeDungRoom);
        Assert.Equal(tutorial.MyPreRoom.PlayerStopPos.position, player.transform.position);
        Assert.Equal("Wake up, pilot.", DialogueUIManager.DialogueMng.NPCContainer.Comment.text);
        tutorial.TutorialRob.StopMyDialogue();
        Assert.Null(BornPlaceManager.BornPlaceMIns.TheBornPlace);
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<LittleMapRoom>().Length); // the little map of its five rooms
    }

    [Fact]
    public void AfterTheFirstFightTheLittleMapsTransferTakesThePlayerToTheLabsTransporterAndHankTalksOfArmourAndCore()
    {
        TutorialManager tutorial = EnterTutorial();
        Player player = MetalMindGameManager.PlayerSc;
        TutorialLabRoom lab = tutorial.MyLabRoom;
        tutorial.TutorialRob.StopMyDialogue();
        tutorial.LetPlayerGoOn(); // the greeting is over
        // the first fight won in the range room (every room seen): the phase of armour and core, the transport machines lit
        tutorial.TutorialPhase = TutorialManager.PhaseOfTutorial.MLab_AC;
        var rooms = new DungeonRoom[] { tutorial.MyPreRoom, tutorial.MyWareHouse, lab, tutorial.MyRangeRoom };
        foreach (DungeonRoom room in rooms) MMDungeonGenerator.MMDGIns.RecordDiscoveredRoom(room);
        tutorial.MyRangeRoom.ClearRoomFunctionally();
        foreach (DungeonRoom room in rooms) room.MyTPM.BottomAnim.GetComponent<TPMachineAnimEvent>().EnterIdleState(); // opening animations end
        LittleMapRoom onMap = UnityEngine.Object.FindObjectsOfType<LittleMapRoom>().Single(m => m.RelativeDungRoom == lab);
        onMap.MyLMTransfer.Button_OnClick();
        UnityHost.Run(150);
        NoErrors();
        Vector3 arrival = lab.MyTPM.TransportTrans.position;
        Assert.Same(lab, player.RelativeDungRoom);
        Assert.Equal(new Vector3(arrival.x, arrival.y, 0f), player.transform.position);
        Assert.Equal(TransportMachine.StateOfTP.Approaching, lab.MyTPM.TPState);
        Assert.True(tutorial.HasTransportToLab);
        Assert.Equal("Node 10", DialogueUIManager.DialogueMng.NPCContainer.Comment.text);
        Assert.Equal(21, tutorial.TutorialRob.MyDialogue.overrideStartNode); // what he says after, when spoken to
    }

    [Fact]
    public void TheRocketTakesThePlayerFromTheBornPlaceIntoTheFirstLevelsOriginRoomWithTheRookieGuns()
    {
        NewWorld();
        PlayMainLevel();
        LaunchIntoTheDungeon();
        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Player player = MetalMindGameManager.PlayerSc;
        OriginDungRoom origin = MMDungeonGenerator.MMDGIns.OriginDungRoom;
        Assert.Equal((1, MetalMindGameManager.PartOfGame.InDungeon, MetalMindGameManager.ActionModeOfGame.FightMode), (MMDungeonGenerator.MMDGIns.CurLevelIndex, gm.GamePart, gm.GameActionMode));
        Assert.Equal(origin.PlayerCabin.PlayerBornTrans.position, player.transform.position);
        Assert.Equal((10102, 10103), (player.Weapon01.EquipmentID, player.Weapon02.EquipmentID));
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        Assert.Null(BornPlaceManager.BornPlaceMIns.TheBornPlace);
        Assert.Same(origin, player.RelativeDungRoom);
    }

    [Fact]
    public void APlayerWhoAlreadyCarriesAGunLaunchesWithItAndGetsNoRookieGuns()
    {
        NewWorld();
        PlayMainLevel();
        var gun = MetalMindGameManager.GMInstance.GenerateEquipmentByID(10301).GetComponent<Weapon.BasicWeapon>();
        gun.GetMyOwner(MetalMindGameManager.GMInstance.PlayerObj);
        gun.BeEquippedByMechanical(1);
        LaunchIntoTheDungeon();
        Player player = MetalMindGameManager.PlayerSc;
        Assert.Equal(10301, player.Weapon01.EquipmentID);
        Assert.Null(player.Weapon02);
    }

    [Fact]
    public void ADeadlyHitInTheDungeonEndsTheRunBackAtTheBornPlaceAndSavesWhatIsLeft()
    {
        NewWorld();
        var archive = new MMArchiveData.MMArchive();
        archive.UpdateArchive(new MMArchiveManager.ArchiveDataStruct { SynMetalNum = 120, CurUnlockedEquipmentIDList = new List<int>(), AllUnlockedTalentIDList = new List<int>() });
        Save("/Save", "/MMArchive.sav", archive);
        PlayMainLevel();
        LaunchIntoTheDungeon();
        Player player = MetalMindGameManager.PlayerSc;
        player.GetHittedJudgement(player, BasicAvatar.TypeOfDmgOrHeal.OnlyStruct, 1000, Vector3.zero, false);
        Assert.Equal(MetalMindGameManager.GameTotalState.OnPause, MetalMindGameManager.GMInstance.GameState);
        SceneCurtainCtrl curtain = SceneCurtainCtrl.CurtainCtrlIns;
        foreach (UIEffectObj effect in new[] { curtain.UIEffect_PDeathBoomLine, curtain.UIEffect_PDeathFinalBoom, curtain.UIEffect_PlayerUpload })
        {
            UnityHost.Run(200);
            Assert.True(effect.gameObject.activeSelf);
            effect.MyAnimEvent.OnEffectAnimEnd(); // the death screens' animations end, one after the other
        }
        UnityHost.Run(500);
        NoErrors();

        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.AtBornPlace), (gm.GameState, gm.GamePart));
        Assert.Equal(BornPlaceManager.BornPlaceMIns.BornTrans.position, player.transform.position);
        Assert.Null(player.Weapon01);
        Assert.Null(MMDungeonGenerator.MMDGIns.OriginDungRoom);
        // back at the born place the archive is saved: the metal is lost with the run
        var saved = (MMArchiveData.MMArchive)IOHelper.GetData(Application.persistentDataPath + "/Save/MMArchive.sav", typeof(MMArchiveData.MMArchive));
        Assert.Equal(0, saved.SynMetalNum);
    }

    [Fact]
    public void TheLittleMapMarksTheRoomThePlayerIsInAndDiscoversTheNextWhenHeWalksThroughTheDoor()
    {
        NewWorld();
        PlayMainLevel();
        LaunchIntoTheDungeon();
        MMDungeonGenerator gen = MMDungeonGenerator.MMDGIns;
        Player player = MetalMindGameManager.PlayerSc;
        OriginDungRoom origin = gen.OriginDungRoom;
        DungeonRoom next = origin.LinkedDungRoomArray.Single(r => r != null);
        LittleMapRoom OnMap(DungeonRoom room) => UnityEngine.Object.FindObjectsOfType<LittleMapRoom>().Single(m => m.RelativeDungRoom == room);
        Assert.Equal((LittleMapRoom.StateOfRoom.PlayerInside, LittleMapRoom.StateOfRoom.UnExplored), (OnMap(origin).RoomState, OnMap(next).RoomState));
        Assert.Equal(new DungeonRoom[] { origin }, gen.DiscoveredRoomList);

        RoomNewArea door = origin.ActivedNewAreaList.Single();
        door.ExitTriggerArea.gameObject.BroadcastMessage("OnTriggerEnter", player.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        UnityHost.Run(100);
        NoErrors();
        Assert.Same(next, player.RelativeDungRoom);
        Assert.Equal(door.LinkedPos.position, player.transform.position);
        Assert.Equal((LittleMapRoom.StateOfRoom.Normal, LittleMapRoom.StateOfRoom.PlayerInside), (OnMap(origin).RoomState, OnMap(next).RoomState));
        Assert.Equal(new DungeonRoom[] { origin, next }, gen.DiscoveredRoomList);
    }
}
