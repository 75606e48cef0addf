/*
 * Downward under-room portal; its permit toggle forwards to the base.
 */
using UnityEngine;

public class URPortal_Down : UnderRoomPortal
{   

    public override void ToggleActionPermit(bool toggle)
    {
        base.ToggleActionPermit(toggle);        
    }



}
