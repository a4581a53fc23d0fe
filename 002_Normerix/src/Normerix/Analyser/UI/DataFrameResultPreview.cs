using System.Collections.Generic;
using System.Linq;
using Normerix.Analyser.Data;
using Normerix.DragAndDrop;
using PhotoSystem;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    /// <summary>
    /// Table of a result: a header row with the column names and one draggable row per table row,
    /// carrying the photo and the object that row was made from.
    /// </summary>
    public class DataFrameResultPreview : MonoBehaviour
    {
        [SerializeField] private RectTransform headerContainer;
        [SerializeField] private RectTransform rowsContainer;
        [SerializeField] private DndResultElement rowPrefab;
        [SerializeField] private TMP_Text cellPrefab;

        public void SetInfo(TableDataset table, DndDragHandler dndDragHandler, RectTransform dndPreviewsContainer)
        {
            // Destroy is deferred, so old rows are detached first to leave the containers empty at
            // once.
            Clear(headerContainer);
            Clear(rowsContainer);

            List<string> columns = table.GetColumns().Except(new[] { "texture", "photoable" }).ToList();
            List<IList<object>> columnValues = columns.Select(column => table.DataFrame[column]).ToList();
            // A dataset's rows keep their photo in "meta"; a model's table (ClassificationModel)
            // has "texture" and "photoable" columns instead.
            List<(Texture texture, PhotoableData photoable)> photos = table.DataFrame.Columns.Contains("meta")
                ? table.GetMeta().Select(meta => ((Texture)meta.Photo.texture, meta.Photo.photoable)).ToList()
                : table.DataFrame["texture"]
                    .Zip(table.DataFrame["photoable"], (texture, photoable) => ((Texture)texture, (PhotoableData)photoable))
                    .ToList();

            foreach (string column in columns)
                AddCell(headerContainer, column);

            for (int row = 0; row < photos.Count; row++)
            {
                DndResultElement rowElement = Instantiate(rowPrefab, rowsContainer);
                rowElement.SetDragHandler(dndDragHandler);
                rowElement.SetPreviewsParent(dndPreviewsContainer);
                rowElement.SetTargetPhotoable(photos[row].texture, photos[row].photoable);

                foreach (IList<object> values in columnValues)
                {
                    // Empty cells read "пустое", as in the other table previews.
                    AddCell(rowElement.transform, values[row]?.ToString() ?? "пустое");
                }
            }
        }

        private void AddCell(Transform parent, string text)
        {
            TMP_Text cell = Instantiate(cellPrefab, parent);
            cell.text = text;
        }

        private static void Clear(Transform container)
        {
            while (container.childCount > 0)
            {
                Transform child = container.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }
    }
}
