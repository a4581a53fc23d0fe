/*
 * Shows a block's context menu at a given position and forwards its two button clicks to
 * assignable callbacks, closing the menu through ContextMenuManager afterwards. Show reads the
 * button states that UpdateButtons sets, so availability should be updated before showing.
 */
using Normerix.UI.ContextMenu;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    /// <summary>
    /// Context menu for analyser blocks.
    /// </summary>
    public class BlockContextMenu : MonoBehaviour, IContextMenu
    {
        [SerializeField]
        private Button duplicateButton;
        [SerializeField]
        private Button removeButton;
    
        public System.Action onDuplicateClicked;
        public System.Action onRemoveClicked;
    
        public RectTransform RectTransform => (RectTransform)transform;

        private void Awake()
        {
            // The menu starts hidden and only appears through Show.
            gameObject.SetActive(false);
        }

        public void Show(Vector2 position)
        {
            // With both buttons disabled the menu would be empty, so it stays hidden.
            if (!duplicateButton.gameObject.activeSelf && !removeButton.gameObject.activeSelf)
                return;
        
            transform.position = position;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnDuplicateClicked()
        {
            // The callback runs before the menu is hidden; an unassigned callback is skipped.
            onDuplicateClicked?.Invoke();
            ContextMenuManager.HideContextMenu();
        }

        public void OnRemoveClicked()
        {
            onRemoveClicked?.Invoke();
            ContextMenuManager.HideContextMenu();
        }

        public void UpdateButtons(bool canDuplicate, bool canRemove)
        {
            duplicateButton.gameObject.SetActive(canDuplicate);
            removeButton.gameObject.SetActive(canRemove);
        }
    }
}
