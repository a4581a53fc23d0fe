/*
 * Shows a table result by passing its dataset, the drag handler and the previews container to the
 * inner data-frame preview.
 */
using Normerix.Analyser.Data;
using Normerix.Analyser.Pipelines.Results;
using Normerix.DragAndDrop;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    public class ResultTablePreview : ResultPreview
    {
        [SerializeField] private DataFrameResultPreview tablePreview;
        
        private TableDataset _tableDataset;
        
        public void SetInfo(
            RectTransform dndPreviewsContainer, 
            DndDragHandler dndDragHandler, 
            TableResult result)
        {
            // The common header is filled first, so it still shows for a null or empty table even
            // though the inner table preview is not set up.
            SetCommonInfo(result);
            
            _tableDataset = result.Table;
            if (_tableDataset == null || _tableDataset.IsEmpty)
            {
                Debug.LogWarning("Table dataset is empty.");
                return;
            }

            tablePreview.SetInfo(_tableDataset, dndDragHandler, dndPreviewsContainer);
        }
    }
}
