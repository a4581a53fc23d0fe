/*
 * Takes the table from whatever block feeds datasetInPort and keeps the result of
 * TableDataset.DropNulls. It both shows that result and passes it on to later blocks as its Table.
 * Resolution errors are reported by the resolver and end the run with Error, leaving any earlier
 * Table in place.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Data;
using Normerix.Analyser.Visualisation;
using Normerix.Analyser.Workflow;
using NodeGraph;
using UnityEngine;

namespace Normerix.Analyser.Blocks
{
    public class DropNullsBlock : VisualizableBlock, IProvidesTable
    {
        [SerializeField]
        private Port datasetInPort; 

        public TableDataset Table { get; private set; }
        
        public override bool ReadyToVisualise => Table != null;
        
        public override void Visualize(IVisualisationBuilder builder)
        {
            Table.Visualize(builder);
        }
        
        public override async UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            SetExecutionStatus(ExecutionStatus.Calculating);

            var resolver = new ProvidersResolver(this, Editor.Logger);
            var tableProvider = resolver.Resolve<IProvidesTable>(datasetInPort);
            
            if (resolver.ReportIfErrors())
            {
                SetExecutionStatus(ExecutionStatus.Error);
                return;
            }
            
            Table = tableProvider.Table.DropNulls();
            
            await UniTask.CompletedTask;

            SetExecutionStatus(ExecutionStatus.Completed);
        }

        /// <summary>
        /// Downstream blocks may read Table only after a run has succeeded; before that it is null.
        /// </summary>
        public bool ReadyProvide => Table != null;
    }
}
