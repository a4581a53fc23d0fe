/*
 * Forwards analyser and lesson events to UnityEvents set up in the inspector. Hub open and close
 * map directly to two events. On a lesson change it fires the completion event configured for the
 * lesson just left. It also subscribes again to the new lesson's AllCaptured so the event
 * configured for the current lesson fires when everything is captured. Handlers are attached in
 * Awake and removed, together with the subscription, in OnDestroy.
 */
using System.Collections.Generic;
using R3;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.Events;

namespace Normerix.Analyser.Lessons
{
    public class LevelEvents : MonoBehaviour
    {
        [SerializeField] private UnityEvent _analyserHubOpened;
        [SerializeField] private UnityEvent _analyserHubClosed;
        [SerializeField] private LessonEvent[] _lessonEvents;
        [SerializeField] private List<AllCapturedOnLesson> allCapturedOnLesson;
        private System.IDisposable _allCapturedSubscription;
        
        [Inject] private readonly LessonsManager _lessonsManager;
        [Inject] private readonly UI.AnalyserHub _analyserHub;
        /// <summary>
        /// Awake already uses the injected fields, so injection must be done before Awake runs.
        /// </summary>
        private void Awake()
        {
            _lessonsManager.LessonChanged += OnLessonChanged;
            _analyserHub.OnHubOpened += OnHubOpened;
            _analyserHub.OnHubClosed += OnHubClosed;
        }
        
        private void OnDestroy()
        {
            _lessonsManager.LessonChanged -= OnLessonChanged;
            _analyserHub.OnHubOpened -= OnHubOpened;
            _analyserHub.OnHubClosed -= OnHubClosed;
            _allCapturedSubscription?.Dispose();
            _allCapturedSubscription = null;
        }

        private void OnHubOpened()
        {
            _analyserHubOpened?.Invoke();
        }
        
        private void OnHubClosed()
        {
            _analyserHubClosed?.Invoke();
        }
        
        private void OnLessonChanged(Lesson oldLesson, Lesson newLesson)
        {
            // A new AllCaptured stream is built for each lesson, so the old subscription is
            // dropped before subscribing to the current one.
            _allCapturedSubscription?.Dispose();
            _allCapturedSubscription = _lessonsManager.AllCaptured.Subscribe(OnAllCaptured);
            // Only the first entry that matches the old lesson fires, and later entries for the
            // same lesson are ignored.
            foreach (var lessonEvent in _lessonEvents)
            {
                if (lessonEvent.Lesson == oldLesson)
                {
                    lessonEvent.OnLessonCompleted?.Invoke();
                    break;
                }
            }
        }
        
        private void OnAllCaptured(bool allCaptured)
        {
            // False values are ignored. The event fires for every true received, so it can fire
            // again if the combined value returns to true.
            if (!allCaptured) return;
            var currentLesson = _lessonsManager.CurrentLesson;
            // The local variable hides the field of the same name. Only the first entry for the
            // current lesson is used, and no entry means nothing fires.
            var allCapturedOnLesson = this.allCapturedOnLesson.Find(acol => acol.Lesson == currentLesson);
            allCapturedOnLesson?.OnAllCaptured?.Invoke();
        }
    }
    
    [System.Serializable]
    public class LessonEvent
    {
        [field: SerializeField] public Lesson Lesson { get; private set; }
        [field: SerializeField] public UnityEvent OnLessonCompleted { get; private set; }
    }
    
    [System.Serializable]
    public class AllCapturedOnLesson
    {
        [field: SerializeField] public Lesson Lesson { get; private set; }
        [field: SerializeField] public UnityEvent OnAllCaptured { get; private set; }
    }
}
