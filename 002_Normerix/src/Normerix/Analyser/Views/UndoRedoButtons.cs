/*
 * Keeps the undo and redo buttons enabled only when the editor can undo or redo, and forwards
 * their clicks to it.
 */
using Normerix.Analyser.Core;
using UnityEngine;
using UnityEngine.UI;
using Reflex.Attributes;

namespace Normerix.Analyser.Views
{
    public class UndoRedoButtons : MonoBehaviour
    {
        [SerializeField] private Button undoButton;
        [SerializeField] private Button redoButton;

        [Inject] private readonly AnalyserEditor _analyserEditor;

        private void Start()
        {
            // Listeners are added in Start, which runs once, so they are not duplicated when the
            // object is re-enabled.
            undoButton.onClick.AddListener(OnUndoClicked);
            redoButton.onClick.AddListener(OnRedoClicked);
        }

        /// <summary>
        /// Listens to history changes only while enabled and refreshes at once, since the history
        /// may have changed while the object was disabled.
        /// </summary>
        private void OnEnable()
        {
            _analyserEditor.OnHistoryChanged += UpdateButtons;
            UpdateButtons();
        }

        private void OnDisable()
        {
            _analyserEditor.OnHistoryChanged -= UpdateButtons;
        }

        private void UpdateButtons()
        {
            undoButton.interactable = _analyserEditor.CanUndo;
            redoButton.interactable = _analyserEditor.CanRedo;
        }

        private void OnUndoClicked()
        {
            _analyserEditor.Undo();
            UpdateButtons();
        }

        private void OnRedoClicked()
        {
            _analyserEditor.Redo();
            UpdateButtons();
        }
    }
}
