/*
 * Trigger that is set while a block's visualisation state equals the configured target state. Once
 * the object ID registers, it finds a VisualizableBlock in the object's children and follows its
 * VisualisationConnected stream. Depending on the check flags, it first reports
 * IsVisualisationEnabled. An object without such a block logs an error and produces no values.
 */
using Normerix.Analyser.Blocks;
using Normerix.Extensions;
using Normerix.UniqueId;
using Reflex.Attributes;
using Scenario.Attributes;
using R3;
using UnityEngine;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Visualisation For Block Changed")]
    public class VisualisationForBlockChanged : AScenarioTriggerWithSubscription
    {
        [SerializeField] private ObjectIdReference targetBlockId;
        [SerializeField] private bool targetState;
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;
        
        private bool _cycled;
        
        [Inject] private readonly ObjectIdsRepository _repository = null;

        protected override void OnStartObserve()
        {
            // Switch keeps only the stream of the object most recently registered under the ID.
            Subscription = targetBlockId
                .ObserveRegistration(_repository)
                .Select(ObserveBlockVisualisation)
                .Switch()
                .Subscribe(OnVisualisationStateChanged);
        }

        private Observable<bool> ObserveBlockVisualisation(GameObject gameObject)
        {
            if (gameObject.TryGetComponentInChildren(out VisualizableBlock visualizableBlock))
            {
                // Skip(1) drops the stream's first emission, so the starting state comes only from
                // the optional prepend below.
                var observable = visualizableBlock.VisualisationConnected.Skip(1);
                
                // This runs at each registration. With initialStateCheck on, the first start
                // reports the current state, and later starts do so only when cycleStateCheck is
                // set.
                if (initialStateCheck && (!_cycled || cycleStateCheck))
                {
                    observable = observable.Prepend(visualizableBlock.IsVisualisationEnabled);
                }

                return observable;
            }
            else
            {
                Debug.LogError($"GameObject {gameObject.name} with ID '{targetBlockId}' is not a VisualizableBlock.", gameObject);
                // The empty stream leaves IsTriggered unchanged after the error.
                return Observable.Empty<bool>();
            }
        }

        private void OnVisualisationStateChanged(bool state)
        {
            _cycled = true;
            // A targetState of false makes the trigger wait for visualisation to be off. For
            // example, a false state with a false targetState sets the flag.
            IsTriggered.Value = state == targetState;
        }

        public override IScenarioTrigger Clone()
        {
            return new VisualisationForBlockChanged
            {
                targetBlockId = targetBlockId,
                targetState = targetState,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled
            };
        }
    }
}
