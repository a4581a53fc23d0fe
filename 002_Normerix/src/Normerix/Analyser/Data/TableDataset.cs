/*
 * Keeps photo-derived rows in a Daany DataFrame whose last column, "meta", holds a
 * TableEntryMetadata for each row. CreateDataframe must run first to build an empty frame from the
 * TableDatasetConfig columns. AddOrUpdateEntry then maps a photographed item to its configured
 * rows, replacing that item's earlier rows only when the new photo's accuracy is higher. It also
 * updates AllCaptured by comparing the items present with the config's ItemsToCapture. TakenPhoto
 * copies the ItemPhoto fields the rows keep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daany;
using Normerix.Analyser.Visualisation;
using Normerix.Datasets;
using PhotoSystem;
using R3;
using UnityEngine;

namespace Normerix.Analyser.Data
{
    public class TableDataset : IDataset, IVisualisable
    {
        public string Id { get; }
        public DatasetConfig Config { get; }
        public DataFrame DataFrame { get; set; }
        /// <summary>
        /// Starts false and is changed only by RecalculateCapturedItems, which runs after each
        /// accepted photo.
        /// </summary>
        public Observable<bool> AllCaptured => _allCaptured;

        private readonly ReactiveProperty<bool> _allCaptured = new(false);

        /// <summary>
        /// Leaves DataFrame null until CreateDataframe, so ReadyToVisualise is false and IsEmpty is
        /// true until then.
        /// </summary>
        public TableDataset(DatasetConfig config)
        {
            Id = config.Id;
            Config = config;
        }

        public TableDataset(DataFrame dataFrame, string id, DatasetConfig config)
        {
            DataFrame = dataFrame;
            Id = id;
            Config = config;
        }

        #region IVisualisable

        public bool ReadyToVisualise => DataFrame != null;
        public bool IsEmpty => DataFrame == null || DataFrame.RowCount() == 0;

        public void Visualize(IVisualisationBuilder builder) => builder.AddDataFramePreview(DataFrame);

        #endregion

        private void RecalculateCapturedItems()
        {
            HashSet<PhotoableData> configItems = Config.ItemsToCapture.ToHashSet();

            // Becomes true when every item in ItemsToCapture appears in at least one row. For a
            // config of {A, B, C} and rows for A, A and C, one item is missing, so the value is
            // false.
            HashSet<PhotoableData> dataframeItems = DataFrame["meta"]
                .Select(photo => ((TableEntryMetadata)photo).Photo.photoable)
                .ToHashSet();

            var remainingItemsCount = configItems.Except(dataframeItems).Count();
            Debug.Log($"Captured items count: {dataframeItems.Count}, missing items count: {remainingItemsCount}");

            _allCaptured.Value = remainingItemsCount == 0;
        }

        public void CreateDataframe()
        {
            if (Config is TableDatasetConfig tableConfig)
            {
                List<string> headers = tableConfig.PhotoableToTableMap.Columns
                    .Select(header => header.Title.Value)
                    .ToList();

                List<ColType> headerTypes = tableConfig.PhotoableToTableMap.Columns
                    .Select(header => header.Type)
                    .ToList();

                // meta is appended after the configured columns. It is typed STR but holds
                // TableEntryMetadata objects, and GetColumns leaves it out.
                headers.Add("meta");
                headerTypes.Add(ColType.STR);

                DataFrame = new DataFrame(new List<object>(0), headers, headerTypes.ToArray());
                return;
            }

            Debug.LogError($"TableDataset <{Config.Id}> created with wrong type of DatasetConfig, " +
                           $"expected {nameof(TableDatasetConfig)}, " +
                           $"got {Config.GetType().Name}");
        }

        /// <summary>
        /// Tries int, then float, then keeps the text, all with invariant culture. "3" gives int 3
        /// and "3.5" gives 3.5f. "1,5" stays a string, because neither style accepts a comma.
        /// </summary>
        private static object ParseValue(string s)
        {
            if (int.TryParse(s,
                    System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out int i))
            {
                return i;
            }

            if (float.TryParse(s,
                    System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out float f))
            {
                return f;
            }

            return s;
        }

        void AddEntry(TakenPhoto photo)
        {
            if (DataFrame == null)
            {
                Debug.LogError("Create DataFrame first by method CreateDataframe");
                return;
            }

            if (Config is TableDatasetConfig tableConfig)
            {
                // Uses the first map entry for the photo's item. With no entry, nothing is added
                // and no error is logged.
                PhotoableToTableEntry mapEntry = tableConfig.PhotoableToTableMap.Map
                        .ToList()
                        .Find(row => row.Photoable == photo.photoable);

                if (mapEntry != null)
                {
                    // Each PhotoableEntries becomes its own row, so one photo can add several
                    // rows.
                    foreach (PhotoableEntries tableEntry in mapEntry.Entries)
                    {
                        List<object> entry = tableEntry.Values
                            .Select(value => ParseValue(value.Value))
                            .ToList();

                        // Goes last so that the row lines up with the column order built by
                        // CreateDataframe.
                        entry.Add(new TableEntryMetadata { Photo = photo });

                        DataFrame.AddRow(entry);
                    }
                }
            }
            else
            {
                Debug.LogError($"TableDataset <{Config.Id}> created with wrong type of DatasetConfig, " +
                               $"expected {nameof(TableDatasetConfig)}, " +
                               $"got {Config.GetType().Name}");
            }
        }

        public bool AddOrUpdateEntry(ItemPhoto itemPhoto)
        {
            var photo = new TakenPhoto(itemPhoto);

            // CreateDataframe must have run before this, because the frame is indexed here
            // directly.
            var existingMeta = DataFrame["meta"]
                .FirstOrDefault(value => ((TableEntryMetadata)value).Photo.photoable == photo.photoable)
                as TableEntryMetadata;

            if (existingMeta != null)
            {
                // Only strictly higher accuracy replaces the existing rows. With an existing 0.8,
                // a new 0.8 returns false and a new 0.9 replaces them.
                if (!(existingMeta.Photo.accuracy < photo.accuracy))
                    return false;

                Func<IDictionary<string, object>, int, bool> removePhotoEntriesCondition =
                    ((values, _) => values["meta"] is TableEntryMetadata metadata
                                    && metadata.Photo.photoable == photo.photoable);

                // RemoveRows returns a new frame without every row of this item, because an item
                // can own several rows.
                DataFrame = DataFrame.RemoveRows(removePhotoEntriesCondition);
            }

            AddEntry(photo);
            // Returns true even when AddEntry found no map entry and added no rows.
            RecalculateCapturedItems();
            return true;
        }

        public TableDataset DropNulls()
        {
            // The copy shares Id and Config, but its AllCaptured starts again at false.
            return new TableDataset(DataFrame.DropNA(), Id, Config);
        }

        public List<string> GetColumns()
        {
            return DataFrame.Columns.Except(new[] { "meta" }).ToList();
        }

        public List<TableEntryMetadata> GetMeta()
        {
            return DataFrame["meta"]
                .Select(metaObject => (TableEntryMetadata)metaObject)
                .ToList();
        }
    }

    public class TableEntryMetadata : IComparable<TableEntryMetadata>, IComparable
    {
        public TakenPhoto Photo { get; set; }

        public int CompareTo(TableEntryMetadata other)
        {
            // Orders metadata by photo key using ordinal string comparison.
            return string.Compare(Photo.key, other.Photo.key, StringComparison.Ordinal);
        }

        public int CompareTo(object obj)
        {
            return 0;
        }
    }

    public class TakenPhoto
    {
        public string key;
        public string localizedItemNameKey;
        public PhotoableData photoable;
        public Rect rect;
        public Texture2D texture;
        public float accuracy;

        public TakenPhoto() { }

        public TakenPhoto(ItemPhoto itemPhoto)
        {
            key = itemPhoto.key;
            // The item's Title is kept as the localisation key.
            localizedItemNameKey = itemPhoto.data.Title;
            photoable = itemPhoto.data;
            rect = itemPhoto.rect;
            texture = itemPhoto.texture;
            accuracy = itemPhoto.accuracy;
        }

        /// <summary>
        /// Shallow copy: photoable and texture still refer to the same objects.
        /// </summary>
        public TakenPhoto Clone()
        {
            return new TakenPhoto
            {
                key = key,
                localizedItemNameKey = localizedItemNameKey,
                photoable = photoable,
                rect = rect,
                texture = texture,
                accuracy = accuracy,
            };
        }
    }
}
