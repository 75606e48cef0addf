using UnityEngine;
using UnityEngine.UI;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The main level's menus and maps as its UI holds them.
    public static class Menus
    {
        public static void Dress(UIManager ui, MainPauseMenu pause, DialogueUIManager dialogue, OriginDungRoom origin)
        {
            Wire(ui);
            // the little map: its room prefab with a link each way, the mini map's roads and nearby rooms (up, down, left, right)
            var lmRoom = Wire(Inactive<LittleMapRoom>("LMRoom"));
            for (int i = 0; i < 4; i++)
            {
                Child("Link" + i, lmRoom.LinkObjParent);
                ui.LMapManager.MiniMapRoadList.Add(Part<Image>(ui.LMapManager, "Road" + i));
                ui.LMapManager.MiniMapNearbyRoomList.Add(Part<Image>(ui.LMapManager, "Nearby" + i));
            }
            ui.LMapManager.GenerLMRoom = lmRoom.gameObject;
            ui.LMapManager.MapScrollSpeed = 1f; // W, A, S, D scroll the open map: its whole length a second
            // its transfer's button, which takes the player to the room's transport machine
            lmRoom.MyLMTransfer.gameObject.AddComponent<Button>().onClick.AddListener(lmRoom.MyLMTransfer.Button_OnClick);
            // the map's panels, shown by Tab in the dungeon
            foreach (GameObject panel in new[] { ui.LMapManager.BackgroundImage, ui.LMapManager.MapScroll.gameObject, ui.LMapManager.AdditionBackground, ui.LMapManager.OverviewKeytipRoot })
                panel.SetActive(false);
            // the map's tags: the map itself (0) and the overview of the mech (1)
            TagButtonManager mapTags = ui.LMapManager.MapTagButtonManager;
            foreach (string name in new[] { "MapTag_Map", "MapTag_Overview" })
            {
                var tag = Add<MapTagButton>(Child(name, mapTags.transform));
                (tag.TagIndex, tag.MyMapManager) = (mapTags.TagButtonList.Count, ui.LMapManager);
                mapTags.TagButtonList.Add(Wire(tag));
            }
            // the help book, which the pause menu's help opens too: a tag and a content page for each subject
            TutorialBookMng book = ui.TutorBookMng;
            foreach (string subject in new[] { "BaseIntro", "Armor", "Engine", "Core", "Weapon", "MapTransport", "CarryWeight" })
            {
                book.TagButtonList.Add(Part<TutorialBookTag>(book.MainPart.transform, "TutTag_" + subject));
                book.DetailScrollRectList.Add(Part<ScrollRect>(book.MainPart.transform, "TutCont_" + subject));
            }
            // the pause menu, hidden until Escape calls it out
            pause.HelpPage = book;
            Wire(pause).Background.SetActive(false);
            pause.PrimaryMenuRoot.SetActive(false);
            // the announcement board, closed, its community links hidden until it shows them; the announcement that it
            // shows at the top of the screen
            AnnouncementBoardMng board = ui.AnnBoardMng;
            foreach (Component part in new Component[] { board.MainPart.transform, board.Btn_Twitter, board.Btn_Weibo, board.Btn_QQ, board.Btn_Discord })
                part.gameObject.SetActive(false);
            // the links' persistent listeners, as the scene binds them: each button opens its community's page
            board.Btn_Twitter.GetComponent<Button>().onClick.AddListener(board.OpenTwitter);
            board.Btn_Weibo.GetComponent<Button>().onClick.AddListener(board.OpenWeibo);
            board.Btn_QQ.GetComponent<Button>().onClick.AddListener(board.OpenQQ);
            board.Btn_Discord.GetComponent<Button>().onClick.AddListener(board.OpenDiscord);
            board.SimpleAnnBoxPre = Wire(Inactive<SimpleAnnounceWordUIBox>("SimpleAnnBox")).gameObject;
            // the dialogue box with a choice box for each of the player's answers
            Wire(dialogue);
            for (int i = 0; i < 3; i++) dialogue.ChoiceBoxList.Add(Part<DialogueChoiceBox>(dialogue.DialogueBoxRoot.transform, "Choice" + i));
            CommunityRobot(origin);
        }

        // The robot of the origin room who shows the community's links on the announcement board, when the player asks.
        static EATestRobot CommunityRobot(OriginDungRoom origin)
        {
            var robot = NPC(Add<EATestRobot>(Child("EATestRobot", origin.transform)), "EATestRobot");
            robot.transform.localPosition = new Vector3(4f, 2f, 0f);
            origin.RelativeNPCList.Add(robot);
            return robot;
        }
    }
}
