using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VIDE_Data;
using Xunit;
using static SceneKit;

// The battle HUD, the settings menus, NPC dialogue and the tutorial, run through the game's own code.
public class HudTests
{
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

    static Enemy MakeEnemy()
    {
        var enemy = InactiveUI<Enemy>("enemy");
        enemy.MaxShieldValue = enemy.ShieldValue = 20;
        enemy.MaxStructValue = enemy.StructValue = 80;
        enemy.HPBarPos = new GameObject("HPBarPos").transform;
        enemy.HPBarPos.SetParent(enemy.transform);
        enemy.HPBarPos.localPosition = new Vector3(0f, 1f, 0f);
        enemy.BodyStruct = BasicAvatar.StructOfBody.Whole;
        // what Enemy.InitAvatar takes from its body sprite
        typeof(BasicAvatar).GetField("BaseSpriteCR", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(enemy, enemy.gameObject.AddComponent<SpriteCustomRender>());
        return enemy;
    }

    [Fact]
    public void DamageToAnEnemyShowsANumberAndItsHPBarFollowsIt()
    {
        NewScene();
        var (gm, _) = MainLevel();
        Settings(TotalMMManager.GameBaseScene.MainLevel);
        var mng = BattleInfo();
        UnityHost.Step(); // its Start reads the settings of the title's first run
        NoErrors();
        var enemy = MakeEnemy();
        enemy.transform.position = new Vector3(2f, 0f, 0f);
        mng.SpawnEnemyHPBar(enemy); // Enemy.InitMyHpBar, when the player is in its room
        var shooter = InactiveUI<Player>("player");

        enemy.Hurt(shooter, BasicAvatar.TypeOfDmgOrHeal.Normal, 30, enemy.transform.position, false);

        // 20 shield then 10 structure lost; the number 30 floats up from the enemy, then goes back to the pool
        Assert.Equal((0, 70), (enemy.ShieldValue, enemy.StructValue));
        var text = mng.BattleTextParent.GetComponentInChildren<BattleInfoText>();
        Assert.Equal("30", text.MyText.text);
        Assert.Equal(0f, enemy.MyHPBar.ShieldBar.fillAmount);
        Assert.Equal(0.875f, enemy.MyHPBar.StructBar.fillAmount);
        enemy.transform.position = new Vector3(-3f, 4f, 0f);
        UnityHost.Run(90);
        Assert.Equal(0.875f, enemy.MyHPBar.StructEffectBar.fillAmount, 3);
        Assert.True(enemy.MyHPBar.transform.localPosition == new Vector3(-6f, 10f, 0f)); // parent scaled by 0.5
        Assert.False(gm.UIPool.IsSpawned(text.transform));
        NoErrors();
    }

    [Fact]
    public void ChangedSettingsAreSavedOnLeavingAndAppliedOnTheNextRead()
    {
        NewScene();
        var menu = Settings(TotalMMManager.GameBaseScene.TitleScene); // first run: defaults, full volume
        string dataPath = Application.persistentDataPath;
        Assert.Equal(1f, AudioManager.GlobalVolRate);

        menu.Btn_SoundSetting.ExePFunc_ConfirmButtonClick();
        UnityHost.Step();
        var lower = menu.SubPage_SoundSettingRoot.TotalVolButton_Low;
        lower.AdjustingType = SoundVolButton.TypeOfAdjusting.Lower; // as its inspector says
        for (int i = 0; i < 60; i++) { lower.ExePFunc_ConfirmButtonDown(); UnityHost.Step(); } // held for a second
        Assert.Equal(0.7f, AudioManager.GlobalVolRate, 2);
        menu.Btn_Back.ExePFunc_ConfirmButtonClick();
        menu.Btn_GameSetting.ExePFunc_ConfirmButtonClick();
        UnityHost.Step();
        menu.SubPage_GameSettingRoot.LanguageSelector.value = 0; // 中文
        menu.SubPage_GameSettingRoot.ToggleBattleInfor.isOn = false;
        Assert.Equal("确认", UITextManager.Confirm);
        menu.Btn_Back.ExePFunc_ConfirmButtonClick();
        menu.Btn_SubPageBack.ExePFunc_ConfirmButtonClick(); // leaves the option page, which saves
        Assert.False(menu.gameObject.activeSelf);

        // the next start of the game reads the file and applies it
        UnityHost.Reset();
        menu = Settings(TotalMMManager.GameBaseScene.TitleScene, dataPath);
        Assert.Equal(0.7f, AudioManager.GlobalVolRate, 2);
        Assert.Equal(0.7f, AudioManager.AudioMngIns.FinalBGMVol, 2);
        Assert.Equal("70%", menu.SubPage_SoundSettingRoot.TotalVolValueTex.text);
        Assert.Equal(TotalMMManager.LanguageOfGame.Chinese, TotalMMManager.TotalMMMng.GameLanguage);
        Assert.False(menu.SubPage_GameSettingRoot.IfShowBattleInfo);
        Assert.False(SettingRecordMng.GameSettingMngIns.CurReadGSettingData.IfShownBattleInfo);
        NoErrors();
        UnityHost.Reset();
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

    [Fact]
    public void TalkingToAnNPCRunsItsNodesAndTheChosenBranch()
    {
        NewScene();
        MainLevel();
        MetalMindGameManager.PlayerSc = InactiveUI<Player>("player");
        var dialogue = DialogueUI();
        var npc = NPC<BasicNPC>();
        VD.Dialogues[npc.MyDialogue.assignedDialogue = "npc"] = new List<VD.NodeData> {
            Node(false, new[] { 1 }, "Hello, pilot."),
            Node(true, new[] { 2, -1 }, "Show me your wares.", "Bye."),
            Node(false, new[] { -1 }, "Have a look.") };
        npc.gameObject.SetActive(true);
        UnityHost.Step();
        npc.ActiveNPC();
        Assert.False(dialogue.DialogueBoxRoot.activeSelf);

        npc.StartMyDialogue(); // its interaction, once the player's actions are suspended (the mech's part)
        Assert.True(dialogue.IsInDialogue && dialogue.DialogueBoxRoot.activeSelf);
        Assert.Equal(("Hello, pilot.", "Hank"), (dialogue.NPCContainer.Comment.text, dialogue.NPCContainer.TalkerName.text));

        Press(KeyCode.E);
        Assert.False(dialogue.NPCContainer.gameObject.activeSelf);
        Assert.Equal("Bye.", dialogue.ChoiceBoxList[1].RelText.text);
        dialogue.ChoiceBoxList[0].ExePFunc_ConfirmButtonClick();
        Assert.Equal("Have a look.", dialogue.NPCContainer.Comment.text);
        Assert.False(dialogue.ChoiceBoxList[0].gameObject.activeSelf);

        Press(KeyCode.E);
        Assert.False(dialogue.IsInDialogue || dialogue.DialogueBoxRoot.activeSelf);
        UnityHost.Run(20); // the NPC hands the controls back
        NoErrors();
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

    [Fact]
    public void TurningOffEnemyHPAndBattleInfoInThePauseMenuHidesThem()
    {
        NewScene();
        var (gm, _) = MainLevel();
        var menu = Settings(TotalMMManager.GameBaseScene.MainLevel);
        var mng = BattleInfo();
        UnityHost.Step();
        var enemy = MakeEnemy();
        mng.SpawnEnemyHPBar(enemy);
        var bar = enemy.MyHPBar;

        menu.Btn_GameSetting.ExePFunc_ConfirmButtonClick();
        UnityHost.Step();
        menu.SubPage_GameSettingRoot.ToggleEnemyHP.isOn = false;
        menu.SubPage_GameSettingRoot.ToggleBattleInfor.isOn = false;

        Assert.Null(enemy.MyHPBar);
        Assert.False(gm.UIPool.IsSpawned(bar.transform));
        mng.SpawnEnemyHPBar(enemy);
        Assert.Null(enemy.MyHPBar);
        enemy.Hurt(InactiveUI<Player>("player"), BasicAvatar.TypeOfDmgOrHeal.Normal, 10, enemy.transform.position, false);
        Assert.Equal(10, enemy.ShieldValue);
        Assert.Null(mng.BattleTextParent.GetComponentInChildren<BattleInfoText>());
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

    // A boss room whose boss (RobGorilla, row 9001) stands 0.5 screen heights above the player and the camera.
    static (BasicBossRoom, SettingMenu, Player) BossRoom() => InRoom<BasicBossRoom>(DungeonRoom.ClassOfRoom.BossRoom, room =>
    {
        var boss = Foe<RobGorilla>(9001);
        (boss.EnemyClass, boss.IfHasMyHPBar) = (Enemy.TotalClassOfEnermy.Boss, false);
        foreach (string v in new[] { "Stage01SwingTimes", "ThrowStoneCount" }) boss.MyBT.SetVariable(v, new SharedInt());
        (room.BossPrefab, room.BossSpawnTrans) = (boss.gameObject, new GameObject("BossSpawn").transform);
        room.BossSpawnTrans.position = new Vector3(0f, 6f, 0f);
    });

    [Fact]
    public void EnteringTheBossRoomBringsTheBossOnStageThenItsBarsFollowItsHPUntilItsDefeat()
    {
        var (room, _, player) = BossRoom();
        var mng = BattleInfoShowMng.BIMInstance;
        room.OnPlayerEnterRoom();
        var boss = (RobGorilla)room.CurMainBoss;
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState);
        UnityHost.Run(60 * 4); // 1.25 s of waiting, the camera's 1.25 s move to the boss and 0.8 s: the boss comes on stage
        Assert.True(boss.BaseSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("OnStage"));
        Assert.False(mng.TheBossIndieHPBar.gameObject.activeSelf);
        boss.EnemyAnimEvent.FinishBossOnStage(); // the on-stage clip's end
        Assert.True(mng.TheBossIndieHPBar.gameObject.activeSelf);
        UnityHost.Run(60 * 2);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        Assert.Equal(BasicBoss.StageOfBoss.Stage01, boss.BossStage);

        // its shield takes 70% of a hit (row 9001), its knock-down bar fills by the loss and starts again once full
        var bar = mng.TheBossIndieHPBar;
        boss.Hurt(player, BasicAvatar.TypeOfDmgOrHeal.Normal, 100, boss.transform.position, false);
        UnityHost.Run(60);
        Assert.Equal((0.65f, 1f, 0.7f), (bar.ShieldBar.fillAmount, bar.StructBar.fillAmount, bar.BossHitDownBar.fillAmount));
        boss.Hurt(player, BasicAvatar.TypeOfDmgOrHeal.Normal, 300, boss.transform.position, false);
        UnityHost.Run(60);
        Assert.Equal((0f, 0.9f, 0.8f), (bar.ShieldBar.fillAmount, bar.StructBar.fillAmount, bar.BossHitDownBar.fillAmount));

        boss.Hurt(player, BasicAvatar.TypeOfDmgOrHeal.Normal, 2000, boss.transform.position, false);
        Assert.False(bar.gameObject.activeSelf);
        Assert.True(room.IsCleared && room.HasDefeatedBoss);
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState); // the camera looks at the fallen boss
        boss.EnemyAnimEvent.OnEndDeath(); // the death clip's end
        UnityHost.Run(70);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        NoErrors();
    }

    [Fact]
    public void AnEnemyOutOfTheCamerasViewHasAMarkAtTheScreenEdgeUntilItComesIntoView()
    {
        var (room, menu, _) = BossRoom();
        room.OnPlayerEnterRoom();
        UnityHost.Step();
        UnityHost.Step();
        var boss = room.CurMainBoss;
        var tip = boss.MyPosTip;
        Assert.True(tip.transform.localPosition == new Vector3(0f, 530f, 0f)); // the top edge of the 1080 screen, 10 inside it, pointing up
        Assert.Equal(0f, tip.RotateParent.localEulerAngles.z);
        UnityHost.Run(60 * 3); // the camera moves to the boss
        Assert.Null(boss.MyPosTip);
        Assert.False(MetalMindGameManager.GMInstance.UIPool.IsSpawned(tip.transform));

        boss.transform.position += new Vector3(12f, 0f, 0f);
        UnityHost.Run(2);
        Assert.True(boss.MyPosTip.transform.localPosition == new Vector3(950f, 0f, 0f)); // the right edge, pointing right
        Assert.Equal(270f, boss.MyPosTip.RotateParent.localEulerAngles.z, 3); // its arrow
        menu.Btn_GameSetting.ExePFunc_ConfirmButtonClick();
        UnityHost.Step();
        menu.SubPage_GameSettingRoot.ToggleEnemyPos.isOn = false; // the pause menu's setting
        UnityHost.Step();
        Assert.Null(boss.MyPosTip);
        NoErrors();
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
