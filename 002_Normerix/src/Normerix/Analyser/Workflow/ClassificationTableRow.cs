/*
 * One table row: the photoable it matches and its cell values, indexed like the table's column
 * headers.
 */
using System;
using PhotoSystem;

namespace Normerix.Analyser.Workflow
{
    using System;
    using UnityEngine;
    using Normerix.Localization;
    
    [Serializable]
    public class ClassificationTableRow
    {
        [field: SerializeField] public PhotoableData Photoable { get; private set; }
        [field: SerializeField] public RawOrLocalizedString[] Values { get; private set; }
    }
}
