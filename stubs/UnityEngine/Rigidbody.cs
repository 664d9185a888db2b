// Stand-in for Unity's Rigidbody (UnityEngine): no simulation runs; forces and torques given in the body's
// own space change velocity and angularVelocity at once as one physics step (0.02 s) of Unity would, with
// unit mass and inertia; a kinematic body ignores them.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float step = 0.02f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool detectCollisions = true;

        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += transform.rotation * Change(new Vector3(x, y, z), mode);
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += transform.rotation * Change(new Vector3(x, y, z), mode);
        }

        static Vector3 Change(Vector3 amount, ForceMode mode)
        {
            return mode == ForceMode.Force || mode == ForceMode.Acceleration ? amount * step : amount;
        }

        // no simulation, so the body never sleeps
        public void WakeUp() { }
    }
}
