// Stands in for Unity's navigation (UnityEngine.AI). No navigation mesh is baked and nothing is simulated here: an agent
// holds what is set and moves nothing by itself. An active, enabled agent counts as on the mesh and every point counts as
// reachable from it (CalculatePath and Warp succeed); remainingDistance is the straight line to the destination. The
// area names are Unity's builtin ones and those the start sets with SetAreaName.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshPath { }

    public static class NavMesh
    {
        static readonly Dictionary<string, int> s_Areas = new Dictionary<string, int> { { "Walkable", 0 }, { "Not Walkable", 1 }, { "Jump", 2 } };

        // Stand-in setter: names an area, as Unity's Navigation settings do.
        public static void SetAreaName(int areaIndex, string areaName) { s_Areas[areaName] = areaIndex; }

        public static int GetAreaFromName(string areaName) => s_Areas.TryGetValue(areaName, out int area) ? area : -1;
    }

    public class NavMeshAgent : Behaviour
    {
        [System.NonSerialized] Vector3 m_Destination;
        [System.NonSerialized] bool m_HasDestination;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public int areaMask { get; set; } = -1;
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public bool isOnNavMesh => isActiveAndEnabled;

        public Vector3 destination
        {
            get => m_HasDestination ? m_Destination : transform.position;
            set { m_Destination = value; m_HasDestination = true; }
        }

        public float remainingDistance => m_HasDestination ? Vector3.Distance(transform.position, m_Destination) : 0f;

        // Moves the agent there and clears its destination.
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasDestination = false;
            // Always true here; Unity's Warp gives false when no navigation mesh lies near the
            // point.
            return true;
        }

        // The path itself is not made: src/ only asks whether there is one.
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => isOnNavMesh;
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
