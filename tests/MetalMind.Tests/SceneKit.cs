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
    /// <summary>
    /// Subscribed once, in the static constructor, for every test in the process. Only Exception
    /// and Error entries are kept, so warnings never fail NoErrors. Each entry is the message
    /// followed by its stack.
    /// </summary>
    static SceneKit() => Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) s_Errors.Add(text + stack); };
    /// <summary>
    /// The failure message lists every error collected, one per line.
    /// </summary>
    public static void NoErrors() => Assert.True(s_Errors.Count == 0, string.Join("\n", s_Errors));

    // An empty world (objects, time, input, scenes) with no errors logged yet.
    static void NewScene()
    {
        UnityHost.Reset();
        // Cleared after the reset, so anything logged while the world is torn down is not held
        // against the next test.
        s_Errors.Clear();
    }

    // Application.persistentDataPath (the saves) in a fresh folder of its own.
    static void FreshDataFolder(string owner) =>
        Environment.SetEnvironmentVariable("MM_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), owner, Guid.NewGuid().ToString("N")));

    // A key pressed for one frame and released the next, or held down for the time, as the start reads the keyboard.
    public static void Press(KeyCode key) => MetalMindStart.Keyboard.Press(key);
    public static void Hold(KeyCode key, float seconds) => MetalMindStart.Keyboard.Hold(key, seconds);

    // The active button of that name, where the cursor goes.
    public static GameObject Button(string name)
    {
        GameObject button = MetalMindStart.Buttons.Find(name);
        // This is UnityEngine.Object's bool conversion: false for null and for a destroyed object.
        Assert.True(button, "no active button " + name);
        return button;
    }

    // The cursor's click on the active button of that name.
    public static void Click(string button)
    {
        MetalMindStart.Buttons.Click(Button(button));
        // One frame, so the game handles the click before the test asserts on it.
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
        // Mouse0 confirms and Mouse1 takes back.
        MetalMindStart.Buttons.Hold(button, seconds, confirm ? KeyCode.Mouse0 : KeyCode.Mouse1);
        UnityHost.Step();
    }

    // ---- the game as the start runs it; the test plays the host's part (keys, clicks, triggers, clip events) ----

    // A new game: an empty world, no talk of a former one going on, no tutorial done (statics of the game and the
    // dialogue plug-in), the saves in a fresh folder (with the archive of a former game, if given, as the game writes
    // it), on a machine in English.
    public static void NewGame(MMArchiveData.MMArchive saved = null)
    {
        NewScene();
        // The dialogue plug-in keeps its state in statics, so a talk left open by an earlier test
        // would otherwise carry over.
        VIDE_Data.VD.EndDialogue();
        TutorialManager.HasCompletedTutorial = false;
        // A new GUID each game, so one test never reads another's saves.
        FreshDataFolder("MMTests");
        if (saved != null)
        {
            // The folder must exist before the archive is written into it.
            IOHelper.CreateDirectory(Application.persistentDataPath + "/Save");
            IOHelper.SetData(Application.persistentDataPath + "/Save/MMArchive.sav", saved);
        }
        // Set last. A test that wants another language sets its own culture after NewGame.
        System.Globalization.CultureInfo.CurrentUICulture = new System.Globalization.CultureInfo("en");
    }

    // The archive that the game saved last.
    public static MMArchiveData.MMArchive SavedArchive() =>
        (MMArchiveData.MMArchive)IOHelper.GetData(Application.persistentDataPath + "/Save/MMArchive.sav", typeof(MMArchiveData.MMArchive));

    // The pages that the clicks open: the host logs each address it is asked to open.
    public static List<string> LinksOpened(Action clicks)
    {
        var opened = new List<string>();
        // "Application.OpenURL: " is 21 characters long, so Substring(21) keeps only the address.
        Application.LogCallback log = (text, _, _) => { if (text.StartsWith("Application.OpenURL: ")) opened.Add(text.Substring(21)); };
        Application.logMessageReceived += log;
        clicks();
        // Unsubscribed so that later logs are not collected into this list.
        Application.logMessageReceived -= log;
        return opened;
    }

    // The game started as Unity starts it, played until the title shows its buttons after the logo's opening.
    public static void OpenTitle()
    {
        MetalMindStart.Game.Start();
        // 5 seconds is 300 frames at 60 per second.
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

    /// <summary>
    /// The host runs at 60 frames a second, rounded up to whole frames. For example, 0.25s is 15
    /// frames, 2.5s is 150 frames, and 0 is no frame at all.
    /// </summary>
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
        // First throws if no door of the current room leads to the room.
        WalkInto(MetalMindGameManager.PlayerSc.RelativeDungRoom.ActivedNewAreaList.First(a => a.LinkedRoom == room).ExitTriggerArea);
        Wait(1.5f); // the curtain falls and rises
        Assert.Same(room, MetalMindGameManager.PlayerSc.RelativeDungRoom);
        return room;
    }

    // The lab machine's work clips reach their events: the bracket starts, the gear is operated on, the door opens again.
    public static void MachineWorks(MachineLabMachine mlm)
    {
        // The events are called in the order the clips reach them. Each wait lets the game act on
        // one event before the next.
        mlm.MyAnimEvent.PlayBracketWorkAnim();
        Wait(0.5f);
        mlm.MyAnimEvent.OperateTheEquipment();
        Wait(0.5f);
        mlm.MyAnimEvent.OnWorkAnimEnd();
        Wait(0.6f);
    }

    // The player walks to the lab's machine, once he has his controls back, and presses E: the lab opens.
    public static void OpenLab(MachineLabMachine mlm)
    {
        // The player only has his controls back after this wait.
        Wait(0.5f);
        WalkInto(mlm);
        Press(KeyCode.E);
        Wait(2.5f);
    }

    // The lab's install: the cursor on the slot, then on the stored gear, Keypad1.
    public static void Install(string slot)
    {
        Point(slot);
        // The stored gear's button carries the name Unity gives an instantiated prefab.
        Point("EquipmentBox(Clone)");
        Press(KeyCode.Keypad1);
    }

    // The stored gear fitted in each slot by the lab's install, once the lab's machine has worked.
    public static void Fit(params string[] slots)
    {
        foreach (string slot in slots)
        {
            Install(slot);
            // The machine belongs to the lab that is currently open.
            MachineWorks(MachineLabUI.Instance.CurRelativeMLM);
        }
    }

    // The lab's unload: the cursor on the slot, Keypad2; its gear goes to the store once the lab's machine has worked.
    public static void Unload(string slot)
    {
        Point(slot);
        Press(KeyCode.Keypad2);
        MachineWorks(MachineLabUI.Instance.CurRelativeMLM);
    }

    // The little map's transfer: the transport machines of the rooms found end their opening clips, the map opens (Tab),
    // the cursor clicks the room's transfer on it, and the player is carried there.
    public static void TransferTo(DungeonRoom room)
    {
        // Only rooms that have a transport machine. Their opening clips must end before the map's
        // transfer is taken.
        foreach (DungeonRoom found in MMDungeonGenerator.MMDGIns.DiscoveredRoomList.Where(r => r.MyTPM))
            found.MyTPM.BottomAnim.GetComponent<TPMachineAnimEvent>().EnterIdleState();
        Press(KeyCode.Tab);
        // Single throws unless exactly one map room stands for the room.
        MetalMindStart.Buttons.Click(UnityEngine.Object.FindObjectsOfType<LittleMapRoom>().Single(m => m.RelativeDungRoom == room).MyLMTransfer.gameObject);
        Wait(3f);
    }

    // From the born place into the first level: the player walks into the rocket's entrance and presses E; the clips of
    // the rocket's launch, of the origin room's robot and of the landing cabin end (the host's events). The seed of the
    // machine's randomness fixes the level's layout and its drops.
    public static void EnterDungeon(int seed = 1)
    {
        // Seeded before the level is generated on entry, so the same seed gives the same layout
        // and drops.
        UnityEngine.Random.InitState(seed);
        BornPlace born = BornPlaceManager.BornPlaceMIns.TheBornPlace;
        // Single: the born place has exactly one entrance to the dungeon.
        WalkInto(born.GetComponentsInChildren<LevelEntranceTriggerArea>().Single(a => a.TargetEnterLevel == LevelEntranceTriggerArea.TargetLevelOfEnter.Dungeon));
        Press(KeyCode.E);
        Wait(1.3f);
        Assert.True(born.RocketDoorAnim.GetBool("Launch"));
        born.OnCompleteLaunchAnim();
        // 200 frames give the rocket's landing time before the origin room's robot is checked.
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

    // From the start of a new game (with a former game's archive, if given) into the first level's origin room. The seed
    // fixes the level's layout and its random drops.
    public static OriginDungRoom Dungeon(int seed = 1, MMArchiveData.MMArchive saved = null)
    {
        NewGame(saved);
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
            // Both events per effect. The enemies are those recorded on the wave once it has
            // spawned them.
            effect.DisappearSelf();
        }
        // A copy, so the caller's loop is not affected by later changes to the wave's list.
        return wave.SpawnedEnemyThisWave.ToArray();
    }

    // One shot of the gun in hand: Mouse0 held a frame starts its fire clip, whose events launch the bullet and end it.
    public static Projectile.BasicProjectile Shot()
    {
        var gun = MetalMindGameManager.PlayerSc.CurrentWeapon;
        var clip = gun.MySprite.GetComponent<WeaponAnimEvent>();
        // Mouse0 is down for exactly one frame, then released before the clip's events run.
        MetalMindStart.Keyboard.Set(KeyCode.Mouse0, true);
        UnityHost.Step();
        MetalMindStart.Keyboard.Set(KeyCode.Mouse0, false);
        clip.ExecuteFireAct();
        // Read before EndFire. The cast throws for a gun whose fire act does not launch a
        // projectile.
        var bullet = ((AbActWeaponLaunchPro)gun.MyFireAb.CurrentFireAct).SpawnedPro;
        clip.EndFire();
        return bullet;
    }

    // The player fires his gun and the bullet hits the target (the host's trigger).
    public static void Fire(Component target)
    {
        Shot().gameObject.BroadcastMessage("OnTriggerEnter", target.GetComponentInChildren<Collider>(), SendMessageOptions.DontRequireReceiver);
        // 15 frames for the hit to be handled.
        Wait(0.25f);
    }

    // The player fires at the target until it is down.
    public static void Shoot(Component target, System.Func<bool> down)
    {
        // At most 400 shots, so a target that never goes down fails the assert instead of hanging
        // the test.
        for (int shot = 0; shot < 400 && !down(); shot++) Fire(target);
        Assert.True(down());
    }

    public static void Kill(Enemy enemy) => Shoot(enemy.LogicCollider.transform, () => enemy.AvatarTotalState == BasicAvatar.TotalStateOfAvatar.Dead);

    // The loot box's appearing clip ends, the player walks to it and presses E, its opening clip sends its event.
    public static void Open(RoomLootBox box)
    {
        box.GetComponent<LootBoxAnimEvent>().OnAppearEnd();
        WalkInto(box);
        // Unless the box is the object the player interacts with, E would act on something else.
        Assert.Equal(box, MetalMindGameManager.PlayerSc.CurInteractObj);
        Press(KeyCode.E);
        box.GetComponent<LootBoxAnimEvent>().OnExactlyOpened();
    }

    // The gear box opened, its gear taken into the lab's store by a click on the loot panel; the panel's and the box's
    // clips end. The gear's ID.
    public static int Take(RoomLootBox box)
    {
        LootInfoListMng loot = LootManager.LootMngIns.LootInfoMng;
        Open(box);
        loot.TotalELootUIAnim.OpenComplete();
        // Single: a gear box holds exactly one piece of gear.
        ELootButton gear = loot.CurrentELootList.Single();
        Click(gear.name);
        Wait(0.7f);
        loot.TotalELootUIAnim.CloseBox();
        box.GetComponent<LootBoxAnimEvent>().RecycleBox();
        Wait(0.5f);
        return gear.MyEquipmentID;
    }

    // The player clears the room he is in: each wave comes out and he shoots it down.
    public static void Clear(DungeonRoom room)
    {
        // Waves are spawned in list order, and each is killed before the next comes out.
        foreach (var wave in room.SpawnSpecWaveEActList)
            foreach (var enemy in Spawn(wave)) Kill(enemy);
        // 30 frames for the room to mark itself cleared.
        Wait(0.5f);
        Assert.True(room.IsCleared);
    }

    // The player clears the main path's normal rooms and walks on into the boss room, where the boss is spawned.
    public static (BasicBossRoom, RobGorilla) BossRoom()
    {
        Dungeon();
        var gen = MMDungeonGenerator.MMDGIns;
        var room = gen.CurBossRoom;
        // Main-path rooms have SortIndex[0] 0, and each has its own path cost. A boss at cost 4
        // means clearing the rooms at costs 1, 2 and 3.
        for (int cost = 1; cost < room.PathCostToOriginRoom; cost++)
            Clear(WalkTo(gen.PlaceSituationDict.Values.Single(r => r.SortIndex[0] == 0 && r.PathCostToOriginRoom == cost)));
        var player = MetalMindGameManager.PlayerSc;
        WalkInto(player.RelativeDungRoom.ActivedNewAreaList.First(a => a.LinkedRoom == room).ExitTriggerArea);
        while (player.RelativeDungRoom != room) UnityHost.Step(); // the curtain falls: the player comes in
        // One more frame, in which the boss is spawned.
        UnityHost.Step();
        return (room, (RobGorilla)room.CurMainBoss);
    }

    // The host's part: the enemy's bullet or blow meets the player's mech.
    public static void HitsTheMech(Component pro) =>
        pro.gameObject.BroadcastMessage("OnTriggerEnter", MetalMindGameManager.PlayerSc.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

    // The boss's first blow: it comes on stage (the on-stage clip's end), the camera goes back to the player, its tree
    // picks its swing, whose clip's events dash it at the player and strike with its fist.
    public static (RobGorilla, RobGorillaAnimEvent) BossSwings()
    {
        var (_, boss) = BossRoom();
        var clips = (RobGorillaAnimEvent)boss.EnemyAnimEvent;
        // 210 frames: the on-stage clip is called after the boss has come on stage.
        Wait(3.5f);
        clips.FinishBossOnStage();
        Wait(2f);
        clips.FirstSwingDash();
        Wait(0.3f);
        clips.FirstSwingAtk();
        return (boss, clips);
    }

    // The first room's first scout, out of its spawn effect once the player walks in.
    public static (NormalDungRoom, Enemy) Scout()
    {
        Dungeon();
        var room = WalkTo(FirstRoom());
        return (room, Spawn(room.SpawnSpecWaveEActList[0]).Single());
    }

    // The first room's scout that shoots: the player kills the first wave's scout; the second wave's comes out by the
    // centre, within its range of him.
    public static Enemy ShootingScout()
    {
        var (room, first) = Scout();
        Kill(first);
        return Spawn(room.SpawnSpecWaveEActList[1]).Single();
    }

    // The scout's tree runs until it attacks: each time its chase clip plays, the clip's event starts its follow; once
    // the follow ends with the player in its range and its attack cooled down, it plays its attack.
    public static void ScoutAttacks(Enemy scout)
    {
        var body = scout.BaseSprite.GetComponent<Animator>();
        var follow = scout.EnemyAnimEvent.AbActListRelatedWithAnimEvent[0];
        // At most 900 frames, which is 15 seconds.
        for (int frame = 0; frame < 900 && !body.GetCurrentAnimatorStateInfo(0).IsName("NormalAtk"); frame++)
        {
            // The follow is only restarted when it is not already running. Restarting every frame
            // while in Chase would reset it.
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
        // A snapshot taken before the attack, so Except leaves only the new bullet. Single fails
        // if there is not exactly one.
        var flying = pool.GetComponentsInChildren<Projectile.BasicProjectile>();
        scout.EnemyAnimEvent.ExecuteAttack();
        HitsTheMech(pool.GetComponentsInChildren<Projectile.BasicProjectile>().Except(flying).Single());
        scout.EnemyAnimEvent.EndAttack();
    }
}
