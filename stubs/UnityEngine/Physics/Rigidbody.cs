// Stand-in for Unity's UnityEngine.Rigidbody (engine not shipped): a body that makes its colliders
// take part in triggers; dynamic bodies fly with their velocity and gravity (no collision response).
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2,
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;

        private Vector3 _velocity;

        public Rigidbody() => Physics.Track(this);

        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        public Vector3 velocity => _velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
                return;
            _velocity += mode switch
            {
                ForceMode.Force => force * (Time.fixedDeltaTime / m_Mass),
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                ForceMode.Impulse => force / m_Mass,
                _ => force,
            };
        }

        internal bool IsLive => !IsDestroyed && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>One physics step: free flight for dynamic bodies.</summary>
        internal void Step(float dt)
        {
            if (m_IsKinematic)
                return;
            if (m_UseGravity)
                _velocity += Physics.gravity * dt;
            transform.position += _velocity * dt;
        }
    }
}
