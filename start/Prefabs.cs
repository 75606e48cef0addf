using UnityEngine;
using static MetalMindStart.Inspector;

namespace MetalMindStart
{
    // The prefabs that the scenes and the Resources folder hold, made as their assets hold them (art left blank).
    public static class Prefabs
    {
        // The prefabs saved under the project's Resources folder, which the scripts load by path.
        public static void RegisterResources()
        {
            foreach (string kind in new[] { "NormalDoors/NormalDoor_", "BossDoors/BossDoor_" })
                foreach (string dir in new[] { "Up", "Down", "Left", "Right" })
                {
                    var door = Inactive<Door>(kind + dir);
                    door.DoorAnim = door.gameObject.AddComponent<Animator>();
                    door.gameObject.AddComponent<DoorAnimEvent>();
                    Resources.Register("Dungeon/RoomComponents/Doors/" + kind + dir, door.gameObject);
                }
            Mech.RegisterInUse();
            LabUI.RegisterResources();
        }
    }
}
