/*
 * Trigger that is set while the lessons manager's current lesson index equals the configured
 * target index. It follows changes of that index and, depending on the two check flags, also
 * reports the index at start.
 */
using System;
using Normerix.Analyser.Lessons;
using Reflex.Attributes;
using Scenario.Attributes;
using R3;
using UnityEngine;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Active Lesson")]
    public class ActiveLessonTrigger : AScenarioTriggerWithSubscription
    {
        [SerializeField] private int targetLessonIdx;
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;

        private bool _cycled;
        
        [Inject] private LessonsManager _lessonsManager;

        protected override void OnStartObserve()
        {
            // EveryValueChanged polls CurrentLessonIdx and emits when it differs from the previous
            // value.
            var observable = Observable.EveryValueChanged(_lessonsManager, lm => lm.CurrentLessonIdx);

            // The current index is prepended on the first start, or on every start when
            // cycleStateCheck is set. For example, with initialStateCheck true and cycleStateCheck
            // false, only the first start reports the index at once.
            if (initialStateCheck && (!_cycled || cycleStateCheck))
            {
                observable = observable.Prepend(_lessonsManager.CurrentLessonIdx);
            }

            Subscription = observable.Subscribe(lessonIdx =>
            {
                IsTriggered.Value = lessonIdx == targetLessonIdx;
                // Marking the cycle after the first emission lets later starts skip the initial
                // report when cycleStateCheck is off.
                _cycled = true;
            });
        }

        public override IScenarioTrigger Clone()
        {
            return new ActiveLessonTrigger
            {
                targetLessonIdx = targetLessonIdx,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled
            };
        }
    }
}
