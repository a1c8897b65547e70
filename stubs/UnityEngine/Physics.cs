// Stand-in for Unity's UnityEngine (not Unity): colliders and collisions for the engine's plain overlap test.
namespace UnityEngine
{
    /// <summary>A collider; the engine sends OnTriggerEnter / OnCollisionEnter when its bounds start overlapping another's.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>World bounds; a plain Collider is a point at the transform's position.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    /// <summary>A box of size around center, in the transform's local space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 e = size * 0.5f;
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    /// <summary>The other side of a collision.</summary>
    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
