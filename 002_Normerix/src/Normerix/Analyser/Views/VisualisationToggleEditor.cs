/*
 * Links a UI toggle to a block's visualisation. When the user toggles, the block is asked to
 * create or remove its visualisation block, and the block's VisualisationConnected stream sets the
 * toggle back. Initialize must run before clicks reach the toggle, and OnDestroy undoes both
 * links.
 */
using Normerix.Analyser.Blocks;
using R3;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Views
{
    public class VisualisationToggleEditor : MonoBehaviour
    {
        [SerializeField] private Toggle toggle;

        [Inject] private readonly Core.AnalyserEditor _analyserEditor;

        private VisualizableBlock _visualizableBlock;
        private System.IDisposable _visualisationStateSubscription;

        public void Initialize(VisualizableBlock visualizableBlock)
        {
            _visualizableBlock = visualizableBlock;

            _visualisationStateSubscription = _visualizableBlock.VisualisationConnected
                .Subscribe(HandleVisualisationState);

            toggle.onValueChanged.AddListener(OnToggleValueChanged);
        }

        private void OnDestroy()
        {
            // The subscription is null if Initialize was never called.
            _visualisationStateSubscription?.Dispose();
            toggle.onValueChanged.RemoveListener(OnToggleValueChanged);
        }

        private void OnToggleValueChanged(bool state)
        {
            if (state)
                _visualizableBlock.TryCreateVisualisationBlock();
            else
                _visualizableBlock.RemoveVisualisationBlock();
        }

        private void HandleVisualisationState(bool visualisationState)
        {
            // Set without notify, so mirroring the block's state does not fire
            // OnToggleValueChanged and create or remove a block again.
            toggle.SetIsOnWithoutNotify(visualisationState);
        }
    }
}
