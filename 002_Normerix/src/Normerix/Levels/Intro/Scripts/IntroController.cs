/*
 * Drives the intro scene. It locks the cursor, then after delayBeforeDialog seconds invokes the
 * configured event entry through the context provider. It also listens for dialogue completion.
 * When the finished dialogue's id matches dialogueEntry, it waits delayAfterDialogueEnd seconds
 * and loads the next scene through the loading service.
 */
using System;
using Cysharp.Threading.Tasks;
using ContextSystem.ContextProviders;
using ContextSystem.Entries;
using Normerix.Core;
using DialogueSystem;
using Eflatun.SceneReference;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Levels.Intro.Scripts
{
    public class IntroController : MonoBehaviour
    {
        [SerializeField]
        private SceneReference nextSceneToLoad;
        [SerializeField]
        private EntryReference dialogueEntry;
        [SerializeField]
        private EntryReference eventEntryToCall;
        [SerializeField]
        private YarnCompability yarnCompability;

        /// <summary>
        /// Min(0) keeps both delays non-negative in the inspector.
        /// </summary>
        [SerializeField, Min(0)]
        private float delayAfterDialogueEnd = 2f;
        [SerializeField, Min(0)]
        private float delayBeforeDialog = 2f;
        
        [Inject] private readonly IContextProvider _context;
        [Inject] private readonly LoadingService _loadingService;

        private bool _loadNextSceneCalled;

        private void Start()
        {
            Cursor.lockState = CursorLockMode.Locked;
            UniTask.Delay(TimeSpan.FromSeconds(delayBeforeDialog))
                .ContinueWith(() => _context.TryInvokeNext(eventEntryToCall)).Forget();
            yarnCompability.OnDialogueComplete += OnDialogueFinished;
        }

        private void OnDialogueFinished(int id)
        {
            // The flag makes sure repeated completion events for the same dialogue load the scene
            // only once.
            if (dialogueEntry.ID == id && !_loadNextSceneCalled)
            {
                _loadNextSceneCalled = true;
                LoadNextScene().Forget();
            }
        }

        private async UniTask LoadNextScene()
        {
            await UniTask.Delay(TimeSpan.FromSeconds(delayAfterDialogueEnd));
            await _loadingService.LoadSceneAsync(nextSceneToLoad);
        }
    }
}
