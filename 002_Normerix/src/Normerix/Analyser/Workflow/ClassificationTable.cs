/*
 * Asset holding a classification table: column headers plus rows, each row tied to one photoable,
 * which ClassificationModel matches against a photo's photoable.
 */
using System.Collections.Generic;
using Normerix.Localization;
using UnityEngine;

namespace Normerix.Analyser.Workflow
{
    [CreateAssetMenu(
        fileName = "NewClassificationTable",
        menuName = "Normerix/Analyser/Models/Classification Table",
        order = 0)]
    public class ClassificationTable : ScriptableObject
    {
        [field: SerializeField] public RawOrLocalizedString[] ColumnHeaders { get; private set; }
        [field: SerializeField] public List<ClassificationTableRow> Rows { get; private set; }
    }
}
