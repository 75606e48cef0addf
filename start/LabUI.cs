using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The machine lab's UI as the main level holds it, the tech upgrade and unlock panels, and the born place's lab NPCs.
    public static class LabUI
    {
        // The lab's machine that a room holds (the origin room, the tutorial's lab room), which the player uses with E.
        public static MachineLabMachine Machine(Component room)
        {
            var mlm = Add<MachineLabMachine>(Child("MachineLab", room.transform));
            // its door waits in Idle; the door's work clips send their events to the machine's receiver
            mlm.DoorAnimator = Add<Animator>(Child("Door", mlm.transform));
            mlm.DoorAnimator.runtimeAnimatorController = new RuntimeAnimatorController { DefaultState = "Idle" };
            mlm.MyAnimEvent = mlm.DoorAnimator.gameObject.AddComponent<TFAnimEvent>();
            return Usable(mlm);
        }

        public static void Dress(MachineLabUI lab, UIManager ui, LootManager loot)
        {
            Wire(ui);
            lab.ShieldActManager = Wire(ui.ShieldActPanel.AddComponent<ShieldActionManager>()); // the lab's shield actions are its panel's
            Wire(lab);
            Wire(loot);
            // the lab's confirm boxes, shown when asked: their confirm and reject buttons
            foreach (BasicConfirmBox box in new BasicConfirmBox[] { lab.ShieldActManager.MyShieldActionBox, lab.TalentPoolManager.ConfirmRemoveBox, lab.DestroyAlterBox })
            {
                box.ConfirmButton.FixFuncType = FixFuncButtonForComplexBox.TypeOfFixFunc.Confirm;
                box.RejectButton.FixFuncType = FixFuncButtonForComplexBox.TypeOfFixFunc.Reject;
                box.gameObject.SetActive(false);
            }
            lab.WeaponSlotSelectionBox.gameObject.SetActive(false);
            // the machine lab's fixed contents: its property headers, the first box of each list and the five equipped slots
            var gearBox = Wire(Inactive<EquipmentSelectBoxUI>("EquipmentBox"));
            gearBox.EImage = Part<Image>(gearBox, "Icon"); // held by the prefab, though hidden in the inspector
            lab.ESelectBoxUIPre = gearBox.gameObject;
            ScanPropInfoManager scan = lab.ScanInfoManager;
            for (int i = 0; i < 19; i++) scan.PropertiesHeader.Add(Part<Text>(scan, "Header" + i));
            foreach (Transform node in new[] { scan.FixedPAbParentNode, scan.RandomPAbParentNode, scan.ChipParentNode })
                Part<ImageTextBox>(node, "Box");
            scan.TalentBoxPre = Wire(Inactive<ImageTextBox>("TalentLine")).gameObject; // a line more for each talent past the first
            // the equipped slots, each of the kind of gear it takes (an empty slot shows the store's gear of its kind)
            foreach ((string slot, Equipment.EquipmentType kind) in new[] { ("ArmorSlot", Equipment.EquipmentType.Armor), ("CoreSlot", Equipment.EquipmentType.Core),
                ("EngineSlot", Equipment.EquipmentType.Engine), ("Weapon1Slot", Equipment.EquipmentType.Weapon), ("Weapon2Slot", Equipment.EquipmentType.Weapon) })
                Part<EquippedGearBox>(lab.EquippedEBoxParent, slot).EType = kind;
            // the inventory's scroll area: its scrollbar, and the gear boxes' parent as its content
            lab.InventoryScrollRect.verticalScrollbar = Part<Scrollbar>(lab.InventoryScrollRect, "Scrollbar");
            lab.InventoryScrollRect.content = (RectTransform)lab.ContainerParent;
            DetailBoxes(lab.InventoryDetailPanel);
            DetailBoxes(lab.EquippedGearDetailPanel);
            foreach (GameObject bar in new[] { lab.CarryWeightBar, lab.ShieldBar, lab.StructBar, lab.ElectricityBar })
                Part<Image>(bar.transform, "FrontBar");
            Part<Text>(lab.CarryWeightBar.transform, "ContentText");
            // the lab's module tags: the transform page (1) and the talent pool (2)
            foreach (string tag in new[] { "TransformTag", "TalentPoolTag" })
                Tag<ModuleTagButton>(lab.ModuleTagManager, tag);
            ui.EyeSightMaskImage.AddComponent<Image>();
            Talents(lab.TalentPoolManager);
            Tech((TechUpgradeManager)Object.FindObjectOfType(typeof(TechUpgradeManager), true));
            var unlock = loot.LootInfoMng.EUnlockPanel;
            unlock.UIBoxPre = Wire(Inactive<UnlockBox>("UnlockBox"));
            DetailBoxes(unlock.EDetailPanel);
            unlock.gameObject.SetActive(false); // opened later, by its NPC
        }

        // The lab NPCs that the born place manager spawns: the gear and talent unlockers, who talk first, and the tech upgrader.
        public static void BornPlaceNPCs(BornPlaceManager mng)
        {
            BornPlace born = mng.BornPlacePrefab.GetComponent<BornPlace>();
            (mng.UnlockGearNPCPre, mng.SpawnUnlockGearNPC) = (NPC(Inactive<UnlockGearNPC>("UnlockGearNPC"), "UnlockGearNPC").gameObject, true);
            (mng.UnlockTalentNPCPre, mng.SpawnUnlockTalNPC) = (NPC(Inactive<UnlockTalentNPC>("UnlockTalentNPC"), "UnlockTalentNPC").gameObject, true);
            (mng.TechNPC, mng.SpawnTechNPC) = (NPC(Inactive<TechgradeNPC>("TechNPC")).gameObject, true);
            born.UnlockGearNPCTrans.localPosition = new Vector3(-3f, -1f, 0f);
            born.UnlockTalentNPCTrans.localPosition = new Vector3(3f, -1f, 0f);
            born.TechNPCTrans.localPosition = new Vector3(5f, -3f, 0f);
        }

        // The prefabs of the Resources folder that the talent pool loads: the random pool's boxes, by genre.
        public static void RegisterResources()
        {
            foreach ((int id, string genre) in new[] { (20001, "General"), (21001, "HeatDiss"), (23001, "Elec") })
            {
                var box = TalentBox<BasicTalentPAbBoxUI>(Inactive<BasicTalentPAbBoxUI>("RanPAbBox_" + id), id, false);
                box.PAbBoxType = BasicTalentPAbBoxUI.TypeOfPAbBox.RandomPoolBox;
                Resources.Register("UI/TalentPool/RandomPool/" + genre + "/RanPAbBox_" + id, box.gameObject);
            }
        }

        // A tag of the manager's list, numbered from 1 in the list's order.
        static T Tag<T>(TagButtonManager tags, string name) where T : BasicTagButton
        {
            var button = Part<T>(tags, name);
            button.TagIndex = tags.TagButtonList.Count + 1;
            tags.TagButtonList.Add(button);
            return button;
        }

        // A detail panel's boxes, in the order weapon, armour, engine, core: their lines from the name to the story, the
        // values compared, the armour's structure bar; the active skill's cost and the per-point line each in a group of its
        // own, which the panel hides with them.
        internal static void DetailBoxes(EquipmentDetailPanel panel)
        {
            foreach (Text line in new[] { panel.ElecCostTxt, panel.PerPointAbTile })
                line.transform.SetParent(Child(line.name + "Group", panel.transform).transform, false);
            foreach ((string name, int lines, int compared) in new[] { ("WeaponBox", 10, 7), ("ArmorBox", 8, 4), ("EngineBox", 8, 4), ("CoreBox", 6, 3) })
            {
                var box = Part<EquipmentDetailTextBox>(panel.ContentParent, name);
                for (int i = 0; i < lines; i++) box.TextList.Add(Part<Text>(box, "Line" + i));
                for (int i = 0; i < compared; i++)
                {
                    box.PropCompareIconList.Add(Part<Image>(box, "CompareIcon" + i));
                    box.PropCompareLabelList.Add(Part<Text>(box, "CompareLabel" + i));
                    box.PropCompareTextList.Add(Part<Text>(box, "CompareText" + i));
                }
                box.CompareTriangleImg = box.PropCompareIconList.Select(icon => Part<Image>(icon, "Triangle")).ToArray();
                if (name == "ArmorBox")
                {
                    box.BarList.Add(Child("StructBar", box.transform));
                    Part<Image>(box.BarList[0].transform, "FrontBar");
                    Part<Text>(box.BarList[0].transform, "Text");
                }
                panel.DetailBoxList.Add(box);
            }
        }

        // The talent page: the fixed, random and chip pools' tags, the fixed pool's talents (the table's 1xxxx rows, one
        // group a genre), the refresh button of the random pool, the unlock panel's box.
        static void Talents(TalentPAbPoolManager talents)
        {
            foreach (string tag in new[] { "FixedPoolTag", "RandomPoolTag", "ChipPoolTag" })
                Tag<TotalTalentPoolTagButton>(talents.TotalTagManager, tag);
            foreach ((int id, var install) in new[] { (10001, BasicTalentPAbBoxUI.TypeOfPAbInstall.ByLevelUpdate), (11001, BasicTalentPAbBoxUI.TypeOfPAbInstall.ByOnce) })
            {
                var group = Part<RectTransform>(talents.FixTalentPanel.transform, "Group" + id / 1000);
                talents.FixPAbGroupList.Add(group);
                TalentBox(Add<BasicTalentPAbBoxUI>(Child("Talent" + id, group)), id, true).PAbInstallType = install;
            }
            talents.RefreshCost = 10;
            talents.RefreshButton.GetComponent<Button>().onClick.AddListener(talents.RandomUpdateTalent);
            var unlockBox = TalentBox(Inactive<TalentUnlockBoxUI>("TalentUnlockBox"), 0, false);
            unlockBox.GetComponent<Button>().image = unlockBox.gameObject.AddComponent<Image>();
            talents.TalentUnlockBoxPre = unlockBox.gameObject;
            talents.TalentUnlockPanel.gameObject.SetActive(false); // opened later, by its NPC
        }

        // A talent's box, with its level points if it has levels; it holds no effect on the carry weight, shield or structure.
        static T TalentBox<T>(T box, int id, bool levels) where T : BasicTalentPAbBoxUI
        {
            box.RelativePAbID = id;
            if (levels)
            {
                box.LvPointBox = Add<TalentLvPointGroup>(Child("LvPoints", box.transform));
                box.LvPointBox.BottomImgPre = Inactive<Image>("LvPointBottom").gameObject;
                box.LvPointBox.LitImgPre = Inactive<Image>("LvPointLit").gameObject;
                Wire(box.LvPointBox);
            }
            return Wire(box, 6, "LvPointBox", "LTWWhichEffectMaxCW", "LTWWhichEffectMaxShield", "LTWWhichEffectMaxStruct");
        }

        // The tech upgrade panel (opened later, by its NPC): a box a tech of the tech table, three levels each, whose buff
        // raises the property by the level's value.
        static void Tech(TechUpgradeManager tech)
        {
            Wire(tech);
            foreach ((int id, string name, PropertyBuff.TypeOfProperty property, float[] values) in new[]
            {
                (1, "ArmorTech", PropertyBuff.TypeOfProperty.MaxShieldV, new[] { 0.05f, 0.1f, 0.15f }),
                (2, "EngineTech", PropertyBuff.TypeOfProperty.MoveSpeed, new[] { 0.03f, 0.06f, 0.09f }),
                (3, "CoolingTech", PropertyBuff.TypeOfProperty.ActDissHeatRate, new[] { 0.05f, 0.1f, 0.15f }),
                (4, "EnergyTech", PropertyBuff.TypeOfProperty.ElecMaxLim, new[] { 5f, 10f, 15f }),
            })
            {
                var box = Add<TechUpgrade>(Child(name, tech.RootNode));
                (box.RelID, box.MaxLv, box.InterEffectByLockState) = (id, 3, false);
                box.LvPointPre = Inactive<Image>("LvPoint").gameObject;
                box.LvPointPreBottom = Inactive<Image>("LvPointBottom").gameObject;
                var buff = Inactive<PropertyBuff>("TechBuff" + id);
                (buff.BuffTotalType, buff.PropertyType) = (Buff.TotalTypeOfBuff.PropertyBuff, property);
                box.UpgradeEffectPre = buff.gameObject;
                box.UpgradeParam = values.Select(v => new TechUpgrade.SUpgradeParam { value = new[] { v } }).ToArray();
                tech.UnlockBoxList.Add(Wire(box));
            }
            tech.RootNode.gameObject.SetActive(false);
        }
    }
}
