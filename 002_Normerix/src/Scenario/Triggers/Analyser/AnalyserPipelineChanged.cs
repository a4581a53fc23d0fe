/*
 * Trigger that is set while the analyser editor's current pipeline uses the configured pipeline
 * config. It can evaluate the state at start, depending on the check flags. It then re-evaluates
 * on each PipelineChanged event until StopObserve detaches the handler.
 */
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Core;
using Normerix.Analyser.Pipelines;
using Reflex.Attributes;
using Scenario.Attributes;
using R3;
using UnityEngine;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Pipeline Changed")]
    public class AnalyserPipelineChanged : IScenarioTrigger
    {
        [SerializeField] private PipelineConfig openedPipeline;

        public ReactiveProperty<bool> IsTriggered { get; } = new ReactiveProperty<bool>();
        
        [SerializeField] private bool initialStateCheck = true;
        [SerializeField, Tooltip("Should check perform every cycle iteration")]
        private bool cycleStateCheck = true;

        [Inject] private AnalyserEditor _analyserEditor;
        
        private bool _cycled;

        public void StartObserve()
        {
            if (initialStateCheck && (!_cycled || cycleStateCheck))
            {
                // With no current pipeline the null-conditional gives null, and this matches only
                // when no config is set in openedPipeline.
                IsTriggered.Value = _analyserEditor.CurrentPipeline?.Config == openedPipeline;
            }

            _analyserEditor.PipelineChanged += OnPipelineChanged;
            // Here the cycle is marked at start, not on a first emitted value, so a restart with
            // cycleStateCheck off skips the initial evaluation.
            _cycled = true;
        }

        public void StopObserve()
        {
            // The implicit bool test skips the unsubscribe when no editor is available.
            if (_analyserEditor)
            {
                _analyserEditor.PipelineChanged -= OnPipelineChanged;
            }
        }

        private void OnPipelineChanged()
        {
            // Every change overwrites the flag, so switching away from the target pipeline clears
            // it again.
            IsTriggered.Value = _analyserEditor.CurrentPipeline?.Config == openedPipeline;
        }

        public IScenarioTrigger Clone()
        {
            return new AnalyserPipelineChanged
            {
                openedPipeline = openedPipeline,
                initialStateCheck = initialStateCheck,
                cycleStateCheck = cycleStateCheck,
                _cycled = _cycled
            };
        }
    }
}
