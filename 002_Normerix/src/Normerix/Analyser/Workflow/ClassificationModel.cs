/*
 * Classifies photos by looking each one up in an assigned classification table and returns the
 * matches as a Daany DataFrame. The columns are the table headers followed by "texture" and
 * "photoable". Each photo whose photoable has a row adds one data row, and photos without a row
 * are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Daany;
using Normerix.Analyser.Data;
using UnityEngine;

namespace Normerix.Analyser.Workflow
{
    [CreateAssetMenu(fileName = "New ClassificationModel", menuName = "Normerix/Analyser/Models/Classification")]
    public class ClassificationModel : AModelSo
    {
        [SerializeField] private ClassificationTable detectionTable;

        public virtual UniTask<DataFrame> ProcessPhotoDataset(PhotoDataset inputDataset)
        {
            // Without a table, an error is logged and an empty frame with no columns is returned.
            if (detectionTable == null)
            {
                Debug.LogError("Detection table is not assigned.", this);
                return UniTask.FromResult(
                    DataFrame.CreateEmpty(new List<string>())
                );
            }

            List<TakenPhoto> photos = inputDataset.Photos;
            List<string> columnNames = detectionTable.ColumnHeaders
                .Select(ls => ls.Value)
                .ToList();
            columnNames.Add("texture");
            columnNames.Add("photoable");

            // Sized for every photo; photos without a matching row leave their slots at the end
            // unfilled, and only the filled part becomes the table.
            object[] values = new object[columnNames.Count * photos.Count];

            int valuesIndex = 0;
            for (int i = 0; i < photos.Count; i++)
            {
                TakenPhoto photo = photos[i];
                // When several rows share a photoable, only the first one is used.
                ClassificationTableRow row = detectionTable.Rows
                    .FirstOrDefault(v => v.Photoable == photo.photoable);
                if (row != null)
                {
                    // Stopping two short of the column count covers only the header columns,
                    // taking the row's value at the same index as each header.
                    for (int j = 0; j < columnNames.Count - 2; j++)
                    {
                        string value = row.Values[j].Value;
                        if (value.Contains("{name}"))
                        {
                            // The placeholder is filled with the photo's localizedItemNameKey; for
                            // example, a cell "{name} found" with key "cat" becomes "cat found".
                            value = value.Replace("{name}", photo.localizedItemNameKey);
                        }

                        values[valuesIndex++] = value;
                    }

                    values[valuesIndex++] = photo.texture;
                    values[valuesIndex++] = photo.photoable;
                }
            }

            // Values were written one photo after another, so the slice is row by row. For
            // example, 3 headers and 4 photos give 5 columns and 20 slots; with 3 matches
            // valuesIndex is 15, which makes 3 rows.
            DataFrame outputDataset = new DataFrame(values[..valuesIndex], columnNames);

            return UniTask.FromResult(outputDataset);
        }
    }
}
