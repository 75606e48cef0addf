// Stands in for Unity's navigation (UnityEngine.AI): NavMeshAgent holds what is set; with no baked mesh, distances are straight lines.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshPath { }

    public static class NavMesh
    {
        // Unity's builtin areas; the project's own are named with SetAreaName.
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

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            m_HasDestination = false;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return isOnNavMesh;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
