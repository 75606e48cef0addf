using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// The tutorial, played from the game's start: the born place's entrance, Hank's talk and book, the warehouse's guns,
// the lab, the range's fights, the little map's transfer, the trap room's ray, its end saved. Each test plays the
// stages before its own through the game's steps; the test does the host's part (keys, clicks, triggers, clip events).
public class TutorialTests
{
    /// <summary>
    /// These are properties rather than fields, so after each NewGame they return that game's
    /// managers and not those of an earlier test.
    /// </summary>
    static TutorialManager Tutorial => TutorialManager.TutorialMngIns;
    static Player Player => MetalMindGameManager.PlayerSc;
    /// <summary>
    /// Null while no dialogue is open, so a text assert fails there instead of reading a line left
    /// over from an earlier talk.
    /// </summary>
    static string Hank => DialogueUIManager.DialogueMng.IsInDialogue ? DialogueUIManager.DialogueMng.NPCContainer.Comment.text : null;

    // From the start into the tutorial: the player walks into the born place's tutorial entrance and presses E; he walks
    // in, and Hank greets him.
    static void Enter()
    {
        PlayMainLevel();
        // Single throws unless the born place has exactly one entrance that leads to the tutorial.
        WalkInto(BornPlaceManager.BornPlaceMIns.TheBornPlace.GetComponentsInChildren<LevelEntranceTriggerArea>()
            .Single(a => a.TargetEnterLevel == LevelEntranceTriggerArea.TargetLevelOfEnter.TutorialLevel));
        Press(KeyCode.E);
        // Six seconds must cover the walk, the curtain and the layout; the asserts after Enter
        // count on the first room being reached.
        Wait(6f); // he walks in, the curtain falls, the level is laid out, he walks into its first room
    }

    // Hank's greeting and intro (E, E), his book closed (Escape), his word to go on (E).
    static void Intro()
    {
        Press(KeyCode.E);
        Press(KeyCode.E);
        Press(KeyCode.Escape);
        Press(KeyCode.E);
        Wait(0.5f);
    }

    static EquipmentLootBox[] Boxes() => Object.FindObjectsOfType<EquipmentLootBox>();

    // Into the warehouse and both guns taken (Hank's words there ended by E).
    static void Warehouse()
    {
        WalkTo(Tutorial.MyWareHouse);
        Wait(2f); // the guns fall, then Hank speaks
        Press(KeyCode.E);
        foreach (EquipmentLootBox box in Boxes()) Take(box);
        Wait(1.5f);
        Press(KeyCode.E);
    }

    // Into the lab (Hank's word ended by E), the lab opened, its book that the lab shows closed, both guns fitted; Hank's
    // word ended and the lab left.
    static void LabGuns()
    {
        WalkTo(Tutorial.MyLabRoom);
        Press(KeyCode.E);
        OpenLab(Tutorial.MyLabRoom.Mlm);
        Press(KeyCode.Escape);
        Fit("Weapon1Slot", "Weapon2Slot");
        Press(KeyCode.E);
        Press(KeyCode.Escape);
        Wait(0.5f);
    }

    // Into the range for the first fight: Hank's word there (E) shows the book (Escape), then the targets come out.
    static Enemy[] FirstTargets()
    {
        WalkTo(Tutorial.MyRangeRoom);
        Wait(1f);
        Press(KeyCode.E);
        Press(KeyCode.Escape);
        Wait(1f);
        return Spawn(Tutorial.MyRangeRoom.EnemyWave_Combat01);
    }

    // After the first fight: Hank's word (E) drops the armour and the core, the player takes both; Hank's word (E) shows
    // the book of the transfer (Escape); the map's transfer to the lab.
    static void ArmourAndCore()
    {
        Press(KeyCode.E);
        foreach (EquipmentLootBox box in Boxes()) Take(box);
        Wait(1.5f);
        Press(KeyCode.E);
        Press(KeyCode.Escape);
        TransferTo(Tutorial.MyLabRoom);
    }

    // Into the tutorial, through its intro, the warehouse and the lab's guns, and the first fight won.
    static void ThroughTheFirstFight()
    {
        Enter();
        Intro();
        Warehouse();
        LabGuns();
        foreach (Enemy target in FirstTargets()) Kill(target);
        Wait(0.5f);
    }

    // Through the tutorial to the trap room: the stages above, the armour and core fitted, the second fight, the engine
    // taken and fitted; Hank's word (E) takes the player to the trap room, where his word (E) and book (Escape) come.
    static void ToTheTrapRoom()
    {
        ThroughTheFirstFight();
        ArmourAndCore();
        Press(KeyCode.E);
        OpenLab(Tutorial.MyLabRoom.Mlm);
        Fit("ArmorSlot", "CoreSlot");
        Press(KeyCode.E);
        Press(KeyCode.Escape);
        Wait(0.5f);
        WalkTo(Tutorial.MyRangeRoom); // the book of the armour and the core (Escape), then the second fight's targets
        Wait(1f);
        Press(KeyCode.Escape);
        Wait(1f);
        foreach (Enemy target in Spawn(Tutorial.MyRangeRoom.EnemyWave_Combat02)) Kill(target);
        Wait(0.5f);
        Press(KeyCode.E);
        // After the second fight only one box drops; Single throws if there are more.
        Take(Boxes().Single());
        Wait(1.5f);
        Press(KeyCode.E);
        TransferTo(Tutorial.MyLabRoom);
        OpenLab(Tutorial.MyLabRoom.Mlm);
        Fit("EngineSlot");
        Press(KeyCode.E);
        Wait(3f);
        Press(KeyCode.E);
        Press(KeyCode.Escape);
    }

    [Fact]
    public void TheBornPlacesEntranceLeadsToHanksGreetingWhoseIntroShowsTheBookAndOnceItIsClosedLetsThePlayerGoOn()
    {
        // The world lasts the whole process, so every test begins with a new game of its own.
        NewGame();
        Enter();
        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.InTutorial), (gm.GameState, gm.GamePart));
        // Entering the tutorial removes the born place.
        Assert.Null(BornPlaceManager.BornPlaceMIns.TheBornPlace);
        Assert.Equal(5, Object.FindObjectsOfType<LittleMapRoom>().Length); // the little map of its five rooms
        Assert.Same(Tutorial.MyPreRoom, Player.RelativeDungRoom);
        Assert.Equal(Tutorial.MyPreRoom.PlayerStopPos.position, Player.transform.position); // he walked in
        Assert.Equal("Wake up, pilot. I'm Hank.", Hank);
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, Player.PlayerTotalActPermitState);
        Door door = Tutorial.MyPreRoom.ActivedNewAreaList.Single().RelativeDoor; // to the warehouse, closed behind him
        // The door's state turns Closed only when its close clip's end event fires, and the test
        // fires that event itself.
        door.GetComponent<DoorAnimEvent>().WhenFinishClose();
        Assert.Equal(Door.StateOfDoor.Closed, door.DoorState);

        Press(KeyCode.E);
        Assert.Equal(TutorialManager.PhaseOfTutorial.BaseIntro, Tutorial.TutorialPhase);
        Assert.Equal("This mech is yours now. Read about it first.", Hank);
        Press(KeyCode.E); // the book opens at its first page
        TutorialBookMng book = UIManager.UIMInstance.TutorBookMng;
        Assert.True(book.MainPart.activeSelf);
        Assert.Equal(UIManager.TotalModuleOfUI.TutorialBook, UIManager.UIMInstance.CurUITotalModule);
        // Seven pages; only the first panel shows when the book is opened from Hank's intro.
        Assert.Equal(new[] { true, false, false, false, false, false, false }, book.MyTagList.Select(tag => tag.RelativeContentPanel.activeSelf));
        Press(KeyCode.Escape);
        Assert.False(book.MainPart.activeSelf);
        Assert.Equal("Good. Your guns are in the warehouse next door.", Hank);
        Press(KeyCode.E);
        Wait(0.5f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, Player.PlayerTotalActPermitState);
        Assert.True(Tutorial.MyPreRoom.TutorialGuideBrickList[0].MyAnimator.GetBool("Active"));
        Assert.True(door.DoorAnim.GetBool("OpenDoor"));
        Assert.Equal(21, Tutorial.TutorialRob.MyDialogue.overrideStartNode); // what he says after, when spoken to
        NoErrors();
    }

    [Fact]
    public void TheWarehousesBoxesDropTheTwoGunsAndInTheLabTheirTipsGoAsTheyAreFittedTillBothSendThePlayerToTheRange()
    {
        NewGame();
        Enter();
        Intro();
        WalkTo(Tutorial.MyWareHouse);
        Wait(2f); // the boxes fall, then Hank speaks
        Assert.Equal(TutorialManager.PhaseOfTutorial.LootWeapons, Tutorial.TutorialPhase);
        Assert.Equal("The boxes dropped two guns. Take both.", Hank);
        Press(KeyCode.E);
        // ToArray runs every Take right here, before the phase is asserted; Take returns the
        // equipment ID of the gun it took.
        int[] taken = Boxes().Select(Take).ToArray();
        // The order of FindObjectsOfType is not fixed, so the IDs are sorted before they are
        // compared.
        Assert.Equal(new[] { 10100, 10101 }, taken.OrderBy(id => id));
        Assert.Equal(TutorialManager.PhaseOfTutorial.MLab_W, Tutorial.TutorialPhase);
        Assert.Equal(new[] { 10100, 10101 }, MachineLabUI.Instance.StoredEIDList.OrderBy(id => id));
        Wait(1.5f);
        Assert.Equal("Now fit them in the lab next door.", Hank);
        Press(KeyCode.E);

        WalkTo(Tutorial.MyLabRoom);
        Assert.Equal("This is the lab. Fit both guns at its machine.", Hank);
        Press(KeyCode.E);
        MachineLabUI lab = MachineLabUI.Instance;
        Assert.Equal((1, 1), (lab.W01TipPos.childCount, lab.W02TipPos.childCount)); // a tip on each gun slot
        OpenLab(Tutorial.MyLabRoom.Mlm); // the lab shows its book (while the guns are to be fitted) and waits for it to close
        TutorialBookMng book = UIManager.UIMInstance.TutorBookMng;
        Assert.Equal((true, TutorialBookMng.ModeOfTutoBook.TempMode, false), (book.MainPart.activeSelf, book.TutoBookMode, lab.CanAct));
        Press(KeyCode.Escape);
        Assert.Equal((false, true), (book.MainPart.activeSelf, lab.CanAct));
        Press(KeyCode.Q); // Q shows it again in the lab
        Assert.Equal((true, false), (book.MainPart.activeSelf, lab.CanAct));
        Press(KeyCode.Escape);
        // The first Escape closes the book; the second tries to leave the lab while the guns are
        // still unfitted.
        Press(KeyCode.Escape); // leaving without the guns: Hank says so, the lab stays open
        Assert.Equal("Both guns first, pilot.", Hank);
        Assert.Equal(UIManager.TotalModuleOfUI.MachineLab, UIManager.UIMInstance.CurUITotalModule);
        Press(KeyCode.E);
        Point("Weapon1Slot");
        Point("EquipmentBox(Clone)");
        // The stored IDs below show that both tutorial guns are still there after F is held.
        Hold(KeyCode.F, 3f); // F held on a tutorial gun: it is not recycled
        Assert.Equal(new[] { 10100, 10101 }, lab.StoredEIDList.OrderBy(id => id));
        Fit("Weapon1Slot");
        // Each slot's tip goes as its gun is fitted, and the phase stays MLab_W until both guns
        // are in.
        Assert.Equal((TutorialManager.PhaseOfTutorial.MLab_W, 0, 1), (Tutorial.TutorialPhase, lab.W01TipPos.childCount, lab.W02TipPos.childCount));
        Fit("Weapon2Slot");
        Assert.Equal((TutorialManager.PhaseOfTutorial.Combat01, 0), (Tutorial.TutorialPhase, lab.W02TipPos.childCount));
        Assert.Equal(new[] { 10100, 10101 }, new[] { Player.Weapon01.EquipmentID, Player.Weapon02.EquipmentID }.OrderBy(id => id));
        Assert.Equal("Both guns fitted. On to the range.", Hank);
        Assert.True(Tutorial.MyLabRoom.ActivedNewAreaList.Single(a => a.LinkedRoom == Tutorial.MyRangeRoom).RelativeDoor.DoorAnim.GetBool("OpenDoor"));
        NoErrors();
    }

    [Fact]
    public void TheTargetsShootingThePlayerDownSendHimBackToTheLabWithoutAWinAndTheLastTargetKilledWinsTheFirstFight()
    {
        NewGame();
        Enter();
        Intro();
        Warehouse();
        LabGuns();
        TutorialRangeRoom range = Tutorial.MyRangeRoom;
        Enemy[] targets = FirstTargets();
        Assert.Equal(2, targets.Length);
        Assert.Equal(targets, range.TargetEList_Combat);
        Assert.Equal(TutorialManager.ExeStateOfCurTask.Running, Tutorial.CurTaskExeState);
        // a target shoots back (its attack clip's shot) till the player falls
        Enemy shooter = targets[0];
        // The cap of 50 shots ends the loop if the player never falls, so the test fails on the
        // Fail assert below instead of hanging.
        for (int shot = 0; shot < 50 && Tutorial.CurTaskExeState == TutorialManager.ExeStateOfCurTask.Running; shot++)
        {
            // Each wait covers the attack cooldown, so the animator is in NormalAtk when the shot
            // is fired.
            Wait(2.1f); // its attack cools down
            Assert.True(shooter.BaseSprite.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("NormalAtk"));
            shooter.EnemyAnimEvent.ExecuteAttack();
            // Last() takes the newest projectile in the pool, the one this attack just fired;
            // shots from earlier rounds can still be in the pool.
            HitsTheMech(MetalMindGameManager.GMInstance.EnermyProjectilePool.GetComponentsInChildren<Projectile.BasicProjectile>().Last());
            // Ending the attack lets the target's next cooldown and attack clip start, so the next
            // round finds it in NormalAtk again.
            shooter.EnemyAnimEvent.EndAttack();
        }
        Assert.Equal(TutorialManager.ExeStateOfCurTask.Fail, Tutorial.CurTaskExeState);
        Wait(5f); // the screen goes black, he is taken to the lab's transport machine
        Assert.Same(Tutorial.MyLabRoom, Player.RelativeDungRoom);
        // A fall clears the range's living targets without counting as a clear, so FirstTargets
        // spawns a fresh wave.
        Assert.Empty(range.CurRoomAliveEnemyList); // the targets go, and are no win
        Assert.Equal((TutorialManager.PhaseOfTutorial.Combat01, false), (Tutorial.TutorialPhase, range.IsCleared));
        Assert.Equal("You fell. Back to the range and try again.", Hank);
        Press(KeyCode.E);

        targets = FirstTargets();
        Kill(targets[0]);
        // One target down does not clear the range; only the last one does, shortly after it is
        // killed.
        Assert.False(range.IsCleared);
        Kill(targets[1]);
        Wait(0.5f);
        Assert.True(range.IsCleared);
        Assert.Equal((TutorialManager.PhaseOfTutorial.MLab_AC, TutorialManager.ExeStateOfCurTask.Success), (Tutorial.TutorialPhase, Tutorial.CurTaskExeState));
        Assert.Equal("All targets down! Take the armour and the core.", Hank);
        Assert.Equal((1, 1), (MachineLabUI.Instance.ArmorTipPos.childCount, MachineLabUI.Instance.CoreTipPos.childCount));
        NoErrors();
    }

    [Fact]
    public void OnceTheArmourAndCoreAreTakenTheMapsTransferTakesThePlayerToTheLabsTransporterAndHankTalksOfThem()
    {
        NewGame();
        ThroughTheFirstFight();
        Press(KeyCode.E); // Hank drops the armour and the core
        LittleMapManager map = UIManager.UIMInstance.LMapManager;
        // Tab does nothing while the armour and the core lie untaken.
        Press(KeyCode.Tab); // no map till they are taken
        Assert.False(map.MapScroll.gameObject.activeSelf);
        int[] taken = Boxes().Select(Take).ToArray();
        Assert.Equal(new[] { 20100, 40100 }, taken.OrderBy(id => id));
        Wait(1.5f);
        Assert.Equal("Now open the map and transfer to the lab.", Hank);
        Press(KeyCode.E); // the book's page of the map
        TutorialBookMng book = UIManager.UIMInstance.TutorBookMng;
        Assert.True(book.MainPart.activeSelf);
        Assert.True(book.MyTagList[1].RelativeContentPanel.activeSelf);
        Press(KeyCode.Escape);

        TransferTo(Tutorial.MyLabRoom);
        TutorialLabRoom lab = Tutorial.MyLabRoom;
        Vector3 arrival = lab.MyTPM.TransportTrans.position;
        Assert.Same(lab, Player.RelativeDungRoom);
        // The arrival takes the transport point's x and y, with z set to 0, so the point's own
        // depth is not passed to the player.
        Assert.Equal(new Vector3(arrival.x, arrival.y, 0f), Player.transform.position);
        Assert.True(Tutorial.HasTransportToLab);
        Assert.Equal("Back in the lab: fit the armour and the core.", Hank);
        NoErrors();
    }

    [Fact]
    public void TheEngineFittedAfterTheSecondFightLeadsToTheTrapRoomWhoseEndReachedWhileTheRayRunsEndsAndSavesTheTutorial()
    {
        NewGame();
        ToTheTrapRoom();
        TutorialTrapRoom room = Tutorial.MyTrapRoom;
        Assert.Same(room, Player.RelativeDungRoom);
        Assert.Equal(room.PlayerStartPos.position, Player.transform.position);
        Assert.Equal((20100, 40100, 30100), (Player.ArmorMode.EquipmentID, Player.CoreMode.EquipmentID, Player.EngineMode.EquipmentID));
        Assert.Equal("Ready? Run!", Hank);
        var end = room.GetComponentInChildren<TurorialTrapRoomFinalArea>();
        // Reaching the end before Hank starts the ray leaves the phase at Combat03.
        WalkInto(end); // before the ray runs: nothing
        Assert.Equal(TutorialManager.PhaseOfTutorial.Combat03, Tutorial.TutorialPhase);

        Press(KeyCode.E); // the ray starts behind him and runs toward the end
        Wait(1f);
        BasicTrap ray = room.MyRayTrap;
        Assert.Equal(BasicTrap.StateOfTrap.Actived, ray.TrapState);
        // The ray has moved past the room's start along x, with its trail shown.
        Assert.True(ray.transform.position.x > room.StartPos.position.x && room.TrapTrail.activeSelf);
        WalkInto(end);
        // Reaching the end while the ray runs stops the ray and hides its trail.
        Assert.Equal((BasicTrap.StateOfTrap.Inactived, false), (ray.TrapState, room.TrapTrail.activeSelf));
        Assert.Equal((TutorialManager.PhaseOfTutorial.End, TutorialManager.ExeStateOfCurTask.Success), (Tutorial.TutorialPhase, Tutorial.CurTaskExeState));
        Assert.Equal("You made it! The training is over.", Hank);
        Assert.True(SavedArchive().HasCompletedTutorial);
        NoErrors();
    }

    [Fact]
    public void TheRayCatchingThePlayerSendsHimBackToTheTrapRoomsStartWhereHankStartsItAgain()
    {
        NewGame();
        ToTheTrapRoom();
        TutorialTrapRoom room = Tutorial.MyTrapRoom;
        Press(KeyCode.E);
        Wait(1f);
        // Single holds only while the ray's projectile is the one thing in the enemy pool; a stray
        // shot left there would make this throw.
        HitsTheMech(MetalMindGameManager.GMInstance.EnermyProjectilePool.GetComponentsInChildren<Projectile.BasicProjectile>().Single()); // the ray
        Assert.Equal(TutorialManager.ExeStateOfCurTask.Fail, Tutorial.CurTaskExeState);
        Assert.Equal(BasicTrap.StateOfTrap.Inactived, room.MyRayTrap.TrapState);
        Wait(4.5f); // the screen goes black, he is taken back to the start
        Assert.Equal(room.PlayerStartPos.position, Player.transform.position);
        Assert.Equal("The ray caught you. Once more.", Hank);
        Press(KeyCode.E);
        Assert.Equal("Ready? Run!", Hank);
        Press(KeyCode.E);
        Assert.Equal((TutorialManager.ExeStateOfCurTask.Running, BasicTrap.StateOfTrap.Actived), (Tutorial.CurTaskExeState, room.MyRayTrap.TrapState));
        NoErrors();
    }

    [Fact]
    public void ATutorialDoneBeforeLetsThePlayerGoWhenHeSaysSoAndItsExitTakesHimBackToTheBornPlace()
    {
        // Only the completion flag is set; every other field of the archive keeps its default.
        NewGame(new MMArchiveData.MMArchive { HasCompletedTutorial = true });
        Enter();
        Assert.Equal("Back again, pilot?", Hank);
        Press(KeyCode.E);
        Assert.Equal(new[] { "Train me again.", "I know it all." }, DialogueUIManager.DialogueMng.ChoiceBoxList.Where(box => box.gameObject.activeSelf).Select(box => box.RelText.text));
        Click("Choice1");
        Wait(0.5f);
        // Choice1 leaves the phase at NotReady with the player free, so no stage starts and he can
        // walk to the exit.
        Assert.Equal((TutorialManager.PhaseOfTutorial.NotReady, Player.PlayerTotalActPermit.Free), (Tutorial.TutorialPhase, Player.PlayerTotalActPermitState));

        WalkInto(Tutorial.MyPreRoom.ExitArea);
        Press(KeyCode.E);
        Wait(6f);
        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.AtBornPlace), (gm.GameState, gm.GamePart));
        Assert.Equal(BornPlaceManager.BornPlaceMIns.BornTrans.position, Player.transform.position);
        // Hank is spawned with the tutorial's level and leaves the interact pool when the player
        // goes back.
        Assert.False(gm.InteractObjPool.IsSpawned(Tutorial.TutorialRob.transform)); // Hank goes with the tutorial's level
        NoErrors();
    }
}
