using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// The machine lab's jobs (tech upgrades, unlocks, talents, equipment) run through the game's own managers.
public class LabTests
{
    // As the inspector does: each empty reference gets an object of its own (the game's own parts filled in
    // turn, to the given depth), a scene singleton is the one already made, and lists start empty.
    static T Wire<T>(T c, int depth = 1) where T : Component
    {
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
        {
            Type t = f.FieldType;
            object value = f.GetValue(c);
            if (value is UnityEngine.Object o ? o : value != null) continue;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(t)); continue; }
            if (f.IsDefined(typeof(HideInInspector)) || t.IsAbstract) continue;
            object single = t.GetFields(BindingFlags.Static | BindingFlags.Public).FirstOrDefault(x => x.FieldType == t)?.GetValue(null);
            bool game = t.Assembly == typeof(MetalMindGameManager).Assembly;
            GameObject Child()
            {
                var go = new GameObject(c.name + f.Name, typeof(RectTransform));
                go.transform.SetParent(c.transform);
                return go;
            }
            if (single != null) f.SetValue(c, single);
            else if (t == typeof(GameObject)) f.SetValue(c, Child());
            else if (t == typeof(Transform) || t == typeof(RectTransform)) f.SetValue(c, Child().transform);
            else if (typeof(Component).IsAssignableFrom(t) && (!game || depth > 0))
            {
                GameObject child = Child();
                child.SetActive(false);   // a closed sub-panel: it wakes when the game or the test opens it
                Component part = child.AddComponent(t);
                if (game) Wire(part, depth - 1);
                f.SetValue(c, part);
            }
        }
        return c;
    }

    static Text MakeText(string name) => new GameObject(name).AddComponent<Text>();

    static BoxUIAnimEvent MakeAnim(string name) => Inactive<BoxUIAnimEvent>(name);

    // The main level's managers that the lab's jobs reach, set up as the scene holds them. The machine lab UI and
    // its talent page run their Awake/Start; the others stay asleep (their Start chains need the whole level).
    static CurrencyMng SetUpLab()
    {
        NewScene();
        FreshDataFolder("MMLabTests");
        new GameObject("texts").AddComponent<UITextManager>();
        new GameObject("colors").AddComponent<ColorDef>();
        AudioManager.AudioMngIns = Inactive<AudioManager>("audio");

        var gm = MetalMindGameManager.GMInstance = Inactive<MetalMindGameManager>("gm");
        gm.UIPool = Pool("UIPool");
        var ui = UIManager.UIMInstance = Inactive<UIManager>("ui");
        ui.SyntheticMetal = MakeText("sm");
        ui.SecrectData = MakeText("sd");
        var shield = Inactive<ShieldActionManager>("shieldAct");
        shield.CustomPlusButton = Inactive<BasicSingleButton>("plus");
        ui.ShieldActPanel = shield.gameObject;
        var tip = Inactive<PureTextTipForMachineLab>("tip");
        tip.InfoText = MakeText("tipText");
        ui.GeneralPureTextTipBox = tip;
        ui.CurtainImageUnderTipBox = new GameObject("curtain");
        ui.BattleInfoMng = Inactive<BattleInfoShowMng>("battleInfo");
        ui.BattleInfoMng.WeaponHUD = Inactive<PlayerWeaponBattleHUD>("weaponHUD");

        LootManager.LootMngIns = Inactive<LootManager>("loot");
        var lab = MachineLabUI.Instance = Inactive<MachineLabUI>("lab");
        lab.TalentPoolManager = Wire(Inactive<TalentPAbPoolManager>("talents"), 2);
        Wire(lab, 1);
        foreach (GameObject bar in new[] { lab.CarryWeightBar, lab.ShieldBar, lab.StructBar, lab.ElectricityBar })
            new GameObject("FrontBar", typeof(RectTransform)).AddComponent<Image>().transform.SetParent(bar.transform);
        new GameObject("ContentText").AddComponent<Text>().transform.SetParent(lab.CarryWeightBar.transform);
        for (int i = 0; i < 5; i++)   // armour, core, engine, weapon 1 and 2
            Wire(new GameObject("gearSlot" + i, typeof(RectTransform), typeof(Button)).AddComponent<EquippedGearBox>(), 0).transform.SetParent(lab.EquippedEBoxParent);
        var scan = Wire(lab.ScanInfoManager, 1);
        for (int i = 0; i < 19; i++) scan.PropertiesHeader.Add(MakeText("header" + i));
        foreach (RectTransform node in new[] { scan.FixedPAbParentNode, scan.RandomPAbParentNode, scan.ChipParentNode })
            Wire(new GameObject("noTalentLine").AddComponent<ImageTextBox>(), 0).transform.SetParent(node);
        IconManager.IconIns = Inactive<IconManager>("icons");
        scan.gameObject.SetActive(true);
        lab.gameObject.SetActive(true);
        lab.TalentPoolManager.TotalTagManager.TagButtonList.Add(Wire(Inactive<BasicTagButton>("fixedPoolTag"), 0));
        lab.TalentPoolManager.gameObject.SetActive(true);
        UnityHost.Step();
        MMArchiveManager.ArchiveMngIns = Inactive<MMArchiveManager>("archive");
        TechUpgradeManager.TechUpgradeManagerIns = Inactive<TechUpgradeManager>("tech");
        return CurrencyMng.CurrencyMngIns = Inactive<CurrencyMng>("currency");
    }

    static string TipShown() => UIManager.UIMInstance.GeneralPureTextTipBox.gameObject.activeSelf
        ? UIManager.UIMInstance.GeneralPureTextTipBox.InfoText.text : null;

    // The virtual cursor's input module: a click on the button, then a pointer-down every frame it stays held
    // (confirm: the left button; else the right one, which takes back).
    static void Hold(BasicSingleButton button, float seconds, bool confirm = true)
    {
        if (confirm) button.ExePFunc_ConfirmButtonClick(); else button.ExePFunc_CancelButtonClick();
        for (float t = 0f; t < seconds; t += 0.1f)
        {
            UnityHost.Step(0.1f);
            if (confirm) button.ExePFunc_ConfirmButtonDown(); else button.ExePFunc_CancelButtonDown();
        }
        if (confirm) button.ExePFunc_ConfirmButtonUp(); else button.ExePFunc_CancelButtonUp();
        UnityHost.Step(0.6f);
    }

    static TechUpgrade MakeTechBox(int id, int maxLv)
    {
        var go = new GameObject("tech" + id);
        go.SetActive(false);
        go.AddComponent<Button>();
        var box = go.AddComponent<TechUpgrade>();
        box.RelID = id;
        box.MaxLv = maxLv;
        box.InterEffectByLockState = false;
        box.LvPointRootNode = new GameObject("points").AddComponent<RectTransform>();
        box.LvPointPreBottom = new GameObject("pointBottom");
        box.LvPointPre = new GameObject("point");
        box.LvPointPre.AddComponent<Image>();
        box.UnlockingAnim = MakeAnim("unlockAnim");
        box.LockAnimEvent = MakeAnim("lockAnim");
        go.SetActive(true);
        return box;
    }

    static TechUpgradeManager SetUpTech(params TechUpgrade[] boxes)
    {
        var tech = TechUpgradeManager.TechUpgradeManagerIns;
        tech.DetailPanel = Inactive<TechUpgradeDetailPanel>("techDetail");
        tech.DetailPanel.NameText = MakeText("name");
        tech.DetailPanel.BaseDesText = MakeText("base");
        tech.DetailPanel.LvDesText = MakeText("lv");
        tech.DetailPanel.CostText = MakeText("cost");
        tech.UnlockProcessBar = new GameObject("unlockBar").AddComponent<Image>();
        tech.LockProcessBar = new GameObject("lockBar").AddComponent<Image>();
        tech.UnlockBoxList.AddRange(boxes);
        tech.InitTechUpgrade();
        return tech;
    }

    [Fact]
    public void HoldingATechUpgradeSpendsEmblemsRaisesItsLevelAndShowsItsDescription()
    {
        var cash = SetUpLab();
        cash.HammondEmblemNum = 25;
        var box = MakeTechBox(1, 3);
        var tech = SetUpTech(box);

        Hold(box, 1.2f);

        Assert.Equal(1, tech.TechUpgradeProcess[1]);
        Assert.Equal(15, cash.HammondEmblemNum);
        Assert.Equal("装甲强化", tech.DetailPanel.NameText.text);
        Assert.Contains("5%", tech.DetailPanel.BaseDesText.text);
        NoErrors();
    }

    [Fact]
    public void TechUpgradeIsRefusedWithoutEnoughEmblemsOrAtItsMaxLevelAndCancelHoldRefunds()
    {
        var cash = SetUpLab();
        cash.HammondEmblemNum = 15;
        var armor = MakeTechBox(1, 1);
        var engine = MakeTechBox(2, 3);
        var tech = SetUpTech(armor, engine);

        Hold(armor, 1.2f);
        Hold(armor, 1.2f);
        Assert.Equal(UITextManager.Tech_MaxLv, TipShown());
        Assert.Equal(1, tech.TechUpgradeProcess[1]);

        Hold(engine, 1.2f);
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(0, tech.TechUpgradeProcess[2]);
        Assert.Equal(5, cash.HammondEmblemNum);

        Hold(armor, 1.2f, confirm: false);
        Assert.Equal(0, tech.TechUpgradeProcess[1]);
        Assert.Equal(15, cash.HammondEmblemNum);
        NoErrors();
    }

    static Player MakePlayer()
    {
        var player = Inactive<Player>("player");
        player.m_rigid = player.gameObject.AddComponent<Rigidbody>();
        player.m_ArmorAnim = player.gameObject.AddComponent<Animator>();
        var engine = Inactive<BasicEngine>("engine");
        engine.RelativePlayer = player;
        engine.EquipmentAnim = engine.gameObject.AddComponent<Animator>();
        player.EngineMode = engine;
        player.ArmorMode = Inactive<BasicArmor>("armor");
        player.ArmorMode.RelativePlayer = player;
        player.ArmorMode.EquipmentAnim = player.ArmorMode.gameObject.AddComponent<Animator>();
        player.OriMaxCarryWeight = player.CurMaxCarryWeight = 100;   // as the equipped engine gives it
        player.ArmorMode.EquipmentID = 20000;   // the origin gears, as their table rows give them
        player.ArmorMode.Mass = 20;
        engine.EquipmentID = 30000;
        engine.Mass = 10;
        foreach (Equipment gear in new Equipment[] { engine, player.ArmorMode })
            (gear.MySprite = new GameObject("sprite")).AddComponent<BodyEquipAnimEvent>();
        player.CalculateTotalMass();
        return MetalMindGameManager.PlayerSc = player;
    }

    [Fact]
    public void HoldingALockedEquipmentInTheUnlockPanelSpendsEmblemsAndLetsItDrop()
    {
        var cash = SetUpLab();
        cash.HammondEmblemNum = 10;
        MakePlayer();
        ReadEquipmentTable(MetalMindGameManager.GMInstance);
        var loot = LootManager.LootMngIns;
        loot.AllEIDList.AddRange(new[] { 20000, 25201, 25202 });   // the genre table's equipment

        var boxPre = new GameObject("unlockBoxPre");
        boxPre.SetActive(false);
        boxPre.AddComponent<Button>();
        var pre = boxPre.AddComponent<UnlockBox>();
        pre.BaseImage = new GameObject("base").AddComponent<Image>();
        pre.LockedImage = new GameObject("locked").AddComponent<Image>();
        pre.UnlockingAnim = MakeAnim("unlocking");
        var panel = Inactive<EquipmentUnlockPanel>("equipUnlock");
        panel.UIBoxPre = pre;
        Wire(panel, 1);
        panel.UpdateEquipmentData();
        Assert.False(LootManager.CheckEquipIfAvail(25202));
        panel.OpenUnlockPanel();
        var box = panel.Root_OriLockParent.GetComponentInChildren<UnlockBox>();
        Assert.Equal(25202, box.RelID);
        Assert.Equal(UnlockBox.StateOfUnlock.Locked, box.UnlockState);

        Hold(box, 1.2f);

        Assert.Equal(UnlockBox.StateOfUnlock.Unlocked, box.UnlockState);
        Assert.Equal(4, cash.HammondEmblemNum);   // 2 emblems per quality level, quality 3
        Assert.True(LootManager.CheckEquipIfAvail(25202));
        Assert.Equal(new[] { 25202 }, loot.CurUnlockedEIDList);
        Assert.Empty(loot.CurLockedEIDList);
        NoErrors();
    }

    // A fixed-pool talent box as the talent page holds it, read from the talent tables by InitTalentPool.
    static BasicTalentPAbBoxUI MakeFixedTalent(int id, BasicTalentPAbBoxUI.TypeOfPAbInstall installType)
    {
        var talents = MachineLabUI.Instance.TalentPoolManager;
        var group = new GameObject("fixGroup", typeof(RectTransform)).GetComponent<RectTransform>();
        talents.FixPAbGroupList.Add(group);
        var go = new GameObject("talent" + id);
        go.SetActive(false);
        go.AddComponent<Button>();
        var box = go.AddComponent<BasicTalentPAbBoxUI>();
        box.RelativePAbID = id;
        box.PAbInstallType = installType;
        box.ImageOnChosen = new GameObject("chosen").AddComponent<Image>();
        box.RelativePAbPreList = new List<GameObject>();
        go.transform.SetParent(group);
        go.SetActive(true);
        return box;
    }

    static void StartTalentPool(Player player)
    {
        var talents = MachineLabUI.Instance.TalentPoolManager;
        talents.ReadAllTalentCSV();
        talents.ReadTalentDesCSV("CSV/TextData/CN/TalentPoolPAbInfo_CN");
        talents.InitTalentPool();
        MachineLabUI.Instance.InitOutsideData(player);
        // The lab is entered: UIManager.ActiveMachineLab lifts the ban that MachineLabUI.Start set.
        MachineLabUI.Instance.ToggleActPermission(true, UIManager.UIMInstance.gameObject);
    }

    [Fact]
    public void HoldingAFixedTalentInstallsItForSecretDataThenUpgradesAndCancelHoldRemovesIt()
    {
        var cash = SetUpLab();
        cash.SecDataNum = 35;
        var player = MakePlayer();
        var box = MakeFixedTalent(10001, BasicTalentPAbBoxUI.TypeOfPAbInstall.ByLevelUpdate);
        StartTalentPool(player);
        int mass = player.TotalMass;

        Hold(box, 1.2f);
        Assert.True(box.HasBeenInstalled);
        Assert.Equal(1, box.CurPAbLevel);
        Assert.Equal(15, cash.SecDataNum);
        Assert.Equal(mass + 5, player.TotalMass);
        Assert.Contains(10001, MachineLabUI.Instance.TalentPoolManager.ActivedPAbIDList);

        Hold(box, 1.2f);
        Assert.Equal(2, box.CurPAbLevel);
        Assert.Equal(5, cash.SecDataNum);

        Hold(box, 1.2f);
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(2, box.CurPAbLevel);
        UIManager.UIMInstance.ToggleComplexTipBoxUI(UIManager.UIMInstance.GeneralPureTextTipBox, false);

        Hold(box, 1.7f, confirm: false);
        Assert.Equal(1, box.CurPAbLevel);
        Assert.Equal(15, cash.SecDataNum);
        Hold(box, 1.7f, confirm: false);
        Assert.False(box.HasBeenInstalled);
        Assert.Equal(35, cash.SecDataNum);
        Assert.Equal(mass, player.TotalMass);
        NoErrors();
    }

    [Fact]
    public void LockedAdvancedTalentsStayOutOfTheDropsUntilUnlockedWithEmblems()
    {
        var cash = SetUpLab();
        cash.HammondEmblemNum = 3;
        var player = MakePlayer();
        var loot = LootManager.LootMngIns;
        loot.ReadGenreCSV("CSV/BaseData/GenreTable");
        for (int i = 0; i < 6; i++) loot.OrganizePerGenreData(i * 3);
        var talents = MachineLabUI.Instance.TalentPoolManager;
        var pre = talents.TalentUnlockBoxPre;
        pre.SetActive(false);
        pre.AddComponent<Button>().image = pre.AddComponent<Image>();
        Wire(pre.AddComponent<TalentUnlockBoxUI>(), 0).UnlockAnim = MakeAnim("unlockAnim");
        StartTalentPool(player);

        Assert.Equal(new[] { 21001, 23001 }, talents.OriLockedAdvTalentIDList);
        Assert.DoesNotContain(21001, loot.HeatDissPAbIDList);
        Assert.DoesNotContain(23001, loot.ElecPAbIDList);
        Assert.Contains(20001, loot.GeneralPAbIDList);

        talents.OpenTalentUnlockPanel();
        var heatSink = talents.TalentUnlockPanel.HeatDissArea.GetComponentInChildren<TalentUnlockBoxUI>();
        var capacitor = talents.TalentUnlockPanel.ElecArea.GetComponentInChildren<TalentUnlockBoxUI>();
        Assert.Equal(BasicTalentPAbBoxUI.StateOfUnlock.Locked, heatSink.UnlockState);

        Hold(heatSink, 1.2f);   // one emblem per quality level: 2
        Assert.Equal(BasicTalentPAbBoxUI.StateOfUnlock.Unlocked, heatSink.UnlockState);
        Assert.Equal(1, cash.HammondEmblemNum);
        Assert.Equal(new[] { 21001 }, talents.CurAllUnlockedTalentIDList);
        Assert.Contains(21001, loot.HeatDissPAbIDList);

        Hold(capacitor, 1.2f);  // quality 3: refused
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(BasicTalentPAbBoxUI.StateOfUnlock.Locked, capacitor.UnlockState);
        Assert.DoesNotContain(23001, loot.ElecPAbIDList);
        NoErrors();
    }

    // An equipment prefab of the equipment folder, spawned from the equipment pool (its data from its table rows).
    static T MakeGear<T>(int id) where T : Equipment
    {
        MetalMindGameManager.GMInstance.EquipmentPool ??= Pool("EquipmentPool");
        return Gear<T>(MetalMindGameManager.GMInstance, e => Wire(e, 0).EquipmentID = id);
    }

    // The player walks into the lab's machine (its door idle): MachineLabMachine.OpenMachineLab's part for the lab.
    static MachineLabMachine EnterLabByMachine(out Player player)
    {
        player = MakePlayer();
        ReadEquipmentTable(MetalMindGameManager.GMInstance);
        ReadEquipmentDescriptions(MetalMindGameManager.GMInstance);
        MetalMindGameManager.GMInstance.GameState = MetalMindGameManager.GameTotalState.Ongoing;
        MetalMindGameManager.GMInstance.GameActionMode = MetalMindGameManager.ActionModeOfGame.PeaceMode;   // at the born place
        UIManager.UIMInstance.AAbStateBoxMng = Inactive<BodyEAbBoxManager>("aabBoxes");
        MetalMindGameManager.GMInstance.MainCamControl = Inactive<CameraController>("cam");
        var mlm = Wire(Inactive<MachineLabMachine>("mlm"));
        mlm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
        mlm.DoorAnimator.runtimeAnimatorController = new RuntimeAnimatorController { DefaultState = "Idle" };
        mlm.gameObject.SetActive(true);
        UnityHost.Step();
        var lab = MachineLabUI.Instance;
        lab.ESelectBoxUIPre.SetActive(false);   // the inventory box prefab, its icon held though hidden in the inspector
        lab.ESelectBoxUIPre.AddComponent<Button>();
        Wire(lab.ESelectBoxUIPre.AddComponent<EquipmentSelectBoxUI>(), 0).EImage = lab.ESelectBoxUIPre.AddComponent<Image>();
        ColorDef.ColorIns.QualityColorDef = Inactive<QualityColor>("qualityColors");
        lab.InventoryScrollRect.verticalScrollbar = new GameObject("scrollbar").AddComponent<Scrollbar>();
        foreach (EquipmentDetailPanel panel in new[] { lab.InventoryDetailPanel, lab.EquippedGearDetailPanel })
            foreach (string part in new[] { "weapon", "armour", "engine", "core" })   // a box each, six lines (name to story)
            {
                panel.DetailBoxList.Add(Wire(Inactive<EquipmentDetailTextBox>(part), 0));
                panel.DetailBoxList[^1].TextList.AddRange(Enumerable.Range(0, 6).Select(n => MakeText("line" + n)));
            }
        lab.InitOutsideData(player);
        lab.ShieldActManager = UIManager.UIMInstance.ShieldActPanel.GetComponent<ShieldActionManager>();
        lab.OnceEnterLabByMlm(mlm);
        lab.SwitchMode(MachineLabUI.ModeOfMLab.Normal);
        lab.GetCurrentAllEData();
        lab.ToggleActPermission(true, UIManager.UIMInstance.gameObject);
        return mlm;
    }

    // The machine's work animation reaches its events (the host's part).
    static void RunMachineWork(MachineLabMachine mlm)
    {
        foreach (Action animEvent in new Action[] { mlm.MyAnimEvent.PlayBracketWorkAnim, mlm.MyAnimEvent.OperateTheEquipment, mlm.MyAnimEvent.OnWorkAnimEnd })
            animEvent();
        UnityHost.Step(0.6f);
    }

    // The player points at a stored gear and presses the equip key.
    static void Install(int id)
    {
        MachineLabUI.Instance.InventoryEBoxDict[id].ExePFunc_PointerEnter();
        MachineLabUI.Instance.EquipKeyFunc();
    }

    [Fact]
    public void TheLabMachineInstallsReplacesAndStoresBackACoreAndOneTooHeavyIsRefused()
    {
        SetUpLab();
        var mlm = EnterLabByMachine(out Player player);
        var lab = MachineLabUI.Instance;
        var core = MakeGear<BasicCore>(40001);
        var burst = MakeGear<BasicCore>(44116);
        lab.AddRecycledEquipment(core, true);
        lab.AddRecycledEquipment(burst, true);
        int mass = player.TotalMass;

        Install(40001);
        Assert.False(lab.CanAct);   // the machine works
        RunMachineWork(mlm);
        Assert.Same(core, player.CoreMode);
        Assert.Same(core, lab.EquippedCoreBox.RelativeE);
        Assert.Equal(mass + 5, player.TotalMass);
        Assert.Equal(new[] { 44116 }, lab.StoredEIDList);
        Assert.True(lab.CanAct);

        Install(44116);   // the installed core goes back to the store
        RunMachineWork(mlm);
        Assert.Same(burst, player.CoreMode);
        Assert.Equal(mass + 8, player.TotalMass);
        Assert.Equal(new[] { 40001 }, lab.StoredEIDList);

        lab.EquippedCoreBox.ExePFunc_PointerEnter();
        lab.UnloadKeyFunc();
        RunMachineWork(mlm);
        Assert.Null(player.CoreMode);
        Assert.Equal(mass, player.TotalMass);
        Assert.Equal(new[] { 40001, 44116 }, lab.StoredEIDList);

        player.CurMaxCarryWeight = mass + 7;   // 8 more is too heavy, and there is no shield to unload for it
        Install(44116);
        Assert.Equal(UITextManager.CantEquipTip, TipShown());
        Assert.Null(player.CoreMode);
        NoErrors();
    }

    static void HoldDecomposeKey(float seconds)   // UIManager's key handling, each frame F is held
    {
        for (float t = 0f; t < seconds; t += 0.1f, UnityHost.Step(0.1f)) MachineLabUI.Instance.HoldKeyToDestroyGear();
    }

    [Fact]
    public void HoldingTheDecomposeKeyLongEnoughRecyclesAStoredGearForMetalAndData()
    {
        var cash = SetUpLab();
        EnterLabByMachine(out _);
        var lab = MachineLabUI.Instance;
        MetalMindGameManager.GMInstance.EffectPool = Pool("EffectPool");
        var core = MakeGear<BasicCore>(40001);
        LootManager.LootMngIns.BanGearDropPermission(40001);   // as it dropped
        lab.AddRecycledEquipment(core, true);
        lab.InventoryEBoxDict[40001].ExePFunc_PointerEnter();

        HoldDecomposeKey(1.5f);
        lab.StopHoldingKeyToDestroyGear();   // let go: the hold starts again
        HoldDecomposeKey(1.5f);
        Assert.Equal(new[] { 40001 }, lab.StoredEIDList);
        Assert.Equal(0, cash.SynMetalNum);

        HoldDecomposeKey(1.5f);
        Assert.Equal(24, cash.SynMetalNum);   // 100 metal for quality 1, x0.8 for a core, x0.3 on recycling
        Assert.Equal(6, cash.SecDataNum);     // 6 data per quality level
        Assert.Empty(lab.StoredEIDList);
        Assert.False(MetalMindGameManager.GMInstance.EquipmentPool.IsSpawned(core.transform));
        Assert.True(LootManager.CheckEquipIfAvail(40001));   // it may drop again
        NoErrors();
    }

    [Fact]
    public void RefreshingTheRandomPoolSpendsDataAndDealsUnlockedTalentsOfTheDropGenres()
    {
        var cash = SetUpLab();
        cash.SecDataNum = 15;
        var player = MakePlayer();
        MMDungeonGenerator.MMDGIns = Inactive<MMDungeonGenerator>("dungeon");
        LootManager.LootMngIns.gameObject.SetActive(true);   // its Start reads the genre table
        UnityHost.Step();
        var talents = MachineLabUI.Instance.TalentPoolManager;
        talents.RefreshCost = 10;
        talents.RefreshButton.gameObject.AddComponent<Button>();
        talents.RefreshButton.gameObject.SetActive(true);
        var pre = new GameObject("RanPAbBox_20001");   // the random pool's box prefab
        pre.AddComponent<Button>();
        Resources.Register("UI/TalentPool/RandomPool/General/RanPAbBox_20001", pre);
        var boxPre = pre.AddComponent<BasicTalentPAbBoxUI>();
        (boxPre.RelativePAbID, boxPre.ImageOnChosen, boxPre.RelativePAbPreList) = (20001, pre.AddComponent<Image>(), new List<GameObject>());
        StartTalentPool(player);   // the locked talents 21001 and 23001 are kept out

        talents.RandomUpdateTalent();
        Assert.Equal(5, cash.SecDataNum);
        Assert.False(talents.RefreshButton.MyButtonComp.interactable);
        talents.RefreshAnimImage.Recycle();       // the refresh animation's events
        talents.RefreshAnimImage.OpenComplete();
        var dealt = Assert.Single(talents.CurSpawnedRandomPAbList);
        Assert.Equal(20001, dealt.RelativePAbID);
        Assert.Same(talents.RandomPAbBoxParent, dealt.transform.parent);
        Assert.True(talents.RefreshButton.MyButtonComp.interactable);

        talents.RandomUpdateTalent();   // refused: 5 data left
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(5, cash.SecDataNum);
        NoErrors();
    }

    [Fact]
    public void EnteringTheDungeonGivesThePlayerABuffForEachRaisedTechAtItsLevel()
    {
        var cash = SetUpLab();
        cash.HammondEmblemNum = 20;
        MetalMindGameManager.GMInstance.BuffPool = Pool("BuffPool");
        BuffPrefabBase.Instance = Inactive<BuffPrefabBase>("buffPrefabs");
        var player = MakePlayer();
        player.ClassType = BasicAvatar.TypeOfClass.Player;   // as the player pool spawned it
        player.VEffectTrans_Center = player.transform;
        player.PreInitPropertyData();
        player.AssignCurPools();
        TechUpgrade Tech(int id, PropertyBuff.TypeOfProperty property)   // a NormalProperty upgrade
        {
            var box = MakeTechBox(id, 3);
            box.UpgradeParam = new[] { 5f, 10f, 15f }.Select(v => new TechUpgrade.SUpgradeParam { value = new[] { v } }).ToArray();
            var buffPre = Inactive<PropertyBuff>("techBuff" + id);
            (buffPre.BuffTotalType, buffPre.PropertyType) = (Buff.TotalTypeOfBuff.PropertyBuff, property);
            box.UpgradeEffectPre = buffPre.gameObject;
            return box;
        }
        var capacity = Tech(4, PropertyBuff.TypeOfProperty.ElecMaxLim);
        var tech = SetUpTech(capacity, Tech(2, PropertyBuff.TypeOfProperty.MoveSpeed));
        Hold(capacity, 1.2f);
        Hold(capacity, 1.2f);   // level 2

        tech.ExecuteTech();   // MetalMindGameManager.OnCompletePlayerStage, in the dungeon

        var buff = Assert.Single(player.PropertyBuffList);   // the engine tech, still at level 0, adds none
        Assert.Equal(10f, ((PropertyBuff)buff).EffectValue);
        Assert.Equal(35f, player.CurElecMaxLim);   // 25 + the level 2 value
        NoErrors();
    }
}
