/*
 * Relays cabin animation events to the origin dungeon room so it plays the fall sound and shows
 * the landing.
 */
using UnityEngine;

public class OriRoomPoorRobAnimEvent : GizmosAnimEvent
{
    public OriginDungRoom MyOriRoom;
    //
    public void PlayCabinFallingSE()
    {
        MyOriRoom.PlayCabinFallingSE();
    }
    //
    public void StartOriRoomCabinShow()
    {
        MyOriRoom.ShowCabinLand();
    }
}
