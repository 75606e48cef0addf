using UnityEngine;
using UnityEngine.UI;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The machine lab's UI as the main level holds it.
    public static class LabUI
    {
        // The lab's machine that a room holds (the origin room, the tutorial's lab room), which the player uses with E.
        public static MachineLabMachine Machine(Component room)
        {
            var mlm = Part<MachineLabMachine>(room, "MachineLab");
            mlm.InteractAreaSprite.AddComponent<SpriteCustomRender>();
            return mlm;
        }

        public static void Dress(MachineLabUI lab, UIManager ui, LootManager loot)
        {
            Wire(lab);
            Wire(ui);
            Wire(loot);
            // the machine lab's fixed contents: its property headers, the first box of each list and the five equipped slots
            var gearBox = Wire(Inactive<EquipmentSelectBoxUI>("EquipmentBox"));
            gearBox.EImage = Part<Image>(gearBox, "Icon"); // held by the prefab, though hidden in the inspector
            lab.ESelectBoxUIPre = gearBox.gameObject;
            ScanPropInfoManager scan = lab.ScanInfoManager;
            for (int i = 0; i < 19; i++) scan.PropertiesHeader.Add(Part<Text>(scan, "Header" + i));
            foreach (Transform node in new[] { scan.FixedPAbParentNode, scan.RandomPAbParentNode, scan.ChipParentNode }) Part<ImageTextBox>(node, "Box");
            for (int i = 0; i < 5; i++) Part<EquippedGearBox>(lab.EquippedEBoxParent, "Slot" + i);
            foreach (GameObject bar in new[] { lab.CarryWeightBar, lab.ShieldBar, lab.StructBar, lab.ElectricityBar }) Part<Image>(bar.transform, "FrontBar");
            Part<Text>(lab.CarryWeightBar.transform, "ContentText");
            Wire(ui.ShieldActPanel.AddComponent<ShieldActionManager>());
            lab.TalentPoolManager.TotalTagManager.TagButtonList.Add(Part<BasicTagButton>(lab.TalentPoolManager.TotalTagManager, "Tag"));
            loot.LootInfoMng.EUnlockPanel.gameObject.SetActive(false); // opened later, by its NPC
        }
    }
}
