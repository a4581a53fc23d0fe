/*
 * Asset data, edited in the Unity inspector, describing a table. Columns gives each column a
 * localizable title and a Daany column type. Map pairs each photoable with a list of entries, each
 * holding a list of localizable values.
 */
using System.Collections.Generic;
using Daany;
using Normerix.Localization;
using PhotoSystem;
using UnityEngine;

namespace Normerix.Analyser.Data
{
    [CreateAssetMenu(fileName = "NewPhotoablesToTableMap", menuName = "Normerix/Analyser/Photoables To Table", order = 0)]
    public class PhotoablesToTableMap : ScriptableObject
    {
        /// <summary>
        /// The private setters together with field-targeted SerializeField mean these lists are
        /// filled only through Unity serialization.
        /// </summary>
        [field: SerializeField] public List<ColumnInfo> Columns { get; private set; }
        [field: SerializeField] public List<PhotoableToTableEntry> Map { get; private set; }
    }
    
    [System.Serializable]
    public class ColumnInfo
    {
        [field: SerializeField] public RawOrLocalizedString Title { get; private set; }
        [field: SerializeField] public ColType Type { get; private set; }
    }
    
    [System.Serializable]
    public class PhotoableToTableEntry
    {
        [field: SerializeField] public PhotoableData Photoable { get; private set; }
        [field: SerializeField] public List<PhotoableEntries> Entries { get; private set; }
    }
    
    [System.Serializable]
    public class PhotoableEntries
    {
        /// <summary>
        /// Nothing in these types ties the number of Values to the number of Columns.
        /// </summary>
        [field: SerializeField] public List<RawOrLocalizedString> Values { get; private set; }
    }
}
