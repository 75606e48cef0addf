/*
 * An empty MonoBehaviour with no members, so it handles no animation events.
 */
using UnityEngine;

public class DrK36AnimEvent : MonoBehaviour
{
}
