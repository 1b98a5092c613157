// Stand-in for UnityEngine.Rigidbody, ForceMode and ConstantForce: keeps velocities, applies forces to them and moves by them each fixed step.

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;

        public void SetMaxAngularVelocity(float a) { maxAngularVelocity = a; }

        static Vector3 Change(Vector3 f, ForceMode mode, float m)
        {
            switch (mode)
            {
                case ForceMode.Force: return f / m * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / m;
                default: return f;
            }
        }
        // The body's inertia is taken as its mass about every axis.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode, mass); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += Change(torque, mode, mass); }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = transform.position - (position - Vector3.up * upwardsModifier);
            float dist = (transform.position - position).magnitude;
            if (radius > 0 && dist > radius) return;
            float k = radius > 0 ? 1f - dist / radius : 1f;
            AddForce((d == Vector3.zero ? Vector3.up : d.normalized) * force * k, mode);
        }

        internal override void EngineFixedUpdate()
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity);
            // Position follows velocity with no collision checks, so bodies pass through
            // colliders; Unity's physics resolves contacts.
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force, torque;

        internal override void EngineFixedUpdate()
        {
            Rigidbody body = GetComponent<Rigidbody>();
            if (body == null) return;
            body.AddForce(force);
            body.AddTorque(torque);
        }
    }
}
