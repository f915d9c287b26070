// Stand-in for Unity's Collision and ContactPoint: what OnCollisionEnter/Stay receive, seen from the receiving side.
namespace UnityEngine
{
    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector3 point { get; }
        /// <summary>Points from the other collider towards the receiving one.</summary>
        public Vector3 normal { get; }
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint contact)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { contact };
        }

        /// <summary>The other side's collider.</summary>
        public Collider collider { get; }
        readonly Rigidbody rigidbody;
        /// <summary>As in Unity: the other side's Rigidbody object if it has one, else its collider's object.</summary>
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        /// <summary>This body's velocity minus the other's, taken before the contact was resolved.</summary>
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
    }
}
