// Stand-in for Unity's UnityEngine.CanvasGroup (engine not shipped): alpha, interactable and
// raycast blocking for a UI subtree (values only; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = value; }

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }

        public bool ignoreParentGroups => m_IgnoreParentGroups;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => m_BlocksRaycasts;

        /// <summary>
        /// Whether the enabled groups on <paramref name="t"/> and above (up to one that ignores its
        /// parents) all allow it: interactable when <paramref name="interactable"/>, else raycasts.
        /// </summary>
        internal static bool AllowAbove(Transform t, bool interactable)
        {
            var groups = new List<CanvasGroup>();
            for (; t != null; t = t.parent)
            {
                t.GetComponents(groups);
                var stop = false;
                foreach (var g in groups)
                {
                    if (!g.enabled)
                        continue;
                    if (!(interactable ? g.m_Interactable : g.m_BlocksRaycasts))
                        return false;
                    stop |= g.m_IgnoreParentGroups;
                }
                if (stop)
                    return true;
            }
            return true;
        }
    }
}
