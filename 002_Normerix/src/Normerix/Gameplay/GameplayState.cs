/*
 * Runs the main in-world state. On entry it clears requests, locks the cursor, makes sure the
 * location ambience is playing and subscribes to inspection starts and Escape. Execute starts a
 * separate input loop that turns button presses into requests. Its own frame loop consumes those
 * requests in a fixed order, opening and closing the photo, inspection, history and pause modules.
 * The loop ends only when an analyser request is consumed; any open module is then closed without
 * waiting, and the state moves to AnalyserState. Exit unsubscribes, clears requests and stops the
 * input loop.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Analyser;
using Normerix.DialogueSystem;
using Normerix.Localization;
using InspectionSystem;
using InteractionSystem;
using JSAM;
using Reflex.Attributes;
using UniState;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Normerix.Gameplay
{

    public class GameplayState : StateBase
    {
        private readonly GameInput.OtherActions _otherActions;
        private readonly GameInput.DialogActions _dialogActions;
        private readonly GameInput.InspectionActions _inspectionActions;
        private readonly GameInput.GameplayActions _gameplayActions;
        private readonly GameplayRequests _gameplayRequests;

        private readonly PhotoModule _photoModule;
        private readonly InspectionModule _inspectionModule;
        private readonly HistoryModule _historyModule;
        [Inject] private readonly LevelData _levelData;
        [Inject] private readonly PauseModule _pauseModule;
        [Inject] private readonly InteractablePresenter _interactablePresenter;

        private readonly InspectablePresenter _inspectablePresenter;
        /// <summary>
        /// Linked to Execute's token, so the input loop stops when either the state is cancelled or
        /// Exit cancels this source.
        /// </summary>
        private CancellationTokenSource _inputCts;

        public GameplayState(
            PhotoModule photoModule,
            InspectionModule inspectionModule,
            HistoryModule historyModule,
            GameInput gameInput,
            GameplayRequests gameplayRequests,
            InspectablePresenter inspectablePresenter)
        {
            _otherActions = gameInput.Other;
            _inspectionActions = gameInput.Inspection;
            _dialogActions = gameInput.Dialog;
            _gameplayActions = gameInput.Gameplay;
            _gameplayRequests = gameplayRequests;

            _photoModule = photoModule;
            _inspectionModule = inspectionModule;
            _historyModule = historyModule;
            _inspectablePresenter = inspectablePresenter;
        }
        
        public override UniTask Initialize(CancellationToken token)
        {
            // Clears presses made before entering, so they don't act on the first frame.
            _gameplayRequests.ResetAll();
            
            Cursor.lockState = CursorLockMode.Locked;
            // Skips starting the track when it is already playing, so it doesn't restart.
            if (!AudioManager.IsMusicPlaying(_levelData.LocationAmbience))
                AudioManager.PlayMusic(_levelData.LocationAmbience);
            _inspectablePresenter.InspectionStarted += OnInspectionStarted;
            _otherActions.Escape.performed += OnEscapePressed;

            return UniTask.CompletedTask;
        }

        private void OnInspectionStarted()
        {
            _gameplayRequests.InspectionEnter.Request();
        }

        private void OnEscapePressed(InputAction.CallbackContext ctx)
        {
            // Escape is ignored while the pause menu is shown, so it can't queue a second pause.
            if (_pauseModule.Enabled)
                return;
            
            _gameplayRequests.PauseEnter.Request();
        }

        /// <summary>
        /// Runs alongside Execute. A press is recorded on one frame and consumed by the main loop
        /// on that frame or a later one. If the main loop is still awaiting a module, an auto-reset
        /// request can expire first; for example, a photo press is lost after 200 ms.
        /// </summary>
        private async UniTaskVoid HandleInputLoop(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                await UniTask.NextFrame(cancellationToken);
            
                if (_gameplayActions.Interact.WasPressedThisFrame())
                    _gameplayRequests.Interact.Request();

                if (_inspectionActions.Close.WasPressedThisFrame())
                    _gameplayRequests.InspectionExit.Request();
                
                if (_otherActions.PhotoMode.WasPressedThisFrame())
                    _gameplayRequests.PhotoToggle.Request();

                if (_dialogActions.History.WasPressedThisFrame())
                    _gameplayRequests.HistoryToggle.Request();
            }
        }
        
        public override async UniTask<StateTransitionInfo> Execute(CancellationToken cancellationToken)
        {
            _inputCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            HandleInputLoop(_inputCts.Token).Forget();

            while (true)
            {
                await UniTask.NextFrame(cancellationToken);
                
                // Escape works as "back": it closes photo mode, else inspection, else history, and
                // opens the pause menu only when none of them is open.
                if (_gameplayRequests.PauseEnter.IsRequested)
                {
                    if (_photoModule.Enabled)
                    {
                        _gameplayRequests.PauseEnter.Consume();
                        // The request is consumed even when photo mode can't toggle, so that
                        // Escape press is dropped.
                        if (_photoModule.CanToggle)
                            await _photoModule.Disable(cancellationToken);
                    }
                    else if (_inspectionModule.Enabled)
                    {
                        _gameplayRequests.PauseEnter.Consume();
                        await _inspectionModule.Disable(cancellationToken);
                    }
                    else if (_historyModule.Enabled)
                    {
                        _gameplayRequests.PauseEnter.Consume();
                        await _historyModule.Disable(cancellationToken);
                    }
                    else
                    {
                        await _pauseModule.ShowAndWait(cancellationToken);
                        _gameplayRequests.PauseEnter.Consume();
                    }
                }
                
                if (_gameplayRequests.Interact.Consume())
                {
                    _interactablePresenter.TryInteract();
                }

                if (_gameplayRequests.InspectionExit.Consume())
                {
                    await _inspectionModule.Disable(cancellationToken);
                }
                                
                if (_gameplayRequests.InspectionEnter.Consume())
                {
                    // History is closed before inspection opens, so the two are never shown
                    // together.
                    if (_historyModule.Enabled)
                        await _historyModule.Toggle(cancellationToken);
                    
                    await _inspectionModule.Enable(cancellationToken);
                }
                
                if (_gameplayRequests.PhotoToggle.Consume())
                {
                    // The same rule applies to photo mode: history closes first.
                    if (_historyModule.Enabled)
                        await _historyModule.Toggle(cancellationToken);
                    
                    await _photoModule.Toggle(cancellationToken);
                }

                if (_gameplayRequests.HistoryToggle.Consume())
                {
                    // A history press is ignored while photo mode or inspection is open.
                    if (!_photoModule.Enabled && !_inspectionModule.Enabled)
                    {
                        await _historyModule.Toggle(cancellationToken);
                    }
                }

                // This is the only exit from the loop. It is checked last, so every other request
                // from the same frame is handled first.
                if (_gameplayRequests.AnalyserEnter.Consume())
                    break;
            }
            
            // Open modules are closed fire-and-forget, so the move to the analyser doesn't wait
            // for them to finish.
            if (_inspectionModule.Enabled)
                _inspectionModule.Disable(cancellationToken).Forget();
            if (_photoModule.Enabled)
                _photoModule.Toggle(cancellationToken).Forget();
            if (_historyModule.Enabled)
                _historyModule.Toggle(cancellationToken).Forget();
            
            return Transition.GoTo<AnalyserState>();
        }

        public override UniTask Exit(CancellationToken token)
        {
            _inspectablePresenter.InspectionStarted -= OnInspectionStarted;
            _otherActions.Escape.performed -= OnEscapePressed;
            _gameplayRequests.ResetAll();
            // Stops the input loop started in Execute.
            _inputCts.Cancel();
            return base.Exit(token);
        }
    }

}
