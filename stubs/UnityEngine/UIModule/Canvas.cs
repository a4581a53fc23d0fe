// Stand-in for Unity's UnityEngine.Canvas (engine not shipped): render mode, sorting and scale; a root
// screen-space canvas is kept at screen size so that world x/y equal screen pixels.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    /// <summary>Lets a component veto a UI raycast at a screen point (used by Graphic raycasts).</summary>
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        internal static readonly List<Canvas> Enabled = new();

        [SerializeField] private RenderMode m_RenderMode;
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private float m_ScaleFactor = 1f;

        static Canvas() => UIFrame.EnsureHooks();

        public RenderMode renderMode
        {
            get => m_RenderMode;
            set
            {
                m_RenderMode = value;
                SyncToScreen();
            }
        }

        public bool overrideSorting => m_OverrideSorting;

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        /// <summary>Scale of a root canvas (what a CanvasScaler would drive); nested canvases report their root's.</summary>
        public float scaleFactor => isRootCanvas ? m_ScaleFactor : rootCanvas.scaleFactor;

        private Canvas ParentCanvas => transform.parent != null ? transform.parent.GetComponentInParent<Canvas>(true) : null;

        public bool isRootCanvas => ParentCanvas == null;

        public Canvas rootCanvas
        {
            get
            {
                var c = this;
                for (var p = c.ParentCanvas; p != null; p = p.ParentCanvas)
                    c = p;
                return c;
            }
        }

        /// <summary>The sorting order that decides what lies on top: its own when root or overriding, else the parent's.</summary>
        internal int EffectiveSortingOrder
        {
            get
            {
                if (m_OverrideSorting || isRootCanvas)
                    return m_SortingOrder;
                return ParentCanvas.EffectiveSortingOrder;
            }
        }

        private void Awake() => SyncToScreen();

        private void OnEnable()
        {
            if (!Enabled.Contains(this))
                Enabled.Add(this);
            SyncToScreen();
        }

        private void OnDisable() => Enabled.Remove(this);

        /// <summary>Sizes a root screen-space canvas to the screen, centred, so world x/y are screen pixels.</summary>
        internal void SyncToScreen()
        {
            if (m_RenderMode == RenderMode.WorldSpace || gameObject == null || !isRootCanvas || transform is not RectTransform rt)
                return;
            var scale = m_ScaleFactor > 0f ? m_ScaleFactor : 1f;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            rt.rotation = Quaternion.identity;
            var parentScale = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
            rt.localScale = new Vector3(scale / NonZero(parentScale.x), scale / NonZero(parentScale.y), scale / NonZero(parentScale.z));
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }

        private static float NonZero(float v) => Math.Abs(v) < 1e-12f ? 1f : v;
    }
}
