using UnityEngine.UI;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The battle UI as the main level holds it: the prefabs that the battle HUD spawns, the loot and goods panels.
    public static class BattleUI
    {
        public static void Dress(UIManager ui, BattleInfoShowMng battleInfo, IconManager icons, LootManager loot)
        {
            icons.InterKeyObj = Inactive<Image>("InteractionKeyTip").gameObject; // the key tip over what the player may use
            Wire(loot);
            Wire(loot.LootInfoMng.GoodsPanel.AddComponent<GoodsSellPanel>());
        }
    }
}
