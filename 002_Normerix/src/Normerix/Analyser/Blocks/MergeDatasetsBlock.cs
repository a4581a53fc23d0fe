/*
 * Takes two table inputs, whose ports are found by name when the block initialises. It checks that
 * both ports are connected and that each connected node provides a table, then publishes the left
 * input's table as its own Table. Failures are written to the Unity console instead of the editor
 * logger, and each one ends the run with Error.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Data;
using Normerix.Analyser.Workflow;
using NodeGraph;
using R3;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.Blocks
{
    public class MergeDatasetsBlock : AnalyserBlock, IProvidesTable
    {
        /// <summary>
        /// These names must match the block's in-ports; a mismatch leaves the port field null,
        /// which is logged at initialisation without stopping it.
        /// </summary>
        private const string DatasetLeftPortName = "dataset-left-in";
        private const string DatasetRightPortName = "dataset-right-in";
        
        private Port leftDatasetPort;
        private Port rightDatasetPort;
        
        public TableDataset Table { get; private set; }
        
        protected override void AfterBlockInitialize()
        {
            // AfterBlockInitialize is overridden directly here because this block derives from
            // AnalyserBlock rather than VisualizableBlock, whose version is sealed.
            if (!TryGetInPortByName(DatasetLeftPortName, out leftDatasetPort))
            {
                Debug.LogError("Left dataset port not found. Maybe its name is incorrect.");
            }
            
            if (!TryGetInPortByName(DatasetRightPortName, out rightDatasetPort))
            {
                Debug.LogError("Right dataset port not found. Maybe its name is incorrect.");
            }
        }
        
        private bool Validate()
        {
            // Both ports are checked before returning, so a run with neither connected logs two
            // errors instead of one.
            bool success = true;
            
            if (!leftDatasetPort.IsConnected)
            {
                Debug.LogError("Left dataset port is not connected.");
                success = false;
            }
            
            if (!rightDatasetPort.IsConnected)
            {
                Debug.LogError("Right dataset port is not connected.");
                success = false;
            }
            
            return success;
        }

        public override async UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            SetExecutionStatus(ExecutionStatus.Calculating);

            // Each failed check sets the Error status before returning, so the run stops here.
            if (!Validate())
            {
                SetExecutionStatus(ExecutionStatus.Error);
                return;
            }
            
            // A connected node that is not a table provider becomes null through the as cast,
            // which the check below catches.
            var leftDatasetNode = leftDatasetPort.GetConnectedNode() as IProvidesTable;
            if (leftDatasetNode == null)
            {
                Debug.LogError("Left dataset node is not of type IProvidesTable");
                SetExecutionStatus(ExecutionStatus.Error);
                return;
            }
            
            var rightDatasetNode = rightDatasetPort.GetConnectedNode() as IProvidesTable;
            if (rightDatasetNode == null)
            {
                Debug.LogError("Right dataset node is not of type IProvidesTable");
                SetExecutionStatus(ExecutionStatus.Error);
                return;
            }
            
            TableDataset leftTable = leftDatasetNode.Table;
            TableDataset rightTable = rightDatasetNode.Table;
            
            Table = leftTable;
            
            Debug.LogWarning("[MergeDatasetsBlock]: Code of that block is not implemented yet.");

            SetExecutionStatus(ExecutionStatus.Completed);
            
            await UniTask.CompletedTask;
        }
        
        public bool ReadyProvide => Table != null;
    }
}
