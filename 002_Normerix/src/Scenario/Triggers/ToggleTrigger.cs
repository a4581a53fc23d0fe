/*
 * Trigger that is set while a UI Toggle, found by object ID, holds the configured value. After
 * registration it finds a Toggle in the object's children and follows its value changes. Depending
 * on the check flags, it first reports toggle.isOn. A new registration under the ID switches to
 * the new toggle.
 */
using System;
using Normerix.Extensions;
using R3;
using UnityEngine;
using UnityEngine.UI;
using Normerix.UniqueId;
using Reflex.Attributes;
using Scenario.Attributes;

namespace Scenario.Triggers
{
    [ScenarioTrigger("UI/Toggle")]
    public class ToggleTrigger : AScenarioTriggerWithSubscription
    {
        [SerializeField] private ObjectIdReference toggleId;
        [SerializeField] private bool targetValue = true;
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;

        private bool _cycled;
        
        [Inject] private readonly ObjectIdsRepository _objectIdsRepository = null;

        protected override void OnStartObserve()
        {
            Subscription = toggleId
                .ObserveRegistration(_objectIdsRepository)
                .Select(ObserveToggle)
                .Switch()
                .Subscribe(OnToggleValueChanged);
        }

        private Observable<bool> ObserveToggle(GameObject gameObject)
        {
            if (gameObject.TryGetComponentInChildren(out Toggle toggle))
            {
                // Skip(1) drops the first value from OnValueChangedAsObservable, so the starting
                // state is reported only through the optional prepend.
                var observable = toggle.OnValueChangedAsObservable().Skip(1);

                // For example, with initialStateCheck true and cycleStateCheck false, the first
                // start emits isOn at once, and later starts wait for the user to change the
                // toggle.
                if (initialStateCheck && (!_cycled || cycleStateCheck))
                {
                    observable = observable.Prepend(toggle.isOn);
                }

                return observable;
            }

            Debug.LogError($"[ToggleTrigger] Object {gameObject.name} by id {toggleId} does not have a Toggle component.");
            // Without a Toggle the stream is empty, so IsTriggered keeps its value after the
            // error.
            return Observable.Empty<bool>();
        }

        private void OnToggleValueChanged(bool value)
        {
            _cycled = true;
            // With targetValue false, the trigger is set while the toggle is off.
            IsTriggered.Value = value == targetValue;
        }

        public override IScenarioTrigger Clone()
        {
            return new ToggleTrigger
            {
                toggleId = new ObjectIdReference(toggleId.Value),
                targetValue = targetValue,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled,
            };
        }
    }
}
