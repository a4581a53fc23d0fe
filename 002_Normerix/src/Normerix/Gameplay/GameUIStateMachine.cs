/*
 * Holds the request flags and the analyser state used by the game UI state machine. AnalyserState
 * unlocks the cursor, turns off gameplay input, opens the analyser hub and swaps the location
 * ambience for the analyser track. It then checks requests once per frame, showing the pause
 * screen when asked, until an exit request is consumed or the hub closes, and goes back to
 * GameplayState. Exit undoes these steps. GameUIStateMachine keeps a one-entry history and
 * rethrows state errors.
 */
using Normerix.Analyser.Lessons;
using Normerix.Analyser.UI;
using Normerix.Requests;
using JSAM;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UniState;

namespace Normerix.Gameplay
{
    /// <summary>
    /// Flags set by input callbacks and read by GameplayState's frame loop; the three auto-reset
    /// ones drop a press that isn't consumed within 200 or 300 ms.
    /// </summary>
    public class GameplayRequests
    {
        public readonly RequestHandler AnalyserEnter = new();
        public readonly AutoResetRequestHandler PhotoToggle = new(200);
        public readonly RequestHandler HistoryToggle = new();

        public readonly RequestHandler Interact = new();

        public readonly RequestHandler InspectionEnter = new();
        public readonly AutoResetRequestHandler InspectionExit = new(300);
        public readonly AutoResetRequestHandler PauseEnter = new(300);

        public void ResetAll()
        {
            AnalyserEnter.Reset();
            PhotoToggle.Reset();
            HistoryToggle.Reset();
            Interact.Reset();
            InspectionEnter.Reset();
            InspectionExit.Reset();
            PauseEnter.Reset();
        }
    }

    public class AnalyserState : StateBase
    {
        private readonly GameInput _input;
        private readonly AnalyserHub _analyserHub;
        private readonly AnalyserRequests _analyserRequests;
        private readonly PauseModule _pauseModule;
        
        public AnalyserState(GameInput gameInput, AnalyserHub analyserHub, AnalyserRequests analyserRequests, PauseModule pauseModule)
        {
            _input = gameInput;
            _analyserHub = analyserHub;
            _analyserRequests = analyserRequests;
            _pauseModule = pauseModule;
        }

        public override UniTask Initialize(System.Threading.CancellationToken token)
        {
            Cursor.lockState = CursorLockMode.None;
            // Clears any leftover exit request so the loop does not end on its first frame.
            _analyserRequests.AnalyserExit.Reset();
            _input.Gameplay.Disable();
            _analyserHub.Open();
            AudioManager.StopMusicIfPlaying(NormerixAudioLibraryMusic.Ambience_Location);
            AudioManager.PlayMusic(NormerixAudioLibraryMusic.Ambience_Analyser_1);
            // Added on each entry and removed in Exit, so the handler is attached once per visit.
            _input.Other.Escape.performed += OnEscapePressed;
            return UniTask.CompletedTask;
        }

        private void OnEscapePressed(InputAction.CallbackContext obj)
        {
            _analyserRequests.PauseEnter.Request();
        }

        public override async UniTask<StateTransitionInfo> Execute(System.Threading.CancellationToken cancellationToken)
        {
            do
            {
                await UniTask.NextFrame(cancellationToken);
                // The request stays set while the pause screen is up and is consumed only after it
                // closes, so Escape presses made during the pause are dropped.
                if (_analyserRequests.PauseEnter.IsRequested)
                {
                    await _pauseModule.ShowAndWait(cancellationToken);
                    _analyserRequests.PauseEnter.Consume();
                }
            } while (!_analyserRequests.AnalyserExit.Consume() && !_analyserHub.IsClosed);
            return Transition.GoTo<GameplayState>();
        }

        public override UniTask Exit(System.Threading.CancellationToken token)
        {
            AudioManager.StopMusicIfPlaying(NormerixAudioLibraryMusic.Ambience_Analyser_1);
            // Clears both requests on the way out so nothing carries over to the next visit.
            _analyserRequests.ResetAll();
            _analyserHub.Close();
            _input.Gameplay.Enable();
            _input.Other.Escape.performed -= OnEscapePressed;
            return base.Exit(token);
        }
    }

    public class AnalyserRequests 
    {
        public RequestHandler AnalyserExit = new();
        public RequestHandler PauseEnter = new();

        public void ResetAll()
        {
            AnalyserExit.Reset();
            PauseEnter.Reset();
        }
    }

    public class GameUIStateMachine : StateMachine
    {
        /// <summary>
        /// Keeps the machine's state history to a single entry.
        /// </summary>
        protected override int MaxHistorySize => 1;

        /// <summary>
        /// Rethrows the exception in the error data instead of recovering.
        /// </summary>
        protected override void HandleError(StateMachineErrorData errorData)
            => throw errorData.Exception;
    }
}
