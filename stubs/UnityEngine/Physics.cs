// Stand-in for Unity's physics: a Rigidbody that moves by its velocities each fixed step (no gravity, no
// collisions), colliders that keep their shape, and the Collision a script is sent.
namespace UnityEngine
{
    /// <summary>
    /// AddForce changes velocity at once rather than during the next simulation step, and a body
    /// sleeps on the first step it is nearly still.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        Vector3 velocityField, angularVelocityField;
        bool sleeping;

        public float mass = 1f;
        public bool isKinematic;

        public Vector3 velocity
        {
            get { return velocityField; }
            set { velocityField = value; sleeping = false; }
        }

        public Vector3 angularVelocity
        {
            get { return angularVelocityField; }
            set { angularVelocityField = value; sleeping = false; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += transform.rotation * Change(torque, mode);
        }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        public void Sleep()
        {
            velocityField = Vector3.zero;
            angularVelocityField = Vector3.zero;
            sleeping = true;
        }

        public bool IsSleeping() { return sleeping; }

        internal void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            transform.position += velocityField * dt;
            float speed = angularVelocityField.magnitude;
            if (speed > 1e-6f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocityField) * transform.rotation;
            if (velocityField.sqrMagnitude < 1e-6f && speed < 1e-3f) sleeping = true;
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }

        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }
}
