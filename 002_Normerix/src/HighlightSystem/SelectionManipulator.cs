/*
 * Creates, tracks and destroys highlight selections on one canvas. Each Show call copies a prefab
 * under selectionsParent, shows it and then sizes it. A selection is either persistent, kept in
 * activeSelections until HideAll, or the single "once" selection, which is destroyed as soon as
 * the next selection of any kind is made. When canClickThrough is set, the selection's Unmask is
 * added to the raycast filter, so clicks reach what lies beneath it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HighlightSystem
{
    public class SelectionManipulator : MonoBehaviour
    {
        [SerializeField] private Canvas canvas;
        [SerializeField] private CompoundUnmaskRaycastFilter raycastFilter;
        [SerializeField] private RectTransform selectionsParent;
        
        [SerializeField] private RectangleSelection defaultRectangleSelection;
        [SerializeField] private CircleSelection defaultCircleSelection;
        [SerializeField] private ManualSelection defaultManualSelection;
        
        /// <summary>
        /// Persistent selections; only HideAll removes them.
        /// </summary>
        private readonly List<ASelection> activeSelections = new();
        
        /// <summary>
        /// Holds at most one replaceable selection at a time.
        /// </summary>
        private ASelection _onceSelection;
        
        public void HideAll()
        {
            foreach (var mask in activeSelections)
            {
                if (mask != null)
                {
                    mask.Hide();
                    Destroy(mask.gameObject);
                }
            }
            if (_onceSelection != null)
            {
                _onceSelection.Hide();
                Destroy(_onceSelection.gameObject);
                _onceSelection = null;
            }
            activeSelections.Clear();
            // The filter is emptied as well, so after HideAll no area lets clicks through.
            raycastFilter.ClearUnmasks();
        }
        private T NewSelection<T>(T maskPrefab, bool canClickThrough = false, bool once = true) where T : ASelection
        {
            // Перед созданием новой — уничтожаем прошлый "once"
            if (_onceSelection != null)
            {
                // Its Unmask is removed from the filter before the object is destroyed, so clicks
                // no longer pass through its old area.
                raycastFilter.RemoveUnmask(_onceSelection.Unmask);
                _onceSelection.Hide();
                Destroy(_onceSelection.gameObject);
                _onceSelection = null;
            }
            var mask = Instantiate(maskPrefab, selectionsParent);
            mask.SetCanvas(canvas);
            // Each new selection is moved to the first sibling position, so under Unity UI
            // ordering it draws beneath the ones made earlier.
            mask.transform.SetAsFirstSibling();
            
            if (once)
                _onceSelection = mask;
            else 
                activeSelections.Add(mask);
            
            if (canClickThrough)
            {
                raycastFilter.AddUnmask(mask.Unmask);
            }
            
            return mask;
        }
        public RectangleSelection ShowRectangle(RectTransform targetRect, Vector2 extraPadding = default, bool canClickThrough = false, bool once = false)
        {
            var selection = NewSelection(defaultRectangleSelection, canClickThrough, once);
            selection.ExtraPadding = extraPadding;
            selection.Show();
            selection.FitToRect(targetRect);
            return selection;
        }
        public CircleSelection ShowCircle(RectTransform targetRect, float extraRadius = 0f, bool canClickThrough = false, bool once = false)
        {
            var selection = NewSelection(defaultCircleSelection, canClickThrough, once);
            selection.ExtraRadius = extraRadius;
            selection.Show();
            selection.FitToRect(targetRect);
            return selection;
        }
        public ManualSelection ShowManual(Rect posAndSize, Vector2 pivot, bool canClickThrough = false, bool once = false)
        {
            var selection = NewSelection(defaultManualSelection, canClickThrough, once);
            selection.Show();
            selection.Place(posAndSize, pivot);
            return selection;
        }
    }
}
