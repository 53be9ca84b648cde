// Stand-in for Unity's physics types: colliders and bodies hold their values; nothing collides and
// raycasts hit nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
    }

    public class TerrainCollider : Collider
    {
    }

    public class Collision
    {
        public Collider collider { get; }

        public GameObject gameObject
        {
            get { return collider?.gameObject; }
        }
    }

    public enum ForceMode
    {
        Impulse
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    public class Rigidbody : Component
    {
        public float drag;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public CollisionDetectionMode collisionDetectionMode;

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider
        {
            get { return null; }
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return new RaycastHit[0];
        }
    }
}
