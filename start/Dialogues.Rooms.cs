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
                Choose(("Show me your goods.", 2), ("Not now.", 3)),
                Act("ShowGoods", -1),
                Say("Merchant", "Come back any time.", -1),
                Say("Merchant", "A fine choice.", -1),
                Say("Merchant", "Fresh stock, just for you.", -1),
                Say("Merchant", "No metal, no gear.", -1),
                Say("Merchant", "A pleasure doing business.", -1),
                Say("Merchant", "Just looking, then?", -1),
                Say("Merchant", "I have nothing left to sell.", -1),
            };
            // the rookie engineer (ER102): he turns to the player and offers to overload his machine; let him, and he starts
            // it (the dialogue ends while it works). After the blast he talks again: for nothing (5) he gives currency, for gear
            // (6) he is glad; once he has given, he has no more (14)
            VD.Dialogues["NPCRookieEngineer"] = new List<VD.NodeData>
            {
                Act("TowardPlayerAndTalk", 1),
                Say("Rookie Engineer", "Overloaded, this machine might make gear. Shall I try?", 2),
                Choose(("Go ahead.", 3), ("Not now.", 4)),
                Act("EnterOverloadAnim", -1),
                Say("Rookie Engineer", "Come back if you change your mind.", -1),
                Act("TowardPlayerAndTalk", 7),
                Act("TowardPlayerAndTalk", 11),
                Say("Rookie Engineer", "It blew up. Nothing came out.", 8),
                Say("Rookie Engineer", "Take this for your trouble.", 9),
                Act("GiveCurrencyReward", 10),
                Say("Rookie Engineer", "Good luck down there.", -1),
                Say("Rookie Engineer", "It worked! The gear is yours.", 12),
                Say("Rookie Engineer", "I'd better not push my luck again.", -1),
                Say("Rookie Engineer", "The machine is done for.", -1),
                Act("TowardPlayerAndTalk", 13),
            };
            // the origin room's robot: asked where the pilots meet, he shows the community's links on the announcement board
            VD.Dialogues["EATestRobot"] = new List<VD.NodeData>
            {
                Say("EA Robot", "Hello, pilot.", 1),
                Choose(("Where do the pilots meet?", 2), ("Bye.", -1)),
                Act("ShowCommunityLinkBoard", 3),
                Say("EA Robot", "Here are our links.", -1),
            };
        }
    }
}
