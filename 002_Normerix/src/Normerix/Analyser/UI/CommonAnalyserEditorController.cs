using TMPro;
using Normerix.Analyser.Core;
using Normerix.Analyser.Views;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
    /// <summary>
    /// Контроллер Canvas-интерфейса дашборда, используемый в любой ситуации (вызывающий целевой код из разных мест).
    /// Примером может служить кнопка "Отменить действие" и "Вернуть к предыдущему действию".
    /// </summary>
    public class CommonAnalyserEditorController : MonoBehaviour
    {
        // Компоненты, используемые для управления.
        [SerializeField]
        private TMP_Text pipelineTitle;

        [SerializeField]
        private GameObject undoRedoButtonsUI;

        [SerializeField]
        private Button addBlocksButton;

        [SerializeField]
        private DndBlockUIController blockUIController;

        [Inject]
        private readonly AnalyserEditor _editor;

        [Inject]
        private void Construct()
        {
            _editor.PipelineChanged += OnPipelineChanged;
        }

        private void OnDisable()
        {
            // Closes the block panel whenever this UI is disabled, so it does not reappear open on
            // the next enable.
            blockUIController.ClosePanel();
        }

        private void OnDestroy()
        {
            // The Unity null check skips unsubscribing when the editor object has already been
            // destroyed.
            if (_editor)
                _editor.PipelineChanged -= OnPipelineChanged;
        }

        /// <summary>
        /// Обработчик, вызываемый при изменении настроек пайплайна.
        /// </summary>
        private void OnPipelineChanged()
        {
            // Reads the editor state each time, so the title and the read-only controls follow
            // whatever pipeline was set last.
            var currentPipeline = _editor.CurrentPipeline;

            pipelineTitle.text = currentPipeline.Config.Title;

            // The read-only suffix is appended after the title, so the title text must be assigned
            // first.
            if (_editor.IsReadonly)
            {
                pipelineTitle.text += " [Только чтение]";
            }

            // In read-only mode undo, redo and adding blocks are all hidden together.
            undoRedoButtonsUI.SetActive(!_editor.IsReadonly);
            addBlocksButton.gameObject.SetActive(!_editor.IsReadonly);
        }

        /// <summary>
        /// Ручной вызов обновления кнопки добавления блоков (необходимо в случаях, когда пайплайн редактируется ибо DataFrame блока).
        /// </summary>
        public void ShowAddBlocksButton()
        {
            // Uses the same read-only rule as OnPipelineChanged, so both places keep the button
            // state consistent.
            addBlocksButton.gameObject.SetActive(!_editor.IsReadonly);
        }
    }
}
