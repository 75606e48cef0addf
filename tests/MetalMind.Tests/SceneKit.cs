using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// What the test files share: the game played as the start runs it, the host's part (keys, the cursor, triggers), and
// the errors the host logs. Use with `using static SceneKit;`.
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
}
