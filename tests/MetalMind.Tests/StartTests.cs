/*
 * Drives the start of the game through the shared helpers of SceneKit, one frame at a time, as a
 * player would see it. Each test begins with NewGame, which gives it an empty world, fresh saves
 * and an English machine. It then steps the host with Wait, Click and Press, and reads the results
 * through the managers' static instances. The runs cover the title with its logo delay, the
 * loading scene, the main level reading its tables and archive, pausing, the rocket into the
 * dungeon, death by the turret, and the little map. Each test ends with NoErrors, so any exception
 * or error the host logged along the way fails it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MetalMindStart;
using Xunit;
using static SceneKit;

// The start of the game: the title scene, the loading scene and the main level, built as their scenes hold them.
public class StartTests
{
    [Fact]
    public void TheTitleShowsItsButtonsAfterTheLogoAndStartLeadsThroughTheLoadingSceneToTheMainLevel()
    {
        NewGame();
        Game.Start();
        // Wait turns seconds into frames at 60 a second, so Wait(1f) runs 60 frames. That is still
        // inside the logo's opening, so neither the title's root nor its start button is active
        // yet.
        Wait(1f);
        TitleInterfaceMng title = TitleInterfaceMng.TitleInfMngIns;
        Assert.False(title.RootObj.activeSelf || title.StartButton.gameObject.activeSelf);
        Wait(4f); // the logo's opening, then the title's buttons show
        Assert.True(title.TitleLogoObj.activeSelf && title.StartButton.gameObject.activeSelf);
        Click("StartButton");
        // Click steps only one frame, and the active scene is already the loading scene by then.
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
        Assert.Equal(TotalMMManager.GameBaseScene.LoadingScene, TotalMMManager.TotalMMMng.CurBaseScene);

        // Three more frames are enough for the loading scene to hand over to the main level.
        UnityHost.Run(3);
        Assert.Equal("MainLevel", SceneManager.GetActiveScene().name);
        Assert.Equal(TotalMMManager.GameBaseScene.MainLevel, TotalMMManager.TotalMMMng.CurBaseScene);
        NoErrors();
    }

    [Fact]
    public void OnAChineseMachineTheTitleFirstOpensInChinese()
    {
        NewGame();
        // The culture is set after NewGame, which sets English, and before OpenTitle reads it; in
        // the other order NewGame's English would win.
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("zh-CN");
        OpenTitle(); // no settings saved yet: the machine's language
        Assert.Equal(TotalMMManager.LanguageOfGame.Chinese, TotalMMManager.TotalMMMng.GameLanguage);
        // The start button's label is compared with its Chinese text, so the title's texts follow
        // the language that was chosen.
        Assert.Equal("开始游戏", TitleInterfaceMng.TitleInfMngIns.StartButton.RelText.text);
        NoErrors();
    }

    [Fact]
    public void EscapeGoesBackFromTheOptionsSubPageAndPageToTheTitleWhereEscapeOrTheQuitButtonQuitsTheGame()
    {
        NewGame();
        OpenTitle();
        SettingMenu option = TitleInterfaceMng.TitleInfMngIns.OptionInterface;
        Click("OptionButton");
        Click("Btn_GameSetting");
        Assert.True(option.SubPage_GameSettingRoot.gameObject.activeSelf);
        // The first Escape closes only the sub page and leaves the options page open; a second
        // closes the page, and a third, on the bare title, asks to quit.
        Press(KeyCode.Escape);
        Assert.False(option.SubPage_GameSettingRoot.gameObject.activeSelf);
        Assert.True(option.gameObject.activeSelf);
        Press(KeyCode.Escape);
        Assert.False(option.gameObject.activeSelf);
        // Checked here so that the second Escape is shown to have closed the page without
        // quitting.
        Assert.False(UnityHost.QuitRequested);
        Press(KeyCode.Escape);
        Assert.True(UnityHost.QuitRequested);
        NoErrors();

        // Each of the three parts starts from its own NewGame and OpenTitle.
        NewGame();
        OpenTitle();
        Click("OptionButton");
        Click("Btn_SubPageBack"); // the page left by its back button: Escape on the title then quits
        Assert.False(TitleInterfaceMng.TitleInfMngIns.OptionInterface.gameObject.activeSelf);
        Press(KeyCode.Escape);
        Assert.True(UnityHost.QuitRequested);
        NoErrors();

        NewGame();
        OpenTitle();
        Click("QuitButton");
        Assert.True(UnityHost.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void TheTitlesCommunityButtonsOpenTheirPages()
    {
        NewGame();
        OpenTitle();
        // LinksOpened keeps the addresses in the order they were opened, so the expected list
        // follows the order in which the buttons are clicked, one frame each.
        Assert.Equal(new[] { "https://discord.com/invite/EXAMPLE_INVITE", "https://qm.qq.com/cgi-bin/qm/qr?k=YOUR_QQ_GROUP_KEY&jump_from=webapi",
            "https://twitter.com/example_studio", "https://weibo.com/example-studio" },
            LinksOpened(() => { foreach (string button in new[] { "Btn_Discord", "Btn_QQ", "Btn_Twitter", "Btn_Weibo" }) Click(button); }));
        NoErrors();
    }

    [Fact]
    public void MainLevelStartReadsTheTablesAndTheArchiveAndPlacesThePlayerAtTheBornPlace()
    {
        // The archive lists three gear IDs, but only one is expected in the unlocked list after
        // loading. Its metal count is carried over, and its first-entry flag comes back saved as
        // false.
        NewGame(new MMArchiveData.MMArchive { IsFirstTimeToEnterGame = true, SynMetalNum = 120, UnlockedEquipmentIDList = new List<int> { 12302, 10301, 99999 } });
        PlayMainLevel();

        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Player player = MetalMindGameManager.PlayerSc;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.AtBornPlace), (gm.GameState, gm.GamePart));
        // The position is compared exactly, so the player must be placed on the born place's
        // transform with no offset.
        Assert.Equal(BornPlaceManager.BornPlaceMIns.BornTrans.position, player.transform.position);
        // the armour's values come from its rows of the equipment tables, its name in the language of the settings
        Assert.Equal((20000, 40, 100, "Origin Armor"), (player.ArmorMode.EquipmentID, player.ArmorMode.OriMaxShieldValue, player.ArmorMode.OriMaxStructValue, player.ArmorMode.EquipmentName));
        // the archive's values: of its unlocked gear, only what the table knows and has locked at first; the first entry is saved as done
        Assert.Equal(120, CurrencyMng.CurrencyMngIns.SynMetalNum);
        Assert.Equal(new List<int> { 12302 }, LootManager.LootMngIns.CurUnlockedEIDList);
        Assert.False(SavedArchive().IsFirstTimeToEnterGame);
        NoErrors();
    }

    [Fact]
    public void EscapePausesTheMainLevelAndEscapeAgainResumesIt()
    {
        NewGame();
        PlayMainLevel();
        Press(KeyCode.Escape);
        // Pausing sets the time scale to 0 and hands the UI to the system module; resuming
        // restores 1 and the Null module.
        Assert.Equal((0f, UIManager.TotalModuleOfUI.System), (Time.timeScale, UIManager.UIMInstance.CurUITotalModule));
        Assert.True(MainPauseMenu.InsMenu.PrimaryMenuRoot.activeSelf);

        Press(KeyCode.Escape);
        Assert.Equal((1f, UIManager.TotalModuleOfUI.Null), (Time.timeScale, UIManager.UIMInstance.CurUITotalModule));
        Assert.False(MainPauseMenu.InsMenu.PrimaryMenuRoot.activeSelf);
        NoErrors();
    }

    [Fact]
    public void TheRocketTakesThePlayerFromTheBornPlaceIntoTheFirstLevelsOriginRoomWithTheRookieGuns()
    {
        // Dungeon uses seed 1, so the layout is the same on every run.
        Dungeon();
        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Player player = MetalMindGameManager.PlayerSc;
        OriginDungRoom origin = MMDungeonGenerator.MMDGIns.OriginDungRoom;
        Assert.Equal((1, MetalMindGameManager.PartOfGame.InDungeon, MetalMindGameManager.ActionModeOfGame.FightMode), (MMDungeonGenerator.MMDGIns.CurLevelIndex, gm.GamePart, gm.GameActionMode));
        Assert.Equal(origin.PlayerCabin.PlayerBornTrans.position, player.transform.position);
        Assert.Equal((10102, 10103), (player.Weapon01.EquipmentID, player.Weapon02.EquipmentID));
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        // Once the player is in the dungeon, the born place no longer exists.
        Assert.Null(BornPlaceManager.BornPlaceMIns.TheBornPlace);
        Assert.Same(origin, player.RelativeDungRoom);
        NoErrors();
    }

    [Fact]
    public void TheTurretsShotsBreakingTheMechEndTheRunBackAtTheBornPlaceAndSaveWhatIsLeft()
    {
        // With seed 3 the merchant's room borders the origin room, which WalkTo needs, since it
        // leaves only through a door of the current room. The 120 metal is there to be seen lost
        // later.
        Dungeon(3, new MMArchiveData.MMArchive { SynMetalNum = 120 }); // the merchant's room, with its turret, is next to the origin room
        WalkTo(MMDungeonGenerator.MMDGIns.TheMerchantRoom);
        Player player = MetalMindGameManager.PlayerSc;
        var pool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
        // The loop is bounded at 1200 frames, so a turret that never breaks the mech fails at the
        // asserts below rather than hanging. In every frame, each projectile in the enemy pool is
        // sent into the mech.
        for (int frame = 0; frame < 1200 && player.AvatarTotalState != BasicAvatar.TotalStateOfAvatar.Dead; frame++)
        {
            UnityHost.Step();
            foreach (var shot in pool.GetComponentsInChildren<Projectile.BasicProjectile>()) HitsTheMech(shot); // each shot meets the mech
        }
        Assert.Equal(MetalMindGameManager.GameTotalState.OnPause, MetalMindGameManager.GMInstance.GameState);
        SceneCurtainCtrl curtain = SceneCurtainCtrl.CurtainCtrlIns;
        // The three death screens come one after another. Each gets 200 frames to become active,
        // then the test ends its clip, because the host sends no clip events itself.
        foreach (UIEffectObj effect in new[] { curtain.UIEffect_PDeathBoomLine, curtain.UIEffect_PDeathFinalBoom, curtain.UIEffect_PlayerUpload })
        {
            UnityHost.Run(200);
            Assert.True(effect.gameObject.activeSelf);
            effect.MyAnimEvent.OnEffectAnimEnd(); // the death screens' animations end, one after the other
        }
        // These 500 frames cover the return to the born place.
        UnityHost.Run(500);

        MetalMindGameManager gm = MetalMindGameManager.GMInstance;
        Assert.Equal((MetalMindGameManager.GameTotalState.Ongoing, MetalMindGameManager.PartOfGame.AtBornPlace), (gm.GameState, gm.GamePart));
        Assert.Equal(BornPlaceManager.BornPlaceMIns.BornTrans.position, player.transform.position);
        // The run's guns and the level's rooms are gone after the return.
        Assert.Null(player.Weapon01);
        Assert.Null(MMDungeonGenerator.MMDGIns.OriginDungRoom);
        // back at the born place the archive is saved: the metal is lost with the run
        Assert.Equal(0, SavedArchive().SynMetalNum);
        NoErrors();
    }

    [Fact]
    public void TheLittleMapsTransferTakesThePlayerFromTheMerchantsRoomToTheOriginRoomsTransportMachine()
    {
        OriginDungRoom origin = Dungeon(3); // the merchant's room is next to the origin room
        WalkTo(MMDungeonGenerator.MMDGIns.TheMerchantRoom);
        TransferTo(origin);
        Player player = MetalMindGameManager.PlayerSc;
        Vector3 arrival = origin.MyTPM.TransportTrans.position;
        Assert.Same(origin, player.RelativeDungRoom);
        // The player stands at the transport machine's x and y, with z set to 0 rather than the
        // machine's z.
        Assert.Equal(new Vector3(arrival.x, arrival.y, 0f), player.transform.position);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        NoErrors();
    }

    [Fact]
    public void TheLittleMapMarksTheRoomThePlayerIsInAndDiscoversTheNextWhenHeWalksThroughTheDoor()
    {
        Dungeon();
        MMDungeonGenerator gen = MMDungeonGenerator.MMDGIns;
        Player player = MetalMindGameManager.PlayerSc;
        OriginDungRoom origin = gen.OriginDungRoom;
        // The origin room's first open door, and the room it leads to, are used.
        RoomNewArea door = origin.ActivedNewAreaList[0];
        DungeonRoom next = door.LinkedRoom;
        // Finds the little map's marker for a dungeon room; Single fails if there is no marker or
        // more than one.
        LittleMapRoom OnMap(DungeonRoom room) => UnityEngine.Object.FindObjectsOfType<LittleMapRoom>().Single(m => m.RelativeDungRoom == room);
        Assert.Equal((LittleMapRoom.StateOfRoom.PlayerInside, LittleMapRoom.StateOfRoom.UnExplored), (OnMap(origin).RoomState, OnMap(next).RoomState));
        Assert.Equal(new DungeonRoom[] { origin }, gen.DiscoveredRoomList);

        WalkInto(door.ExitTriggerArea);
        // These 100 frames let the curtain fall and rise around the move through the door.
        UnityHost.Run(100);
        Assert.Same(next, player.RelativeDungRoom);
        // The player arrives at the door's linked position in the next room.
        Assert.Equal(door.LinkedPos.position, player.transform.position);
        Assert.Equal((LittleMapRoom.StateOfRoom.Normal, LittleMapRoom.StateOfRoom.PlayerInside), (OnMap(origin).RoomState, OnMap(next).RoomState));
        Assert.Equal(new DungeonRoom[] { origin, next }, gen.DiscoveredRoomList);
        NoErrors();
    }
}
