// Stand-in for Unity's UnityEngine.UI.ScrollRect (engine not shipped): moves its content inside the
// viewport on scroll and drag, reports the normalized position, and raises onValueChanged in
// LateUpdate whenever content or viewport moved or resized since the last frame.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new();

        private Vector2 _velocity;
        private bool _dragging;
        private Bounds _prevContent;
        private Bounds _prevView;

        public RectTransform content { get => m_Content; set => m_Content = value; }

        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }

        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }

        public ScrollRectEvent onValueChanged => m_OnValueChanged;

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        public Vector2 normalizedPosition => new(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition => GetNormalizedPosition(0);

        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        /// <summary>The content's rect in the viewport's local space.</summary>
        private Bounds ContentBounds()
        {
            if (m_Content == null)
                return default;
            var corners = new Vector3[4];
            m_Content.GetWorldCorners(corners);
            var view = viewRect;
            var b = new Bounds(view.InverseTransformPoint(corners[0]), Vector3.zero);
            for (var i = 1; i < 4; i++)
                b.Encapsulate(view.InverseTransformPoint(corners[i]));
            return b;
        }

        private Bounds ViewBounds()
        {
            var r = viewRect.rect;
            return new Bounds(r.center, r.size);
        }

        /// <summary>0 when the content's start edge (left / bottom) is at the view's, 1 at the far end.</summary>
        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
                return 0f;
            var c = ContentBounds();
            var v = ViewBounds();
            var hidden = c.size[axis] - v.size[axis];
            if (hidden <= 0f)
                return v.min[axis] > c.min[axis] ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / hidden;
        }

        /// <summary>
        /// Unity's setter also zeroes the velocity on that axis, so inertia stops; this one leaves
        /// _velocity as it is.
        /// </summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
                return;
            var c = ContentBounds();
            var v = ViewBounds();
            var hidden = c.size[axis] - v.size[axis];
            var targetMin = v.min[axis] - value * hidden;
            var offset = Vector3.zero;
            offset[axis] = targetMin - c.min[axis];
            MoveContent(offset);
        }

        /// <summary>Moves the content by an offset given in viewport space.</summary>
        private void MoveContent(Vector3 viewOffset)
        {
            if (viewOffset == Vector3.zero)
                return;
            var world = viewRect.TransformVector(viewOffset);
            m_Content.position += world;
        }

        /// <summary>The offset that brings clamped content back inside the viewport.</summary>
        private Vector3 ClampOffset()
        {
            // Unity lets Elastic content overshoot while dragged and eases it back over its
            // elasticity time; here Elastic and Clamped alike snap straight back by this offset.
            if (m_MovementType == MovementType.Unrestricted || m_Content == null)
                return Vector3.zero;
            var c = ContentBounds();
            var v = ViewBounds();
            var offset = Vector3.zero;
            for (var axis = 0; axis < 2; axis++)
            {
                if (!(axis == 0 ? m_Horizontal : m_Vertical))
                    continue;
                if (c.size[axis] <= v.size[axis])
                {
                    // Content smaller than the view keeps to its pivot side, as it cannot scroll.
                    var pivot = m_Content.pivot[axis];
                    offset[axis] = (v.min[axis] - c.min[axis]) * (1f - pivot) + (v.max[axis] - c.max[axis]) * pivot;
                }
                else if (c.min[axis] > v.min[axis])
                {
                    offset[axis] = v.min[axis] - c.min[axis];
                }
                else if (c.max[axis] < v.max[axis])
                {
                    offset[axis] = v.max[axis] - c.max[axis];
                }
            }
            return offset;
        }

        private void Scroll(Vector2 viewDelta)
        {
            if (m_Content == null)
                return;
            if (!m_Horizontal)
                viewDelta.x = 0f;
            if (!m_Vertical)
                viewDelta.y = 0f;
            MoveContent(viewDelta);
            MoveContent(ClampOffset());
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive())
                return;
            var d = data.scrollDelta;
            // Wheel up (positive y) shows what lies above, so the content moves down.
            var delta = new Vector2(d.x, -d.y);
            // Unity negates y first and then copies without a further sign change, so with one
            // direction enabled it moves by d.x vertically and by -d.y horizontally, the opposite
            // sign to both lines here.
            if (m_Vertical && !m_Horizontal && Mathf.Abs(d.x) > Mathf.Abs(d.y))
                delta.y = -d.x;
            if (m_Horizontal && !m_Vertical && Mathf.Abs(d.y) > Mathf.Abs(d.x))
                delta.x = d.y;
            Scroll(delta * m_ScrollSensitivity);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                _velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive())
                _dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
                return;
            // Unity moves anchoredPosition from the drag's starting point and, in LateUpdate while
            // dragging, eases the velocity toward each frame's position change instead of taking
            // it from one drag step.
            var viewDelta = (Vector2)viewRect.InverseTransformVector(eventData.delta);
            Scroll(viewDelta);
            var dt = Time.unscaledDeltaTime;
            if (dt > 0f)
                _velocity = viewDelta / dt;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                _dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null)
                return;
            var dt = Time.unscaledDeltaTime;
            if (!_dragging && _velocity != Vector2.zero)
            {
                if (m_Inertia && dt > 0f)
                {
                    Scroll(_velocity * dt);
                    _velocity *= Mathf.Pow(m_DecelerationRate, dt);
                    // Unity decays and zeroes each axis of the velocity on its own, stopping an
                    // axis once its speed drops below 1; here both stop together.
                    if (_velocity.magnitude < 1f)
                        _velocity = Vector2.zero;
                }
                else
                {
                    _velocity = Vector2.zero;
                }
            }
            // Content that a layout change or code left out of bounds settles back inside.
            if (!_dragging)
                MoveContent(ClampOffset());
            var c = ContentBounds();
            var v = ViewBounds();
            if (c != _prevContent || v != _prevView)
            {
                _prevContent = c;
                _prevView = v;
                m_OnValueChanged.Invoke(normalizedPosition);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _prevContent = ContentBounds();
            _prevView = m_Content != null ? ViewBounds() : default;
        }

        protected override void OnDisable()
        {
            _dragging = false;
            _velocity = Vector2.zero;
            base.OnDisable();
        }
    }
}
