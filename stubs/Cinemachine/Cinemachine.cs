// Stand-in for Cinemachine 2 (package not served): virtual cameras with a lens and priority, their
// components, and the brain that puts the live virtual camera's pose and lens on its Camera.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    /// <summary>Lens of a virtual camera, copied to the real Camera while the virtual camera is live.</summary>
    [Serializable]
    public struct LensSettings
    {
        public static LensSettings Default => new() { FieldOfView = 40f, NearClipPlane = 0.1f, FarClipPlane = 5000f };

        /// <summary>Vertical field of view in degrees.</summary>
        public float FieldOfView;
        public float NearClipPlane;
        public float FarClipPlane;
    }

    /// <summary>Base of the pipeline components that sit on a virtual camera's GameObject.</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    /// <summary>
    /// Perlin camera noise gains. The noise itself comes from a noise profile asset; none is
    /// modelled here, so the gains are held for whoever reads them and do not move the camera.
    /// </summary>
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    /// <summary>
    /// A virtual camera with no Body/Aim behaviour of its own: while live, the brain's Camera takes
    /// this object's position and rotation and the lens.
    /// </summary>
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        private static readonly List<CinemachineVirtualCamera> _active = new();
        private static int _activationCounter;

        public int m_Priority = 10;
        public LensSettings m_Lens = LensSettings.Default;

        private int _activationOrder;

        static CinemachineVirtualCamera() => Engine.Resetting += () => _active.Clear();

        protected virtual void OnEnable()
        {
            _activationOrder = ++_activationCounter;
            if (!_active.Contains(this))
                _active.Add(this);
        }

        protected virtual void OnDisable() => _active.Remove(this);

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();

        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            var existing = GetComponent<T>();
            return existing != null ? existing : gameObject.AddComponent<T>();
        }

        /// <summary>The highest-priority enabled virtual camera on a layer the camera sees; the latest enabled wins a tie.</summary>
        internal static CinemachineVirtualCamera Live(int cullingMask)
        {
            CinemachineVirtualCamera best = null;
            foreach (var vcam in _active)
            {
                if (vcam == null || !vcam.isActiveAndEnabled || (cullingMask & (1 << vcam.gameObject.layer)) == 0)
                    continue;
                if (best == null || vcam.m_Priority > best.m_Priority ||
                    (vcam.m_Priority == best.m_Priority && vcam._activationOrder > best._activationOrder))
                    best = vcam;
            }
            return best;
        }
    }

    /// <summary>
    /// Sits on a Camera. After every LateUpdate of the frame it cuts to the live virtual camera and
    /// copies its pose and lens onto the Camera (no blends).
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CinemachineBrain : MonoBehaviour
    {
        private static readonly List<CinemachineBrain> _brains = new();

        static CinemachineBrain()
        {
            Engine.Resetting += () => _brains.Clear();
            Engine.AddPhaseHook(EnginePhase.LateUpdate, UpdateBrains);
        }

        public Camera OutputCamera => GetComponent<Camera>();

        public CinemachineVirtualCamera ActiveVirtualCamera => OutputCamera != null ? CinemachineVirtualCamera.Live(OutputCamera.cullingMask) : null;

        protected virtual void OnEnable()
        {
            if (!_brains.Contains(this))
                _brains.Add(this);
        }

        protected virtual void OnDisable() => _brains.Remove(this);

        private static void UpdateBrains()
        {
            foreach (var brain in _brains.ToArray())
            {
                if (brain == null || !brain.isActiveAndEnabled)
                    continue;
                var camera = brain.OutputCamera;
                var vcam = brain.ActiveVirtualCamera;
                if (camera == null || vcam == null)
                    continue;
                camera.transform.SetPositionAndRotation(vcam.transform.position, vcam.transform.rotation);
                camera.fieldOfView = vcam.m_Lens.FieldOfView;
                camera.nearClipPlane = vcam.m_Lens.NearClipPlane;
                camera.farClipPlane = vcam.m_Lens.FarClipPlane;
            }
        }
    }
}
