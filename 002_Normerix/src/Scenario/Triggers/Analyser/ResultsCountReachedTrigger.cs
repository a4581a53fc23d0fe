/*
 * Trigger that is set when the number of analysis results equals a target count. It counts all
 * results, or, when a pipeline config is set, only results from pipelines using that config. It
 * recounts every time the size of the results collection changes.
 */
using System.Linq;
using Normerix.Analyser.Pipelines;
using Normerix.Analyser.Pipelines.Results;
using ObservableCollections;
using Reflex.Attributes;
using Scenario.Attributes;
using R3;
using UnityEngine;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Results Count Reached")]
    public class ResultsCountReachedTrigger : AScenarioTriggerWithSubscription
    {
        [SerializeField] private int targetCount;
        [SerializeField, Tooltip("Смотреть на результаты для конкретного пайплайна. Не обязательное поле.")] 
        private PipelineConfig targetPipeline;
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;
        
        private bool _cycled;
        
        [Inject] private readonly ResultsRepository _resultsRepository;

        protected override void OnStartObserve()
        {
            // The bool passed to ObserveCountChanged decides whether the current count is emitted
            // on subscribe. This is how the initial check and the cycle flags apply here.
            Subscription = _resultsRepository.Results
                .ObserveCountChanged(initialStateCheck && (!_cycled || cycleStateCheck))
                .Subscribe(OnResultsCountChanged);
        }

        private void OnResultsCountChanged(int count)
        {
            _cycled = true;
            
            // With a pipeline filter, the emitted total is replaced by a filtered count. For
            // example, with 5 results of which 2 come from the target pipeline, a targetCount of 2
            // sets the flag.
            if (targetPipeline != null)
                count = _resultsRepository.Results.Values
                    .Count(pr => pr.Pipeline.Config == targetPipeline);
            
            // The comparison is exact equality, so going past the target clears the flag again.
            IsTriggered.Value = count == targetCount;
        }
        
        public override IScenarioTrigger Clone()
        {
            return new ResultsCountReachedTrigger
            {
                targetCount = targetCount,
                targetPipeline = targetPipeline,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled
            };
        }
    }
}
