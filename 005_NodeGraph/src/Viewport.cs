/*
 * A pan-and-zoom surface for the graph. The _pivot transform carries zoom as its uniform
 * localScale and pan as its position, and ToLocalPoint/ToWorldPoint convert between world space
 * and pivot space for nodes and ports. Scrolling sets a clamped target zoom that Update eases
 * toward each frame. Left-button press, drag and release drive the Graph's rectangle selection,
 * while left clicks and drops on the background go to Graph handlers. Right or middle drags move
 * the pivot when panning is allowed. Graph must be assigned before Start, because a missing pivot
 * is reported through Graph.Logger.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace NodeGraph
{
    public class Viewport : MonoBehaviour,
        IPointerClickHandler,
        IPointerDownHandler,
        IPointerUpHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler,
        IScrollHandler,
        IDropHandler
    {
        /// <summary>
        /// Fraction of the current scale added or removed per scroll event: 0.1 multiplies the
        /// scale by 1.1 or 0.9.
        /// </summary>
        [SerializeField] private float _zoomSpeed = 0.1f;
        /// <summary>
        /// Multiplied by Time.deltaTime to form the Lerp factor; at 60 fps, 30 gives 0.5, so each
        /// frame closes about half the remaining gap.
        /// </summary>
        [SerializeField] private float _zoomAnimationSpeed = 30f;
        [SerializeField] private float _defaultZoom = 1f;
        [SerializeField] private float _minZoom = 0.5f;
        [SerializeField] private float _maxZoom = 3f;
        [SerializeField] private Transform _pivot;
        [SerializeField] private Canvas parentCanvas;
        /// <summary>
        /// Pivot position minus pointer position at press time; adding it back during a drag keeps
        /// the grabbed point under the cursor.
        /// </summary>
        private Vector2 _startDragOffset;
        /// <summary>
        /// Set for a drag with any button, so the click that ends a drag does not also count as a
        /// background click.
        /// </summary>
        private bool _isDragging;
        private float _currentZoom;
        private float _targetZoom;

        public bool CanZoom { get; set; } = true;
        public bool CanPan { get; set; } = true;
        public Graph Graph { get; set; }
        public float ScaleFactor => parentCanvas.scaleFactor;

        public float TargetZoom
        {
            get => _targetZoom;
            set
            {
                // Clamps to the zoom range before notifying listeners; for example, 5 becomes 3
                // with the default range.
                _targetZoom = Mathf.Clamp(value, _minZoom, _maxZoom);
                OnTargetZoomChanged?.Invoke(_targetZoom);
            }
        }

        /// <summary>
        /// Maps the target zoom into 0..1; with the default 0.5..3 range, a zoom of 1.75 gives 0.5.
        /// </summary>
        public float TargetZoomNormalized => (_targetZoom - _minZoom) / (_maxZoom - _minZoom);
        public event Action<float> OnTargetZoomChanged;

        #region Unity Methods

        private void Start()
        {
            if (_pivot == null)
            {
                Graph.Logger.Error("Pivot is not assigned in the Viewport component.");
                return;
            }

            // Clamping the default keeps the starting zoom inside the allowed range.
            _defaultZoom = Mathf.Clamp(_defaultZoom, _minZoom, _maxZoom);
            _targetZoom = _currentZoom = _defaultZoom;
            _pivot.localScale = Vector3.one * _currentZoom;
            _pivot.localPosition = Vector3.zero;
        }

        private void Update()
        {
            // Skips work once the animation has reached the target, within float tolerance.
            if (Mathf.Approximately(_currentZoom, _targetZoom))
                return;

            // Dividing by the old zoom and multiplying by the new one scales the pan offset with
            // the zoom, so the point over the parent's origin stays fixed. For example, (100,0) at
            // zoom 1 becomes (200,0) at zoom 2.
            var originalPosition = _pivot.localPosition / _currentZoom;

            // Mathf.Lerp clamps its factor to 1, so a long frame lands exactly on the target
            // instead of overshooting.
            _currentZoom = Mathf.Lerp(_currentZoom, _targetZoom, Time.deltaTime * _zoomAnimationSpeed);

            _pivot.localScale = Vector3.one * _currentZoom;
            _pivot.localPosition = originalPosition * _currentZoom;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the target without raising OnTargetZoomChanged, so a UI control can set it
        /// without feedback; Lerp clamps the input to 0..1, which keeps the result in range.
        /// </summary>
        public void SetTargetZoomNormalizedNoNotify(float normalizedZoom)
        {
            _targetZoom = Mathf.Lerp(_minZoom, _maxZoom, normalizedZoom);
        }

        public Vector3 ToLocalPoint(Vector3 position)
        {
            return _pivot.InverseTransformPoint(position);
        }

        public Vector3 ToWorldPoint(Vector3 position)
        {
            return _pivot.TransformPoint(position);
        }

        /// <summary>
        /// Pans so that a world point sits at the screen center. A zero vector instead resets the
        /// pan, so the exact world origin cannot be centered this way.
        /// </summary>
        public void MoveTo(Vector2 worldPosition)
        {
            if (worldPosition == Vector2.zero)
            {
                _pivot.localPosition = Vector3.zero;
                return;
            }

            var targetPosition = ToLocalPoint(new Vector3(Screen.width / 2f,
                Screen.height / 2f));
            // The difference is measured in pivot space, and multiplying by the uniform scale
            // turns it into the pivot's parent units before it is added to localPosition.
            _pivot.localPosition += (targetPosition - ToLocalPoint(worldPosition)) *
                                    _pivot.localScale.x;
        }

        #endregion

        #region Event Handling

        public void OnPointerDown(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    // Left presses always start rectangle selection, whatever the value of CanPan.
                    Graph.BeginRectSelection(eventData);
                    break;
                case PointerEventData.InputButton.Right:
                case PointerEventData.InputButton.Middle:
                    // With panning disabled, no offset is recorded, and OnDrag below also refuses
                    // to move the pivot.
                    if (!CanPan)
                        return;
                    _startDragOffset = (Vector2)_pivot.position - eventData.position;
                    break;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            switch (eventData.button)
            {
                case PointerEventData.InputButton.Left:
                    Graph.UpdateRectSelection(eventData);
                    break;
                case PointerEventData.InputButton.Right:
                case PointerEventData.InputButton.Middle:
                    if (!CanPan)
                        return;
                    _pivot.position = eventData.position + _startDragOffset;
                    break;
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            Graph.HandleDropOnViewport(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDragging = false;
        }

        public void OnScroll(PointerEventData eventData)
        {
            if (!CanZoom)
                return;

            // Only the sign of the delta is used, so each scroll event is one zoom step regardless
            // of the wheel's speed.
            float scroll = eventData.scrollDelta.y;
            if (Mathf.Approximately(scroll, 0f))
                return;
            scroll = Mathf.Sign(scroll);

            var zoomFactor = 1 + scroll * _zoomSpeed;
            // The step is based on the current animated scale rather than the previous target; for
            // example, at scale 1 a scroll up sets the target to 1.1.
            TargetZoom = Mathf.Clamp(_pivot.localScale.x * zoomFactor, _minZoom, _maxZoom);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_isDragging)
                return;

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // Ignores clicks that land on a child object, so only clicks on the viewport's own
            // background reach the Graph.
            if (eventData.pointerClick != gameObject)
                return;

            Graph.HandleClickOnViewport(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Only a left release ends the rectangle selection started in OnPointerDown.
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            Graph.EndRectSelection(eventData);
        }

        #endregion
    }
}
