/*
 * Sorts the table from tableInPort by one column, in ascending or descending order, and publishes
 * the sorted table with the source's Id and Config for visualisation and downstream blocks. The
 * column choice and the order are two index properties edited in the inspector and saved in
 * SortingBlockData. The column list can only be offered once the upstream block has produced a
 * table, so the inspector needs a completed run before it shows that dropdown.
 */
using System.Collections.Generic;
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
using UnityEngine;

namespace Normerix.Analyser.Blocks.SortingBlock
{
    public class SortingBlock : VisualizableBlock, IInspectable, IProvidesTable, ISaveableBlock
    {
        [SerializeField]
        private Port tableInPort;

        [SerializeField] 
        private RawOrLocalizedString sortingTypeTitle = "Тип сортировки";

        [SerializeField] 
        private RawOrLocalizedString columnsDropdownTitle = "Сортировать по";

        private ReactiveProperty<int> SortingTypeIndex { get; set; }
        private ReactiveProperty<int> SelectedColumn { get; set; }
        
        public bool ReadyProvide => Table != null;
        public TableDataset Table { get; private set; }
        public override bool ReadyToVisualise => Table != null;
        
        protected override void AfterVisualizableBlockInitialize()
        {
            SortingTypeIndex = new(0);
            SelectedColumn = new(0);
        }
        
        public void BuildInspector(IBlockInspectorBuilder builder)
        {
            // Resolving here only reads the current upstream state for the dropdown, and its
            // errors are not reported as they are in ExecuteAsync.
            var resolver = new ProvidersResolver(this, Editor.Logger);
            var tableProvider = resolver.Resolve<IProvidesTable>(tableInPort);

            // Index 0 is the first option, descending, and index 1 is ascending, matching the
            // check in ExecuteAsync.
            builder.DropdownField()
                .SetTitle(sortingTypeTitle.Value)
                .SetOptions(new[] { "По убыванию", "По возрастанию" }, 0)
                .SetValue(SortingTypeIndex.Value)
                .SubscribeTo(SortingTypeIndex)
                .OnValueChanged(this.SetFieldValue(
                    block => block.SortingTypeIndex.Value,
                    (block, newValue) => block.SortingTypeIndex.Value = newValue
                ));

            // HasErrors is checked first, so ReadyProvide is read only when resolution succeeded;
            // the order dropdown above is still shown on this path.
            if (resolver.HasErrors || !tableProvider.ReadyProvide)
            {
                builder.InfoText().WithText("Подключите датасет, выполните пайплайн и откройте эту панель снова");
                return;
            }

            // Column names come from the upstream table at the moment the panel opens, so the list
            // can be out of date if the upstream data changes later.
            List<string> columns = tableProvider.Table.GetColumns();

            builder.DropdownField()
                .SetTitle(columnsDropdownTitle.Value)
                .SetOptions(columns, 0)
                .SetValue(SelectedColumn.Value)
                .SubscribeTo(SelectedColumn)
                .OnValueChanged(this.SetFieldValue(
                    block => block.SelectedColumn.Value,
                    (block, newValue) => block.SelectedColumn.Value = newValue
                ));
        }

        public override void Visualize(IVisualisationBuilder builder)
        {
            Table.Visualize(builder);
        }

        public override UniTask ExecuteAsync(CancellationToken cancellationToken)
        {
            SetExecutionStatus(ExecutionStatus.Calculating);

            var resolver = new ProvidersResolver(this, Editor.Logger);
            var tableProvider = resolver.Resolve<IProvidesTable>(tableInPort);
            
            if (resolver.ReportIfErrors())
            {
                SetExecutionStatus(ExecutionStatus.Error);
                return UniTask.CompletedTask;
            }

            Daany.DataFrame sourceDataFrame = tableProvider.Table.DataFrame;
            // The stored index is a position, not a name: with columns A, B, C and index 1 the
            // sort uses B, and if the upstream columns are reordered the same index picks another
            // column.
            string columnToSortBy = sourceDataFrame.Columns[SelectedColumn.Value];
            Daany.DataFrame resultFrame;

            // Only the value 1 selects ascending SortBy; 0 or any other value falls through to
            // SortByDescending.
            resultFrame = SortingTypeIndex.Value == 1 
                ? sourceDataFrame.SortBy(columnToSortBy) 
                : sourceDataFrame.SortByDescending(columnToSortBy);
            
            // Id and Config are copied from the source table, so only the frame differs.
            Table = new TableDataset(resultFrame, tableProvider.Table.Id, tableProvider.Table.Config);
            
            SetExecutionStatus(ExecutionStatus.Completed);
            return UniTask.CompletedTask;
        }

        public IBlockData GetSaveData()
        {
            return new SortingBlockData()
            {
                SelectedColumn = SelectedColumn.Value,
                SortingTypeIndex = SortingTypeIndex.Value
            };
        }

        public void LoadFromData(IBlockData data)
        {
            if (data is SortingBlockData sortingData)
            {
                // Both values are restored as stored and are not checked against the current table
                // until execution indexes its columns.
                SelectedColumn.Value = sortingData.SelectedColumn;
                SortingTypeIndex.Value = sortingData.SortingTypeIndex;
            }
            else
            {
                Editor.Logger.Error("Invalid data type for SortingBlock");
            }
        }

        public class SortingBlockData : IBlockData
        {
            public int SelectedColumn;
            public int SortingTypeIndex;
        }
    }
}
