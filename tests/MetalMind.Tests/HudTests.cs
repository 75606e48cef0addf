using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VIDE_Data;
using MetalMindStart;
using Xunit;
using static SceneKit;

// The menus and the HUD of the main level, run from the game's start: the settings, the pause menu and its help book,
// the dialogue, the map, the announcements; and the tutorial (its tests kept with their set-ups until it is rewritten).
public class HudTests
{
    [Fact]
    public void SettingsChangedOnTheTitleAreSavedOnLeavingAndReadByTheMainLevelWhosePauseMenuHidesTheEnemysBarAndMark()
    {
        NewGame();
        Game.Start();
        Wait(5); // the title, with no settings saved yet: the defaults, at full volume
        TitleInterfaceMng title = TitleInterfaceMng.TitleInfMngIns;
        Click("OptionButton");
        Click("Btn_SoundSetting");
        HoldClick("TotalVolButton_Low", 1f); // 30% a second
        Assert.Equal("70%", title.OptionInterface.SubPage_SoundSettingRoot.TotalVolValueTex.text);
        Click("Btn_Back");
        Click("Btn_GameSetting");
        Click("LanguageSelector");
        Click("中文");
        Assert.Equal(("开始游戏", "游戏设置"), (title.StartButton.RelText.text, title.OptionInterface.Btn_GameSetting.RelText.text));
        Click("ToggleBattleInfor");
        Click("Btn_Back");
        Click("Btn_SubPageBack"); // leaving the option page saves the settings
        Assert.False(title.OptionInterface.gameObject.activeSelf);

        Click("StartButton");
        Wait(5); // the main level reads them
        SettingMenu menu = MainPauseMenu.InsMenu.Second_SettingPage;
        Assert.Equal("70%", menu.SubPage_SoundSettingRoot.TotalVolValueTex.text);
        Assert.Equal(0.7f, AudioManager.AudioMngIns.FinalBGMVol, 2);
        Assert.Equal(TotalMMManager.LanguageOfGame.Chinese, TotalMMManager.TotalMMMng.GameLanguage);
        Assert.False(menu.SubPage_GameSettingRoot.ToggleBattleInfor.isOn);

        // the first fight of the dungeon: the enemy's HP bar and its mark at the screen's edge (out of view) show; a hit
        // shows no number (battle info off)
        EnterDungeon();
        WalkInto(MMDungeonGenerator.MMDGIns.OriginDungRoom.ActivedNewAreaList.First(door => door.LinkedRoom is NormalDungRoom).ExitTriggerArea);
        Wait(1f);
        foreach (EnemySpawnEffect effect in UnityEngine.Object.FindObjectsOfType<EnemySpawnEffect>()) effect.NoneParaFun01(); // its clip's event
        Wait(1f);
        var enemy = (Enemy)MetalMindGameManager.PlayerSc.RelativeDungRoom.CurRoomAliveEnemyList.Single();
        Assert.True(enemy.MyHPBar && enemy.MyPosTip);
        Weapon.BasicWeapon gun = MetalMindGameManager.PlayerSc.CurrentWeapon;
        Press(KeyCode.Mouse0);
        gun.MySprite.GetComponent<WeaponAnimEvent>().ExecuteFireAct(); // the fire clip's event launches the bullet
        ((AbActWeaponLaunchPro)gun.MyFireAb.CurrentFireAct).SpawnedPro.OnTriggerEnter(enemy.LogicCollider.GetComponent<Collider>());
        Assert.True(enemy.ShieldValue + enemy.StructValue < enemy.MaxShieldValue + enemy.MaxStructValue);
        Assert.Null(BattleInfoShowMng.BIMInstance.BattleTextParent.GetComponentInChildren<BattleInfoText>());
        // the pause menu's settings turn the bar and the mark off
        Press(KeyCode.Escape);
        Click("SettingButton");
        Click("Btn_GameSetting");
        Click("ToggleEnemyHP");
        Click("ToggleEnemyPos");
        Assert.False(enemy.MyHPBar || enemy.MyPosTip);
        NoErrors();
    }

    [Fact]
    public void ThePauseMenusHelpOpensTheHelpBookAtItsFirstPageAndItsTagsTurnThePagesTillEscapeClosesIt()
    {
        NewGame();
        PlayMainLevel();
        UIManager ui = UIManager.UIMInstance;
        TutorialBookMng book = ui.TutorBookMng;
        Press(KeyCode.Escape);
        Click("HelpButton");
        Assert.True(book.MainPart.activeSelf);
        Assert.False(MainPauseMenu.InsMenu.PrimaryMenuRoot.activeSelf);
        Assert.Equal((UIManager.TotalModuleOfUI.TutorialBook, 0f), (ui.CurUITotalModule, Time.timeScale));
        bool[] Pages() => book.MyTagList.Select(tag => tag.RelativeContentPanel.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Pages());
        Click("TutTag_Armor");
        Assert.Equal(new[] { false, true, false, false, false, false, false }, Pages());

        Press(KeyCode.Escape);
        Assert.False(book.MainPart.activeSelf);
        Assert.Equal((UIManager.TotalModuleOfUI.Null, 1f), (ui.CurUITotalModule, Time.timeScale));
        NoErrors();
    }

    [Fact]
    public void TheOriginRoomsRobotTalksAndShowsTheCommunityBoardOnlyOnTheAnswerThatAsksThenHandsTheControlsBack()
    {
        NewGame();
        PlayMainLevel();
        EnterDungeon();
        Player player = MetalMindGameManager.PlayerSc;
        DialogueUIManager dialogue = DialogueUIManager.DialogueMng;
        AnnouncementBoardMng board = UIManager.UIMInstance.AnnBoardMng;
        WalkInto(UnityEngine.Object.FindObjectsOfType<EATestRobot>().Single());
        void TalkToTheAnswers()
        {
            Press(KeyCode.E);
            Assert.True(dialogue.DialogueBoxRoot.activeSelf);
            Assert.Equal(("Hello, pilot.", "EA Robot"), (dialogue.NPCContainer.Comment.text, dialogue.NPCContainer.TalkerName.text));
            Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState);
            Press(KeyCode.E);
            Assert.False(dialogue.NPCContainer.gameObject.activeSelf);
            Assert.Equal(new[] { "Where do the pilots meet?", "Bye." }, dialogue.ChoiceBoxList.Where(box => box.gameObject.activeSelf).Select(box => box.RelText.text));
        }

        TalkToTheAnswers();
        Click("Choice1");
        Assert.False(dialogue.DialogueBoxRoot.activeSelf || board.MainPart.activeSelf);
        Wait(0.5f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);

        TalkToTheAnswers();
        Click("Choice0");
        Assert.Equal("Here are our links.", dialogue.NPCContainer.Comment.text);
        Assert.True(board.MainPart.activeSelf && board.Btn_Discord.gameObject.activeSelf);
        Press(KeyCode.E);
        Assert.False(dialogue.DialogueBoxRoot.activeSelf);
        Wait(0.5f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        Press(KeyCode.Escape); // the board closes
        Assert.False(board.MainPart.activeSelf);
        Assert.Equal(UIManager.TotalModuleOfUI.Null, UIManager.UIMInstance.CurUITotalModule);
        NoErrors();
    }

    [Fact]
    public void TabOpensTheMapInTheDungeonOnlyWhoseTagsTurnToTheOverviewAndBackAndEscapeClosesIt()
    {
        NewGame();
        PlayMainLevel();
        UIManager ui = UIManager.UIMInstance;
        LittleMapManager map = ui.LMapManager;
        Press(KeyCode.Tab); // no map at the born place
        Assert.False(map.MapScroll.gameObject.activeSelf);
        EnterDungeon();
        Player player = MetalMindGameManager.PlayerSc;
        Press(KeyCode.Tab);
        Assert.True(map.MapScroll.gameObject.activeSelf && map.MapTagButtonManager.gameObject.activeSelf);
        Assert.Equal((UIManager.TotalModuleOfUI.MapScroll, Player.PlayerTotalActPermit.BanAll), (ui.CurUITotalModule, player.PlayerTotalActPermitState));
        Click("MapTag_Overview");
        Assert.Equal((LittleMapManager.ModuleOfLMapInterface.Inventory, false, true), (map.LMapModule, map.MapScroll.gameObject.activeSelf, map.AdditionBackground.activeSelf));
        Click("MapTag_Map");
        Assert.Equal((LittleMapManager.ModuleOfLMapInterface.LittleMap, true, false), (map.LMapModule, map.MapScroll.gameObject.activeSelf, map.AdditionBackground.activeSelf));

        Press(KeyCode.Escape);
        Assert.False(map.MapScroll.gameObject.activeSelf);
        Assert.Equal((UIManager.TotalModuleOfUI.Null, Player.PlayerTotalActPermit.Free), (ui.CurUITotalModule, player.PlayerTotalActPermitState));
        NoErrors();
    }

    [Fact]
    public void YShowsAnAnnouncementThreeAtMostTheOldestGivingWayAndEachGoesAfterItsLifetime()
    {
        NewGame();
        PlayMainLevel();
        AnnouncementBoardMng board = UIManager.UIMInstance.AnnBoardMng;
        Press(KeyCode.Y);
        SimpleAnnounceWordUIBox first = board.CurAnnBoxList.Single();
        Assert.Equal("Annnnnnnnn", first.ContentText.text);
        Assert.Same(board.SimpleAnnBoxParent, first.transform.parent);
        for (int i = 0; i < 3; i++) Press(KeyCode.Y);
        Assert.Equal(3, board.CurAnnBoxList.Count);
        Assert.DoesNotContain(first, board.CurAnnBoxList);
        Wait(3f);
        Assert.Empty(board.CurAnnBoxList);
        Assert.False(UIManager.UIMInstance.UIPool.IsSpawned(first.transform));
        NoErrors();
    }

    // ---- the tutorial's tests and their set-ups, kept as they are until the tutorial's tests are rewritten ----

    // As the inspector would, on an inactive object: every empty list is made, every empty UI reference (texts, images, toggles, buttons, pages,
    // objects) gets its own child, wired in turn. The caller activates the root once all is set.
    static T Wire<T>(T comp, params Type[] above) where T : Component
    {
        foreach (FieldInfo f in comp.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(comp) == null)
                f.SetValue(comp, Activator.CreateInstance(t)); // serialized lists are never null
            bool nested = typeof(BasicSingleButton).IsAssignableFrom(t) || typeof(BasicSettingPage).IsAssignableFrom(t)
                          || t == typeof(UIConfirmBox) || t == typeof(SettingMenu) || t == typeof(DialogueContainer);
            if (f.GetValue(comp) as UnityEngine.Object != null || t.IsAbstract || f.IsDefined(typeof(HideInInspector))
                || Array.Exists(above, a => t.IsAssignableFrom(a))) continue;
            if (!(nested || t == typeof(GameObject) || t == typeof(Transform) || t == typeof(RectTransform)
                  || t.Namespace == "UnityEngine.UI" && typeof(Component).IsAssignableFrom(t))) continue;
            var go = new GameObject(f.Name, typeof(RectTransform));
            go.transform.SetParent(comp.transform);
            if (typeof(BasicSingleButton).IsAssignableFrom(t)) go.AddComponent<Button>();
            object value = t == typeof(GameObject) ? go : t == typeof(Transform) || t == typeof(RectTransform) ? go.transform : (object)go.AddComponent(t);
            if (nested) Wire((Component)value, new List<Type>(above) { comp.GetType() }.ToArray());
            f.SetValue(comp, value);
        }
        return comp;
    }

    // The main level's managers as the scene holds them (their own Start is not played: the boot helper's part).
    static (MetalMindGameManager gm, UIManager ui) MainLevel()
    {
        var gm = InactiveUI<MetalMindGameManager>("GameManager");
        MetalMindGameManager.GMInstance = gm;
        gm.UIPool = gm.EffectPool = gm.InteractObjPool = Pool("HudUI");
        var camCtrl = Wire(InactiveUI<CameraController>("MainCamera"));
        camCtrl.MainCam = camCtrl.gameObject.AddComponent<Camera>();
        camCtrl.EnvironmentCurtain = camCtrl.gameObject.AddComponent<SpriteRenderer>();
        camCtrl.enabled = false; // awake (it takes the screen's sizes), kept from following: the camera's own job
        camCtrl.gameObject.SetActive(true);
        gm.MainCamera = camCtrl.gameObject;
        gm.MainCamControl = camCtrl;
        var ui = InactiveUI<UIManager>("UIManager");
        UIManager.UIMInstance = ui;
        ui.UIPool = gm.UIPool;
        new GameObject("ColorDef").AddComponent<ColorDef>();
        return (gm, ui);
    }

    // The settings as the title scene leaves them on a first run (TotalMMManager, UITextManager, SettingRecordMng,
    // the settings read with no file yet) and the pause menu's setting page; the file goes to a fresh folder.
    static SettingMenu Settings(TotalMMManager.GameBaseScene scene, string dataPath = null)
    {
        Environment.SetEnvironmentVariable("MM_PERSISTENT_DATA_PATH", dataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MMHudTests", Guid.NewGuid().ToString("N")));
        var total = new GameObject("TotalMM").AddComponent<TotalMMManager>();
        new GameObject("UITextManager").AddComponent<UITextManager>();
        new GameObject("SettingRecord").AddComponent<SettingRecordMng>();
        new GameObject("Audio").AddComponent<AudioManager>();
        var pause = Wire(InactiveUI<MainPauseMenu>("PauseMenu"));
        pause.Second_SettingPage.SubPage_GraphSettingRoot = pause.Second_SettingPage.gameObject.AddComponent<GraphSetting>();
        foreach (string lang in new[] { "中文", "English", "日本語" })
            pause.Second_SettingPage.SubPage_GameSettingRoot.LanguageSelector.options.Add(new Dropdown.OptionData(lang));
        pause.gameObject.SetActive(true);
        (TitleInterfaceMng.TitleInfMngIns = InactiveUI<TitleInterfaceMng>("Title")).OptionInterface = pause.Second_SettingPage;
        UnityHost.Step();
        SettingRecordMng.GameSettingMngIns.ReadGameSetting(); // as TitleInterfaceMng.Start does
        total.CurBaseScene = scene; // the game manager moves it on to the main level
        return pause.Second_SettingPage;
    }

    // BattleInfoShowMng with the prefabs the inspector gives it: damage text, enemy HP bar.
    static BattleInfoShowMng BattleInfo()
    {
        var mng = Wire(InactiveUI<BattleInfoShowMng>("BattleInfo"));
        mng.MyCanvas = mng.gameObject.AddComponent<Canvas>();
        mng.WeaponHUD = Wire(InactiveUI<PlayerWeaponBattleHUD>("WeaponHUD"));
        mng.TheBossIndieHPBar = Wire(InactiveUI<BossIndieHPBar>("BossBar"));
        mng.BossStateBarPre = Wire(InactiveUI<BossStateBar>("BossStateBar")).gameObject;
        mng.EnemyHPBarParent.localScale = Vector3.one * 0.5f;
        mng.InfoTextPre = Wire(InactiveUI<BattleInfoText>("InfoText")).gameObject;
        mng.EnemyHPBarPre = Wire(InactiveUI<EnemyHPBar>("HPBar")).gameObject;
        mng.gameObject.SetActive(true);
        return mng;
    }

    static VD.NodeData Node(bool isPlayer, int[] next, params string[] comments) =>
        new VD.NodeData { isPlayer = isPlayer, comments = comments, nextNodes = next, tag = isPlayer ? "" : "Hank" };

    static DialogueUIManager DialogueUI()
    {
        var dialogue = Wire(InactiveUI<DialogueUIManager>("DialogueUI"));
        for (int i = 0; i < 2; i++)
        {
            var box = InactiveUI<DialogueChoiceBox>("Choice" + i);
            box.gameObject.AddComponent<Button>();
            Wire(box).transform.SetParent(dialogue.transform);
            box.gameObject.SetActive(true);
            dialogue.ChoiceBoxList.Add(box);
        }
        dialogue.gameObject.SetActive(true);
        return dialogue;
    }

    // An NPC that talks without the talk animation (which would stop the player's mech: the mech helper's part).
    static T NPC<T>() where T : BasicNPC
    {
        var npc = InactiveUI<T>("npc");
        npc.MyAnimator = npc.gameObject.AddComponent<Animator>();
        npc.MyDialogue = npc.gameObject.AddComponent<VIDE_Assign>();
        npc.IfAutoEnterTalkAnim = false;
        return npc;
    }

    // The tutorial's manager, its book, and Hank (TutorialNPC) whose 40 nodes each say "node <index>", ready for the player.
    static (TutorialManager, DialogueUIManager) Tutorial(UIManager ui)
    {
        var dialogue = DialogueUI();
        ui.TutorBookMng = Wire(InactiveUI<TutorialBookMng>("TutorialBook"));
        var tutorial = new GameObject("Tutorial").AddComponent<TutorialManager>();
        var rob = tutorial.TutorialRob = NPC<TutorialNPC>();
        var nodes = new List<VD.NodeData>();
        for (int i = 0; i < 40; i++) nodes.Add(Node(false, new[] { -1 }, "node " + i));
        VD.Dialogues[rob.MyDialogue.assignedDialogue = "Hank"] = nodes;
        rob.gameObject.SetActive(true);
        tutorial.MyWareHouse = InactiveUI<TutorialWareHouse>("WareHouse");
        UnityHost.Step();
        tutorial.PreparationBeforePlayerStage();
        return (tutorial, dialogue);
    }

    [Fact]
    public void TheTutorialMovesToItsNextPhaseAsThePlayerDoesEachStep()
    {
        NewScene();
        var (gm, ui) = MainLevel();
        gm.GamePart = MetalMindGameManager.PartOfGame.InTutorial;
        Settings(TotalMMManager.GameBaseScene.MainLevel);
        ui.BattleInfoMng = BattleInfo();
        MetalMindGameManager.PlayerSc = InactiveUI<Player>("player");
        var (tutorial, dialogue) = Tutorial(ui);
        var (book, rob) = (ui.TutorBookMng, tutorial.TutorialRob);

        // the player closes the book Hank opened in the intro: Hank goes on talking
        tutorial.TutorialPhase = TutorialManager.PhaseOfTutorial.BaseIntro;
        book.ToggleTutorialBookPanel(false);
        Assert.Equal("node 5", dialogue.NPCContainer.Comment.text);
        Press(KeyCode.E);

        // in the warehouse, the two guns that fell from the boxes are picked up (ELootButton's call)
        tutorial.TutorialPhase = TutorialManager.PhaseOfTutorial.LootWeapons;
        tutorial.MyWareHouse.AllLootGearIDList.AddRange(new[] { 10100, 10101 });
        tutorial.MyWareHouse.CheckIfGotAllGears(10100);
        tutorial.MyWareHouse.CheckIfGotAllGears(10100);
        Assert.Equal(TutorialManager.PhaseOfTutorial.LootWeapons, tutorial.TutorialPhase);
        tutorial.MyWareHouse.CheckIfGotAllGears(10101);
        Assert.Equal(TutorialManager.PhaseOfTutorial.MLab_W, tutorial.TutorialPhase);
        Assert.True(tutorial.HasLootAllWeapons);
        Assert.False(dialogue.IsInDialogue);
        UnityHost.Run(80, 1f / 60f); // 1.25 s later Hank sends the player to the lab
        Assert.Equal("node 9", dialogue.NPCContainer.Comment.text);
        rob.StopMyDialogue(); // VIDE's dialogue state is static: leave none open
        Assert.False(VD.isActive);
        NoErrors();
    }

    // An enemy prefab (the enemy table's row `id`) with the parts its avatar finds by name, and where its HP bar floats.
    static T Foe<T>(int id) where T : Enemy
    {
        var foe = EnemyPrefab<T>(id);
        foe.HPBarPos = Part<Transform>(foe, "HPBarPos");
        return foe;
    }

    // A room of the main level with the managers that entering and clearing it reach; `inspector` fills its own fields first.
    static (T, SettingMenu, Player) InRoom<T>(DungeonRoom.ClassOfRoom roomClass, Action<T> inspector) where T : DungeonRoom
    {
        NewScene();
        var (gm, ui) = MainLevel();
        var menu = Settings(TotalMMManager.GameBaseScene.MainLevel);
        var mng = ui.BattleInfoMng = BattleInfo();
        gm.EnemyPool = gm.UIPool;
        gm.ActivedEnemies = new List<BasicAvatar>();
        ReadEnemyTable(gm);
        var dungeon = InactiveUI<MMDungeonGenerator>("Dungeon");
        (dungeon.EnemyPrefabList, dungeon.enabled) = (new List<GameObject>(), false);
        dungeon.gameObject.SetActive(true);
        BuffPrefabBase.Instance = InactiveUI<BuffPrefabBase>("Buffs");
        IconManager.IconIns = InactiveUI<IconManager>("Icons");
        (IconManager.IconIns.BossRoom, IconManager.IconIns.EnemyPosMarkUI) = (new GameObject("BossIcon"), Wire(InactiveUI<EnemyPosTip>("EnemyPosTip")).gameObject);
        ui.LMapManager = Wire(InactiveUI<LittleMapManager>("LittleMap"));
        ui.RoomCompleteTip = new GameObject("RoomCompleteTip").AddComponent<Animator>();
        var player = MetalMindGameManager.PlayerSc = InactiveUI<Player>("player");
        player.m_rigid = player.gameObject.AddComponent<Rigidbody>(); // the body parts its movement stops, as installed
        (player.EngineMode, player.ArmorMode) = (player.gameObject.AddComponent<BasicEngine>(), player.gameObject.AddComponent<BasicArmor>());
        (player.EngineMode.RelativePlayer, player.EngineMode.EquipmentAnim, player.m_ArmorAnim) = (player, player.gameObject.AddComponent<Animator>(), player.GetComponent<Animator>());
        gm.PlayerObj = player.gameObject;
        ui.LMapManager.InitData();
        var room = InactiveUI<T>(typeof(T).Name);
        inspector(room);
        (Wire(room).RoomClass, room.LinkedDungRoomArray) = (roomClass, new DungeonRoom[4]);
        room.gameObject.SetActive(true);
        UnityHost.Step();
        return (room, menu, player);
    }

    [Fact]
    public void KillingTheLastRangeTargetWinsTheTutorialCombatButTargetsKilledByAFailDoNot()
    {
        var (room, _, player) = InRoom<TutorialRangeRoom>(DungeonRoom.ClassOfRoom.TutorialRoom, r => { });
        var (tutorial, dialogue) = Tutorial(UIManager.UIMInstance);
        var lab = MachineLabUI.Instance = InactiveUI<MachineLabUI>("MachineLab");
        (lab.GenTipPre, lab.ArmorTipPos, lab.CoreTipPos) = (new GameObject("Tip"), new GameObject("ArmorTip").transform, new GameObject("CoreTip").transform);
        tutorial.AssignMyRangeRoom(room);
        room.OnPlayerEnterRoom();
        var prefab = Foe<TutorialTargetEnemy>(1001).gameObject;
        void SpawnTargets(TutorialManager.ExeStateOfCurTask state) // as Hank's combat talk and the wave do
        {
            (tutorial.TutorialPhase, tutorial.CurTaskExeState) = (TutorialManager.PhaseOfTutorial.Combat01, state);
            for (int i = 0; i < 2; i++)
            {
                var target = (TutorialTargetEnemy)MetalMindGameManager.GMInstance.GenerateEnermyByPrefab(prefab, new Vector3(i, 0f, 0f));
                target.ActiveAndGetReady();
                target.AssignEnemyRelatedRoom(room);
                room.TargetEList_Combat.Add(target);
            }
        }

        SpawnTargets(TutorialManager.ExeStateOfCurTask.Fail); // the player fell: the targets go, the combat is not won
        room.OnPlayerFailedInCombat();
        Assert.Empty(room.CurRoomAliveEnemyList);
        Assert.Equal(TutorialManager.PhaseOfTutorial.Combat01, tutorial.TutorialPhase);
        Assert.False(room.IsCleared);

        SpawnTargets(TutorialManager.ExeStateOfCurTask.Running);
        room.TargetEList_Combat[0].Death();
        Assert.False(room.IsCleared);
        room.TargetEList_Combat[0].Death();
        Assert.True(room.IsCleared);
        Assert.Equal((TutorialManager.PhaseOfTutorial.MLab_AC, TutorialManager.ExeStateOfCurTask.Success), (tutorial.TutorialPhase, tutorial.CurTaskExeState));
        Assert.Equal("node 16", dialogue.NPCContainer.Comment.text); // Hank sends the player to fit the armour and core: their tips show
        Assert.Equal((1, 1), (lab.ArmorTipPos.childCount, lab.CoreTipPos.childCount));
        tutorial.TutorialRob.StopMyDialogue();
        NoErrors();
    }

    [Fact]
    public void InTheLabTheGunTipsGoAsTheGunsAreFittedAndBothTutorialGunsStartTheFirstCombat()
    {
        NewScene();
        var (gm, ui) = MainLevel();
        gm.GamePart = MetalMindGameManager.PartOfGame.InTutorial;
        Settings(TotalMMManager.GameBaseScene.MainLevel);
        ui.BattleInfoMng = BattleInfo();
        var player = MetalMindGameManager.PlayerSc = InactiveUI<Player>("player");
        var (tutorial, dialogue) = Tutorial(ui);
        var lab = MachineLabUI.Instance = InactiveUI<MachineLabUI>("MachineLab");
        (lab.GenTipPre, lab.W01TipPos, lab.W02TipPos) = (new GameObject("Tip"), new GameObject("W01Tip").transform, new GameObject("W02Tip").transform);
        (lab.EquippedWpBox01, lab.EquippedWpBox02) = (InactiveUI<EquippedGearBox>("WpBox01"), InactiveUI<EquippedGearBox>("WpBox02"));
        tutorial.AssignMyLabRoom(Add<TutorialLabRoom>(new GameObject("LabRoom")));
        tutorial.MyLabRoom.TutoNPCStandPosList.Add(tutorial.MyLabRoom.transform);
        tutorial.PhaseStartTalk_MLab(); // the player enters the lab room with the guns: a tip on each gun slot
        tutorial.OnEnterMLabMachine(); // at the lab machine: the lab waits for the book Hank shows
        Assert.False(lab.CanAct);
        Weapon.BasicWeapon Fit(EquippedGearBox box, int id) // the lab's install: the gun on the mech and in its slot
        { var gun = InactiveUI<Weapon.BasicWeapon>("Gun" + id); (gun.EquipmentID, box.RelativeE) = (id, gun); return gun; }
        player.Weapon01 = Fit(lab.EquippedWpBox01, 10100);
        tutorial.CheckIfEquippedAllGearsWhenInstall();
        Assert.Equal((TutorialManager.PhaseOfTutorial.MLab_W, 0, 1), (tutorial.TutorialPhase, lab.W01TipPos.childCount, lab.W02TipPos.childCount));
        player.Weapon02 = Fit(lab.EquippedWpBox02, 10101);
        tutorial.CheckIfEquippedAllGearsWhenInstall();
        Assert.Equal((TutorialManager.PhaseOfTutorial.Combat01, 0), (tutorial.TutorialPhase, lab.W02TipPos.childCount));
        Assert.Equal("node 14", dialogue.NPCContainer.Comment.text); // Hank sends the player to the range
        tutorial.TutorialRob.StopMyDialogue();
        NoErrors();
    }

    [Fact]
    public void ReachingTheTrapRoomsEndWhileItsRayRunsStopsTheRayAndEndsAndSavesTheTutorial()
    {
        var (room, _, _) = InRoom<TutorialTrapRoom>(DungeonRoom.ClassOfRoom.TutorialRoom, r =>
        {
            r.MyRayTrap = Part<BasicTrap>(r, "RayTrap");
            var ray = Part<TrapAbility.BasicTrapAbility>(r.MyRayTrap, "Ray");
            for (int i = 0; i < 3; i++) ray.TrapActions.Add(Part<BasicAbAction>(ray, "Action" + i));
            r.MyRayTrap.TrapAbilitiesList.Add(ray);
            r.MyRayTrap.AssignRelativeRoom(r); // as the spawned room does with the traps of its trap group
            var brick = InactiveUI<EffectAnimObj>("GuideBrick");
            brick.MyAnimator = brick.gameObject.AddComponent<Animator>();
            r.TutorialGuideBrickList.Add(brick);
        });
        room.EndPos.position = new Vector3(30f, 0f, 0f);
        // what the archive gathers: currency, tech, talents, unlocked gear
        Manager<MMArchiveManager>(); Manager<CurrencyMng>(); Manager<TechUpgradeManager>(); Manager<LootManager>();
        MachineLabUI.Instance = InactiveUI<MachineLabUI>("MachineLab");
        MachineLabUI.Instance.TalentPoolManager = InactiveUI<TalentPAbPoolManager>("Talents");
        var (tutorial, dialogue) = Tutorial(UIManager.UIMInstance);
        tutorial.AssignMyTrapRoom(room);
        (tutorial.TutorialPhase, TutorialManager.HasCompletedTutorial) = (TutorialManager.PhaseOfTutorial.Combat03, false);
        tutorial.OnPlayerReachFinalInTrapRoom(); // before the ray starts: nothing
        Assert.Equal(TutorialManager.PhaseOfTutorial.Combat03, tutorial.TutorialPhase);

        tutorial.StartTrapRoomTask(); // Hank's talk starts the ray: it moves toward the end
        UnityHost.Run(60);
        Assert.True(room.MyRayTrap.TrapState == BasicTrap.StateOfTrap.Actived && room.MyRayTrap.transform.position.x > 0f);
        tutorial.OnPlayerReachFinalInTrapRoom();
        Assert.Equal((BasicTrap.StateOfTrap.Inactived, false), (room.MyRayTrap.TrapState, room.TrapTrail.activeSelf));
        Assert.Equal((TutorialManager.PhaseOfTutorial.End, TutorialManager.ExeStateOfCurTask.Success), (tutorial.TutorialPhase, tutorial.CurTaskExeState));
        Assert.Equal("node 37", dialogue.NPCContainer.Comment.text);
        var saved = (MMArchiveData.MMArchive)IOHelper.GetData(Application.persistentDataPath + "/Save/MMArchive.sav", typeof(MMArchiveData.MMArchive));
        Assert.True(saved.HasCompletedTutorial);
        tutorial.TutorialRob.StopMyDialogue();
        TutorialManager.HasCompletedTutorial = false; // a static of the game: the next game starts without it
        NoErrors();
    }
}
