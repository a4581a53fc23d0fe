// Stand-in for Unity's UI layout interfaces, LayoutElement, LayoutUtility and LayoutRebuilder (engine
// not shipped): layout values are read from the ILayoutElements on an object (highest priority wins),
// and every enabled layout controller is applied once a frame and on ForceRebuildLayoutImmediate.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ILayoutElement also declares CalculateLayoutInputHorizontal and
    /// CalculateLayoutInputVertical, which its rebuild calls before it reads these values; this
    /// stub has neither, so every value is read straight from the getters.
    /// </summary>
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutSelfController : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get => m_IgnoreLayout; set => m_IgnoreLayout = value; }

        /// <summary>
        /// minWidth, minHeight and layoutPriority have no setter here, while Unity's LayoutElement
        /// lets code set them; Unity's setters also mark the layout dirty, which the setters here
        /// do not.
        /// </summary>
        public virtual float minWidth => m_MinWidth;

        public virtual float minHeight => m_MinHeight;

        public virtual float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }

        public virtual float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }

        public virtual float flexibleWidth { get => m_FlexibleWidth; set => m_FlexibleWidth = value; }

        public virtual float flexibleHeight { get => m_FlexibleHeight; set => m_FlexibleHeight = value; }

        public virtual int layoutPriority => m_LayoutPriority;
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);

        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);

        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);

        public static float GetMinWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.minWidth, 0f);

        public static float GetPreferredWidth(RectTransform rect) =>
            Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0f));

        public static float GetFlexibleWidth(RectTransform rect) => GetLayoutProperty(rect, e => e.flexibleWidth, 0f);

        public static float GetMinHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.minHeight, 0f);

        public static float GetPreferredHeight(RectTransform rect) =>
            Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f));

        public static float GetFlexibleHeight(RectTransform rect) => GetLayoutProperty(rect, e => e.flexibleHeight, 0f);

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue) =>
            GetLayoutProperty(rect, property, defaultValue, out _);

        /// <summary>The value from the enabled layout elements on the object: negative values are unset,
        /// a higher layoutPriority wins, equal priorities take the largest value.</summary>
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null)
                return 0f;
            var result = defaultValue;
            var best = int.MinValue;
            foreach (var element in rect.GetComponents<ILayoutElement>())
            {
                if (element is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                var value = property(element);
                if (value < 0f)
                    continue;
                var priority = element.layoutPriority;
                if (priority > best || (priority == best && value > result))
                {
                    result = value;
                    best = priority;
                    source = element;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Unity's LayoutRebuilder lays out the roots marked through MarkLayoutForRebuild during the
    /// canvas update; this stub has no MarkLayoutForRebuild and instead keeps a list of every
    /// registered controller, applying all of them through RebuildAll whether or not anything
    /// changed.
    /// </summary>
    public class LayoutRebuilder
    {
        internal static readonly List<UIBehaviour> Controllers = new();

        internal static void Register(UIBehaviour controller)
        {
            UIFrame.EnsureHooks();
            if (!Controllers.Contains(controller))
                Controllers.Add(controller);
        }

        internal static void Unregister(UIBehaviour controller) => Controllers.Remove(controller);

        /// <summary>Applies the layout controllers of <paramref name="layoutRoot"/> and everything under it, now.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot != null)
                Run(Controllers.Where(c => c != null && c.transform.IsChildOf(layoutRoot)));
        }

        internal static void RebuildAll() => Run(Controllers.Where(c => c != null));

        private static int Depth(Transform t)
        {
            var d = 0;
            for (; t.parent != null; t = t.parent)
                d++;
            return d;
        }

        /// <summary>Parents before children, self controllers (fitters) before groups; widths, then heights.</summary>
        private static void Run(IEnumerable<UIBehaviour> controllers)
        {
            var ordered = controllers
                .Where(c => c.isActiveAndEnabled)
                .OrderBy(c => Depth(c.transform))
                .ThenBy(c => c is ILayoutSelfController ? 0 : 1)
                .Cast<ILayoutController>()
                .ToList();
            foreach (var c in ordered)
                c.SetLayoutHorizontal();
            foreach (var c in ordered)
                c.SetLayoutVertical();
        }
    }
}
