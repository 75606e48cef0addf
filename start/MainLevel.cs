/*
 * Builds the main scene in one pass. Build makes each manager and assembles the inactive born
 * place, which it hands to the born place manager as its prefab. It then sets up the camera and
 * the game manager's player frame and builds the first and tutorial levels into the generator.
 * Only after that does it dress the battle, lab and menu UI on the managers made earlier. Entrance
 * configures one level entrance under an owner; here it gives the born place its two.
 */
using UnityEngine;
using static MetalMindStart.Inspector;
using static MetalMindStart.Mech;
using static MetalMindStart.Rooms;

namespace MetalMindStart
{
    // The main level: its managers and UI, the born place and the player's robot, and the first level as the dungeon
    // generator's inspector holds it.
    public static class MainLevel
    {
        public static void Build()
        {
            Make<UITextManager>("UITextManager");
            var gm = Make<MetalMindGameManager>("GameManager");
            Make<SceneCurtainCtrl>("SceneCurtain");
            var ui = Make<UIManager>("UIManager");
            var lab = Make<MachineLabUI>("MachineLab");
            Make<MMArchiveManager>("MMArchiveManager");
            // The born place stays inactive because it is kept as the born place manager's prefab
            // below, so its transporters, player spawn point and entrances are all set on the
            // prefab itself.
            var born = Wire(Inactive<BornPlace>("BornPlace"));
            born.MyTPM01 = Transporter(born, "TPM01");
            born.MyTPM02 = Transporter(born, "TPM02");
            born.PlayerBornTrans = Place(born, "PlayerBorn", new Vector3(2f, -3f, 0f));
            Entrance(born, "DungeonEntrance", LevelEntranceTriggerArea.TargetLevelOfEnter.Dungeon, new Vector3(-6f, 2f, 0f));
            Entrance(born, "TutorialEntrance", LevelEntranceTriggerArea.TargetLevelOfEnter.TutorialLevel, new Vector3(8f, 2f, 0f));
            var bornMng = Make<BornPlaceManager>("BornPlaceManager");
            bornMng.BornPlacePrefab = born.gameObject;
            bornMng.BornPlaceTrans = Child("BornPlaceTrans", bornMng.transform).transform;
            bornMng.BornPlaceTrans.position = new Vector3(40f, 12f, 0f);
            // This must follow the prefab assignment above, because BornPlaceNPCs reads the
            // BornPlace component from BornPlacePrefab to position the NPC spawn points.
            LabUI.BornPlaceNPCs(bornMng);
            var icons = Make<IconManager>("IconManager");
            Mech.Buffs(Make<BuffPrefabBase>("BuffPrefabBase"));
            Make<ColorDef>("ColorDef");
            var loot = Make<LootManager>("LootManager");
            // LabUI.Dress later finds this manager with FindObjectOfType, including inactive
            // objects, so it has to exist before that call.
            Make<TechUpgradeManager>("TechUpgradeManager");
            var battleInfo = Make<BattleInfoShowMng>("BattleInfoShowMng");
            Make<CurrencyMng>("CurrencyMng");
            var gen = Make<MMDungeonGenerator>("MMDungeonGenerator");
            var dialogue = Make<DialogueUIManager>("DialogueUIManager");
            var tutorial = Make<TutorialManager>("TutorialManager");
            var pause = Make<MainPauseMenu>("MainPauseMenu");
            pause.Second_SettingPage = TitleScene.SettingPage(ui.transform);
            var cam = Make<CameraController>("MainCamera");
            cam.gameObject.AddComponent<Camera>();
            // The MainCamera tag is what Unity's Camera.main looks up.
            cam.gameObject.tag = "MainCamera";
            gm.MainCamera = cam.gameObject;
            gm.PlayerTransportEffect = Effect("TransportEffect");
            gm.PlayerRobotFrame = PlayerFrame().gameObject;
            FirstLevel(gen);
            Tutorial.TutorialLevel(gen, tutorial);
            BattleUI.Dress(ui, battleInfo, icons, loot);
            LabUI.Dress(lab, ui, loot);
            // The origin room is read from the generator after FirstLevel and the tutorial level
            // have run on it.
            Menus.Dress(ui, pause, dialogue, gen.OriginRoomPrefab.GetComponent<OriginDungRoom>());
            HeatBoxes(ui.WeaponStateBoxMng, ui.AAbStateBoxMng);
            WireScene("EnemyPool", "EnermyProjectilePool", "EffectPool", "GizmosPool", "MerchantRoomPrefab");
            Open();
        }

        // A door or passage that the player walks through (his E once he stands in it) into the target level.
        public static LevelEntranceTriggerArea Entrance(Component owner, string name, LevelEntranceTriggerArea.TargetLevelOfEnter target, Vector3 at)
        {
            var entrance = Part<LevelEntranceTriggerArea>(owner, name);
            entrance.transform.localPosition = at;
            entrance.TargetEnterLevel = target;
            Usable(entrance);
            // The auto-move point sits one unit left of the entrance, in the entrance's local
            // space.
            entrance.AutoMoveTrans.localPosition = new Vector3(-1f, 0f, 0f);
            return entrance;
        }
    }
}
