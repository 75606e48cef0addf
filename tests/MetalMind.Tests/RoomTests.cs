using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneKit;

// Jobs of the dungeon rooms in play (enemy waves, doors, loot drops, breakable gizmos), run through the game's own code
// with the managers the main level holds; the test plays the host's part (animation events, hits).
public class RoomTests
{
    // A part of `parent` placed at `pos` in the world.
    static Transform Child(Component parent, string name, Vector3 pos)
    {
        var t = Part<Transform>(parent, name);
        t.position = pos;
        return t;
    }

    // A loot box prefab: its trigger, its animator and the animation events' receiver.
    static GameObject LootBoxPrefab<T>() where T : RoomLootBox
    {
        var box = Inactive<T>(typeof(T).Name);
        box.MainTrigger = box.gameObject.AddComponent<BoxCollider>();
        box.MainSpAnimator = box.gameObject.AddComponent<Animator>();
        box.gameObject.AddComponent<LootBoxAnimEvent>().RelativeBox = box;
        box.TriggerActType = InteractiveObj.TypeOfTriggerAct.ActiveTrigger;
        return box.gameObject;
    }

    // A wave of one enemy (row 1001) that comes out at its spawn point.
    static void Wave(GameObject room, int w)
    {
        var wave = Part<RoomActions.SpawnSpecificWaveEnemy>(room.transform, "wave" + w);
        Child(wave, "spawnPoint", new Vector3(2f, 3f + w, 0f));
        wave.BaseWaveEnemyInfoList.Add(new RoomActions.SpawnSpecificWaveEnemy.SpawnEnemyInfo { IfFixedEnemyPrefab = true, EnemyID = 1001 });
        room.GetComponent<DungeonRoom>().SpawnSpecWaveEActList.Add(wave);
    }

    // The main level as its scene holds it, with a dungeon of origin, one normal room, boss room and end room.
    // The normal room has `waves` waves of one enemy (row 1001) each, a currency and a gear loot action; `dress` adds to it and the level.
    static NormalDungRoom SetUpLevel(int waves = 1, System.Action<GameObject, PropertyForPlacingRoom> dress = null)
    {
        NewScene();
        var gm = Inactive<MetalMindGameManager>("gm");
        MetalMindGameManager.GMInstance = gm;
        FillPools(gm);
        gm.DespawnedProjectileGrave = new GameObject("grave");
        gm.ActivedEnemies = new List<BasicAvatar>();
        ReadEnemyTable(gm); // what its Start reads of the base tables
        ReadEquipmentTable(gm);
        BattleInfoShowMng.BIMInstance = Inactive<BattleInfoShowMng>("battleInfo");
        MetalMindGameManager.PlayerSc = Inactive<Player>("player");
        BuffPrefabBase.Instance = Inactive<BuffPrefabBase>("buffs");
        var lootMng = new GameObject("loot").AddComponent<LootManager>();
        lootMng.CurrLootBoxPre = LootBoxPrefab<CurrencyLootBox>();
        lootMng.ELootBoxPre = LootBoxPrefab<EquipmentLootBox>();
        AudioManager.AudioMngIns = Inactive<AudioManager>("audio");
        IconManager.IconIns = Inactive<IconManager>("icons");
        IconManager.IconIns.OriginRoom = IconManager.IconIns.BossRoom = IconManager.IconIns.LootBox = IconManager.IconIns.EndRoom = new GameObject("icon");
        Manager<UIManager>();
        var map = UIManager.UIMInstance.LMapManager = Inactive<LittleMapManager>("map");
        map.MiniMapRoot = map.LittleMapGroup = new GameObject("miniMap", typeof(RectTransform));
        map.RoomAnchorParent = map.MiniMapCenterRoom = map.MatixOriginTrans = new GameObject("anchor").AddComponent<RectTransform>();
        var lmRoom = Manager<LittleMapRoom>(); // the map's room element prefab
        lmRoom.RelRectTran = lmRoom.gameObject.AddComponent<RectTransform>();
        lmRoom.MyLMTransfer = lmRoom.gameObject.AddComponent<LMTransfer>();
        lmRoom.MyLMTransfer.OutlineImage = new GameObject("outline");
        for (int i = 0; i < 4; i++) Part<Transform>(lmRoom.LinkObjParent, "link" + i);
        lmRoom.SpawnedDoorIcon = null; // spawned in play
        map.GenerLMRoom = lmRoom.gameObject;
        for (int i = 0; i < 4; i++) {
            map.MiniMapRoadList.Add(new GameObject("road").AddComponent<UnityEngine.UI.Image>());
            map.MiniMapNearbyRoomList.Add(new GameObject("nearby").AddComponent<UnityEngine.UI.Image>());
        }
        UnityHost.Step(); // the managers start before the dungeon is generated
        Doors();

        var normal = RoomPrefab<NormalDungRoom>("normal", DungeonRoom.ClassOfRoom.Normal);
        for (int w = 0; w < waves; w++) Wave(normal, w);
        var loot = Part<RActSpawnLoot>(normal.transform, "loot");
        loot.OriginLootClass = LootManager.ClassOfLoot.Currency;
        loot.LootBoxDropPos = Child(loot, "dropPos", new Vector3(1f, 1f, 0f));
        normal.GetComponent<DungeonRoom>().RoomLootActList.Add(loot);
        var gearLoot = Part<RActSpawnLoot>(normal.transform, "gearLoot");
        gearLoot.OriginLootClass = LootManager.ClassOfLoot.Equipment;
        gearLoot.LootBoxDropPos = Child(gearLoot, "dropPos", new Vector3(-1f, 1f, 0f));
        normal.GetComponent<DungeonRoom>().RoomLootActList.Add(gearLoot);

        var prop = Inactive<PropertyForPlacingRoom>("level1");
        prop.NormalRoomPreNumInfo = new List<PropertyForPlacingRoom.DunRoomNumInfo> { new PropertyForPlacingRoom.DunRoomNumInfo { RoomCount = 1 } };
        prop.BossRoomPreList = new List<GameObject> { RoomPrefab<BasicBossRoom>("boss", DungeonRoom.ClassOfRoom.BossRoom) };
        prop.EndRoomPrefab = RoomPrefab<DungeonRoom>("end", DungeonRoom.ClassOfRoom.EndRoom);
        prop.LvSpecURPreList = new List<GameObject>();
        prop.MainPath1Length = 2;
        prop.NormalRoomTargetNum = 1;
        dress?.Invoke(normal, prop);

        var enemyPre = EnemyPrefab<Enemy>(1001);
        var gen = Inactive<MMDungeonGenerator>("generator");
        gen.LevelPropList = new List<PropertyForPlacingRoom> { prop };
        gen.OriginRoomPrefab = RoomPrefab<OriginDungRoom>("origin", DungeonRoom.ClassOfRoom.Origin);
        gen.NormalRoomPreGroupList = new List<MMDungeonGenerator.RoomPreGroup> { new MMDungeonGenerator.RoomPreGroup { RoomPreList = new List<GameObject> { normal } } };
        gen.GeneralURPreList = new List<GameObject>();
        gen.EnemyPrefabList = new List<GameObject> { enemyPre.gameObject };
        gen.EnemySpawnEffectPre = Inactive<EnemySpawnEffect>("spawnEffect").gameObject;
        UnityEngine.Random.InitState(7);
        gen.gameObject.SetActive(true);
        gen.SelectLevelIndex(1);
        gen.GenerateTheDungeon();
        map.LMapElementPool = Pool("LMapElementPool");
        map.GenerateLittleMap(); // the little map of the new dungeon (nothing in the game calls it yet)
        return gen.PlaceSituationDict.Values.OfType<NormalDungRoom>().First(r => r.PathCostToOriginRoom == 1);
    }

    [Fact]
    public void EnteringANormalRoomClosesItsDoorsAndSpawnsItsWaveAndClearingItOpensThemAndDropsLoot()
    {
        var room = SetUpLevel();
        room.OnPlayerEnterRoom();
        UnityHost.Run(60);
        var doors = room.ActivedNewAreaList.Select(a => a.RelativeDoor).ToList();
        Assert.NotEmpty(doors);
        Assert.All(doors, d => Assert.True(d.DoorAnim.GetBool("CloseDoor")));
        foreach (var d in doors) d.GetComponent<DoorAnimEvent>().WhenFinishClose(); // the closing animation ends
        Assert.All(doors, d => Assert.Equal(Door.StateOfDoor.Closed, d.DoorState));

        var effect = Object.FindObjectOfType<EnemySpawnEffect>();
        Assert.Equal(room.transform.Find("wave0/spawnPoint").position, effect.transform.position);
        effect.NoneParaFun01(); // the spawn effect's animation event
        var enemy = Assert.Single(room.CurRoomAliveEnemyList);
        Assert.Equal(1001, enemy.EnermyID);
        Assert.False(room.IsCleared);

        enemy.Death();
        UnityHost.Run(5);
        Assert.True(room.IsCleared);
        Assert.All(doors, d => Assert.True(d.DoorAnim.GetBool("OpenDoor")));
        var box = Object.FindObjectOfType<CurrencyLootBox>();
        Assert.Equal(room.transform.Find("loot/dropPos").position, box.transform.position);
        Assert.True(Assert.Single(box.LootAction.LootCurrencyList).CurrencyNum > 0);
        var gearBox = Object.FindObjectOfType<EquipmentLootBox>();
        Assert.Equal(room.transform.Find("gearLoot/dropPos").position, gearBox.transform.position);
        Assert.Contains(Assert.Single(gearBox.LootAction.LootEquipmentIDList), new[] { 10301, 12302, 25201, 33202, 44116, 40001 }); // the genre table's gear
        NoErrors();
    }

    [Fact]
    public void ABreakableGizmoGoesThroughItsBrokenStagesAndLeavesItsPoolOnceItsHPIsGone()
    {
        NewScene();
        var gm = Inactive<MetalMindGameManager>("gm");
        MetalMindGameManager.GMInstance = gm;
        FillPools(gm);
        var crate = Inactive<BreakAbleGizmos>("crate");
        crate.gameObject.layer = 20; // breakable things
        crate.GizmosTotalType = BasicGizmos.TotalTypeOfGiz.BreakableVirtual;
        crate.IfFromSpawn = crate.IfHasAnim = crate.IfHasBrokenProgress = true;
        crate.DamageTakingType = BreakAbleGizmos.TypeOfDamageTaking.ActualValue;
        crate.MaxHP = 30;
        crate.BaseSprite = Part<SpriteRenderer>(crate, "sprite");
        crate.GizAnimator = crate.BaseSprite.gameObject.AddComponent<Animator>();
        crate.BaseSprite.gameObject.AddComponent<GizmosAnimEvent>();
        var giz = gm.GizmosPool.Spawn(crate.gameObject).GetComponent<BreakAbleGizmos>();
        UnityHost.Step();

        var pro = Inactive<Projectile.BasicProjectile>("bullet");
        pro.ProjectileCamp = Projectile.BasicProjectile.CampOfProjectile.PlayerPro;
        pro.RelativeAvatar = Inactive<Player>("shooter");
        pro.CurProDmg = 12;
        var coll = giz.gameObject.AddComponent<BoxCollider>();
        pro.OnTriggerEnter(coll);
        Assert.Equal(BreakAbleGizmos.StateOfBreak.Broken, giz.BreakState);
        Assert.True(giz.GizAnimator.GetBool("Progress01"));
        pro.OnTriggerEnter(coll);
        Assert.True(giz.GizAnimator.GetBool("Progress02"));
        pro.OnTriggerEnter(coll);
        Assert.Equal(BreakAbleGizmos.StateOfBreak.Destroyed, giz.BreakState);
        Assert.True(giz.GizAnimator.GetBool("BreakDown"));

        giz.BaseSprite.GetComponent<GizmosAnimEvent>().EnterDestroyedState(); // the break-down animation's event
        UnityHost.Run(10);
        Assert.False(gm.GizmosPool.IsSpawned(giz.transform));
        NoErrors();
    }

    [Fact]
    public void TheNextWaveComesWhenTheLastEnemyDiesAndOnlyTheLastWaveClearsTheRoom()
    {
        var room = SetUpLevel(2);
        room.OnPlayerEnterRoom();
        UnityHost.Run(5);
        var first = Object.FindObjectOfType<EnemySpawnEffect>();
        first.NoneParaFun01();
        Assert.Single(room.CurRoomAliveEnemyList).Death();
        UnityHost.Run(5);
        Assert.False(room.IsCleared);
        var effect = Object.FindObjectsOfType<EnemySpawnEffect>().Single(e => e != first);
        Assert.Equal(room.transform.Find("wave1/spawnPoint").position, effect.transform.position);

        effect.NoneParaFun01();
        Assert.Single(room.CurRoomAliveEnemyList).Death();
        UnityHost.Run(5);
        Assert.True(room.IsCleared);
        NoErrors();
    }

    // The player's mech in the level as MetalMindGameManager.OriInstallPlayerRobot installs it (engine and armour),
    // and the currency manager with the HUD texts and lab panels that its refresh reaches.
    static Player Mech()
    {
        var gm = MetalMindGameManager.GMInstance;
        gm.MainCamControl = Manager<CameraController>();
        gm.PlayerAmManager = Manager<AutomataManager>();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        BuffPrefabBase.Instance.InvincibleBuffPre = Inactive<SpecialStateBuff>("invincible").gameObject;
        BuffPrefabBase.Instance.IgnoreForceMoveBuffPre = Inactive<SpecialStateBuff>("ignoreForceMove").gameObject;
        var ui = UIManager.UIMInstance;
        ui.WeaponStateBoxMng = Manager<WeaponStateBoxManager>();
        ui.WeaponStateBoxMng.WB01 = Manager<WeaponStateBox>();
        ui.WeaponStateBoxMng.WB02 = Manager<WeaponStateBox>();
        ui.AAbStateBoxMng = Manager<BodyEAbBoxManager>();
        ui.AAbStateBoxMng.ArmorAbBox = Manager<BodyEAbBox>();
        ui.AAbStateBoxMng.EngineAbBox = Manager<BodyEAbBox>();
        Manager<VirtualCursorManager>();
        ui.SyntheticMetal = new GameObject("sm").AddComponent<UnityEngine.UI.Text>();
        ui.SecrectData = new GameObject("sd").AddComponent<UnityEngine.UI.Text>();
        ui.ShieldActPanel = Inactive<ShieldActionManager>("shieldAct").gameObject;
        ui.ShieldActPanel.GetComponent<ShieldActionManager>().CustomPlusButton = Inactive<BasicSingleButton>("plus");
        Manager<MachineLabUI>().TalentPoolManager = Manager<TalentPAbPoolManager>();
        MachineLabUI.Instance.ShieldActManager = ui.ShieldActPanel.GetComponent<ShieldActionManager>();
        CurrencyMng.CurrencyMngIns = Inactive<CurrencyMng>("currency");
        BattleInfoShowMng.BIMInstance.WeaponHUD = Manager<PlayerWeaponBattleHUD>();
        BattleInfoShowMng.BIMInstance.PlayerBInfoParent = new GameObject("playerInfo").transform;
        BattleInfoShowMng.BIMInstance.WeaponRotCurFlag = new GameObject("weaponRotFlag");

        gm.GameState = MetalMindGameManager.GameTotalState.Initialization;
        gm.PlayerObj = gm.PlayerPool.Spawn(PlayerFrame().transform).gameObject;
        var player = MetalMindGameManager.PlayerSc = gm.PlayerObj.GetComponent<Player>();
        player.PreInitPropertyData();
        MachineLabUI.Instance.MyPlayer = player;
        BattleInfoShowMng.BIMInstance.InitExtraData(player);
        var engine = Gear<BasicEngine>(gm, e => { e.MaxSpeed = 6f; e.MinSpeed = 3f; e.MaxCarryWeight = 1000; });
        var armor = Gear<BasicArmor>(gm, a => a.CurMaxStructV = a.OriMaxStructValue = a.currentStructV = 100);
        player.OriginEquiping(engine.gameObject);
        player.OriginEquiping(armor.gameObject);
        player.InitAvatar();
        player.GetMyOriginBodyGear(armor, engine);
        armor.SpecialInitAction();
        engine.SpecialInitAction();
        gm.GameState = MetalMindGameManager.GameTotalState.Ongoing;
        UIManager.UIMInstance.LMapManager.InitData();
        return player;
    }

    // Enters the room and kills its one enemy, so that it drops its loot boxes.
    static void ClearRoom(NormalDungRoom room)
    {
        room.OnPlayerEnterRoom();
        UnityHost.Run(5);
        Object.FindObjectOfType<EnemySpawnEffect>().NoneParaFun01();
        room.CurRoomAliveEnemyList.Single().Death();
        UnityHost.Run(5);
    }

    [Fact]
    public void OpeningTheCurrencyBoxOfAClearedRoomGivesItsCurrencyAndGivesThePlayerBackHisActions()
    {
        var room = SetUpLevel();
        var player = Mech();
        ClearRoom(room);
        var box = Object.FindObjectOfType<CurrencyLootBox>();
        var gain = box.LootAction.LootCurrencyList.Single();
        box.GetComponent<LootBoxAnimEvent>().OnAppearEnd(); // the box's appear clip ends
        box.gameObject.BroadcastMessage("OnTriggerEnter", player.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Assert.Equal(box, player.CurInteractObj);
        Input.SetKey(KeyCode.E, true);
        UnityHost.Step();
        Input.SetKey(KeyCode.E, false);
        Assert.True(box.MainSpAnimator.GetBool("Disappear"));
        Assert.Equal(0, CurrencyMng.CurrencyMngIns.SynMetalNum + CurrencyMng.CurrencyMngIns.SecDataNum + CurrencyMng.CurrencyMngIns.HammondEmblemNum);
        box.GetComponent<LootBoxAnimEvent>().OnExactlyOpened(); // the opening clip's event
        Assert.Equal(gain.CurrencyNum, gain.CurrencyType == CurrencyMng.TypeOfCurrency.SyntheticMetal ? CurrencyMng.CurrencyMngIns.SynMetalNum : CurrencyMng.CurrencyMngIns.SecDataNum);
        Assert.Equal(CurrencyMng.CurrencyMngIns.SynMetalNum.ToString(), UIManager.UIMInstance.SyntheticMetal.text);
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);
        Assert.Null(player.CurInteractObj);
        Assert.Equal(1, room.LootBoxNum); // the map's loot mark now counts only the gear box
        NoErrors();
    }

    // A portal as a room prefab holds it, with its animator's event receiver and the place where the player arrives.
    static T Portal<T>(GameObject room) where T : UnderRoomPortal
    {
        var p = Child(room.transform, typeof(T).Name, new Vector3(3f, 0f, 0f)).gameObject.AddComponent<T>();
        p.MainSpAnimator = p.gameObject.AddComponent<Animator>();
        p.gameObject.AddComponent<URPortalAnimEvent>();
        p.TriggerActType = InteractiveObj.TypeOfTriggerAct.ActiveTrigger;
        p.ArriveTrans = Child(p, "arrive", new Vector3(3f, -1f, 0f));
        return (T)(room.GetComponent<DungeonRoom>().URPortal = p);
    }

    // The name of the portal icon on the little map's element of `room`.
    static string DoorIcon(DungeonRoom room) => Object.FindObjectsOfType<LittleMapRoom>().Single(r => r.RelativeDungRoom == room).SpawnedDoorIcon.name;

    // Steps the frame loop for `seconds`.
    static void Wait(float seconds) => UnityHost.Run(Mathf.CeilToInt(seconds * 60f));

    // The player walks onto an interactive object and presses E.
    static void Interact(InteractiveObj obj, Player player)
    {
        obj.gameObject.BroadcastMessage("OnTriggerEnter", player.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        Input.SetKey(KeyCode.E, true);
        UnityHost.Step();
        Input.SetKey(KeyCode.E, false);
    }

    [Fact]
    public void TheClearedRoomsPortalCarriesThePlayerToTheDoghouseWhoseQuestLetsOutAWaveAndOnceClearedReopensThePortalAndMarksTheMap()
    {
        SetUpLevel(dress: (normal, prop) => {
            Portal<URPortal_Up>(normal);
            var under = RoomPrefab<UR_Doghouse>("doghouse", DungeonRoom.ClassOfRoom.UnderRoom);
            Portal<URPortal_Down>(under);
            Wave(under, 0);
            var door = Part<BasicGizmos>(under.transform, "door");
            under.GetComponent<UR_Doghouse>().Door = door;
            door.GizAnimator = door.gameObject.AddComponent<Animator>();
            prop.LvSpecURPreList.Add(under);
            prop.LvSpecURNum = 1;
        });
        IconManager.IconIns.EventRoom = new GameObject("eventIcon");
        IconManager.IconIns.EventRoomComplete = new GameObject("eventDoneIcon");
        var player = Mech();
        BattleInfoShowMng.BIMInstance.MainCamCtrl = MetalMindGameManager.GMInstance.MainCamControl; // as its Start takes it
        var dog = Object.FindObjectOfType<UR_Doghouse>();
        var room = (NormalDungRoom)dog.URPortal.LinkedRoom; // a normal room drawn at random
        var portal = (URPortal_Up)room.URPortal;
        Assert.Equal(dog, portal.LinkedRoom);
        ClearRoom(room);
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, portal.TPState);
        Assert.StartsWith("eventIcon", DoorIcon(room));
        portal.GetComponent<URPortalAnimEvent>().EnterIdleState(); // the opening clip ends

        Interact(portal, player);
        Wait(1.3f);
        Assert.Equal(dog.URPortal.ArriveTrans.position, player.transform.position);
        Assert.Equal(dog, player.RelativeDungRoom);
        Assert.Equal(UnderRoom.StateOfQuest.Inactived, dog.QuestState);
        Wait(1.5f); // the quest starts: the portal behind closes, the dog house's door opens and lets out its wave
        Assert.Equal(UnderRoom.StateOfQuest.OnGoing, dog.QuestState);
        Assert.Equal(UnderRoomPortal.StateOfTP.Closed, dog.URPortal.TPState);
        Assert.True(dog.Door.GizAnimator.GetBool("OpenDoor"));
        Wait(1.5f);
        Object.FindObjectsOfType<EnemySpawnEffect>().Single(e => e.transform.position == dog.transform.Find("wave0/spawnPoint").position).NoneParaFun01();
        Assert.Single(dog.CurRoomAliveEnemyList).Death();
        Wait(1f);
        Assert.Equal(UnderRoom.StateOfQuest.Completed, dog.QuestState);
        Assert.Equal(UnderRoomPortal.StateOfTP.Opening, dog.URPortal.TPState);
        Assert.StartsWith("eventDoneIcon", DoorIcon(room));
        NoErrors();
    }

    [Fact]
    public void ARoomsTrapShootsThePlayerOnceItsFirstBreakIsOverAgainAfterEachKeepTimeAndStopsWhenHeLeaves()
    {
        var room = SetUpLevel(dress: (normal, prop) => {
            var group = Part<Transform>(normal.transform, "traps");
            normal.GetComponent<DungeonRoom>().TrapParentGroup.Add(group);
            var trap = Child(group, "turret", new Vector3(-2f, 0f, 0f)).gameObject.AddComponent<BasicTrap>();
            trap.MyAnimator = trap.gameObject.AddComponent<Animator>();
            var ab = Part<TrapAbility.BasicTrapAbility>(trap, "shoot");
            ab.AbExeType = TrapAbility.BasicTrapAbility.TypeOfAbExecution.AutoLoop_HasKeepTime;
            ab.KeepTime_AutoLoopHasKeepT = 0.5f; // a shot every half second once the first break (1 s) is over
            ab.TrapTargetAnimBName = "Fire";
            var launch = Add<AbActTrapLaunchProjectile>(ab.gameObject);
            launch.ProPre = Bullet(15).gameObject;
            launch.LaunchPos = Child(trap, "muzzle", new Vector3(-2f, 1f, 0f));
            launch.ProCamp = Projectile.BasicProjectile.CampOfProjectile.EnermyPro;
            ab.TrapActions.Add(ab.CoreAction = launch);
            trap.TrapAbilitiesList.Add(ab);
        });
        var player = Mech();
        MetalMindGameManager.GMInstance.GamePart = MetalMindGameManager.PartOfGame.InDungeon; // where the player takes hits
        var pool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
        var trap = Assert.Single(room.RoomTrapList);
        room.OnPlayerEnterRoom();
        Wait(0.9f);
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        Wait(0.2f);
        Assert.True(trap.MyAnimator.GetBool("Fire"));
        var shot = Assert.Single(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        var muzzle = trap.transform.Find("muzzle").position;
        Assert.Equal(muzzle.y, shot.transform.position.y); // out of the muzzle, flying along its right
        Assert.InRange(shot.transform.position.x - muzzle.x, 0.01f, 1f);
        int health = player.StructValue + player.ShieldValue;
        shot.OnTriggerEnter(player.LogicCollider.GetComponent<Collider>());
        Assert.Equal(health - 15, player.StructValue + player.ShieldValue);
        Wait(0.5f);
        Assert.Single(pool.GetComponentsInChildren<Projectile.BasicProjectile>()); // the next shot

        room.OnExitRoom(); // the player goes on (what the next room's OnPlayerEnterRoom does first)
        Assert.False(trap.MyAnimator.GetBool("Fire"));
        Wait(2f);
        Assert.Empty(pool.GetComponentsInChildren<Projectile.BasicProjectile>());
        NoErrors();
    }

    // The prefab of gear `id` as LootManager finds it under Resources/Equipment/InUse.
    static void InUse<T>(int id, System.Action<T> parts = null) where T : Equipment =>
        LootManager.LootMngIns.AllEquipmentDict[id] = GearPrefab<T>(e => { e.EquipmentID = id; parts?.Invoke(e); }).gameObject;

    // A UI button as the scene holds it: its RectTransform and Button, its UI parts filled.
    static T UIButton<T>() where T : BasicSingleButton
    {
        var b = Manager<T>();
        b.gameObject.AddComponent<RectTransform>();
        b.MyButtonComp = b.gameObject.AddComponent<UnityEngine.UI.Button>();
        return b;
    }

    // The loot and goods panels of the main level's UI (LootInfoListMng, started at the next frame) with their button prefabs,
    // the prefabs of the genre table's gear, and the lab's store that takes the gear, readied as MachineLabUI's Start does.
    static LootInfoListMng LootUI()
    {
        var lab = MachineLabUI.Instance;
        for (int i = 0; i < 5; i++) Manager<EquippedGearBox>().transform.SetParent(lab.EquippedEBoxParent); // armour, core, engine, weapons
        lab.ESelectBoxUIPre = UIButton<EquipmentSelectBoxUI>().gameObject;
        lab.InitInsideData();
        ReadEquipmentDescriptions(MetalMindGameManager.GMInstance); // the gear's texts, as its Start reads them
        foreach (int id in new[] { 10301, 12302 }) InUse<Weapon.BasicWeapon>(id, gun => gun.DefFirePosition = Part<FirePositionDetect>(gun, "firePos").transform);
        InUse<BasicArmor>(25201);
        InUse<BasicEngine>(33202);
        foreach (int id in new[] { 44116, 40001 }) InUse<BasicCore>(id);
        var mng = LootManager.LootMngIns.LootInfoMng = Manager<LootInfoListMng>();
        mng.EDetailPanel = Manager<EquipmentDetailPanel>();
        mng.EquippedEDteailPanel = Manager<EquipmentDetailPanel>();
        mng.MerDetailBoxRootNode = Manager<EquipmentDetailPanel>();
        mng.EquipSellButton = UIButton<EventSingleButton>();
        mng.PAbSellButton = UIButton<EventSingleButton>();
        mng.TotalELootUIAnim = Manager<BoxUIAnimEvent>();
        mng.TotalPAbLootUIAnim = Manager<BoxUIAnimEvent>();
        mng.MerchantUIEvent = Manager<BoxUIAnimEvent>();
        mng.WLootButtonPre = mng.ALootButtonPre = mng.ELootButtonPre = mng.CLootButtonPre = UIButton<ELootButton>().gameObject;
        mng.RecycleEffect = new GameObject("recycleEffect", typeof(RectTransform));
        mng.DestroyEffect = new GameObject("destroyEffect", typeof(RectTransform));
        var goods = Manager<GoodsSellPanel>();
        goods.CloseButton = UIButton<EventSingleButton>();
        goods.WeaponRefreshButton = UIButton<BasicSingleButton>();
        goods.ArmorRefreshButton = UIButton<BasicSingleButton>();
        goods.EngineRefreshButton = UIButton<BasicSingleButton>();
        goods.CoreRefreshButton = UIButton<BasicSingleButton>();
        mng.GoodsPanel = goods.gameObject;
        mng.GoodsPanel.SetActive(false);
        mng.TotalELootPanel.SetActive(false);
        UIManager.UIMInstance.BattleInfoMng = BattleInfoShowMng.BIMInstance;
        for (int i = 0; i < 3; i++) {
            var b = UIButton<EGoodsButton>();
            b.ButtonRectTrans = b.GetComponent<RectTransform>(); // serialized in the scene (the goods buttons are not pooled)
            mng.GoodsButtonList.Add(b);
        }
        mng.enabled = true;
        return mng;
    }

    [Fact]
    public void TheGearBoxOfAClearedRoomShowsItsGearWhichThePlayerTakesIntoTheLabStoreOrSellsForMetalAndData()
    {
        var room = SetUpLevel();
        var player = Mech();
        var ui = LootUI();
        ClearRoom(room);
        var box = Object.FindObjectOfType<EquipmentLootBox>();
        int id = box.LootAction.LootEquipmentIDList.Single();
        box.GetComponent<LootBoxAnimEvent>().OnAppearEnd();
        Interact(box, player);
        box.GetComponent<LootBoxAnimEvent>().OnExactlyOpened(); // the opening clip's event
        Assert.True(ui.TotalELootPanel.activeSelf);
        var button = Assert.Single(ui.CurrentELootList);
        Assert.Equal(id, button.MyEquipmentID);
        ui.TotalELootUIAnim.OpenComplete(); // the panel's opening clip ends
        Assert.True(button.gameObject.activeSelf);
        int[] price = (int[])CurrencyMng.CurrencyMngIns.GetGearRecyclePrice(id).Clone();
        Assert.Equal((price[0].ToString(), price[1].ToString()), (ui.EquipSellSMReward.text, ui.EquipSellSDReward.text));

        button.ExePFunc_ConfirmButtonClick();
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        Wait(0.7f);
        Assert.True(ui.TotalELootUIAnim.RelAnim.GetBool("Close"));
        ui.TotalELootUIAnim.CloseBox(); // the closing clip's event
        Assert.False(ui.TotalELootPanel.activeSelf);
        Assert.True(box.MainSpAnimator.GetBool("Disappear"));
        Assert.Equal(Player.PlayerTotalActPermit.Free, player.PlayerTotalActPermitState);

        LootManager.LootMngIns.OpenELootListUI(new List<int> { id }, box); // the same gear offered again: sold this time
        ui.TotalELootUIAnim.OpenComplete();
        ui.EquipSellButton.ExePFunc_ConfirmButtonClick();
        var cash = CurrencyMng.CurrencyMngIns;
        Assert.Equal((price[0], price[1]), (cash.SynMetalNum, cash.SecDataNum));
        Assert.Empty(ui.CurrentELootList);
        Assert.True(ui.TotalELootUIAnim.RelAnim.GetBool("Recycle"));
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        NoErrors();
    }

    [Fact]
    public void TheMerchantSellsHisGearForMetalIntoTheLabStoreAndSaysSoWhenThePlayerCannotPay()
    {
        SetUpLevel();
        Mech();
        var ui = LootUI();
        VIDE_Data.VD.EndDialogue(); // the dialogue plug-in's state is static: no talk of another test goes on
        var dialogue = Manager<DialogueUIManager>();
        dialogue.NPCContainer = Manager<DialogueContainer>();
        dialogue.enabled = true;
        var merchant = Inactive<MerchantNPC>("merchant");
        merchant.MyAnimator = merchant.gameObject.AddComponent<Animator>();
        merchant.Neon = Part<Animator>(merchant, "neon");
        merchant.MyDialogue = merchant.gameObject.AddComponent<VIDE_Assign>();
        merchant.EquipmentLootNum = 2;
        merchant.MerChantNPCArticle = new List<MerchantNPC.St_Arti_MerchantNPC> {
            new MerchantNPC.St_Arti_MerchantNPC { ArticleType = MerchantNPC.TypeOfArticle.NotEnoughCash, NodeIndexList = new List<int> { 1 } } };
        VIDE_Data.VD.Dialogues[merchant.MyDialogue.assignedDialogue = "merchant"] = new List<VIDE_Data.VD.NodeData> {
            new VIDE_Data.VD.NodeData { comments = new[] { "Welcome." } }, new VIDE_Data.VD.NodeData { comments = new[] { "No metal, no gear." } } };
        merchant.gameObject.SetActive(true);
        UnityHost.Step();
        merchant.ShowGoods(); // the talk's "show me your wares"
        ui.MerchantUIEvent.OpenComplete(); // the goods panel's opening clip ends
        Assert.Equal(2, merchant.LastTimeRemainedEIDList.Count);
        Assert.Equal(merchant.LastTimeRemainedEIDList, ui.CurrentELootList.Select(b => b.MyEquipmentID));
        var goods = ui.GoodsButtonList[0];
        var cash = CurrencyMng.CurrencyMngIns;

        cash.SynMetalNum = goods.Cost - 1;
        goods.ExePFunc_ConfirmButtonClick();
        Assert.Equal(goods.Cost - 1, cash.SynMetalNum);
        Assert.Equal("No metal, no gear.", dialogue.NPCContainer.Comment.text);
        Assert.True(merchant.MyAnimator.GetBool("ActionFail"));
        Assert.Empty(MachineLabUI.Instance.StoredEIDList);
        dialogue.PureStopDialogue();

        cash.SynMetalNum = goods.Cost + 5;
        int id = goods.MyEquipmentID;
        goods.ExePFunc_ConfirmButtonClick();
        Assert.Equal(5, cash.SynMetalNum);
        Assert.Equal(new[] { id }, MachineLabUI.Instance.StoredEIDList);
        Assert.Equal(merchant.LastTimeRemainedEIDList, ui.CurrentELootList.Select(b => b.MyEquipmentID));
        Assert.DoesNotContain(id, merchant.LastTimeRemainedEIDList);
        Assert.True(merchant.MyAnimator.GetBool("PlayThanks"));
        NoErrors();
    }
}
