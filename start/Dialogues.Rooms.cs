using System.Collections.Generic;
using VIDE_Data;

namespace MetalMindStart
{
    // The dungeon rooms' NPCs' dialogues.
    public static partial class Dialogues
    {
        // The merchant's articles (MerchantNPC.MerChantNPCArticle): the node of his dialogue that each kind of line starts at.
        public static readonly (MerchantNPC.TypeOfArticle, int)[] MerchantArticles =
        {
            (MerchantNPC.TypeOfArticle.Welcome, 0), (MerchantNPC.TypeOfArticle.Close_Gen, 3), (MerchantNPC.TypeOfArticle.BuySomething, 4),
            (MerchantNPC.TypeOfArticle.Refresh, 5), (MerchantNPC.TypeOfArticle.NotEnoughCash, 6), (MerchantNPC.TypeOfArticle.Close_BuySomething, 7),
            (MerchantNPC.TypeOfArticle.Close_BuyAir, 8), (MerchantNPC.TypeOfArticle.NoMoreGoods, 9),
        };

        static partial void Rooms()
        {
            // the merchant: his welcome, the player's choice to see the goods (which the goods panel shows) or leave, his lines
            VD.Dialogues["MerchantNPC"] = new List<VD.NodeData>
            {
                Say("Merchant", "Welcome, traveller. Care to see my wares?", 1),
                new VD.NodeData { isPlayer = true, comments = new[] { "Show me your goods.", "Not now." }, nextNodes = new[] { 2, 3 } },
                Act("ShowGoods", -1),
                Say("Merchant", "Come back any time.", -1),
                Say("Merchant", "A fine choice.", -1),
                Say("Merchant", "Fresh stock, just for you.", -1),
                Say("Merchant", "No metal, no gear.", -1),
                Say("Merchant", "A pleasure doing business.", -1),
                Say("Merchant", "Just looking, then?", -1),
                Say("Merchant", "I have nothing left to sell.", -1),
            };
        }
    }
}
