using UnityEngine;
using UnityEngine.UI;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The battle UI as the main level holds it: the prefabs that the battle HUD spawns, the loot and goods panels.
    public static class BattleUI
    {
        public static void Dress(UIManager ui, BattleInfoShowMng battleInfo, IconManager icons, LootManager loot)
        {
            // the tip box of the lab's and the battle's messages, of the lab's kind, which the tips call; closed until shown
            ui.GeneralPureTextTipBox = Part<PureTextTipForMachineLab>(ui, "GeneralPureTextTipBox");
            ui.GeneralPureTextTipBox.gameObject.SetActive(false);
            Wire(ui);
            icons.InterKeyObj = Inactive<Image>("InteractionKeyTip").gameObject; // the key tip over what the player may use
            // the marks at the screen's edge toward what is out of view: an enemy, a portal, anything else
            icons.EnemyPosMarkUI = Wire(Inactive<EnemyPosTip>("EnemyPosMark")).gameObject;
            icons.PortalPosMarkUI = Wire(Inactive<GenPosTip>("PortalPosMark")).gameObject;
            icons.GenPosMarkUI = Wire(Inactive<GenPosTip>("GenPosMark")).gameObject;
            battleInfo.GenPosTipPreList.Add(icons.GenPosMarkUI);
            // the battle canvas: the damage numbers, the enemies' HP bars, the boss's bars, the currency tips
            battleInfo.MyCanvas = battleInfo.gameObject.AddComponent<Canvas>();
            battleInfo.InfoTextPre = Wire(Inactive<BattleInfoText>("DamageText")).gameObject;
            battleInfo.EnemyHPBarPre = Wire(Inactive<EnemyHPBar>("EnemyHPBar")).gameObject;
            battleInfo.BossStateBarPre = Wire(Inactive<BossStateBar>("BossStateBar")).gameObject;
            battleInfo.TheBossIndieHPBar = Part<BossIndieHPBar>(battleInfo, "BossHPBar");
            battleInfo.TheBossIndieHPBar.gameObject.SetActive(false); // shown once a boss is on stage
            battleInfo.CurrencyInfoPre = Wire(Inactive<CurrencyInfoTip>("CurrencyTip")).gameObject;
            Loot(loot);
        }

        // The loot boxes that rooms drop, and the panels of the loot and of the merchant's goods, closed until opened.
        static void Loot(LootManager loot)
        {
            Wire(loot);
            loot.CurrLootBoxPre = LootBox<CurrencyLootBox>();
            loot.ELootBoxPre = LootBox<EquipmentLootBox>();
            loot.PAbLootBoxPre = LootBox<PAbLootBox>();
            LootInfoListMng mng = loot.LootInfoMng;
            mng.WLootButtonPre = mng.ALootButtonPre = mng.ELootButtonPre = mng.CLootButtonPre = Wire(Inactive<ELootButton>("ELootButton")).gameObject;
            // the detail panels of the gear under the cursor, of the mech's own, and of the merchant's goods
            foreach (EquipmentDetailPanel panel in new[] { mng.EDetailPanel, mng.EquippedEDteailPanel, mng.MerDetailBoxRootNode }) LabUI.DetailBoxes(panel);
            // the gear loot panel holds its list, its sell button and its rewards, its animation
            foreach (Component part in new Component[] { mng.LootEListTrans, mng.EquipSellButton, mng.EquipSellSMReward, mng.EquipSellSDReward, mng.TotalELootUIAnim })
                part.transform.SetParent(mng.TotalELootPanel.transform, false);
            mng.TotalELootPanel.SetActive(false);
            foreach (Component part in new Component[] { mng.LootPAbListTrans, mng.PAbSellButton, mng.PAbSellReward, mng.TotalPAbLootUIAnim })
                part.transform.SetParent(mng.TotalPAbLootPanel.transform, false);
            mng.TotalPAbLootPanel.SetActive(false);
            // the goods panel: its buttons, its three goods (not pooled), its animation
            Wire(mng.GoodsPanel.AddComponent<GoodsSellPanel>());
            foreach (Component part in new Component[] { mng.GoodsListNode, mng.MerchantUIEvent, mng.PAbSellText })
                part.transform.SetParent(mng.GoodsPanel.transform, false);
            for (int i = 0; i < 3; i++)
            {
                var goods = Part<EGoodsButton>(mng.GoodsListNode, "Goods" + i);
                goods.ButtonRectTrans = goods.GetComponent<RectTransform>();
                mng.GoodsButtonList.Add(goods);
            }
            mng.GoodsPanel.SetActive(false);
        }

        // A loot box: its trigger, its animator and the receiver of its clips' events.
        static GameObject LootBox<T>() where T : RoomLootBox
        {
            var box = Inactive<T>(typeof(T).Name);
            box.MainSpAnimator = box.gameObject.AddComponent<Animator>();
            Add<LootBoxAnimEvent>(box.gameObject).RelativeBox = box;
            return Usable(box, 0, "RecycleTransportEffect", "LockEffectPre", "SynMetalEffect", "SecDataEffect", "HmdEmblemEffect").gameObject;
        }

        // The sounds of the battle that the audio manager (made with the title scene) plays.
        public static void Sounds(AudioManager audio)
        {
            audio.AudioShieldBreak = Sound();
        }
    }
}
