/*
 * Drives the main level's menus and HUD through the SceneKit helpers, starting a fresh game or
 * dungeon in each test. Each test clicks named buttons, presses or holds keys and waits game time.
 * It then asserts on the singleton managers' UI objects and on shared state such as
 * Time.timeScale, the UI module in front and the player's action permit. Settings chosen on the
 * title are checked again after the main level loads, so the order of steps (change them, leave
 * the option page, start) matters. Each test ends by calling NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// The menus and the HUD of the main level, run from the game's start: the settings, the pause menu and its help book,
// the dialogue, the map, the announcements.
public class HudTests
{
    [Fact]
    public void SettingsChangedOnTheTitleAreSavedOnLeavingAndReadByTheMainLevelWhosePauseMenuHidesTheEnemysBarAndMark()
    {
        NewGame();
        OpenTitle(); // the title, with no settings saved yet: the defaults, at full volume
        TitleInterfaceMng title = TitleInterfaceMng.TitleInfMngIns;
        Click("OptionButton");
        Click("Btn_SoundSetting");
        // Holding the lower button for one second at 30% a second takes the total volume from the
        // default 100% to 70%, which the main level later reads back as 0.7.
        HoldClick("TotalVolButton_Low", 1f); // 30% a second
        Assert.Equal("70%", title.OptionInterface.SubPage_SoundSettingRoot.TotalVolValueTex.text);
        Click("Btn_Back");
        Click("Btn_GameSetting");
        Click("LanguageSelector");
        // The title's own texts switch at once, before anything is saved, as the next assert
        // checks on two buttons.
        Click("中文");
        Assert.Equal(("开始游戏", "游戏设置"), (title.StartButton.RelText.text, title.OptionInterface.Btn_GameSetting.RelText.text));
        // Battle info is turned off here, so the hit in the dungeon below must show no damage
        // number.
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
        // The first room's first wave must let out exactly one enemy; Single fails the test if it
        // holds none or several.
        var enemy = Spawn(WalkTo(FirstRoom()).SpawnSpecWaveEActList[0]).Single();
        Wait(1f); // it comes out
        Assert.True(enemy.MyHPBar && enemy.MyPosTip);
        Fire(enemy.LogicCollider.transform);
        // Shield plus structure falls below their maxima, which proves the shot landed even though
        // no number appeared.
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
        // While the book is open it is the UI module in front and game time stops (timeScale 0);
        // closing it with Escape restores both.
        Assert.Equal((UIManager.TotalModuleOfUI.TutorialBook, 0f), (ui.CurUITotalModule, Time.timeScale));
        // Maps the tags, in list order, to whether their content panel shows; in both checks
        // exactly one of the seven is true.
        bool[] Pages() => book.MyTagList.Select(tag => tag.RelativeContentPanel.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false, false, false, false, false }, Pages());
        // The armour tag is second in the list, so its page becomes the only one shown.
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
        Dungeon();
        Player player = MetalMindGameManager.PlayerSc;
        DialogueUIManager dialogue = DialogueUIManager.DialogueMng;
        AnnouncementBoardMng board = UIManager.UIMInstance.AnnBoardMng;
        WalkInto(UnityEngine.Object.FindObjectsOfType<EATestRobot>().Single());
        // Both conversations use this: the first E opens the greeting and bans all player actions,
        // and the second E hides the NPC line and shows the two answers in order.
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
        // Choice1, the farewell, closes the dialogue without the board; control comes back only
        // after a short wait, so the permit is checked after 0.5 s.
        Click("Choice1");
        Assert.False(dialogue.DialogueBoxRoot.activeSelf || board.MainPart.activeSelf);
        Wait(0.5f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);

        TalkToTheAnswers();
        // Choice0, the question, is the only answer that opens the community board with its link
        // buttons.
        Click("Choice0");
        Assert.Equal("Here are our links.", dialogue.NPCContainer.Comment.text);
        Assert.True(board.MainPart.activeSelf && board.Btn_Discord.gameObject.activeSelf);
        Press(KeyCode.E);
        Assert.False(dialogue.DialogueBoxRoot.activeSelf);
        Wait(0.5f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        // LinksOpened collects the addresses that the two button clicks ask to open, in click
        // order.
        Assert.Equal(new[] { "https://discord.com/invite/EXAMPLE", "https://twitter.com/examplestudio" }, // its links open their pages
            LinksOpened(() => { Click("Btn_Discord"); Click("Btn_Twitter"); }));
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
        // Tab does nothing before the dungeon, so the map stays closed at the born place.
        Press(KeyCode.Tab); // no map at the born place
        Assert.False(map.MapScroll.gameObject.activeSelf);
        EnterDungeon();
        Player player = MetalMindGameManager.PlayerSc;
        Press(KeyCode.Tab);
        Assert.True(map.MapScroll.gameObject.activeSelf && map.MapTagButtonManager.gameObject.activeSelf);
        Assert.Equal((UIManager.TotalModuleOfUI.MapScroll, Player.PlayerTotalActPermit.BanAll), (ui.CurUITotalModule, player.PlayerTotalActPermitState));
        // The scroll moves with hold time: half a second of D and a quarter of W are expected to
        // end at normalized 0.5 and 0.25.
        Hold(KeyCode.D, 0.5f); // D, then W, scroll the map
        Hold(KeyCode.W, 0.25f);
        Assert.Equal(0.5f, map.MapScroll.normalizedPosition.x, 3);
        Assert.Equal(0.25f, map.MapScroll.normalizedPosition.y, 3);
        // The overview tag hides the scroll, shows the extra background and sets the module to
        // Inventory; the map tag reverses all three.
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
        // Each Y press adds one announcement box under the simple-box parent.
        Press(KeyCode.Y);
        SimpleAnnounceWordUIBox first = board.CurAnnBoxList.Single();
        Assert.Equal("Annnnnnnnn", first.ContentText.text);
        Assert.Same(board.SimpleAnnBoxParent, first.transform.parent);
        // Three more presses make four boxes in all, but the list keeps three, so the first and
        // oldest one is dropped.
        for (int i = 0; i < 3; i++) Press(KeyCode.Y);
        Assert.Equal(3, board.CurAnnBoxList.Count);
        Assert.DoesNotContain(first, board.CurAnnBoxList);
        // After three seconds every box has gone, and the first one's transform is no longer
        // spawned in the UI pool.
        Wait(3f);
        Assert.Empty(board.CurAnnBoxList);
        Assert.False(UIManager.UIMInstance.UIPool.IsSpawned(first.transform));
        NoErrors();
    }
}
