// Stand-in for Unity's UI layout groups and ContentSizeFitter (engine not shipped): children are
// stacked horizontally or vertically inside the padding, sized between their minimum
// and preferred sizes with the rest shared by flexible weight, and a fitter sizes its object to its
// preferred size. Children are anchored to the top-left corner, as the groups drive them.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding => m_Padding;

        protected RectTransform rectTransform => transform as RectTransform;

        /// <summary>Active children that take part in the layout.</summary>
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                var ignorers = new List<ILayoutIgnorer>();
                foreach (Transform child in transform)
                {
                    if (child is not RectTransform rt || !child.gameObject.activeInHierarchy)
                        continue;
                    child.GetComponents(ignorers);
                    var ignored = false;
                    foreach (var i in ignorers)
                        ignored |= i.ignoreLayout && (i is not Behaviour b || b.isActiveAndEnabled);
                    if (!ignored)
                        list.Add(rt);
                }
                return list;
            }
        }

        /// <summary>
        /// Unity's group marks its layout for rebuild here, on disable, and whenever its children
        /// or its own size change; this stub instead registers with LayoutRebuilder, which
        /// reapplies it whether or not anything changed.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.Register(this);
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.Unregister(this);
            base.OnDisable();
        }

        /// <summary>The group's own minimum, preferred and flexible size on an axis, from its children.</summary>
        protected abstract void GetTotals(int axis, out float min, out float preferred, out float flexible);

        /// <summary>
        /// Unity caches these totals when its rebuild calls CalculateLayoutInputHorizontal and
        /// CalculateLayoutInputVertical; here every min, preferred or flexible getter runs
        /// GetTotals afresh, walking all the children and their layout elements each time.
        /// </summary>
        private float Total(int axis, int which)
        {
            GetTotals(axis, out var min, out var preferred, out var flexible);
            return which == 0 ? min : which == 1 ? Mathf.Max(min, preferred) : flexible;
        }

        public virtual float minWidth => Total(0, 0);

        public virtual float preferredWidth => Total(0, 1);

        public virtual float flexibleWidth => Total(0, 2);

        public virtual float minHeight => Total(1, 0);

        public virtual float preferredHeight => Total(1, 1);

        public virtual float flexibleHeight => Total(1, 2);

        public virtual int layoutPriority => 0;

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        protected float Padding(int axis) => axis == 0 ? m_Padding.horizontal : m_Padding.vertical;

        protected float PaddingStart(int axis) => axis == 0 ? m_Padding.left : m_Padding.top;

        /// <summary>Where the alignment puts leftover space: 0 = left/top, 1 = right/bottom.</summary>
        protected float Alignment(int axis) => axis == 0 ? (int)m_ChildAlignment % 3 * 0.5f : (int)m_ChildAlignment / 3 * 0.5f;

        /// <summary>Places a child <paramref name="position"/> from the left (x) or top (y) edge with the given size.</summary>
        protected static void Place(RectTransform child, int axis, float position, float size, float scale = 1f)
        {
            // Unity also records the anchors, position and size it sets with a
            // DrivenRectTransformTracker, so the editor shows them as driven; this stub only
            // writes the values and sets the anchors on the given axis alone, which after both
            // passes leaves them at the top-left corner as Unity does.
            var min = child.anchorMin;
            var max = child.anchorMax;
            min[axis] = max[axis] = axis == 0 ? 0f : 1f;
            child.anchorMin = min;
            child.anchorMax = max;
            var sd = child.sizeDelta;
            sd[axis] = size;
            child.sizeDelta = sd;
            var ap = child.anchoredPosition;
            ap[axis] = axis == 0 ? position + size * child.pivot.x * scale : -(position + size * (1f - child.pivot.y) * scale);
            child.anchoredPosition = ap;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ChildScaleWidth;
        [SerializeField] protected bool m_ChildScaleHeight;
        [SerializeField] protected bool m_ReverseArrangement;

        public float spacing { get => m_Spacing; set => m_Spacing = value; }

        public bool childForceExpandWidth { get => m_ChildForceExpandWidth; set => m_ChildForceExpandWidth = value; }

        public bool childForceExpandHeight { get => m_ChildForceExpandHeight; set => m_ChildForceExpandHeight = value; }

        public bool childControlWidth { get => m_ChildControlWidth; set => m_ChildControlWidth = value; }

        public bool childControlHeight { get => m_ChildControlHeight; set => m_ChildControlHeight = value; }

        /// <summary>The axis the children are stacked along: 0 horizontal, 1 vertical.</summary>
        protected abstract int MainAxis { get; }

        private bool Controls(int axis) => axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;

        private float Scale(RectTransform child, int axis) =>
            (axis == 0 ? m_ChildScaleWidth : m_ChildScaleHeight) ? child.localScale[axis] : 1f;

        private void ChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            if (Controls(axis))
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else
            {
                // An uncontrolled child reports its rect size here, where Unity's groups read its
                // sizeDelta; the two differ while the child's anchors are apart, as they can be
                // before the group first places it.
                min = preferred = child.rect.size[axis];
                flexible = 0f;
            }
            if (axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight)
                flexible = Mathf.Max(flexible, 1f);
        }

        protected override void GetTotals(int axis, out float min, out float preferred, out float flexible)
        {
            min = preferred = flexible = 0f;
            var children = rectChildren;
            foreach (var child in children)
            {
                ChildSizes(child, axis, out var cMin, out var cPref, out var cFlex);
                var s = Scale(child, axis);
                if (axis == MainAxis)
                {
                    min += cMin * s;
                    preferred += cPref * s;
                    flexible += cFlex;
                }
                else
                {
                    min = Mathf.Max(min, cMin * s);
                    preferred = Mathf.Max(preferred, cPref * s);
                    flexible = Mathf.Max(flexible, cFlex);
                }
            }
            if (axis == MainAxis && children.Count > 1)
            {
                min += m_Spacing * (children.Count - 1);
                preferred += m_Spacing * (children.Count - 1);
            }
            min += Padding(axis);
            preferred = Mathf.Max(min, preferred + Padding(axis));
        }

        public override void SetLayoutHorizontal() => Arrange(0);

        public override void SetLayoutVertical() => Arrange(1);

        private void Arrange(int axis)
        {
            var children = rectChildren;
            if (m_ReverseArrangement)
                children.Reverse();
            var inner = rectTransform.rect.size[axis] - Padding(axis);
            var start = PaddingStart(axis);
            var align = Alignment(axis);
            var control = Controls(axis);

            if (axis != MainAxis)
            {
                foreach (var child in children)
                {
                    ChildSizes(child, axis, out var min, out var pref, out var flex);
                    var s = Scale(child, axis);
                    var available = inner / s;
                    var size = control ? (flex > 0f ? Mathf.Max(min, available) : Mathf.Clamp(available, min, Mathf.Max(min, pref))) : child.rect.size[axis];
                    Place(child, axis, start + (inner - size * s) * align, size, s);
                }
                return;
            }

            var n = children.Count;
            var mins = new float[n];
            var prefs = new float[n];
            var flexes = new float[n];
            var scales = new float[n];
            float totalMin = 0f, totalPref = 0f, totalFlex = 0f;
            for (var i = 0; i < n; i++)
            {
                ChildSizes(children[i], axis, out mins[i], out prefs[i], out flexes[i]);
                scales[i] = Scale(children[i], axis);
                totalMin += mins[i] * scales[i];
                totalPref += prefs[i] * scales[i];
                totalFlex += flexes[i];
            }
            var gaps = n > 1 ? m_Spacing * (n - 1) : 0f;
            var room = inner - gaps;
            var sizes = new float[n];
            var used = gaps;
            for (var i = 0; i < n; i++)
            {
                if (room >= totalPref)
                    sizes[i] = prefs[i] + (totalFlex > 0f ? (room - totalPref) * flexes[i] / totalFlex / scales[i] : 0f);
                else if (room > totalMin && totalPref > totalMin)
                    sizes[i] = Mathf.Lerp(mins[i], prefs[i], (room - totalMin) / (totalPref - totalMin));
                else
                    sizes[i] = mins[i];
                used += sizes[i] * scales[i];
            }
            var position = start + Mathf.Max(0f, inner - used) * align;
            for (var i = 0; i < n; i++)
            {
                var child = children[i];
                if (control)
                {
                    Place(child, axis, position, sizes[i], scales[i]);
                }
                else
                {
                    var own = child.rect.size[axis];
                    Place(child, axis, position + (sizes[i] - own) * scales[i] * align, own, scales[i]);
                }
                position += sizes[i] * scales[i] + m_Spacing;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int MainAxis => 0;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int MainAxis => 1;
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        /// <summary>
        /// Unity's fitter also exposes horizontalFit as a property and records the size it sets as
        /// driven; here horizontal fitting can only come from the serialized field.
        /// </summary>
        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }

        protected override void OnEnable()
        {
            base.OnEnable();
            LayoutRebuilder.Register(this);
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.Unregister(this);
            base.OnDisable();
        }

        private void Fit(int axis)
        {
            var mode = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (mode == FitMode.Unconstrained || transform is not RectTransform rt)
                return;
            var size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }

        public virtual void SetLayoutHorizontal() => Fit(0);

        public virtual void SetLayoutVertical() => Fit(1);
    }
}
