/*
 * Draws a drag-selection rectangle. A caller enables it, sets the start point, updates it with
 * each end point, then reads the world-space rect to test what it covers. Awake hides it until
 * then.
 */
using NodeGraph.Misc;
using UnityEngine;

namespace NodeGraph
{
    // Used for node selection area logic
    public class SelectionArea : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private Vector2 startPosition;

        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            Disable();
        }

        public void Enable()
        {
            gameObject.SetActive(true);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void SetStartPosition(Vector2 position)
        {
            startPosition = position;
            _rectTransform.anchoredPosition = position;
            _rectTransform.sizeDelta = Vector2.zero;
        }

        public void SetPosition(Vector2 endPosition)
        {
            // Min and max keep the box valid when dragging up or left. For example, start (10,50)
            // and end (30,20) give centre (20,35) and size (20,30).
            Vector2 min = Vector2.Min(startPosition, endPosition);
            Vector2 max = Vector2.Max(startPosition, endPosition);

            _rectTransform.anchoredPosition = min + (max - min) / 2;
            _rectTransform.sizeDelta = max - min;
        }

        public Rect GetRect()
        {
            return _rectTransform.WorldRect();
        }
    }
}
