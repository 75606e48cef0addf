using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What the test files share: the game played as the start runs it, the host's part (keys, the cursor, triggers), the
// errors the host logs, and the flows of the dungeon (its rooms, their waves, the fights). Use with
// `using static SceneKit;`.
public static class SceneKit
{
    // Exceptions and errors the host logs (from Start/Update/coroutines too): NewScene clears them, NoErrors checks them.
    static readonly List<string> s_Errors = new List<string>();
    static SceneKit() => Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) s_Errors.Add(text + stack); };
    public static void NoErrors() => Assert.True(s_Errors.Count == 0, string.Join("\n", s_Errors));

    // An empty world (objects, time, input, scenes) with no errors logged yet.
    static void NewScene()
    {
        UnityHost.Reset();
        s_Errors.Clear();
    }

    // Application.persistentDataPath (the saves) in a fresh folder of its own.
    static void FreshDataFolder(string owner) =>
        Environment.SetEnvironmentVariable("MM_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), owner, Guid.NewGuid().ToString("N")));

    // A key pressed for one frame and released the next, as the start reads the keyboard.
    public static void Press(KeyCode key)
    {
        MetalMindStart.Keyboard.Set(key, true);
        UnityHost.Step();
        MetalMindStart.Keyboard.Set(key, false);
        UnityHost.Step();
    }

    // A key held down for the time, then released.
    public static void Hold(KeyCode key, float seconds)
    {
        MetalMindStart.Keyboard.Set(key, true);
        Wait(seconds);
        MetalMindStart.Keyboard.Set(key, false);
        UnityHost.Step();
    }

    // The active button of that name, where the cursor goes.
    public static GameObject Button(string name)
    {
        GameObject button = MetalMindStart.Buttons.Find(name);
        Assert.True(button, "no active button " + name);
        return button;
    }

    // The cursor's click on the active button of that name.
    public static void Click(string button)
    {
        MetalMindStart.Buttons.Click(Button(button));
        UnityHost.Step();
    }

    // The cursor moves onto the button.
    public static void Point(string button)
    {
        MetalMindStart.Buttons.Point(Button(button));
        UnityHost.Step();
    }

    // The cursor onto the button, its mouse button clicked and held down for the time, then let go: the left one
    // confirms, the right one takes back.
    public static void HoldClick(string button, float seconds, bool confirm = true) => HoldClick(Button(button), seconds, confirm);
    public static void HoldClick(GameObject button, float seconds, bool confirm = true)
    {
        MetalMindStart.Buttons.Hold(button, seconds, confirm ? KeyCode.Mouse0 : KeyCode.Mouse1);
        UnityHost.Step();
    }

    // ---- the game as the start runs it; the test plays the host's part (keys, clicks, triggers, clip events) ----

    // A new game: an empty world, no talk of a former one going on, no tutorial done (statics of the game and the
    // dialogue plug-in), the saves in a fresh folder, on a machine in English.
    public static void NewGame()
    {
        NewScene();
        VIDE_Data.VD.EndDialogue();
        TutorialManager.HasCompletedTutorial = false;
        FreshDataFolder("MMTests");
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en");
    }

    // A file of the saves, as the game writes it (the archive, the settings).
    public static void Save(string folder, string file, object data)
    {
        IOHelper.CreateDirectory(Application.persistentDataPath + folder);
        IOHelper.SetData(Application.persistentDataPath + folder + file, data);
    }

    // The game started as Unity starts it, played until the title shows its buttons after the logo's opening.
    public static void OpenTitle()
    {
        MetalMindStart.Game.Start();
        Wait(5f);
    }

    // The game as a first run plays it (its default settings, in the machine's language, English here): from the title's
    // start button through the loading scene into the main level, played until the player stands at the born place.
    public static void PlayMainLevel()
    {
        OpenTitle();
        Click("StartButton");
        Wait(5f);
        NoErrors();
    }

    public static void Wait(float seconds) => UnityHost.Run(Mathf.CeilToInt(seconds * 60f));

    // The host's part: the player's mech walks into the area's trigger.
    public static void WalkInto(Component area) =>
        area.gameObject.BroadcastMessage("OnTriggerEnter", MetalMindGameManager.PlayerSc.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

    // The host's part: the player's mech leaves the area's trigger.
    public static void WalkOutOf(Component area) =>
        area.gameObject.BroadcastMessage("OnTriggerExit", MetalMindGameManager.PlayerSc.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

    // The player walks out of his room through the door that leads to the room, into it.
    public static T WalkTo<T>(T room) where T : DungeonRoom
    {
        WalkInto(MetalMindGameManager.PlayerSc.RelativeDungRoom.ActivedNewAreaList.First(a => a.LinkedRoom == room).ExitTriggerArea);
        Wait(1.5f); // the curtain falls and rises
        Assert.Same(room, MetalMindGameManager.PlayerSc.RelativeDungRoom);
        return room;
    }

    // The lab machine's work clips reach their events: the bracket starts, the gear is operated on, the door opens again.
    public static void MachineWorks(MachineLabMachine mlm)
    {
        mlm.MyAnimEvent.PlayBracketWorkAnim();
        Wait(0.5f);
        mlm.MyAnimEvent.OperateTheEquipment();
        Wait(0.5f);
        mlm.MyAnimEvent.OnWorkAnimEnd();
        Wait(0.6f);
    }

    // From the born place into the first level: the player walks into the rocket's entrance and presses E; the clips of
    // the rocket's launch, of the origin room's robot and of the landing cabin end (the host's events). The seed of the
    // machine's randomness fixes the level's layout and its drops.
    public static void EnterDungeon(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        BornPlace born = BornPlaceManager.BornPlaceMIns.TheBornPlace;
        WalkInto(born.GetComponentsInChildren<LevelEntranceTriggerArea>().Single(a => a.TargetEnterLevel == LevelEntranceTriggerArea.TargetLevelOfEnter.Dungeon));
        Press(KeyCode.E);
        Wait(1.3f);
        Assert.True(born.RocketDoorAnim.GetBool("Launch"));
        born.OnCompleteLaunchAnim();
        UnityHost.Run(200);
        OriginDungRoom origin = MMDungeonGenerator.MMDGIns.OriginDungRoom;
        Assert.True(origin.PoorRobot.activeSelf);
        origin.PoorRobot.GetComponent<OriRoomPoorRobAnimEvent>().StartOriRoomCabinShow();
        UnityHost.Run(20);
        origin.PlayerCabin.SpawnLandEffect();
        UnityHost.Run(200);
        NoErrors();
    }

    // ---- the dungeon's shared flows: the rooms, their waves and the fights ----

    // From the start into the first level's origin room. The seed fixes the level's layout and its random drops; the
    // metal, if any, is what a former game saved.
    public static OriginDungRoom Dungeon(int seed = 1, int metal = 0)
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
    public static NormalDungRoom FirstRoom() =>
        (NormalDungRoom)MMDungeonGenerator.MMDGIns.OriginDungRoom.ActivedNewAreaList.Select(a => a.LinkedRoom).First(r => r is NormalDungRoom);

    // The clips of the wave's spawn effects end: its enemies come out.
    public static Enemy[] Spawn(RoomActions.SpawnSpecificWaveEnemy wave)
    {
        foreach (var effect in UnityEngine.Object.FindObjectsOfType<EnemySpawnEffect>().Where(e => e.SpawnEnemyRoomAct == wave))
        {
            effect.NoneParaFun01();
            effect.DisappearSelf();
        }
        return wave.SpawnedEnemyThisWave.ToArray();
    }

    // The player fires his gun (the fire clip's event) and the bullet hits the target.
    public static void Fire(Component target)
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
    public static void Shoot(Component target, System.Func<bool> down)
    {
        for (int shot = 0; shot < 400 && !down(); shot++) Fire(target);
        Assert.True(down());
    }

    public static void Kill(Enemy enemy) => Shoot(enemy.LogicCollider.transform, () => enemy.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead);

    // The player clears the room he is in: each wave comes out and he shoots it down.
    public static void Clear(DungeonRoom room)
    {
        foreach (var wave in room.SpawnSpecWaveEActList)
            foreach (var enemy in Spawn(wave)) Kill(enemy);
        Wait(0.5f);
        Assert.True(room.IsCleared);
    }

    // The player clears the main path's normal rooms and walks on into the boss room, where the boss is spawned.
    public static (BasicBossRoom, RobGorilla) BossRoom()
    {
        Dungeon();
        var gen = MMDungeonGenerator.MMDGIns;
        var room = gen.CurBossRoom;
        for (int cost = 1; cost < room.PathCostToOriginRoom; cost++)
            Clear(WalkTo(gen.PlaceSituationDict.Values.Single(r => r.SortIndex[0] == 0 && r.PathCostToOriginRoom == cost)));
        var player = MetalMindGameManager.PlayerSc;
        WalkInto(player.RelativeDungRoom.ActivedNewAreaList.First(a => a.LinkedRoom == room).ExitTriggerArea);
        while (player.RelativeDungRoom != room) UnityHost.Step(); // the curtain falls: the player comes in
        UnityHost.Step();
        return (room, (RobGorilla)room.CurMainBoss);
    }

    // The host's part: the enemy's bullet or blow meets the player's mech.
    public static void HitsTheMech(Component pro) =>
        pro.gameObject.BroadcastMessage("OnTriggerEnter", MetalMindGameManager.PlayerSc.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

    // The first room's scout that shoots: the player walks in and kills the first wave's scout; the second wave's
    // comes out by the centre, within its range of him.
    public static Enemy ShootingScout()
    {
        Dungeon();
        var room = WalkTo(FirstRoom());
        Kill(Spawn(room.SpawnSpecWaveEActList[0]).Single());
        return Spawn(room.SpawnSpecWaveEActList[1]).Single();
    }

    // The scout's tree runs until it attacks: each time its chase clip plays, the clip's event starts its follow; once
    // the follow ends with the player in its range and its attack cooled down, it plays its attack.
    public static void ScoutAttacks(Enemy scout)
    {
        var body = scout.BaseSprite.GetComponent<Animator>();
        var follow = scout.EnemyAnimEvent.AbActListRelatedWithAnimEvent[0];
        for (int frame = 0; frame < 900 && !body.GetCurrentAnimatorStateInfo(0).IsName("NormalAtk"); frame++)
        {
            if (body.GetCurrentAnimatorStateInfo(0).IsName("Chase") && follow.AbActionState != BasicAbAction.StateOfAbAction.Running)
                scout.EnemyAnimEvent.ExeAbActByIndex(0);
            UnityHost.Step();
        }
        Assert.True(body.GetCurrentAnimatorStateInfo(0).IsName("NormalAtk"));
    }

    // A scout's shot hits the mech: once it attacks, its attack clip's event launches its bullet, which meets the mech
    // (the host's trigger), and the clip ends.
    public static void ScoutShotHits(Enemy scout)
    {
        ScoutAttacks(scout);
        var pool = MetalMindGameManager.GMInstance.EnermyProjectilePool;
        var flying = pool.GetComponentsInChildren<Projectile.BasicProjectile>();
        scout.EnemyAnimEvent.ExecuteAttack();
        HitsTheMech(pool.GetComponentsInChildren<Projectile.BasicProjectile>().Except(flying).Single());
        scout.EnemyAnimEvent.EndAttack();
    }
}
