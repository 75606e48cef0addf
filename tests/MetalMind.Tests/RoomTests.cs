using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MetalMindStart.Inspector;
using static SceneKit;

// Jobs of the dungeon rooms in play (enemy waves, doors, loot, the merchant, gizmos, traps, under rooms), from the
// game's start; the test plays the host's part (triggers, keys, clicks, clip events).
public class RoomTests
{
    // From the start into the first level's origin room. The seed fixes the level's layout and its random drops; the
    // metal, if any, is what a former game saved.
    internal static OriginDungRoom Dungeon(int seed = 1, int metal = 0)
    {
        NewGame();
        if (metal > 0)
        {
            var archive = new MMArchiveData.MMArchive();
            archive.UpdateArchive(new MMArchiveManager.ArchiveDataStruct { SynMetalNum = metal, CurUnlockedEquipmentIDList = new List<int>(), AllUnlockedTalentIDList = new List<int>() });
            Save("/Save", "/MMArchive.sav", archive);
        }
        PlayMainLevel();
        EnterDungeon(seed);
        return MMDungeonGenerator.MMDGIns.OriginDungRoom;
    }

    // The first normal room, next to the origin room.
    internal static NormalDungRoom FirstRoom() =>
        (NormalDungRoom)MMDungeonGenerator.MMDGIns.OriginDungRoom.ActivedNewAreaList.Select(a => a.LinkedRoom).First(r => r is NormalDungRoom);

    // The clips of the wave's spawn effects end: its enemies come out.
    internal static Enemy[] Spawn(RoomActions.SpawnSpecificWaveEnemy wave)
    {
        foreach (var effect in Object.FindObjectsOfType<EnemySpawnEffect>().Where(e => e.SpawnEnemyRoomAct == wave))
        {
            effect.NoneParaFun01();
            effect.DisappearSelf();
        }
        return wave.SpawnedEnemyThisWave.ToArray();
    }

    // The player fires his gun (the fire clip's event) and the bullet hits the target (none while the gun overheats).
    static void Fire(Component target)
    {
        var pool = MetalMindGameManager.GMInstance.PlayerProjectilePool;
        var flying = pool.GetComponentsInChildren<Projectile.BasicProjectile>();
        MetalMindStart.Keyboard.Set(KeyCode.Mouse0, true);
        UnityHost.Step();
        MetalMindGameManager.PlayerSc.CurrentWeapon.MySprite.GetComponent<WeaponAnimEvent>().ExecuteFireAct();
        MetalMindStart.Keyboard.Set(KeyCode.Mouse0, false);
        foreach (var bullet in pool.GetComponentsInChildren<Projectile.BasicProjectile>().Except(flying))
            bullet.gameObject.BroadcastMessage("OnTriggerEnter", target.GetComponentInChildren<Collider>(), SendMessageOptions.DontRequireReceiver);
        Wait(0.25f);
    }

    // The player fires at the target until it is down.
    internal static void Shoot(Component target, System.Func<bool> down)
    {
        for (int shot = 0; shot < 400 && !down(); shot++) Fire(target);
        Assert.True(down());
    }

    internal static void Kill(Enemy enemy) => Shoot(enemy.LogicCollider.transform, () => enemy.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead);

    // The player clears the room he is in: each wave comes out and he shoots it down.
    internal static void Clear(DungeonRoom room)
    {
        foreach (var wave in room.SpawnSpecWaveEActList)
            foreach (var enemy in Spawn(wave)) Kill(enemy);
        Wait(0.5f);
        Assert.True(room.IsCleared);
    }

    // The box's appearing clip ends, the player walks to it and presses E, its opening clip sends its event.
    static void Open(RoomLootBox box)
    {
        box.GetComponent<LootBoxAnimEvent>().OnAppearEnd();
        WalkInto(box);
        Assert.Equal(box, MetalMindGameManager.PlayerSc.CurInteractObj);
        Press(KeyCode.E);
        box.GetComponent<LootBoxAnimEvent>().OnExactlyOpened();
    }

    static T Box<T>() where T : RoomLootBox => Object.FindObjectsOfType<T>().Single();

    [Fact]
    public void WalkingIntoANormalRoomClosesItsDoorsAndLetsOutItsWavesOneAfterTheOtherAndClearingItOpensThemAndDropsItsLoot()
    {
        var origin = Dungeon();
        Assert.True(origin.IsCleared); // as its inspector says
        var room = WalkTo(FirstRoom());
        var doors = room.ActivedNewAreaList.Select(a => a.RelativeDoor).ToList();
        Assert.All(doors, d => Assert.True(d.DoorAnim.GetBool("CloseDoor")));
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
        Assert.Equal(second.transform.Find("SpawnPoint").position, Object.FindObjectsOfType<EnemySpawnEffect>().Single(e => e.SpawnEnemyRoomAct == second).transform.position);
        Kill(Assert.Single(Spawn(second)));
        Wait(0.5f);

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
        int[] price = (int[])cash.GetGearRecyclePrice(second.LootAction.LootEquipmentIDList.Single()).Clone();
        Open(second);
        ui.TotalELootUIAnim.OpenComplete();
        Assert.Equal((price[0].ToString(), price[1].ToString()), (ui.EquipSellSMReward.text, ui.EquipSellSDReward.text));
        Click(ui.EquipSellButton.name);
        Assert.Equal((metal + price[0], price[1]), (cash.SynMetalNum, cash.SecDataNum));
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
        Dungeon(3, metal: 150); // the merchant's room is next to the origin room, his goods cost 110 and 188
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
        var goods = ui.GoodsButtonList.Take(2).OrderBy(g => g.Cost).ToArray();
        var cash = CurrencyMng.CurrencyMngIns;
        Assert.Equal(150, cash.SynMetalNum);

        Click(goods[1].name); // too dear
        Assert.Equal("No metal, no gear.", talk.NPCContainer.Comment.text);
        Assert.True(merchant.MyAnimator.GetBool("ActionFail"));
        Assert.Equal(150, cash.SynMetalNum);
        Assert.Empty(MachineLabUI.Instance.StoredEIDList);
        Press(KeyCode.E); // the line ends

        int id = goods[0].MyEquipmentID;
        Click(goods[0].name);
        Assert.Equal(150 - goods[0].Cost, cash.SynMetalNum);
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        Assert.Equal(new[] { goods[1].MyEquipmentID }, merchant.LastTimeRemainedEIDList);
        Assert.True(merchant.MyAnimator.GetBool("PlayThanks"));
        NoErrors();
    }

    [Fact]
    public void TheClearedRoomsPortalCarriesThePlayerDownToTheDoghouseWhoseQuestLetsOutAWaveAndOnceClearedReopensThePortalAndMarksTheMap()
    {
        Dungeon(2); // the dog house's portal is in the first room
        var room = WalkTo(FirstRoom());
        var portal = (URPortal_Up)room.URPortal;
        var dog = (UR_Doghouse)portal.LinkedRoom;
        Assert.False(portal.gameObject.activeSelf);
        Clear(room);
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, portal.TPState);
        Assert.StartsWith("EventRoom", DoorIcon(room));
        portal.MainSpAnimator.GetComponent<URPortalAnimEvent>().EnterIdleState(); // the opening clip ends

        WalkInto(portal);
        Press(KeyCode.E);
        Wait(1.3f);
        var player = MetalMindGameManager.PlayerSc;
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
        NoErrors();
    }

    [Fact]
    public void TheRookieEngineerDownTheClearedRoomsPortalOverloadsHisMachineWhenLetAndForNothingGivesCurrencyAndMarksTheMap()
    {
        Dungeon(5); // ER102's portal is in the first room; the machine's blast gives nothing
        var room = WalkTo(FirstRoom());
        var portal = (URPortal_Up)room.URPortal;
        Clear(room);
        portal.MainSpAnimator.GetComponent<URPortalAnimEvent>().EnterIdleState(); // the opening clip ends
        WalkInto(portal);
        Press(KeyCode.E);
        Wait(1.3f);
        WalkOutOf(portal); // carried away
        Wait(1.5f);
        var (er, player, talk) = ((UnderRoom)portal.LinkedRoom, MetalMindGameManager.PlayerSc, DialogueUIManager.DialogueMng);
        Assert.Same(er, player.RelativeDungRoom);
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, er.URPortal.TPState); // no fight down here
        var npc = (NPCRookieEngineer)Assert.Single(er.RelativeNPCList);
        WalkInto(npc);
        Press(KeyCode.E); // he turns to the player and talks
        Assert.Equal("Overloaded, this machine might make gear. Shall I try?", talk.NPCContainer.Comment.text);
        Assert.True(npc.MyAnimator.GetBool("Talk"));
        Assert.Equal(Player.PlayerTotalActPermit.BanAll, player.PlayerTotalActPermitState);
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
        NoErrors();
    }

    // The name of the portal icon on the little map's element of the room.
    static string DoorIcon(DungeonRoom room) => Object.FindObjectsOfType<LittleMapRoom>().Single(r => r.RelativeDungRoom == room).SpawnedDoorIcon.name;

    [Fact]
    public void ARoomsTrapShootsThePlayerAfterItsFirstBreakAndAgainAfterEachKeepTimeAndStopsWhenHeLeaves()
    {
        NewGame();
        PlayMainLevel();
        // a turret in the merchant's room, which the first level doesn't hold: a shot every half second once its first
        // break (1 s) is over
        var roomPre = MMDungeonGenerator.MMDGIns.MerchantRoomPrefab.GetComponent<DungeonRoom>();
        var group = Child("Traps", roomPre.transform).transform;
        roomPre.TrapParentGroup.Add(group);
        var turret = Add<BasicTrap>(Child("Turret", group));
        turret.MyAnimator = turret.gameObject.AddComponent<Animator>();
        turret.BaseSprite = turret.gameObject.AddComponent<SpriteRenderer>();
        var ab = Add<TrapAbility.BasicTrapAbility>(Child("Shoot", turret.transform));
        (ab.AbExeType, ab.KeepTime_AutoLoopHasKeepT, ab.TrapTargetAnimBName) = (TrapAbility.BasicTrapAbility.TypeOfAbExecution.AutoLoop_HasKeepTime, 0.5f, "Fire");
        var launch = Add<AbActTrapLaunchProjectile>(ab.gameObject);
        (launch.ProPre, launch.LaunchPos, launch.ProCamp) = (MetalMindStart.Mech.Bullet(15).gameObject, turret.transform, Projectile.BasicProjectile.CampOfProjectile.EnermyPro);
        ab.TrapActions.Add(ab.CoreAction = launch);
        turret.TrapAbilitiesList.Add(ab);
        EnterDungeon(3); // the merchant's room is next to the origin room
        var (origin, room) = (MMDungeonGenerator.MMDGIns.OriginDungRoom, MMDungeonGenerator.MMDGIns.TheMerchantRoom);
        var trap = Assert.Single(room.RoomTrapList);
        var pool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
        var player = MetalMindGameManager.PlayerSc;
        WalkInto(origin.ActivedNewAreaList.First(a => a.LinkedRoom == room).ExitTriggerArea);
        while (player.RelativeDungRoom != room) UnityHost.Step(); // the curtain falls: the player comes in
        Wait(0.9f);
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        Wait(0.2f);
        Assert.True(trap.MyAnimator.GetBool("Fire"));
        var shot = Assert.Single(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        int health = player.StructValue + player.ShieldValue;
        shot.gameObject.BroadcastMessage("OnTriggerEnter", player.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Assert.Equal(health - 12, player.StructValue + player.ShieldValue); // 15 less the origin armour's shield void rate 0.2
        Wait(0.5f);
        Assert.Single(pool.GetComponentsInChildren<Projectile.BasicProjectile>()); // the next shot

        WalkTo(origin); // the player leaves
        Assert.False(trap.MyAnimator.GetBool("Fire"));
        Wait(2f);
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        NoErrors();
    }

    // A breakable crate, as a gizmo spawner's prefab holds it: its broken stages played by its animator.
    static BreakAbleGizmos Crate(BreakAbleGizmos.TypeOfDmgSourceLim takes)
    {
        var crate = Inactive<BreakAbleGizmos>("Crate");
        crate.gameObject.layer = 20; // breakable things
        crate.gameObject.AddComponent<BoxCollider>();
        (crate.GizmosTotalType, crate.DmgSourceLim, crate.DamageTakingType, crate.MaxHP) = (BasicGizmos.TotalTypeOfGiz.BreakableVirtual, takes, BreakAbleGizmos.TypeOfDamageTaking.ActualValue, 20);
        crate.IfFromSpawn = crate.IfHasAnim = crate.IfHasBrokenProgress = true;
        crate.BaseSprite = Add<SpriteRenderer>(Child("Sprite", crate.transform));
        crate.GizAnimator = crate.BaseSprite.gameObject.AddComponent<Animator>();
        crate.BaseSprite.gameObject.AddComponent<GizmosAnimEvent>();
        var giz = MetalMindGameManager.GMInstance.GizmosPool.Spawn(crate.gameObject).GetComponent<BreakAbleGizmos>();
        giz.transform.position = MetalMindGameManager.PlayerSc.transform.position + new Vector3(3f, 0f, 0f);
        return giz;
    }

    [Fact]
    public void ABreakableGoesThroughItsBrokenStagesUnderThePlayersShotsAndLeavesItsPoolButOneForEnemiesOnlyTakesNone()
    {
        Dungeon();
        var pool = MetalMindGameManager.GMInstance.GizmosPool;
        var crate = Crate(BreakAbleGizmos.TypeOfDmgSourceLim.Unlim);
        var enemies = Crate(BreakAbleGizmos.TypeOfDmgSourceLim.OnlyEnemy);
        UnityHost.Step();
        Fire(enemies);
        Assert.Equal((20, BreakAbleGizmos.StateOfBreak.Intact), (enemies.CurHP, enemies.BreakState));

        Shoot(crate, () => crate.BreakState != BreakAbleGizmos.StateOfBreak.Intact);
        Assert.True(crate.GizAnimator.GetBool("Progress01"));
        Shoot(crate, () => crate.GizAnimator.GetBool("Progress02"));
        Shoot(crate, () => crate.BreakState == BreakAbleGizmos.StateOfBreak.Destroyed);
        Assert.True(crate.GizAnimator.GetBool("BreakDown"));
        crate.BaseSprite.GetComponent<GizmosAnimEvent>().EnterDestroyedState(); // the break-down clip's event
        Wait(0.2f);
        Assert.False(pool.IsSpawned(crate.transform));
        NoErrors();
    }
}
