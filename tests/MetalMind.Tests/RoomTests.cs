using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneKit;

// Jobs of the dungeon rooms in play (enemy waves, doors, loot, the merchant, gizmos, traps, under rooms), from the
// game's start; the test plays the host's part (triggers, keys, clicks, clip events).
public class RoomTests
{
    /// <summary>
    /// Single fails when there is no box of the type or more than one.
    /// </summary>
    static T Box<T>() where T : RoomLootBox => Object.FindObjectsOfType<T>().Single();

    [Fact]
    public void WalkingIntoANormalRoomClosesItsDoorsAndLetsOutItsWavesOneAfterTheOtherAndClearingItOpensThemAndDropsItsLoot()
    {
        var origin = Dungeon();
        Assert.True(origin.IsCleared); // as its inspector says
        var room = WalkTo(FirstRoom());
        var doors = room.ActivedNewAreaList.Select(a => a.RelativeDoor).ToList();
        Assert.All(doors, d => Assert.True(d.DoorAnim.GetBool("CloseDoor")));
        // The host does not fire clip events, so the closing clips' end is called by hand.
        foreach (var door in doors) door.GetComponent<DoorAnimEvent>().WhenFinishClose(); // the closing clips end
        Assert.All(doors, d => Assert.Equal(Door.StateOfDoor.Closed, d.DoorState));
        var (first, second) = (room.SpawnSpecWaveEActList[0], room.SpawnSpecWaveEActList[1]);
        var effect = Object.FindObjectsOfType<EnemySpawnEffect>().Single();
        Assert.Equal(first.transform.Find("SpawnPoint").position, effect.transform.position);

        var scout = Assert.Single(Spawn(first));
        Assert.Equal(1001, scout.EnermyID);
        Assert.Equal(new[] { scout }, room.CurRoomAliveEnemyList);
        Kill(scout);
        Assert.False(room.IsCleared); // the next wave comes
        // Picked by its wave, since the first wave's effect may still be in the scene.
        Assert.Equal(second.transform.Find("SpawnPoint").position, Object.FindObjectsOfType<EnemySpawnEffect>().Single(e => e.SpawnEnemyRoomAct == second).transform.position);
        Kill(Assert.Single(Spawn(second)));
        Wait(0.5f);

        // Killing the first wave's scout did not clear the room, so only the last wave does.
        Assert.True(room.IsCleared); // only the last wave clears it
        Assert.All(doors, d => Assert.True(d.DoorAnim.GetBool("OpenDoor")));
        Assert.Equal(room.transform.Find("CurrencyLoot/DropPos").position, Box<CurrencyLootBox>().transform.position);
        Assert.Equal(room.transform.Find("EquipmentLoot/DropPos").position, Box<EquipmentLootBox>().transform.position);
        NoErrors();
    }

    [Fact]
    public void TheCurrencyBoxOpenedByEGivesItsCurrencyAndThePlayerHisActionsBack()
    {
        Dungeon();
        Clear(WalkTo(FirstRoom()));
        var box = Box<CurrencyLootBox>();
        var gain = Assert.Single(box.LootAction.LootCurrencyList);
        Open(box);
        Assert.True(box.MainSpAnimator.GetBool("Disappear"));
        var (cash, ui) = (CurrencyMng.CurrencyMngIns, UIManager.UIMInstance);
        bool metal = gain.CurrencyType == CurrencyMng.TypeOfCurrency.SyntheticMetal; // else data
        Assert.Equal(gain.CurrencyNum, metal ? cash.SynMetalNum : cash.SecDataNum);
        Assert.Equal(gain.CurrencyNum.ToString(), (metal ? ui.SyntheticMetal : ui.SecrectData).text);
        Assert.NotNull(Object.FindObjectOfType<CurrencyInfoTip>()); // the gain floats up
        var player = MetalMindGameManager.PlayerSc;
        Wait(0.5f);
        Assert.Equal((Player.PlayerTotalActPermit.Free, null), (player.PlayerTotalActPermitState, player.CurInteractObj));
        NoErrors();
    }

    [Fact]
    public void TheGearBoxShowsItsGearWhichThePlayerTakesIntoTheLabStoreByAClickOrSellsForMetalAndData()
    {
        Dungeon(4); // two cores
        var room = WalkTo(FirstRoom());
        Clear(room);
        var ui = LootManager.LootMngIns.LootInfoMng;
        Assert.False(ui.TotalELootPanel.activeSelf);
        var box = Box<EquipmentLootBox>();
        int id = Assert.Single(box.LootAction.LootEquipmentIDList);
        Open(box);
        Assert.True(ui.TotalELootPanel.activeSelf);
        var button = Assert.Single(ui.CurrentELootList);
        Assert.Equal(id, button.MyEquipmentID);
        // The opening clip's end event, fired by hand before the click.
        ui.TotalELootUIAnim.OpenComplete(); // the panel's opening clip ends
        Click(button.name);
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        Wait(0.7f);
        ui.TotalELootUIAnim.CloseBox(); // the closing clip's event
        Assert.False(ui.TotalELootPanel.activeSelf);
        Assert.True(box.MainSpAnimator.GetBool("Disappear"));
        Assert.Equal(Player.PlayerTotalActPermit.Free, MetalMindGameManager.PlayerSc.PlayerTotalActPermitState);

        // the next room's gear is sold
        var next = WalkTo((NormalDungRoom)room.ActivedNewAreaList.Select(a => a.LinkedRoom).First(r => r is NormalDungRoom && !r.IsCleared));
        Clear(next);
        var cash = CurrencyMng.CurrencyMngIns;
        int metal = cash.SynMetalNum;
        var second = Object.FindObjectsOfType<EquipmentLootBox>().Single(b => b != box);
        // Worked: 100 × 0.8 × 0.3 = 24 metal; 6 data × quality 1 = 6 data.
        Assert.Equal(44116, second.LootAction.LootEquipmentIDList.Single()); // a core of quality 1: 100 metal, x0.8 for a core, x0.3 sold; 6 data a quality level
        Open(second);
        ui.TotalELootUIAnim.OpenComplete();
        Assert.Equal(("24", "6"), (ui.EquipSellSMReward.text, ui.EquipSellSDReward.text));
        Click(ui.EquipSellButton.name);
        Assert.Equal((metal + 24, 6), (cash.SynMetalNum, cash.SecDataNum));
        Assert.Empty(ui.CurrentELootList);
        Assert.True(ui.TotalELootUIAnim.RelAnim.GetBool("Recycle"));
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        NoErrors();
    }

    [Fact]
    public void LeftAltInTheGearLootListComparesTheGunUnderTheCursorWithTheMechsOtherGunInTurn()
    {
        Dungeon(12); // a gun in the first room's gear box
        Clear(WalkTo(FirstRoom()));
        var ui = LootManager.LootMngIns.LootInfoMng;
        Open(Box<EquipmentLootBox>());
        ui.TotalELootUIAnim.OpenComplete();
        var button = Assert.Single(ui.CurrentELootList);
        Assert.Equal(Equipment.EquipmentType.Weapon, button.EType);
        Point(button.name); // its detail, beside the mech's gun in hand
        Text own = ui.EquippedEDteailPanel.DetailBoxList[0].TextList[0];
        Player player = MetalMindGameManager.PlayerSc;
        var (inHand, other) = player.CurrentWeapon == player.Weapon01 ? (player.Weapon01, player.Weapon02) : (player.Weapon02, player.Weapon01);
        Assert.Equal(inHand.EquipmentName, own.text);
        Press(KeyCode.LeftAlt);
        Assert.Equal(other.EquipmentName, own.text);
        Press(KeyCode.LeftAlt);
        Assert.Equal(inHand.EquipmentName, own.text);
        NoErrors();
    }

    [Fact]
    public void TheMerchantSellsHisGearForMetalIntoTheLabStoreAndSaysSoWhenThePlayerCannotPay()
    {
        // 150 metal is above 110 and below 188, so only the cheaper good can be bought, leaving
        // 40.
        Dungeon(3, new MMArchiveData.MMArchive { SynMetalNum = 150 }); // the merchant's room is next to the origin room, his goods cost 110 and 188
        var merchant = WalkTo(MMDungeonGenerator.MMDGIns.TheMerchantRoom).MyMerchantNPC;
        WalkInto(merchant);
        Press(KeyCode.E);
        var talk = DialogueUIManager.DialogueMng;
        Assert.Equal("Welcome, traveller. Care to see my wares?", talk.NPCContainer.Comment.text);
        Press(KeyCode.E);
        Click("Choice0"); // "Show me your goods."
        var ui = LootManager.LootMngIns.LootInfoMng;
        Assert.True(ui.GoodsPanel.activeSelf);
        ui.MerchantUIEvent.OpenComplete(); // the goods panel's opening clip ends
        Assert.Equal(merchant.LastTimeRemainedEIDList, ui.CurrentELootList.Select(b => b.MyEquipmentID));
        // Sorting by cost makes goods[0] the affordable one whatever the panel's order.
        var goods = ui.GoodsButtonList.Take(2).OrderBy(g => g.Cost).ToArray();
        var cash = CurrencyMng.CurrencyMngIns;
        Assert.Equal(150, cash.SynMetalNum);

        Click(goods[1].name); // too dear
        Assert.Equal("No metal, no gear.", talk.NPCContainer.Comment.text);
        Assert.True(merchant.MyAnimator.GetBool("ActionFail"));
        Assert.Equal(150, cash.SynMetalNum);
        Assert.Empty(MachineLabUI.Instance.StoredEIDList);
        // E closes the refusal line before the next click.
        Press(KeyCode.E); // the line ends

        int id = goods[0].MyEquipmentID;
        Click(goods[0].name);
        Assert.Equal(150 - goods[0].Cost, cash.SynMetalNum);
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        // The bought good leaves his list, and only the other one remains.
        Assert.Equal(new[] { goods[1].MyEquipmentID }, merchant.LastTimeRemainedEIDList);
        Assert.True(merchant.MyAnimator.GetBool("PlayThanks"));
        NoErrors();
    }

    [Fact]
    public void TheClearedRoomsPortalCarriesThePlayerDownToTheDoghouseWhoseQuestLetsOutAWaveAndOnceClearedDropsItsLootReopensThePortalAndMarksTheMap()
    {
        Dungeon(2); // the dog house's portal is in the first room
        var room = WalkTo(FirstRoom());
        var portal = (URPortal_Up)room.URPortal;
        var dog = (UR_Doghouse)portal.LinkedRoom;
        Assert.False(portal.gameObject.activeSelf);
        Clear(room);
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, portal.TPState);
        Assert.StartsWith("EventRoom", DoorIcon(room));

        Down(portal);
        var player = MetalMindGameManager.PlayerSc;
        // The player arrives at the dog house's own portal and counts as in that room.
        Assert.Equal((dog.URPortal.ArriveTrans.position, (DungeonRoom)dog), (player.transform.position, player.RelativeDungRoom));
        Wait(1.5f); // the quest starts: the portal behind closes, the dog house's door opens and lets out its wave
        Assert.Equal(UnderRoom.StateOfQuest.OnGoing, dog.QuestState);
        Assert.Equal(UnderRoomPortal.StateOfTP.Closed, dog.URPortal.TPState);
        Assert.True(dog.Door.GizAnimator.GetBool("OpenDoor"));
        Wait(1.5f);
        Kill(Assert.Single(Spawn(dog.SpawnSpecWaveEActList[0])));
        Wait(1f);
        Assert.Equal(UnderRoom.StateOfQuest.Completed, dog.QuestState);
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, dog.URPortal.TPState);
        Assert.StartsWith("EventRoomComplete", DoorIcon(room));
        Assert.Equal(dog.transform.Find("EquipmentLoot/DropPos").position, dog.RoomLootActList[0].SpawnedLootBox.transform.position); // its loot, dropped
        NoErrors();
    }

    [Fact]
    public void TheRookieEngineerDownTheClearedRoomsPortalOverloadsHisMachineWhenLetAndForNothingGivesCurrencyThatThePlayerTakesAndMarksTheMap()
    {
        Dungeon(5); // ER102's portal is in the first room; the machine's blast gives nothing
        var room = WalkTo(FirstRoom());
        var portal = (URPortal_Up)room.URPortal;
        Clear(room);
        Down(portal);
        Wait(1.5f);
        var (er, player, talk) = ((UnderRoom)portal.LinkedRoom, MetalMindGameManager.PlayerSc, DialogueUIManager.DialogueMng);
        Assert.Same(er, player.RelativeDungRoom);
        // There is no enemy wave down here, so the portal opens at once.
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, er.URPortal.TPState); // no fight down here
        var npc = (NPCRookieEngineer)Assert.Single(er.RelativeNPCList);
        WalkInto(npc);
        Press(KeyCode.E); // he turns to the player and talks
        Assert.Equal("Overloaded, this machine might make gear. Shall I try?", talk.NPCContainer.Comment.text);
        Assert.True(npc.MyAnimator.GetBool("Talk"));
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState);
        // The map is not marked before the player agrees; it is marked once the machine starts
        // working.
        Assert.DoesNotContain("Complete", DoorIcon(room));
        Press(KeyCode.E);
        Click("Choice0"); // "Go ahead."
        Assert.True(npc.MyAnimator.GetBool("Work"));
        Wait(0.5f);
        Assert.True(npc.MyFacility.GizAnimator.GetBool("Work"));
        Assert.StartsWith("EventRoomComplete", DoorIcon(room));

        // the machine's clips: the current along its pipe, the blast, his talk after it
        var clips = npc.MyFacility.GizAnimator.GetComponent<ER102FacilityAnimEvent>();
        clips.SpawnCurrentEffect();
        clips.WhenExplode();
        clips.TalkAfterOverload();
        Wait(1.1f);
        Assert.Equal("It blew up. Nothing came out.", talk.NPCContainer.Comment.text);
        Assert.Null(er.RoomLootActList[0].SpawnedLootBox); // no gear
        Press(KeyCode.E);
        Press(KeyCode.E); // "Take this for your trouble."
        Assert.Equal(er.transform.Find("CurrencyLoot/DropPos").position, er.RoomLootActList[1].SpawnedLootBox.transform.position);
        Press(KeyCode.E);
        Wait(0.5f);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        Press(KeyCode.E); // talked to again, he has no more
        Assert.Equal("The machine is done for.", talk.NPCContainer.Comment.text);
        Press(KeyCode.E);
        Wait(0.5f);
        // The save starts at 0 metal, so the 50 is all the room's reward.
        Open((CurrencyLootBox)er.RoomLootActList[1].SpawnedLootBox); // the player takes the reward: the room's 50 metal
        Assert.Equal(50, CurrencyMng.CurrencyMngIns.SynMetalNum);
        NoErrors();
    }

    // The way down the cleared room's portal: its opening clip ends, the player walks into it and presses E, and is
    // carried away.
    static void Down(URPortal_Up portal)
    {
        // The opening clip's end brings the portal to idle before the player walks in.
        portal.MainSpAnimator.GetComponent<URPortalAnimEvent>().EnterIdleState();
        WalkInto(portal);
        Press(KeyCode.E);
        // The wait covers the trip down. Walking out clears the portal's trigger so that a later E
        // does not send the player back.
        Wait(1.3f);
        WalkOutOf(portal);
    }

    // The name of the portal icon on the little map's element of the room.
    static string DoorIcon(DungeonRoom room) => Object.FindObjectsOfType<LittleMapRoom>().Single(r => r.RelativeDungRoom == room).SpawnedDoorIcon.name;

    [Fact]
    public void TheMerchantRoomsTurretShootsThePlayerAfterItsFirstBreakAndAgainAfterEachKeepTimeAndBreakAndStopsWhenHeLeaves()
    {
        var origin = Dungeon(3); // the merchant's room is next to the origin room
        var room = MMDungeonGenerator.MMDGIns.TheMerchantRoom;
        var trap = Assert.Single(room.RoomTrapList);
        var pool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
        var player = MetalMindGameManager.PlayerSc;
        WalkInto(origin.ActivedNewAreaList.First(a => a.LinkedRoom == room).ExitTriggerArea);
        while (player.RelativeDungRoom != room) UnityHost.Step(); // the curtain falls: the player comes in
        // The first shot falls between 0.9 and 1.1 s after the player comes in.
        Wait(0.9f);
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        Wait(0.2f);
        Assert.True(trap.MyAnimator.GetBool("Fire"));
        var shot = Assert.Single(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        int health = player.StructValue + player.ShieldValue;
        HitsTheMech(shot);
        // Worked: 15 × 0.8 = 12. The loss is checked on the shield and structure together.
        Assert.Equal(health - 12, player.StructValue + player.ShieldValue); // 15 less the origin armour's shield void rate 0.2
        // Within 0.5 s the keep time ends and the turret stops firing.
        Wait(0.5f); // its keep time is over: it breaks again
        Assert.False(trap.MyAnimator.GetBool("Fire"));
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        Wait(1f);
        Assert.Single(pool.GetComponentsInChildren<Projectile.BasicProjectile>()); // the next shot

        WalkTo(origin); // the player leaves
        Assert.False(trap.MyAnimator.GetBool("Fire"));
        // Two seconds is longer than a whole cycle, so no shot proves the turret stopped.
        Wait(2f);
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        NoErrors();
    }

    [Fact]
    public void TheMerchantRoomsCrateGoesThroughItsBrokenStagesUnderThePlayersShotsAndLeavesTheRoomButTheOneForEnemiesTakesNone()
    {
        Dungeon(3);
        var room = WalkTo(MMDungeonGenerator.MMDGIns.TheMerchantRoom);
        var crate = room.transform.Find("Gizmos/Crate").GetComponent<BreakAbleGizmos>();
        var enemies = room.transform.Find("Gizmos/EnemyCrate").GetComponent<BreakAbleGizmos>();
        Assert.True(crate.GizAnimator.enabled); // animated while the player is in the room
        Fire(enemies);
        // The enemies' crate loses none of its 20 HP to the player's shots.
        Assert.Equal((20, BreakAbleGizmos.StateOfBreak.Intact), (enemies.CurHP, enemies.BreakState));

        // Shoot fires until the condition holds. Each stage is checked in turn.
        Shoot(crate, () => crate.BreakState != BreakAbleGizmos.StateOfBreak.Intact);
        Assert.True(crate.GizAnimator.GetBool("Progress01"));
        Shoot(crate, () => crate.GizAnimator.GetBool("Progress02"));
        Shoot(crate, () => crate.BreakState == BreakAbleGizmos.StateOfBreak.Destroyed);
        Assert.True(crate.GizAnimator.GetBool("BreakDown"));
        crate.BaseSprite.GetComponent<GizmosAnimEvent>().EnterDestroyedState(); // the break-down clip's event
        Wait(0.2f);
        Assert.DoesNotContain(crate, room.NeedSortRenderObjList); // out of the room's sorting, off its floor
        Assert.DoesNotContain(crate, MetalMindGameManager.GMInstance.OrderRenderSortObjList);
        // The z of 20 sets the crate back off the room's floor.
        Assert.Equal(20f, crate.transform.localPosition.z);
        NoErrors();
    }
}
