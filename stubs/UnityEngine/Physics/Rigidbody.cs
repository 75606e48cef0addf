// Stands in for Unity's UnityEngine.Rigidbody, Collision, ContactPoint and ForceMode: values held, nothing simulated.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        // The velocity change one physics step of this force would give.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    // Made by the host or a test when it sends OnCollisionEnter/Stay/Exit.
    public class Collision
    {
        public Collision(Collider collider, ContactPoint[] contacts) { this.collider = collider; this.contacts = contacts; }
        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
    }
}
