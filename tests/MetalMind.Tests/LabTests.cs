/*
 * Plays the lab's jobs through the game's own input, from a new game (or a former game's save)
 * into the lab machine, the tech and unlocker NPCs' panels and the talent pools, then asserts on
 * the singletons that the UI and game managers expose. The currencies each test spends are set
 * through the MMArchive that Saved builds. Input, waiting and scene steps come from SceneKit's
 * static helpers. Every expected number traces back to the starting currencies and the costs the
 * asserts pin down. Each test ends with a call to NoErrors after its asserts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// The machine lab's jobs (the machine's install, unload and recycling, the weapon detail and property panel, tech
// upgrades, gear and talent unlocks, the talent pools) played from the start: keys, the cursor, triggers, clip events.
public class LabTests
{
    // The save of a former game: the currencies that the lab spends, the techs raised.
    static MMArchiveData.MMArchive Saved(int emblems = 0, int data = 0, Dictionary<int, int> tech = null) =>
        new MMArchiveData.MMArchive { HammondEmblem = emblems, SecDataNum = data, TechProcess = tech };

    // From the start of a new game (with a former game's save, if given) into the first level, then E at the origin
    // room's lab machine: the lab opens.
    static MachineLabMachine EnterLab(MMArchiveData.MMArchive saved = null)
    {
        // Level 1 is built from the save, and OpenLab works on its Mlm, the same machine the first
        // test compares with the lab's CurRelativeMLM.
        MachineLabMachine mlm = Dungeon(1, saved).Mlm;
        OpenLab(mlm);
        return mlm;
    }

    // Walk into the NPC and press E to talk, then E again for the next line.
    static void TalkTo(BasicNPC npc)
    {
        WalkInto(npc);
        Press(KeyCode.E);
        // The check between the presses makes sure the first E started the dialogue before the
        // second E is sent as its next line.
        Assert.True(DialogueUIManager.DialogueMng.IsInDialogue);
        Press(KeyCode.E);
        // The half second lets the talk finish before the caller asserts, since the unlocker tests
        // expect the dialogue over and the panel open right after.
        Wait(0.5f);
    }

    /// <summary>
    /// Gives null when the tip box is hidden, so comparing it with a UITextManager text fails both
    /// when no tip shows and when a different tip does.
    /// </summary>
    static string TipShown() => UIManager.UIMInstance.GeneralPureTextTipBox.gameObject.activeSelf
        ? UIManager.UIMInstance.GeneralPureTextTipBox.InfoText.text : null;

    [Fact]
    public void PressingEAtTheOriginRoomsMachineOpensTheLabOnItsTransformPage()
    {
        MachineLabMachine mlm = EnterLab();

        Assert.Equal(UIManager.TotalModuleOfUI.MachineLab, UIManager.UIMInstance.CurUITotalModule);
        MachineLabUI lab = MachineLabUI.Instance;
        Assert.Equal(MachineLabUI.ModuleOfMachineLab.Transform, lab.CurMachineLabModule);
        Assert.Same(mlm, lab.CurRelativeMLM);
        Assert.True(lab.CanAct);
        // Slot IDs in the panel's order; 10102 and 10103 are the two guns the later tests unload,
        // store and refit, with 10102 starting in Weapon1Slot.
        Assert.Equal(new[] { 20000, 0, 30000, 10102, 10103 }, lab.EquippedEBoxList.Select(slot => slot.EID));
        Assert.True(UIManager.UIMInstance.InventoryPanel.activeSelf);

        // Escape leaves the lab: both the total UI module and the lab's own module go back to
        // Null.
        Press(KeyCode.Escape);
        Wait(0.5f);
        Assert.Equal(UIManager.TotalModuleOfUI.Null, UIManager.UIMInstance.CurUITotalModule);
        Assert.Equal(MachineLabUI.ModuleOfMachineLab.Null, lab.CurMachineLabModule);
        NoErrors();
    }

    [Fact]
    public void TheMouseWheelScrollsTheInventoryShownBesideTheSlotUnderTheCursor()
    {
        EnterLab();
        ScrollRect inventory = MachineLabUI.Instance.InventoryScrollRect;
        Point("Weapon1Slot");
        Wait(0.1f);
        Assert.True(inventory.gameObject.activeSelf);
        // A ScrollRect measures 1 at its top and 0 at its bottom, so the negative wheel step that
        // scrolls down must bring the value below 1.
        Assert.Equal(1f, inventory.verticalNormalizedPosition);   // at its top
        MetalMindStart.Keyboard.Wheel(-0.1f);
        Assert.True(inventory.verticalNormalizedPosition < 1f);
        NoErrors();
    }

    [Fact]
    public void TheKeypadUnloadsAGunToTheStoreAndInstallsItInPlaceOfTheOtherOnceTheMachineHasWorked()
    {
        MachineLabMachine mlm = EnterLab();
        MachineLabUI lab = MachineLabUI.Instance;
        Player player = MetalMindGameManager.PlayerSc;
        int mass = player.TotalMass;

        Point("Weapon1Slot");
        Press(KeyCode.Keypad2);
        // While the door works, CanAct stays false; it is checked again at the end, after
        // MachineWorks has let the work run out.
        Assert.True(mlm.DoorAnimator.GetBool("Work01"));   // the door closes on the work
        Assert.False(lab.CanAct);
        MachineWorks(mlm);
        Assert.Null(player.Weapon01);
        Assert.Equal(new[] { 10102 }, lab.StoredEIDList);
        // Unloading takes the gun's 10 off the total mass.
        Assert.Equal(mass - 10, player.TotalMass);
        Assert.True(lab.CanAct);

        Fit("Weapon2Slot");
        Assert.Equal(10102, player.Weapon02.EquipmentID);   // the gun it replaces goes to the store
        Assert.Equal(10102, lab.EquippedWpBox02.EID);
        Assert.Equal(new[] { 10103 }, lab.StoredEIDList);
        // Still mass - 10 after the refit, because 10103 goes to the store as 10102 goes in, so
        // the two guns weigh the same.
        Assert.Equal(mass - 10, player.TotalMass);
        NoErrors();
    }

    [Fact]
    public void AGunOverTheCarryWeightAsksToShedShieldsWhichTheConfirmSellsBeforeTheMachineInstallsIt()
    {
        MachineLabMachine mlm = EnterLab(Saved(data: 55));
        Player player = MetalMindGameManager.PlayerSc;
        Unload("Weapon1Slot");
        Click("TalentPoolTag");   // talents of 13 mass in all: 193 of the 200 carried, 40 of them shields
        // Three holds raise talent 10001 to level 3, then 11001 is installed once; together with
        // the unloaded gun this gives the 193 carried.
        for (int level = 0; level < 3; level++) HoldClick("Talent10001", 1.2f);
        HoldClick("Talent11001", 1.2f);
        Click("TransformTag");

        // 193 plus the gun's 10 is 203, 3 over the 200 limit, so the shed box asks for 3 shields
        // and the door does not start its work before the confirm.
        Install("Weapon1Slot");
        ShieldActionBox shed = MachineLabUI.Instance.ShieldActManager.MyShieldActionBox;
        Assert.True(shed.gameObject.activeSelf);
        Assert.Equal(3, shed.ShieldNumToAct);
        Assert.False(mlm.DoorAnimator.GetBool("Work01"));

        Click("ConfirmButton");
        // The 40 shields less the 3 shed.
        Assert.Equal(37, player.ShieldValue);
        Assert.Equal(3, CurrencyMng.CurrencyMngIns.SynMetalNum);   // a metal a shield
        MachineWorks(mlm);
        Assert.Equal(10102, player.Weapon01.EquipmentID);
        // 203 less the 3 shields is exactly the 200 limit.
        Assert.Equal(200, player.TotalMass);
        NoErrors();
    }

    [Fact]
    public void HoldingFLongEnoughOnAStoredGearRecyclesItForMetalAndData()
    {
        EnterLab();
        MachineLabUI lab = MachineLabUI.Instance;
        CurrencyMng cash = CurrencyMng.CurrencyMngIns;
        Unload("Weapon1Slot");
        Point("EquipmentBox(Clone)");

        // A 1.5 s hold does not recycle, and a second one does not add to the first; only the 2.6
        // s hold below does, so the needed time lies between 1.5 and 2.6 seconds of one unbroken
        // hold.
        Hold(KeyCode.F, 1.5f);
        Hold(KeyCode.F, 1.5f);   // let go between: the hold starts again
        Assert.Equal(new[] { 10102 }, lab.StoredEIDList);
        Assert.Equal(0, cash.SynMetalNum);

        Hold(KeyCode.F, 2.6f);
        Assert.Empty(lab.StoredEIDList);
        Assert.Equal(30, cash.SynMetalNum);   // 100 metal for quality 0 or 1, x1 for a weapon, x0.3 on recycling
        Assert.Equal(6, cash.SecDataNum);     // 6 data a quality level
        NoErrors();
    }

    [Fact]
    public void LeftShiftComparesAStoredGunWithTheOtherSlotAndPreviewsThePayloadWhileXTogglesThePropertyPanel()
    {
        EnterLab();
        MachineLabUI lab = MachineLabUI.Instance;
        Unload("Weapon1Slot");
        Point("EquipmentBox(Clone)");
        Text equippedName = lab.EquippedGearDetailPanel.DetailBoxList[0].TextList[0];
        RectTransform change = lab.WeightChangePartRect;   // the weight bar's part that the change takes, 100 wide for the 200 carried
        Assert.Equal("--", equippedName.text);              // slot 1 is empty: the stored gun adds its mass
        // The change part ends at -5 here and at -10 below: 5 units apart, which is the gun's 10
        // mass at half a unit a mass on the 100 wide bar, since swapping with the slot 2 gun adds
        // no mass.
        Assert.Equal(95f - 100f, change.offsetMax.x);

        // Each LeftShift press switches the compared slot, so the second press brings the empty
        // slot 1 back.
        Press(KeyCode.LeftShift);
        Assert.Equal("Rookie Gun II", equippedName.text);   // in place of the gun in slot 2: the same mass
        Assert.Equal(90f - 100f, change.offsetMax.x);
        Press(KeyCode.LeftShift);
        Assert.Equal("--", equippedName.text);

        // Each X press flips the property panel between open and closed.
        Press(KeyCode.X);
        Assert.True(lab.ScanInfoManager.IsPropertyPanelOpen);
        Press(KeyCode.X);
        Assert.False(lab.ScanInfoManager.IsPropertyPanelOpen);
        NoErrors();
    }

    [Fact]
    public void HoldingATechBoxAtTheTechNPCsPanelSpendsEmblemsRaisesItsLevelAndShowsItsDescription()
    {
        NewGame(Saved(emblems: 25));
        PlayMainLevel();
        // The tech NPC stands in the main level, so no dungeon is entered for the tech panel.
        WalkInto(BornPlaceManager.BornPlaceMIns.CurTechNPC);
        Press(KeyCode.E);
        TechUpgradeManager tech = TechUpgradeManager.TechUpgradeManagerIns;
        Assert.True(tech.RootNode.gameObject.activeInHierarchy);

        // A 1.2 s hold on a box confirms its upgrade.
        HoldClick("EnergyTech", 1.2f);

        // The energy tech is key 4 in TechUpgradeProcess, the same key the save's tech dictionary
        // sets in the next two tests.
        Assert.Equal(1, tech.TechUpgradeProcess[4]);
        // 25 less 10 emblems for level 1.
        Assert.Equal(15, CurrencyMng.CurrencyMngIns.HammondEmblemNum);
        Assert.Equal("Power Expansion", tech.DetailPanel.NameText.text); // in the game's language, English here
        // The level's value 5 appears in the description between tag brackets.
        Assert.Contains(">5<", tech.DetailPanel.BaseDesText.text);
        Press(KeyCode.Escape);
        Assert.False(tech.RootNode.gameObject.activeInHierarchy);
        Assert.Equal(UIManager.TotalModuleOfUI.Null, UIManager.UIMInstance.CurUITotalModule);

        // switched to Chinese in the pause menu's settings, the descriptions are Chinese
        Press(KeyCode.Escape);
        // With the tech panel already closed at 187, the Escape above opens the pause menu, where
        // these clicks reach the language setting.
        Click("SettingButton");
        Click("Btn_GameSetting");
        Click("LanguageSelector");
        Click("中文");
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);
        Click("LeftButton"); // keeps the change
        Press(KeyCode.Escape);
        // After the two Escapes and the confirm, one more Escape closes the pause menu, and the
        // player is still by the NPC, so E reopens the tech panel.
        Press(KeyCode.E);
        // Pointing at a box is enough to fill the detail panel; no hold is needed.
        Point("EnergyTech");
        Assert.Equal("能源扩容", tech.DetailPanel.NameText.text);
        NoErrors();
    }

    [Fact]
    public void ATechIsRefusedAtItsMaxLevelOrWithoutEmblemsAndACancelHoldRefundsALevel()
    {
        NewGame(Saved(emblems: 15, tech: new Dictionary<int, int> { [4] = 2 }));
        PlayMainLevel();
        WalkInto(BornPlaceManager.BornPlaceMIns.CurTechNPC);
        Press(KeyCode.E);
        TechUpgradeManager tech = TechUpgradeManager.TechUpgradeManagerIns;
        CurrencyMng cash = CurrencyMng.CurrencyMngIns;

        // The first hold raises energy from 2 to its max level 3 for 10 emblems, leaving 5; the
        // second is refused with the max level tip.
        HoldClick("EnergyTech", 1.2f);
        HoldClick("EnergyTech", 1.2f);
        Assert.Equal(UITextManager.Tech_MaxLv, TipShown());
        Assert.Equal(3, tech.TechUpgradeProcess[4]);
        Click("ExitButton");
        // With 5 emblems the armour tech is refused, its level stays 0 and no emblem is spent.
        HoldClick("ArmorTech", 1.2f);
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(0, tech.TechUpgradeProcess[1]);
        Assert.Equal(5, cash.HammondEmblemNum);
        Click("ExitButton");
        // A cancel hold on a tech at level 0 shows the min level tip instead.
        HoldClick("ArmorTech", 1.2f, confirm: false);
        Assert.Equal(UITextManager.Tech_MinLv, TipShown());
        Click("ExitButton");

        // A cancel hold takes energy from 3 back to 2 and gives back the 10 emblems, so the count
        // is at 15 again.
        HoldClick("EnergyTech", 1.2f, confirm: false);
        Assert.Equal(2, tech.TechUpgradeProcess[4]);
        Assert.Equal(15, cash.HammondEmblemNum);
        NoErrors();
    }

    [Fact]
    public void EnteringTheDungeonGivesThePlayerABuffForEachRaisedTechAtItsLevel()
    {
        NewGame(Saved(tech: new Dictionary<int, int> { [4] = 2 }));
        PlayMainLevel();
        Player player = MetalMindGameManager.PlayerSc;
        // Read before entering, so the assert below measures only what the buff adds.
        float energy = player.CurElecMaxLim;
        Assert.Empty(player.PropertyBuffList);

        EnterDungeon();

        // Assert.Single hands back the one buff, cast here to read its property type.
        var buff = (PropertyBuff)Assert.Single(player.PropertyBuffList);   // the other techs, at level 0, add none
        Assert.Equal(PropertyBuff.TypeOfProperty.ElecMaxLim, buff.PropertyType);
        // Level 2 of the energy tech adds 10 to the electricity limit.
        Assert.Equal(energy + 10f, player.CurElecMaxLim);   // the level 2 value
        NoErrors();
    }

    [Fact]
    public void TheGearUnlockersTalkOpensHisPanelWhereHoldingALockedGearSpendsEmblemsAndLetsItDrop()
    {
        NewGame(Saved(emblems: 10));
        PlayMainLevel();
        TalkTo(BornPlaceManager.BornPlaceMIns.CurUnlockGearNPC);
        EquipmentUnlockPanel panel = LootManager.LootMngIns.LootInfoMng.EUnlockPanel;
        Assert.True(panel.gameObject.activeInHierarchy);
        Assert.False(DialogueUIManager.DialogueMng.IsInDialogue);
        Assert.Empty(panel.Root_OriLockParent.GetComponentsInChildren<UnlockBox>());   // the armour tab: none locked
        // The locked gear 12302 is not available to drop until the panel unlocks it.
        Assert.False(LootManager.CheckEquipIfAvail(12302));

        Click("Btn_Weapon");
        var box = Assert.Single(panel.Root_OriLockParent.GetComponentsInChildren<UnlockBox>());
        Assert.Equal(12302, box.RelID);
        Assert.Equal(UnlockBox.StateOfUnlock.Locked, box.UnlockState);
        HoldClick(box.gameObject, 1.2f);

        Assert.Equal(UnlockBox.StateOfUnlock.Unlocked, box.UnlockState);
        Assert.Equal(4, CurrencyMng.CurrencyMngIns.HammondEmblemNum);   // 2 emblems a quality level, quality 3
        Assert.True(LootManager.CheckEquipIfAvail(12302));
        // The unlock is recorded in the loot manager's list, which holds this gear alone.
        Assert.Equal(new[] { 12302 }, LootManager.LootMngIns.CurUnlockedEIDList);
        Press(KeyCode.Escape);
        Assert.False(panel.gameObject.activeInHierarchy);
        NoErrors();
    }

    [Fact]
    public void HoldingAFixedTalentInstallsItForSecretDataThenUpgradesItAndACancelHoldRemovesIt()
    {
        // 35 data covers the install (20) and one upgrade (10), with 5 left over.
        EnterLab(Saved(data: 35));
        Click("TalentPoolTag");
        Player player = MetalMindGameManager.PlayerSc;
        CurrencyMng cash = CurrencyMng.CurrencyMngIns;
        BasicTalentPAbBoxUI box = MachineLabUI.Instance.TalentPoolManager.FixPAbDict[10001];
        int mass = player.TotalMass;

        // The install spends 20 data (35 to 15) and adds 5 mass.
        HoldClick("Talent10001", 1.2f);
        Assert.True(box.HasBeenInstalled);
        Assert.Equal(15, cash.SecDataNum);
        Assert.Equal(mass + 5, player.TotalMass);
        // Level 2 spends 10 more data and adds 2 more mass, 7 in all.
        HoldClick("Talent10001", 1.2f);
        Assert.Equal(2, box.CurPAbLevel);
        Assert.Equal(5, cash.SecDataNum);
        Assert.Equal(mass + 7, player.TotalMass);
        // Level 3 is refused with 5 data left, and the level stays 2.
        HoldClick("Talent10001", 1.2f);
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(2, box.CurPAbLevel);
        Click("ExitButton");

        // Cancel holds run 1.7 s; the first takes the level from 2 to 1 and gives back 10 data.
        HoldClick("Talent10001", 1.7f, confirm: false);
        Assert.Equal(1, box.CurPAbLevel);
        Assert.Equal(15, cash.SecDataNum);
        // At level 1 the cancel removes the talent, gives back the install's 20 data and restores
        // the starting mass.
        HoldClick("Talent10001", 1.7f, confirm: false);
        Assert.False(box.HasBeenInstalled);
        Assert.Equal(35, cash.SecDataNum);
        Assert.Equal(mass, player.TotalMass);
        NoErrors();
    }

    [Fact]
    public void TheTalentUnlockersTalkOpensHisPanelWhereEmblemsUnlockALockedAdvancedTalentForTheDrops()
    {
        NewGame(Saved(emblems: 3));
        PlayMainLevel();
        LootManager loot = LootManager.LootMngIns;
        // Before the unlock, 21001 is not in the heat sink drop list.
        Assert.DoesNotContain(21001, loot.HeatDissPAbIDList);
        TalentUnlockPanel panel = MachineLabUI.Instance.TalentPoolManager.TalentUnlockPanel;
        Assert.False(panel.gameObject.activeInHierarchy); // closed until he opens it
        TalkTo(BornPlaceManager.BornPlaceMIns.UnlockTalNPC);
        Assert.True(panel.gameObject.activeInHierarchy);
        Assert.Equal(UIManager.TotalModuleOfUI.TalentUnlock, UIManager.UIMInstance.CurUITotalModule);
        var heatSink = panel.HeatDissArea.GetComponentInChildren<TalentUnlockBoxUI>();
        var capacitor = panel.ElecArea.GetComponentInChildren<TalentUnlockBoxUI>();
        Assert.Equal((21001, 23001), (heatSink.RelativePAbID, capacitor.RelativePAbID));

        HoldClick(heatSink.gameObject, 1.2f);   // an emblem a quality level: 2
        Assert.Equal(BasicTalentPAbBoxUI.StateOfUnlock.Unlocked, heatSink.UnlockState);
        // 3 emblems less the 2 for the quality 2 heat sink.
        Assert.Equal(1, CurrencyMng.CurrencyMngIns.HammondEmblemNum);
        Assert.Contains(21001, loot.HeatDissPAbIDList);

        // A quality 3 unlock would need 3 emblems, and only 1 is left.
        HoldClick(capacitor.gameObject, 1.2f);  // quality 3: refused
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(BasicTalentPAbBoxUI.StateOfUnlock.Locked, capacitor.UnlockState);
        Assert.DoesNotContain(23001, loot.ElecPAbIDList);
        NoErrors();
    }

    [Fact]
    public void RefreshingTheRandomPoolSpendsDataAndDealsTheUnlockedTalentsOfTheDropGenres()
    {
        EnterLab(Saved(data: 15));
        Click("TalentPoolTag");
        Click("RandomPoolTag");
        TalentPAbPoolManager talents = MachineLabUI.Instance.TalentPoolManager;
        CurrencyMng cash = CurrencyMng.CurrencyMngIns;

        Click("RefreshButton");
        // A refresh costs 10 data, 15 down to 5.
        Assert.Equal(5, cash.SecDataNum);
        // The button stays off while the refresh clip plays, and is on again once both clip events
        // have been called.
        Assert.False(talents.RefreshButton.MyButtonComp.interactable);
        // The two clip events are called directly and in this order, standing in for the animation
        // that would raise them.
        talents.RefreshAnimImage.Recycle();       // the refresh clip's events
        talents.RefreshAnimImage.OpenComplete();
        var dealt = Assert.Single(talents.CurSpawnedRandomPAbList);   // the locked 21001 and 23001 are kept out
        Assert.Equal(20001, dealt.RelativePAbID);
        // The dealt box sits under RandomPAbBoxParent.
        Assert.Same(talents.RandomPAbBoxParent, dealt.transform.parent);
        Assert.True(talents.RefreshButton.MyButtonComp.interactable);

        Click("RefreshButton");   // refused: 5 data left
        Assert.Equal(UITextManager.NoEnoughCash, TipShown());
        Assert.Equal(5, cash.SecDataNum);
        NoErrors();
    }
}
