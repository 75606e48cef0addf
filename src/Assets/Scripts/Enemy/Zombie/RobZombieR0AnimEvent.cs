/*
 * Adds nothing to EnemyAnimEvent, so only the base handlers are available.
 */
using UnityEngine;

public class RobZombieR0AnimEvent : EnemyAnimEvent
{
}
