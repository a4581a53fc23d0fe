/*
 * Trigger that is set while the analyser hub's block inspector shows the block registered under a
 * given object ID. Once the ID registers, it finds the AnalyserBlock in the object's children. It
 * then polls the inspector's InspectableBlock and compares it with that block. A new registration
 * under the ID switches to a fresh comparison.
 */
using Normerix.Analyser.Blocks;
using Normerix.Analyser.UI;
using Normerix.Extensions;
using Normerix.UniqueId;
using Reflex.Attributes;
using R3;
using UnityEngine;
using Scenario.Attributes;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Inspector Opened")]
    public class InspectorOpenedForBlockTrigger : AScenarioTriggerWithSubscription
    {
        [SerializeField] private ObjectIdReference targetBlockId;
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;
        
        private bool _cycled;
        
        [Inject] private readonly ObjectIdsRepository _repository = null;
        [Inject] private readonly AnalyserHub _analyserHub;

        protected override void OnStartObserve()
        {
            // Switch drops the comparison for an earlier block when another object registers under
            // the ID.
            Subscription = targetBlockId
                .ObserveRegistration(_repository)
                .Select(ObserveBlockInspection)
                .Switch()
                .Subscribe(OnInspectorOpenedForBlock);
        }

        private Observable<bool> ObserveBlockInspection(GameObject gameObject)
        {
            if (gameObject.TryGetComponentInChildren(out AnalyserBlock analyserBlock))
            {
                // EveryValueChanged emits only when the inspected block changes, and Select turns
                // each change into true or false for this block.
                var observable = Observable.EveryValueChanged(_analyserHub.BlockInspector, inspector => inspector.InspectableBlock)
                    .Select(block => block == analyserBlock);
                
                // This check runs at each registration, not at start. Because _cycled is set by
                // the first emission, later starts with cycleStateCheck off wait for a real
                // inspector change.
                if (initialStateCheck && (!_cycled || cycleStateCheck))
                {
                    // The prepended value reports whether the block is already being inspected.
                    observable = observable.Prepend(_analyserHub.BlockInspector.InspectableBlock == analyserBlock);
                }
                
                return observable;
            }

            // An object without an AnalyserBlock produces no values and no log, so the flag stays
            // as it was.
            return Observable.Empty<bool>();
        }

        private void OnInspectorOpenedForBlock(bool state)
        {
            _cycled = true;
            IsTriggered.Value = state;
        }

        public override IScenarioTrigger Clone()
        {
            // The ID reference is assigned as it is, not rebuilt as in the other triggers.
            return new InspectorOpenedForBlockTrigger
            {
                targetBlockId = targetBlockId,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled
            };
        }
    }
}
