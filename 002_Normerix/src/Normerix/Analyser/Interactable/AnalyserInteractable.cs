/*
 * Scene object the player interacts with to enter the analyser, which it does by raising the
 * AnalyserEnter gameplay request. It registers with the interactable presenter while enabled. On
 * every lesson change it subscribes again to the lesson's AllCaptured stream and shows or hides
 * its GameObject to match, so it is available only once all data for the lesson is captured.
 */
using Normerix.Analyser.Lessons;
using Normerix.Analyser.UI;
using Normerix.Gameplay;
using InteractionSystem;
using R3;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.Interactable
{
    public class AnalyserInteractable : MonoBehaviour, IInteractable
    {
        [SerializeField] private InteractionDataSO interactionData;
        
        public IInteractionData Data => interactionData;
        public bool CanInteract { get; } = true;
        public Vector3 Position => transform.position;
        
        private System.IDisposable _allCapturedSubscription;
        
        [Inject] private readonly InteractablePresenter _presenter;
        [Inject] private AnalyserHub _analyserHub;
        [Inject] private readonly GameplayRequests _gameplayRequests;
        [Inject] private readonly LessonsManager _lessonsManager;

        [Inject]
        private void Construct()
        {
            // The subscription is made in the injection method because the handler needs
            // LessonsManager, and it must exist before the first lesson change fires.
            _lessonsManager.LessonChanged += OnLessonChanged;
        }

        private void OnEnable()
        {
            _presenter.Register(this);
        }

        private void OnDisable()
        {
            _presenter.Unregister(this);
        }
        
        private void OnDestroy()
        {
            _allCapturedSubscription?.Dispose();
            _lessonsManager.LessonChanged -= OnLessonChanged;
        }
        
        private void OnLessonChanged(Lesson oldLesson, Lesson newLesson)
        {
            _allCapturedSubscription?.Dispose();
            // The previous lesson's stream is disposed because LessonsManager builds a new
            // AllCaptured for each lesson. Observable.Return(true) emits at once on subscribe, so
            // a lesson with no datasets shows this object immediately.
            _allCapturedSubscription = _lessonsManager.AllCaptured.Subscribe(OnAllCaptured);
        }
        
        private void OnAllCaptured(bool allCaptured)
        {
            // Hiding the object also runs OnDisable and unregisters it from the presenter. The
            // subscription stays alive while the object is inactive, so a later true can show it
            // again.
            gameObject.SetActive(allCaptured);
        }

        public void Interact()
        {
            _gameplayRequests.AnalyserEnter.Request();
        }
    }
}
