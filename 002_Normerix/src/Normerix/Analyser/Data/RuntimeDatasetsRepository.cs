/*
 * Registry of the runtime photo and table datasets for the current lesson, keyed by DatasetId,
 * plus a map from each photoable to the dataset that should receive it. The create methods
 * register a dataset and map every item in its config. TryGetPhotoableDestination then routes a
 * captured photoable to its dataset. Photo and table datasets live in separate dictionaries, so
 * the same id can exist in both. ClearAll empties everything, and LessonsManager calls it before
 * building the next lesson's datasets.
 */
using System.Collections.Generic;
using System.Linq;
using Normerix.Datasets;
using UnityEngine;

namespace Normerix.Analyser.Data
{
    public class RuntimeDatasetsRepository
    {
        private readonly Dictionary<DatasetId, PhotoDataset> _photoDatasets = new Dictionary<DatasetId, PhotoDataset>();
        private readonly Dictionary<DatasetId, TableDataset> _tableDatasets = new Dictionary<DatasetId, TableDataset>();
        
        /// <summary>
        /// The first registration wins. A photoable listed by two configs stays mapped to whichever
        /// dataset was created first, and the later one only logs a warning.
        /// </summary>
        private Dictionary<PhotoSystem.PhotoableData, DatasetId> _photoableToDatasetMap = new Dictionary<PhotoSystem.PhotoableData, DatasetId>();
        
        public bool TryCreatePhotoDataset(DatasetConfig config, out PhotoDataset registeredDataset)
        {
            // On a duplicate id the out value is the dataset already stored, and none of the
            // config's photoables are mapped again.
            if (_photoDatasets.TryGetValue(config.Id, out registeredDataset))
            {
                Debug.LogWarning($"PhotoDataset with ID {config.Id} already exists.");
                return false;
            }
            
            registeredDataset = new PhotoDataset(config);
            _photoDatasets[config.Id] = registeredDataset;
            
            foreach (var photoable in config.ItemsToCapture)
            {
                if (!_photoableToDatasetMap.TryAdd(photoable, config.Id))
                {
                    Debug.LogWarning($"PhotoableData {photoable.name} is already mapped to a PhotoDataset.");
                }
            }
            
            return true;
        }
        
        public bool TryCreateTableDataset(DatasetConfig config, out TableDataset registeredDataset)
        {
            if (_tableDatasets.TryGetValue(config.Id, out registeredDataset))
            {
                Debug.LogWarning($"TableDataset with ID {config.Id} already exists.");
                return false;
            }
            
            registeredDataset = new TableDataset(config);
            // The dataframe is built before the dataset is stored, so anything that gets it from
            // the repository receives one that is already set up.
            registeredDataset.CreateDataframe();
            _tableDatasets[config.Id] = registeredDataset;
            
            foreach (var photoable in config.ItemsToCapture)
            {
                if (!_photoableToDatasetMap.TryAdd(photoable, config.Id))
                {
                    Debug.LogWarning($"PhotoableData {photoable.name} is already mapped to a TableDataset.");
                }
            }
            return true;
        }
        
        /// <summary>
        /// Photo datasets are checked before table datasets, so an id registered as both resolves
        /// to the photo dataset.
        /// </summary>
        public bool TryGetPhotoableDestination(PhotoSystem.PhotoableData photoable, out IDataset dataset)
        {
            if (!_photoableToDatasetMap.TryGetValue(photoable, out var datasetId))
            {
                dataset = null;
                return false;
            }

            if (_photoDatasets.TryGetValue(datasetId, out var photoDataset))
            {
                dataset = photoDataset;
                return true;
            }
            
            if (_tableDatasets.TryGetValue(datasetId, out var tableDataset))
            {
                dataset = tableDataset;
                return true;
            }

            dataset = null;
            return true;
        }
        
        public List<IDataset> GetAllDatasets()
        {
            // Photo datasets come first, then table datasets, in a new list on each call.
            return _photoDatasets.Values.Concat<IDataset>(_tableDatasets.Values).ToList();
        }

        public List<PhotoDataset> GetAllPhotoDatasets()
        {
            return _photoDatasets.Values.ToList();
        }

        public List<TableDataset> GetAllTableDatasets()
        {
            return _tableDatasets.Values.ToList();
        }

        public TableDataset GetTableDatasetByIndex(int index)
        {
            // The position follows the dictionary's enumeration order. An index out of range,
            // including a negative one, returns null.
            return _tableDatasets.Values.ElementAtOrDefault(index);
        }
        
        public void ClearAll()
        {
            _photoDatasets.Clear();
            _tableDatasets.Clear();
            _photoableToDatasetMap.Clear();
        }
    }

}
