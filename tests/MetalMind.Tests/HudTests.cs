using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using VIDE_Data;
using Xunit;

// The battle HUD, the settings menus, NPC dialogue and the tutorial, run through the game's own code.
public class HudTests : IDisposable
{
    readonly List<string> m_Errors = new List<string>();
    public HudTests() => Application.logMessageReceived += Catch;
    public void Dispose() => Application.logMessageReceived -= Catch;

    // Exceptions thrown in Start/Update/coroutines are logged by the host: a test collects and checks them.
    void Catch(string text, string stack, LogType type) { if (type == LogType.Exception) m_Errors.Add(text); }
    void NoErrors() => Assert.True(m_Errors.Count == 0, string.Join("\n", m_Errors));

    static T Inactive<T>(string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go.AddComponent<T>();
    }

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

    static SpawnPool Pool(string name) => new GameObject(name).AddComponent<SpawnPool>();

    // The main level's managers as the scene holds them (their own Start is not played: the boot helper's part).
    static (MetalMindGameManager gm, UIManager ui) MainLevel()
    {
        var gm = Inactive<MetalMindGameManager>("GameManager");
        MetalMindGameManager.GMInstance = gm;
        gm.UIPool = gm.EffectPool = gm.InteractObjPool = Pool("HudUI");
        var camCtrl = Inactive<CameraController>("MainCamera");
        camCtrl.MainCam = camCtrl.gameObject.AddComponent<Camera>();
        gm.MainCamera = camCtrl.gameObject;
        gm.MainCamControl = camCtrl;
        var ui = Inactive<UIManager>("UIManager");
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
        var pause = Wire(Inactive<MainPauseMenu>("PauseMenu"));
        pause.Second_SettingPage.SubPage_GraphSettingRoot = pause.Second_SettingPage.gameObject.AddComponent<GraphSetting>();
        foreach (string lang in new[] { "中文", "English", "日本語" })
            pause.Second_SettingPage.SubPage_GameSettingRoot.LanguageSelector.options.Add(new Dropdown.OptionData(lang));
        pause.gameObject.SetActive(true);
        (TitleInterfaceMng.TitleInfMngIns = Inactive<TitleInterfaceMng>("Title")).OptionInterface = pause.Second_SettingPage;
        UnityHost.Step();
        SettingRecordMng.GameSettingMngIns.ReadGameSetting(); // as TitleInterfaceMng.Start does
        total.CurBaseScene = scene; // the game manager moves it on to the main level
        return pause.Second_SettingPage;
    }

    // BattleInfoShowMng with the prefabs the inspector gives it: damage text, enemy HP bar.
    static BattleInfoShowMng BattleInfo()
    {
        var mng = Wire(Inactive<BattleInfoShowMng>("BattleInfo"));
        mng.MyCanvas = mng.gameObject.AddComponent<Canvas>();
        mng.WeaponHUD = Wire(Inactive<PlayerWeaponBattleHUD>("WeaponHUD"));
        mng.TheBossIndieHPBar = Inactive<BossIndieHPBar>("BossBar");
        mng.EnemyHPBarParent.localScale = Vector3.one * 0.5f;
        mng.InfoTextPre = Wire(Inactive<BattleInfoText>("InfoText")).gameObject;
        mng.EnemyHPBarPre = Wire(Inactive<EnemyHPBar>("HPBar")).gameObject;
        mng.gameObject.SetActive(true);
        return mng;
    }

    static Enemy MakeEnemy()
    {
        var enemy = Inactive<Enemy>("enemy");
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
        UnityHost.Reset();
        var (gm, _) = MainLevel();
        Settings(TotalMMManager.GameBaseScene.MainLevel);
        var mng = BattleInfo();
        UnityHost.Step(); // its Start reads the settings of the title's first run
        NoErrors();
        var enemy = MakeEnemy();
        enemy.transform.position = new Vector3(2f, 0f, 0f);
        mng.SpawnEnemyHPBar(enemy); // Enemy.InitMyHpBar, when the player is in its room
        var shooter = Inactive<Player>("player");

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
        UnityHost.Reset();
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

    static void Press(KeyCode key) { Input.SetKey(key, true); UnityHost.Step(); Input.SetKey(key, false); }

    static DialogueUIManager DialogueUI()
    {
        var dialogue = Wire(Inactive<DialogueUIManager>("DialogueUI"));
        for (int i = 0; i < 2; i++)
        {
            var box = Inactive<DialogueChoiceBox>("Choice" + i);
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
        var npc = Inactive<T>("npc");
        npc.MyAnimator = npc.gameObject.AddComponent<Animator>();
        npc.MyDialogue = npc.gameObject.AddComponent<VIDE_Assign>();
        npc.IfAutoEnterTalkAnim = false;
        return npc;
    }

    [Fact]
    public void TalkingToAnNPCRunsItsNodesAndTheChosenBranch()
    {
        UnityHost.Reset();
        MainLevel();
        MetalMindGameManager.PlayerSc = Inactive<Player>("player");
        var dialogue = DialogueUI();
        var npc = NPC<BasicNPC>();
        VD.Dialogues[npc.MyDialogue] = new List<VD.NodeData> {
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

    [Fact]
    public void TheTutorialMovesToItsNextPhaseAsThePlayerDoesEachStep()
    {
        UnityHost.Reset();
        var (gm, ui) = MainLevel();
        gm.GamePart = MetalMindGameManager.PartOfGame.InTutorial;
        Settings(TotalMMManager.GameBaseScene.MainLevel);
        ui.BattleInfoMng = BattleInfo();
        MetalMindGameManager.PlayerSc = Inactive<Player>("player");
        var dialogue = DialogueUI();
        var book = Wire(Inactive<TutorialBookMng>("TutorialBook"));
        ui.TutorBookMng = book;
        var tutorial = new GameObject("Tutorial").AddComponent<TutorialManager>();
        var rob = tutorial.TutorialRob = NPC<TutorialNPC>();
        var nodes = new List<VD.NodeData>();
        for (int i = 0; i < 40; i++) nodes.Add(Node(false, new[] { -1 }, "node " + i));
        VD.Dialogues[rob.MyDialogue] = nodes;
        rob.gameObject.SetActive(true);
        tutorial.MyWareHouse = Inactive<TutorialWareHouse>("WareHouse");
        UnityHost.Step();
        tutorial.PreparationBeforePlayerStage();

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
        NoErrors();
    }

    [Fact]
    public void TurningOffEnemyHPAndBattleInfoInThePauseMenuHidesThem()
    {
        UnityHost.Reset();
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
        enemy.Hurt(Inactive<Player>("player"), BasicAvatar.TypeOfDmgOrHeal.Normal, 10, enemy.transform.position, false);
        Assert.Equal(10, enemy.ShieldValue);
        Assert.Null(mng.BattleTextParent.GetComponentInChildren<BattleInfoText>());
        NoErrors();
    }
}
