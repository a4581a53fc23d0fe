// Stand-in for Unity's UnityEngine.Camera (engine not shipped): projection maths; renders a blank image.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera. Unity's conventions: it looks down +Z of its transform; camera space
    /// (worldToCameraMatrix) looks down -Z; projectionMatrix is OpenGL-style; viewport (0,0) is
    /// bottom-left, (1,1) top-right; the z of a screen or viewport point is the distance in front.
    /// </summary>
    public class Camera : Behaviour
    {
        private static readonly List<Camera> _enabled = new();

        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private int m_CullingMask = -1;
        [SerializeField] private RenderTexture m_TargetTexture;

        private float? _aspect;

        static Camera() => Engine.Resetting += () => _enabled.Clear();

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main => _enabled.FirstOrDefault(c => c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        protected virtual void OnEnable()
        {
            if (!_enabled.Contains(this))
                _enabled.Add(this);
        }

        protected virtual void OnDisable() => _enabled.Remove(this);

        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = Mathf.Clamp(value, 1e-5f, 179f);
        }

        public float nearClipPlane
        {
            get => m_NearClipPlane;
            set => m_NearClipPlane = value;
        }

        public float farClipPlane
        {
            get => m_FarClipPlane;
            set => m_FarClipPlane = value;
        }

        public int cullingMask => m_CullingMask;

        /// <summary>Where Render draws; null draws to the screen.</summary>
        public RenderTexture targetTexture
        {
            get => m_TargetTexture;
            set => m_TargetTexture = value;
        }

        public int pixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;

        public int pixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

        /// <summary>Width over height: the pixel size's unless set.</summary>
        public float aspect => _aspect ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f);

        /// <summary>World to camera space, which looks down -Z (the transform's scale is ignored).</summary>
        public Matrix4x4 worldToCameraMatrix =>
            Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(m_FieldOfView, aspect, m_NearClipPlane, m_FarClipPlane);

        /// <summary>No renderer is rebuilt: the target texture keeps whatever it holds.</summary>
        public void Render() { }

        // ---------- projections ----------

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            var w = clip.w == 0f ? 1e-7f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        /// <summary>The world point at viewport (x, y) and distance z in front of the camera.</summary>
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var onNear = ViewportToCameraNear(position);
            var view = onNear * (position.z / -onNear.z);
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
        }

        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var cameraToWorld = worldToCameraMatrix.inverse;
            var origin = cameraToWorld.MultiplyPoint3x4(ViewportToCameraNear(position));
            return new Ray(origin, origin - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewport(position));

        private Vector3 ScreenToViewport(Vector3 p) => new(p.x / pixelWidth, p.y / pixelHeight, p.z);

        /// <summary>The camera-space point on the near plane under a viewport point.</summary>
        private Vector3 ViewportToCameraNear(Vector3 viewport) =>
            projectionMatrix.inverse.MultiplyPoint(new Vector3(viewport.x * 2f - 1f, viewport.y * 2f - 1f, -1f));
    }
}
