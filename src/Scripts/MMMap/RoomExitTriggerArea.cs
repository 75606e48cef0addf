/*
 * Trigger at a room exit that moves the player into the linked room. The room calls
 * InitExitTriggerArea to attach its area, and until then entries are ignored. On entry by a
 * layer-10 collider, the trigger finds the player and runs the area's transport coroutine.
 */
using UnityEngine;

public class RoomExitTriggerArea : MonoBehaviour
{
    protected RoomNewArea MyRoomArea;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 由房间对象在SpawnRoom时调用，为RoomExitTriggerArea赋所属房间区域
    /// </summary>
    /// <param name="roomNewArea"></param>
    public void InitExitTriggerArea(RoomNewArea roomNewArea)
    {
        MyRoomArea = roomNewArea;
    }

    protected void OnTriggerEnter(Collider other)
    {
        // Layer 10 is taken to hold only the player's body collider.
        if(other.gameObject.layer == 10)//碰到触发区的可能只有玩家的主体碰撞盒
        {
            if(MyRoomArea == null)
            {
                return;
            }
            // Assumes the collider carries AvaSelfCollDetecter; a player reference left null stops
            // the transport.
            Player carryPlayer = other.gameObject.GetComponent<AvaSelfCollDetecter>().MyPlayer;

            if(carryPlayer == null)
            {
                return;
            }

            // The transport coroutine runs on this trigger's object, so it stops if this object is
            // deactivated.
            StartCoroutine(MyRoomArea.TransportIntoLinkedRoom(carryPlayer));
        }
    }

    protected void OnTriggerExit(Collider other)
    {
       
    }
}
