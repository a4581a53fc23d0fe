// Stand-in for Coffee's UnmaskForUGUI Unmask (package not served): marks the rect that is cut out of
// a parent mask (nothing is drawn) and can fit itself onto a target RectTransform, once or every
// LateUpdate. Like the package, it is a MonoBehaviour beside the Graphic that gives the hole's shape.
using UnityEngine;

namespace Coffee.UIExtensions
{
    [RequireComponent(typeof(RectTransform))]
    public class Unmask : MonoBehaviour
    {
        [SerializeField] private RectTransform m_FitTarget;
        [SerializeField] private bool m_FitOnLateUpdate;

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>Takes the target's pivot, world position, rotation and world size.</summary>
        public void FitTo(RectTransform target)
        {
            var rt = rectTransform;
            if (target == null || rt == null)
                return;
            rt.pivot = target.pivot;
            rt.position = target.position;
            rt.rotation = target.rotation;
            var worldSize = Vector2.Scale(target.rect.size, target.lossyScale);
            var own = rt.lossyScale;
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Approximately(own.x, 0f) ? 0f : worldSize.x / own.x);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Approximately(own.y, 0f) ? 0f : worldSize.y / own.y);
        }

        private void OnEnable()
        {
            if (m_FitTarget != null)
                FitTo(m_FitTarget);
        }

        private void LateUpdate()
        {
            if (m_FitOnLateUpdate && m_FitTarget != null)
                FitTo(m_FitTarget);
        }
    }
}
