/*
 * Picks one of the repository's table datasets by index and publishes it as Table for
 * visualisation and downstream blocks. The index lives in a reactive property that is edited
 * through the inspector dropdown and round-tripped through LoadTableBlockData. Execution hands the
 * index straight to GetTableDatasetByIndex and then marks the run Completed; unlike the photo
 * loader, it does not compare the index with the list first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Core;
using Normerix.Analyser.Data;
using Normerix.Analyser.UI;
using Normerix.Analyser.Visualisation;
using Normerix.Analyser.Workflow;
using Normerix.Blocks;
using Normerix.Localization;
using NodeGraph;
using R3;
using Reflex.Attributes;
using UnityEngine;

namespace Normerix.Analyser.Blocks
{
    public class LoadTableDataset : VisualizableBlock, ILoadBlock, IProvidesTable, IInspectable, ISaveableBlock
    {
        [Inject]
        private readonly RuntimeDatasetsRepository _runtimeDatasetsRepository;
        
        private ReactiveProperty<int> SelectedDataset { get; set; }
        
        public bool ReadyProvide => Table != null;
        public TableDataset Table { get; private set; }

        protected override void AfterVisualizableBlockInitialize()
        {
            SelectedDataset = new(0);
        }
        
        public override bool ReadyToVisualise => Table != null;

        public override void Visualize(IVisualisationBuilder builder)
        {
            Table.Visualize(builder);
        }

        [SerializeField]
        private RawOrLocalizedString datasetSelectionTitle = "Выберите·датасет";

        public void BuildInspector(IBlockInspectorBuilder inspectorBuilder)
        {
            List<Data.TableDataset> tableDatasets = _runtimeDatasetsRepository.GetAllTableDatasets();
            // Titles keep repository order, so dropdown position i maps to
            // GetTableDatasetByIndex(i) as long as the list has not changed.
            string[] datasetTitles = tableDatasets.Select(td => td.Config.Title.Value).ToArray();

            // Options are set with a default of 0, and SetValue then moves the dropdown to the
            // stored index.
            inspectorBuilder.DropdownField()
                .SetTitle(datasetSelectionTitle.Value)
                .SetOptions(datasetTitles, 0)
                .SetValue(SelectedDataset.Value)
                .SubscribeTo(SelectedDataset)
                .OnValueChanged(this.SetFieldValue(
                    block => block.SelectedDataset.Value,
                    (block, newValue) => block.SelectedDataset.Value = newValue
                ));
        }

        public override UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            SetExecutionStatus(ExecutionStatus.Calculating);

            // Whatever GetTableDatasetByIndex returns is published as is; a null result would keep
            // ReadyProvide and ReadyToVisualise false.
            Table = _runtimeDatasetsRepository.GetTableDatasetByIndex(SelectedDataset.Value);
            
            SetExecutionStatus(ExecutionStatus.Completed);
            // The work is synchronous, so a finished task is returned instead of using async.
            return UniTask.CompletedTask;
        }
        
        public IBlockData GetSaveData()
        {
            return new LoadTableBlockData(this);
        }

        public void LoadFromData(IBlockData data)
        {
            if (data is LoadTableBlockData tableData)
            {
                SelectedDataset.Value = tableData.SelectedDataset;
            }
            else
            {
                // Unlike the photo loader, a wrong data type is logged here, and the selection is
                // left unchanged.
                Editor.Logger.Error("Invalid data type for LoadTableDataset");
            }
        }

        public class LoadTableBlockData : IBlockData
        {
            public int SelectedDataset;
            
            public LoadTableBlockData() { }
            
            public LoadTableBlockData(LoadTableDataset block)
            {
                SelectedDataset = block.SelectedDataset.Value;
            }
        }
    }
}
