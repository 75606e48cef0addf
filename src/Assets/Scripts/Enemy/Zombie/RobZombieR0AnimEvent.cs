using UnityEngine;
using Pathfinding;

public class RobZombieR0AnimEvent : EnemyAnimEvent
{
}
