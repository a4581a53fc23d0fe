/*
 * Starts gameplay once the scene has finished loading. The constructor fires RunGameplay, which
 * waits for the loading service to go idle, subscribes to its before-loading event, starts the
 * first lesson if none has begun, raises GameplayStarted and runs the UI state machine from
 * GameplayState. All of this runs under one cancellation source. That source is cancelled when
 * another scene starts loading or on Dispose, which stops the state machine.
 */
using System;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Lessons;
using Normerix.Core;
using Normerix.SaveSystem;
using JSAM;
using Reflex.Attributes;
using UnityEngine;
using UniState;

namespace Normerix.Gameplay
{
    /// <summary>
    /// Interacts with state machine and internal game subsystems.
    /// </summary>
    public class GameplayController : IDisposable
    {
        [Inject] private readonly LoadingService _loadingService;
        [Inject] private readonly LessonsManager _lessonsManager;
        [Inject] private readonly GameContext _gameContext;
        [Inject] private readonly NormerixSave _normerixSave;

        private readonly IStateMachine _gameUIStateMachine;

        public event Action GameplayStarted;

        /// <summary>
        /// Shared by the loading wait and the state machine run. It is null after a scene change
        /// begins.
        /// </summary>
        private System.Threading.CancellationTokenSource _gameplayCts = new();

        public GameplayController(IStateMachine gameUIStateMachine)
        {
            _gameUIStateMachine = gameUIStateMachine;
            RunGameplay().Forget();
        }

        private void OnBeforeSceneChanging()
        {
            _loadingService.BeforeLoading -= OnBeforeSceneChanging;
            AudioManager.StopMusicIfPlaying(NormerixAudioLibraryMusic.Ambience_Location);
            // Nulling the source after disposal makes Dispose's null-conditional calls skip it.
            _gameplayCts.Cancel();
            _gameplayCts.Dispose();
            _gameplayCts = null;
        }

        private async UniTaskVoid RunGameplay()
        {
            await UniTask.WaitWhile(() => _loadingService.IsLoading, cancellationToken: _gameplayCts.Token);
            // Subscribed only after loading ends and unsubscribed in the handler itself, so it
            // fires once.
            _loadingService.BeforeLoading += OnBeforeSceneChanging;
            StartFirstLesson();
            Debug.Log("Gameplay started");
            GameplayStarted?.Invoke();
            await _gameUIStateMachine.Execute<GameplayState>(_gameplayCts.Token);
        }

        private void StartFirstLesson()
        {
            // An index of -1 means no lesson has begun; any other index is left unchanged.
            if (_lessonsManager.CurrentLessonIdx == -1)
            {
                _lessonsManager.NextLesson();
            }
        }

        public void Dispose()
        {
            _loadingService.BeforeLoading -= OnBeforeSceneChanging;
            _gameplayCts?.Cancel();
            _gameplayCts?.Dispose();
        }

        public void ExitToMainMenu()
        {
            _loadingService.LoadSceneAsync(_gameContext.MainMenuScene).Forget();
        }
    }
}
