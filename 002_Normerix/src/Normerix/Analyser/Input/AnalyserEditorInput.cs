/*
 * Routes Input System actions to the analyser editor. Undo and redo go to AnalyserEditor, the
 * modifier key sets the graph's hold flag, and ESC cancels the current drag. The action map is
 * created in Awake, enabled and disabled with the component, and disposed when it is destroyed.
 */
using Normerix.Analyser.Core;
using Normerix.DragAndDrop;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.Input
{
    public class AnalyserEditorInput : MonoBehaviour
    {
        [Inject] private readonly AnalyserEditor _analyserEditor;
        [Inject] private readonly DndDragHandler _dragHandler;
        private AnalyserEditorActions _inputActions;

        private void Awake()
        {
            // Created and bound in Awake because OnEnable, which runs after Awake, calls Enable on
            // this instance.
            _inputActions = new AnalyserEditorActions();
            BindDefaultActions();
        }

        private void OnEnable()
        {
            _inputActions.Enable();
        }

        private void OnDisable()
        {
            _inputActions.Disable();
        }

        private void OnDestroy()
        {
            _inputActions.Dispose();
        }
        
        private void BindDefaultActions()
        {
            _inputActions.Default.Undo.performed += OnUndo;
            _inputActions.Default.Redo.performed += OnRedo;
            // Using started for press and canceled for release makes IsModifierKeyHold true for
            // exactly as long as the key is held.
            _inputActions.Default.ModifierKey.started += OnModifierKeyPressed;
            _inputActions.Default.ModifierKey.canceled += OnModifierKeyReleased;
            _inputActions.Default.ESC.performed += OnEsc;
        }

        /// <summary>
        /// The callback contexts are unused. Each handler only forwards to an injected service, so
        /// injection must be done before input arrives.
        /// </summary>
        private void OnUndo(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
        {
            _analyserEditor.Undo();
        }

        private void OnRedo(UnityEngine.InputSystem.InputAction.CallbackContext ctx)
        {
            _analyserEditor.Redo();
        }
        
        private void OnModifierKeyPressed(UnityEngine.InputSystem.InputAction.CallbackContext context)
        {
            _analyserEditor.Graph.IsModifierKeyHold = true;
        }
        
        private void OnModifierKeyReleased(UnityEngine.InputSystem.InputAction.CallbackContext context)
        {
            _analyserEditor.Graph.IsModifierKeyHold = false;
        }
        
        private void OnEsc(UnityEngine.InputSystem.InputAction.CallbackContext context)
        {
            _dragHandler.CancelDrag();
        }
    }
}
