/*
 * Shows another block's visualisation inside this block's body and remembers across save and load
 * whether that body is open. The connected node must implement IVisualisable. Each refresh
 * rebuilds the container from scratch through the injected visualisation system. Refreshes happen
 * on execution and on opening, while closing only hides the body.
 */
using Cysharp.Threading.Tasks;
using Reflex.Attributes;
using UnityEngine;
using System.Threading;
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Core;
using Normerix.Analyser.UI;
using Normerix.Analyser.Visualisation;
using NodeGraph;

namespace Normerix.Analyser
{
    public class VisualisationBlock : AnalyserBlock, ISaveableBlock
    {
        [field: SerializeField] public Port VisualisationInPort { get; private set; }

        [SerializeField] private Transform blockBody;
        [SerializeField] private Transform visualisationContainer;
        [Inject] private readonly BlockVisualisationSystem _visualisationSystem;

        private bool _isVisualisationOpen;

        private void UpdateVisualisation()
        {
            // When the connected node is not IVisualisable nothing is touched, so the container
            // keeps whatever it showed before.
            if (VisualisationInPort.GetConnectedNode() is IVisualisable visualisable)
            {
                var builder = _visualisationSystem.NewBuilder(visualisationContainer);
                builder.ClearContainer();
                if (visualisable.ReadyToVisualise)
                {
                    visualisable.Visualize(builder);
                }

                // The fallback covers both a source that is not ready yet and one whose Visualize
                // added nothing.
                if (builder.IsContainerEmpty)
                {
                    builder.AddFallback("Выполните граф");
                }
            }
        }

        public override async UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            UpdateVisualisation();
            // No asynchronous work is done here: the refresh is synchronous and the cancellation
            // token is unused.
            await UniTask.CompletedTask;
        }

        public void OpenVisualisation()
        {
            _isVisualisationOpen = true;
            blockBody.gameObject.SetActive(true);
            UpdateVisualisation();
        }

        public void CloseVisualisation()
        {
            _isVisualisationOpen = false;
            blockBody.gameObject.SetActive(false);
        }

        /// <summary>
        /// The block's saved state, which is only whether the visualisation body is open.
        /// </summary>
        public class VisualisationBlockData : IBlockData, INodeMemento
        {
            public bool IsVisualisationOpen;

            public VisualisationBlockData()
            {
            }

            public VisualisationBlockData(VisualisationBlock block)
            {
                IsVisualisationOpen = block._isVisualisationOpen;
            }
        }

        public IBlockData GetSaveData()
        {
            return new VisualisationBlockData(this);
        }

        public void LoadFromData(IBlockData data)
        {
            // Loading replays Open or Close instead of just setting the flag. That way the body's
            // active state matches the flag, and an open body is refreshed at once.
            if (data is VisualisationBlockData visualisationData)
            {
                if (visualisationData.IsVisualisationOpen)
                {
                    OpenVisualisation();
                }
                else
                {
                    CloseVisualisation();
                }
            }
            else
            {
                Debug.LogError($"Invalid data type for {nameof(VisualisationBlock)}");
            }
        }
    }
}
