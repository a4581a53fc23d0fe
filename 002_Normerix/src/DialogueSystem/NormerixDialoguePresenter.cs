/*
 * Shows the speaker's portrait for each Yarn line, adds the line to a history view if the scene
 * has one, and moves the dialogue on by itself after a configured pause, or at once when the skip
 * input fires. The class is a dialogue presenter for the runner and also a markup handler
 * registered on a second presenter, which reports when a line starts and finishes displaying. When
 * that presenter finishes a line, a cancellable delay starts. Pressing skip cancels that delay and
 * asks the runner for the next line, so one line is not requested twice.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Reflex.Attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JSAM;
using UnityEngine.InputSystem;
using Yarn.Markup;
using Yarn.Unity;
using YarnTask = Yarn.Unity.YarnTask;

namespace DialogueSystem
{
    public class NormerixDialoguePresenter : DialoguePresenterBase, IActionMarkupHandler
    {
        [Header("Dependencies")]
        [SerializeField] private DialogueRunner runner;
        [SerializeField] private DialoguePresenterBase presenter;
        [SerializeField] private Image characterIcon;

        [Inject] private Normerix.DialogueSystem.NormerixDialoguePresenterConfig config;
        
        private CancellationTokenSource _cts;
        [Inject] private GameInput _gameInput;

        private void Start()
        {
            // Registering with the text presenter is what makes OnLineDisplayBegin and
            // OnLineDisplayComplete get called; without it, this class never starts the timed
            // advance.
            presenter.ActionMarkupHandlers.Add(this);
        }

        private void OnEnable()
        {
            _gameInput.Dialog.Skip.performed += OnSkip;
        }
        private void OnDisable()
        {
            _gameInput.Dialog.Skip.performed -= OnSkip;
        }
        private void OnSkip(InputAction.CallbackContext context)
        {
            RequestNextLine();
        }
        private void RequestNextLine()
        {
            // Cancelling the pending delay first stops QueueNextLine from making a second request
            // after this one.
            _cts?.Cancel();
            runner.RequestNextLine();
        }
        private async UniTask QueueNextLine()
        {
            // A line that completes while an earlier delay is still pending replaces that delay,
            // so at most one timed advance is waiting at a time.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            
            // If the delay is cancelled, the await throws and the request below is skipped.
            await UniTask.WaitForSeconds(config.TimeBetweenLines, cancellationToken: _cts.Token);
            
            runner.RequestNextLine();
        }
        
        public void OnPrepareForLine(MarkupParseResult line, TMP_Text text) {}
        public void OnLineDisplayBegin(MarkupParseResult line, TMP_Text text)
        {
            AudioManager.PlaySound(NormerixAudioLibrarySounds.Dialogue_Popup);
        }
        public YarnTask OnCharacterWillAppear(int currentCharacterIndex, MarkupParseResult line, CancellationToken cancellationToken)
        {
            return YarnTask.CompletedTask;
        }
        /// <summary>
        /// Returns at once without waiting; the timed or skipped request decides when the next line
        /// comes.
        /// </summary>
        public override YarnTask RunLineAsync(LocalizedLine line, LineCancellationToken token)
        {
            var sprite = config.GetCharacterSprite(line.CharacterName);
            characterIcon.sprite = sprite;
            
            // The history view is looked up in the scene on every line and is optional; with none,
            // the portrait still changes but the line is not recorded.
            var historyView = GameObject.FindFirstObjectByType<Normerix.DialogueSystem.DialogueHistoryView>();
            if (historyView != null)
            {
                historyView.AddLine(new Normerix.DialogueSystem.DialogueHistoryInfo
                {
                    sprite = sprite,
                    name = line.CharacterName,
                    line = line.TextWithoutCharacterName.Text
                });
            }
            
            return YarnTask.CompletedTask;
        }
        public override YarnTask<DialogueOption> RunOptionsAsync(DialogueOption[] dialogueOptions, CancellationToken cancellationToken)
        {
            return YarnTask<DialogueOption>.FromResult(null);
        }
        public override YarnTask OnDialogueStartedAsync() => YarnTask.CompletedTask;
        public override YarnTask OnDialogueCompleteAsync() 
        {
            // When the dialogue ends, the history view is asked to reload so it reflects the lines
            // added during this run.
            var historyView = GameObject.FindFirstObjectByType<Normerix.DialogueSystem.DialogueHistoryView>();
            if (historyView != null)
            {
                historyView.ReloadData();
            }
            
            return YarnTask.CompletedTask;
        }
        /// <summary>
        /// Forget runs the delay without awaiting it, so this display callback returns immediately.
        /// </summary>
        public void OnLineDisplayComplete() => QueueNextLine().Forget();
        public void OnLineWillDismiss() { }
    }
}
