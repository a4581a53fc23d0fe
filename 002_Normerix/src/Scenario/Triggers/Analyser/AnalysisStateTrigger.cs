/*
 * Trigger that is set while the analyser hub's current analysis state equals the configured target
 * state. At start it can read the current value directly, depending on the check flags. It then
 * follows later changes of the CurrentAnalysisState reactive property.
 */
using Normerix.Analyser.UI;
using Reflex.Attributes;
using Scenario.Attributes;
using R3;
using UnityEngine;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Analysis State")]
    public class AnalysisStateTrigger : AScenarioTriggerWithSubscription
    {
        [SerializeField] private AnalysisState _targetAnalysisState;
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;

        private bool _cycled;
        
        [Inject] private AnalyserHub _analyserHub;

        protected override void OnStartObserve()
        {
            if (initialStateCheck && (!_cycled || cycleStateCheck))
            {
                // The value is read directly instead of through the subscription, so the initial
                // check can be switched off without losing change notifications.
                IsTriggered.Value = _analyserHub.CurrentAnalysisState.Value == _targetAnalysisState;
            }
            
            // Skips the current value the property sends on subscribe, so only changes arrive here.
            Subscription = _analyserHub.CurrentAnalysisState.Skip(1).Subscribe(OnAnalysisStateChanged);
            
            // Marking the cycle at start makes restarts with cycleStateCheck off skip the direct
            // read.
            _cycled = true;
        }

        private void OnAnalysisStateChanged(AnalysisState state)
        {
            // Each change overwrites the flag, so leaving the target state clears it again.
            IsTriggered.Value = state == _targetAnalysisState;
        }

        public override IScenarioTrigger Clone()
        {
            return new AnalysisStateTrigger
            {
                _targetAnalysisState = _targetAnalysisState,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled
            };
        }
    }
}
