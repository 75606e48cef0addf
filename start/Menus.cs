using UnityEngine;
using UnityEngine.UI;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The main level's menus and maps as its UI holds them.
    public static class Menus
    {
        public static void Dress(UIManager ui)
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
        }
    }
}
