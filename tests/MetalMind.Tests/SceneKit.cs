using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using Xunit;

// Set-up shared by the test files: scene objects made as the scene or a prefab holds them, the game manager's
// tables, and the errors the host logs. Use with `using static SceneKit;`.
public static class SceneKit
{
    // Exceptions and errors the host logs (from Start/Update/coroutines too): NewScene clears them, NoErrors checks them.
    static readonly List<string> s_Errors = new List<string>();
    static SceneKit() => Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) s_Errors.Add(text + stack); };
    public static void NoErrors() => Assert.True(s_Errors.Count == 0, string.Join("\n", s_Errors));

    // An empty world (objects, time, input, scenes) with no errors logged yet.
    public static void NewScene()
    {
        UnityHost.Reset();
        s_Errors.Clear();
    }

    // Application.persistentDataPath (the saves) in a fresh folder of its own.
    public static void FreshDataFolder(string owner) =>
        Environment.SetEnvironmentVariable("MM_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), owner, Guid.NewGuid().ToString("N")));

    // A component on a new object kept inactive, so not awoken until the caller wakes it.
    public static T Inactive<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // The same on a UI object (with a RectTransform).
    public static T InactiveUI<T>(string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // A component as the scene holds it: its serialized lists and strings are empty, never null.
    public static T Add<T>(GameObject go) where T : Component
    {
        var c = go.AddComponent<T>();
        for (Type t = typeof(T); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                else if (f.FieldType == typeof(string) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    f.SetValue(c, "");
        return c;
    }

    // A child part that carries one component (or only its transform), as the prefab's parts do.
    public static T Part<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : Add<T>(go);
    }

    // A scene manager: its inspector fields set, awake (so its singleton is set), kept from running its own Start/Update.
    public static T AwakeManager<T>(Action<T> inspector = null) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var mng = Add<T>(go);
        mng.enabled = false;
        inspector?.Invoke(mng);
        go.SetActive(true);
        return mng;
    }

    // The same with its empty scene-object fields (UI widgets, animators, transforms, objects) filled as the scene would.
    public static T Manager<T>() where T : MonoBehaviour => AwakeManager<T>(mng =>
    {
        for (Type t = typeof(T); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (f.GetValue(mng) is UnityEngine.Object o && o != null) continue;
                if (ft == typeof(GameObject)) f.SetValue(mng, new GameObject(f.Name));
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Namespace != null && ft.Namespace.StartsWith("UnityEngine"))
                    f.SetValue(mng, ft == typeof(Transform) ? new GameObject(f.Name).transform : new GameObject(f.Name).AddComponent(ft));
            }
    });

    // A variable type of the behaviour graphs (a boss's counts): only the trees hold it.
    public class SharedInt : BehaviorDesigner.Runtime.SharedVariable<int> { }

    public static SpawnPool Pool(string name) => new GameObject(name).AddComponent<SpawnPool>();

    // Every pool of the game manager, each on its own object.
    public static void FillPools(MetalMindGameManager gm)
    {
        foreach (FieldInfo f in typeof(MetalMindGameManager).GetFields())
            if (f.FieldType == typeof(SpawnPool)) f.SetValue(gm, Pool(f.Name));
    }

    // The base tables, read as MetalMindGameManager.Start reads them (its private Read...CSV).
    public static void ReadEnemyTable(MetalMindGameManager gm) => Read(gm, "ReadEnermyCSV", "CSV/BaseData/Enemy");
    public static void ReadEquipmentTable(MetalMindGameManager gm) => Read(gm, "ReadEquipmentCSV", "CSV/BaseData/Equipment");
    public static void ReadEquipmentDescriptions(MetalMindGameManager gm) => Read(gm, "ReadEquipmentDesCSV", "CSV/TextData/CN/EquipmentDescInfo_CN");
    static void Read(MetalMindGameManager gm, string reader, string path) =>
        typeof(MetalMindGameManager).GetMethod(reader, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gm, new object[] { path });

    // An enemy prefab of the enemy table's row `id`, with the parts BehavAvatar finds by name, on the enemy layer.
    public static T EnemyPrefab<T>(int id) where T : Enemy
    {
        var go = new GameObject("Rob" + id) { layer = 12 };
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        var e = Add<T>(go);
        e.EnermyID = id;
        foreach (string n in new[] { "BuffGroup", "AbilityInstGroup" }) Part<Transform>(e, n);
        e.BodyPart = Part<Transform>(e, "BodyPart").gameObject;
        e.BaseSprite = Part<SpriteRenderer>(e.BodyPart.transform, "BodySprite");
        e.BaseSprite.gameObject.AddComponent<Animator>();
        e.BaseSprite.gameObject.AddComponent<SpriteCustomRender>();
        e.BaseSprite.gameObject.AddComponent<EnemyAnimEvent>();
        e.BasePoint = Part<AvaSelfCollDetecter>(e, "BasePoint").transform;
        e.LogicCollider = Part<AvaSelfCollDetecter>(e, "LogicCollider").gameObject;
        e.LogicCollider.layer = 12;
        e.LogicCollider.AddComponent<SphereCollider>();
        e.MyAgent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        e.MyBT = Add<BehaviorDesigner.Runtime.BehaviorTree>(go);
        return e;
    }

    // The player's robot prefab (PlayerRobotFrame), with the parts the avatar finds by name, on the player layer.
    public static Player PlayerFrame()
    {
        var frame = new GameObject("PlayerRobotFrame");
        frame.SetActive(false);
        frame.AddComponent<Rigidbody>();
        var p = Add<Player>(frame);
        foreach (string n in new[] { "EnginePos", "ArmorPos", "BuffGroup", "AbilityInstGroup", "EquipmentLocPAbGroup" }) Part<Transform>(p, n);
        p.BaseSprite = Part<SpriteRenderer>(p, "BaseSprite");
        p.BaseSprite.gameObject.AddComponent<Animator>();
        p.ShadowSprite = Part<SpriteRenderer>(p, "Shadow");
        p.BasePoint = Part<AvaSelfCollDetecter>(p, "BasePoint").transform;
        p.LogicCollider = Part<AvaSelfCollDetecter>(p, "LogicCollider").gameObject;
        p.LogicCollider.AddComponent<BoxCollider>();
        frame.layer = p.LogicCollider.layer = 10;
        p.WeaponInstallPos = Part<Transform>(p, "WeaponPos");
        p.CameraPos = p.VEffectTrans_Center = p.OHParticleOriginTrans = Part<Transform>(p, "Center");
        p.MyRadar = Part<RadarDetecter>(p, "Radar");
        p.MyRadar.SearchCollider = p.MyRadar.gameObject.AddComponent<SphereCollider>();
        return p;
    }

    // An equipment prefab (data from its EquipmentID row, or with ID 0 set as the inspector would), spawned from the equipment pool.
    public static T Gear<T>(MetalMindGameManager gm, Action<T> data) where T : Equipment =>
        gm.EquipmentPool.Spawn(GearPrefab(data).transform).GetComponent<T>();

    // The equipment prefab itself, kept inactive (as LootManager finds it under Resources/Equipment/InUse).
    public static T GearPrefab<T>(Action<T> data) where T : Equipment
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var e = Add<T>(go);
        e.MySprite = Part<SpriteRenderer>(e, "Sprite").gameObject;
        e.MySprite.AddComponent<SpriteCustomRender>();
        e.MySprite.AddComponent<BodyEquipAnimEvent>();
        e.EquipmentAnim = e.MySprite.AddComponent<Animator>();
        data(e);
        return e;
    }

    // A bullet prefab whose hit on an avatar hurts it (ProActHurtHittedAva), with the damage its inspector sets.
    public static Projectile.BasicProjectile Bullet(int dmg)
    {
        var go = new GameObject("Bullet");
        go.SetActive(false);
        var pro = Add<Projectile.BasicProjectile>(go);
        pro.ProjCollList.Add(go.AddComponent<SphereCollider>());
        pro.TriggerByHitTargetLayerList.Add(go.AddComponent<Projectile.ProActHurtHittedAva>());
        pro.ExtraOriDmg = dmg;
        pro.ExtraOriProSpd = 10f;
        pro.ExtraOriProLifeTime = 2f;
        pro.DisappearAnim = false;
        return pro;
    }

    // A room prefab as the scene gives it: four original and four new door areas (each with its exit trigger),
    // the inspector lists empty.
    public static GameObject RoomPrefab<T>(string name, DungeonRoom.ClassOfRoom roomClass) where T : DungeonRoom
    {
        var room = Inactive<T>(name);
        room.RoomClass = roomClass;
        room.DoorOriAreaParent = Part<Transform>(room, "OriArea");
        room.DoorNewAreaParent = Part<Transform>(room, "NewArea");
        for (int i = 0; i < 4; i++) {
            Part<ChangableRoomArea>(room.DoorOriAreaParent, "Ori" + i);
            var area = Part<RoomNewArea>(room.DoorNewAreaParent, "New" + i);
            area.NewAreaDir = (RoomNewArea.DirOfNewArea)i;
            area.PosForEnterRoom = area.transform;
            area.ExitTriggerArea = Part<RoomExitTriggerArea>(area, "Exit" + i);
        }
        room.DoorOriginAreaGoList = new List<GameObject>();
        room.DoorNewAreaGoList = new List<GameObject>();
        room.OriSortObjParentGroup = new List<Transform>();
        room.OriAnimedGizParentGroup = new List<Transform>();
        room.TrapParentGroup = new List<Transform>();
        room.SpawnSpecWaveEActList = new List<RoomActions.SpawnSpecificWaveEnemy>();
        room.RoomLootActList = new List<RActSpawnLoot>();
        room.OriEqLootActList = new List<RActSpawnLoot>();
        room.OriCurrLootActList = new List<RActSpawnLoot>();
        room.OriPAbLootActList = new List<RActSpawnLoot>();
        if (room is OriginDungRoom origin) origin.RelativeNPCList = new List<BasicNPC>();
        if (room is UnderRoom under) under.RelativeNPCList = new List<BasicNPC>();
        return room.gameObject;
    }

    // The door prefabs the rooms load from Resources, with their animator and its events' receiver.
    public static void Doors()
    {
        foreach (string kind in new[] { "NormalDoors/NormalDoor_", "BossDoors/BossDoor_" })
            foreach (string dir in new[] { "Up", "Down", "Left", "Right" })
            {
                var door = Inactive<Door>(kind + dir);
                door.DoorAnim = door.gameObject.AddComponent<Animator>();
                door.gameObject.AddComponent<DoorAnimEvent>();
                Resources.Register("Dungeon/RoomComponents/Doors/" + kind + dir, door.gameObject);
            }
    }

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
        MetalMindStart.Buttons.Hold(button, seconds, confirm ? -1 : -2);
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

    // The game as a first run plays it (its default settings, in the machine's language, English here): from the title's
    // start button through the loading scene into the main level, played until the player stands at the born place.
    public static void PlayMainLevel()
    {
        MetalMindStart.Game.Start();
        Wait(5f); // the logo's opening, then the title's buttons
        Click("StartButton");
        Wait(5f);
        NoErrors();
    }

    public static void Wait(float seconds) => UnityHost.Run(Mathf.CeilToInt(seconds * 60f));

    // The host's part: the player's mech walks into the area's trigger.
    public static void WalkInto(Component area) =>
        area.gameObject.BroadcastMessage("OnTriggerEnter", MetalMindGameManager.PlayerSc.LogicCollider.GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);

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
}
