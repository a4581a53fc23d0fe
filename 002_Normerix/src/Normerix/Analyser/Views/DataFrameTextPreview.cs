/*
 * Shows a DataFrame as text by putting the string from Daany's ToConsole, called with 15, into a
 * TextMeshPro field.
 */
using Daany;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.Views
{
    public class DataFrameTextPreview : DataFramePreviewBase
    {
        [SerializeField] private TMP_Text _previewField;

        public override void SetDataFrame(DataFrame dataFrame)
        {
            _previewField.text = dataFrame.ToConsole(15);
        }
    }
}
