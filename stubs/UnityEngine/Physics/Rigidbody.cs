// Stand-in for Unity's Rigidbody: plain integration in Physics' fixed step, not the engine's physics.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;

        /// <summary>Unity's default cap on angular speed (rad/s).</summary>
        internal const float MaxAngularVelocity = 7f;

        Vector3 m_Velocity, m_AngularVelocity;
        // Pushes gathered since the last step; all of them act at the next fixed step, as in Unity.
        Vector3 accel, velChange, angAccel, angVelChange;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        /// <summary>World-space, radians per second.</summary>
        public Vector3 angularVelocity { get { return m_AngularVelocity; } set { m_AngularVelocity = value; } }

        public Quaternion rotation { get { return transform.rotation; } }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Gather(force, mode, ref accel, ref velChange);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            // The centre of mass is taken at the transform's position.
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        /// <summary>World-space torque; the inertia is taken as the mass about every axis.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Gather(torque, mode, ref angAccel, ref angVelChange);
        }

        // Force and Acceleration act over the step; Impulse and VelocityChange at once. Force and Impulse divide by the mass.
        void Gather(Vector3 push, ForceMode mode, ref Vector3 rate, ref Vector3 change)
        {
            if (m_IsKinematic || !gameObject.activeInHierarchy) return;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) push = push * (1f / m_Mass);
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) rate += push;
            else change += push;
        }

        /// <summary>Torque about the body's own axes.</summary>
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(new Vector3(x, y, z)), mode);
        }

        /// <summary>One fixed step: gravity and gathered pushes, drag, then move and turn the transform.</summary>
        internal void Integrate(float dt)
        {
            if (!m_IsKinematic)
            {
                Vector3 g = m_UseGravity ? Physics.Gravity : Vector3.zero;
                m_Velocity = m_Velocity + (g + accel) * dt + velChange;
                m_AngularVelocity = (m_AngularVelocity + angAccel * dt + angVelChange) * (1f / (1f + m_AngularDrag * dt));
                float w = m_AngularVelocity.magnitude;
                if (w > MaxAngularVelocity) { m_AngularVelocity = m_AngularVelocity * (MaxAngularVelocity / w); w = MaxAngularVelocity; }

                transform.position = transform.position + m_Velocity * dt;
                if (w > 1e-9f)
                {
                    Vector3 axis = m_AngularVelocity * (1f / w);
                    float half = w * dt * 0.5f, s = (float)System.Math.Sin(half);
                    Quaternion turn = new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
                    transform.rotation = Quaternion.Normalize(turn * transform.rotation);
                }
            }
            accel = velChange = angAccel = angVelChange = Vector3.zero;
        }
    }
}
