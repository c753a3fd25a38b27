// Stand-in for Unity's Rigidbody (UnityEngine): a plain body moved by Physics.Step. Own code, not Unity's.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public float maxAngularVelocity = 7f;
        public bool useGravity = true;
        public bool isKinematic = false;
        public float sleepVelocity = 0.14f;
        public float sleepAngularVelocity = 0.14f;

        Vector3 mVelocity;
        Vector3 mAngularVelocity;

        public Vector3 velocity { get { return mVelocity; } set { mVelocity = value; } }
        public Vector3 angularVelocity { get { return mAngularVelocity; } set { mAngularVelocity = value; } }

        // The body's position is its transform's.
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>
        /// Moves the transform at once, whereas Unity applies MovePosition during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        public void Sleep()
        {
            mVelocity = Vector3.zero;
            mAngularVelocity = Vector3.zero;
        }

        /// <summary>
        /// Does nothing, and Sleep only zeroes the velocities, so gravity or a push moves the body
        /// again on the next step, unlike Unity, where a sleeping body stays still until woken or
        /// hit.
        /// </summary>
        public void WakeUp() { }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            mVelocity += Change(force, mode, 1f / Math.Max(mass, 1e-4f));
        }

        // Torque goes through the inertia of a solid sphere, 2/5 m r^2.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            SphereCollider sc = GetComponent<SphereCollider>();
            float r = sc != null ? sc.WorldRadius : 0.5f;
            mAngularVelocity += Change(torque, mode, 1f / Math.Max(0.4f * mass * r * r, 1e-6f));
            ClampSpin();
        }

        static Vector3 Change(Vector3 f, ForceMode mode, float inverse)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (inverse * Time.deltaTime);
                case ForceMode.Acceleration: return f * Time.deltaTime;
                case ForceMode.Impulse: return f * inverse;
                default: return f;
            }
        }

        internal void ClampSpin()
        {
            float w = mAngularVelocity.magnitude;
            if (w > maxAngularVelocity) mAngularVelocity *= maxAngularVelocity / w;
        }

        // Gravity, drag, then the move and the turn of one step.
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) mVelocity += Physics.gravity * dt;
            mVelocity *= 1f / (1f + drag * dt);
            mAngularVelocity *= 1f / (1f + angularDrag * dt);
            ClampSpin();
            transform.position += mVelocity * dt;
            float w = mAngularVelocity.magnitude;
            if (w > 1e-6f)
            {
                transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, mAngularVelocity / w) * transform.rotation;
            }
        }
    }
}
