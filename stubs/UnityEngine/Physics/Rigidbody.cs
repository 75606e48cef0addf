// Stands in for Unity's UnityEngine.Rigidbody, Collision and ContactPoint: values held, nothing simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        // The velocity change of this force over one physics step, on a mass of 1 (nothing sets another).
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
    }

    // What Unity passes to OnCollisionEnter/Stay/Exit. Nothing simulates collisions here, so none is made: src/ only
    // reads the contacts' normals when one is sent.
    public struct ContactPoint
    {
        public Vector3 normal { get; }
    }

    public class Collision
    {
        public ContactPoint[] contacts { get; }
    }
}
