// Stand-in for Unity's UnityEngine.UI.Mask and RectMask2D (engine not shipped): nothing is clipped
// visually, but raycasts outside the mask's rect do not reach its children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour, ICanvasRaycastFilter
    {
        public RectTransform rectTransform => transform as RectTransform;

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) =>
            !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, ICanvasRaycastFilter
    {
        [SerializeField] private Vector4 m_Padding;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Unity gives canvasRect in the canvas's space; here it is the mask's local rect shrunk by
        /// the padding.
        /// </summary>
        public Rect canvasRect
        {
            get
            {
                var r = rectTransform.rect;
                return Rect.MinMaxRect(r.xMin + m_Padding.x, r.yMin + m_Padding.y, r.xMax - m_Padding.z, r.yMax - m_Padding.w);
            }
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
                return true;
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, sp, eventCamera, out var local) &&
                   canvasRect.Contains(local);
        }
    }
}
