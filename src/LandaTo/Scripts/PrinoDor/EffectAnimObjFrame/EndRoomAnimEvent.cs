/*
 * Holds an Inspector reference to an EndRoom and defines no event methods.
 */
using UnityEngine;

public class EndRoomAnimEvent : MonoBehaviour
{
    [Tooltip("绑定的撤退室")] public EndRoom RelEndRoom;
}
