/*
 * Shows and hides the highlight overlay by switching its game object on and off, and clears every
 * selection through Selection before hiding.
 */
using UnityEngine;

namespace HighlightSystem
{
    public class HighlightCanvas : MonoBehaviour
    {
        [field: SerializeField] public SelectionManipulator Selection { get; private set; }
        
        public void ShowOverlay()
        {
            gameObject.SetActive(true);
        }
        public void HideOverlay()
        {
            Selection.HideAll();
            gameObject.SetActive(false);
        }
    }
}
