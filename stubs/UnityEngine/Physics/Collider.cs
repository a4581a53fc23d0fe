// Stand-in for Unity's UnityEngine.Collider, BoxCollider and CapsuleCollider (engine not shipped):
// shapes posed by their transform, registered with the physics stand-in.
namespace UnityEngine
{
    /// <summary>Base of the collider shapes. Only enabled colliders on active objects in live scenes take part.</summary>
    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        protected Collider() => Physics.Track(this);

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody => gameObject != null ? gameObject.GetComponentInParent<Rigidbody>(true) : null;

        internal bool IsLive => !IsDestroyed && m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        internal PhysicsShape GetShape() => GetShape(transform.position, transform.rotation);

        /// <summary>The shape as it would be with its transform at the given pose (scale stays the transform's).</summary>
        internal abstract PhysicsShape GetShape(Vector3 position, Quaternion rotation);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override PhysicsShape GetShape(Vector3 position, Quaternion rotation)
        {
            var scale = transform.lossyScale;
            var worldCenter = position + rotation * Vector3.Scale(m_Center, scale);
            var half = Vector3.Scale(m_Size, scale) * 0.5f;
            return PhysicsShape.Box(worldCenter, rotation, new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        public float height
        {
            get => m_Height;
            set => m_Height = value;
        }

        /// <summary>The axis the capsule runs along: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction
        {
            get => m_Direction;
            set => m_Direction = value;
        }

        internal override PhysicsShape GetShape(Vector3 position, Quaternion rotation)
        {
            var scale = transform.lossyScale;
            var s = new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z));
            var axis = m_Direction == 0 ? Vector3.right : m_Direction == 2 ? Vector3.forward : Vector3.up;
            var axisScale = s[m_Direction is >= 0 and <= 2 ? m_Direction : 1];
            var radiusScale = m_Direction == 0 ? Mathf.Max(s.y, s.z) : m_Direction == 2 ? Mathf.Max(s.x, s.y) : Mathf.Max(s.x, s.z);
            var radius = m_Radius * radiusScale;
            var half = Mathf.Max(m_Height * axisScale * 0.5f - radius, 0f);
            var worldCenter = position + rotation * Vector3.Scale(m_Center, scale);
            var offset = rotation * axis * half;
            return PhysicsShape.Capsule(worldCenter - offset, worldCenter + offset, radius);
        }
    }
}
