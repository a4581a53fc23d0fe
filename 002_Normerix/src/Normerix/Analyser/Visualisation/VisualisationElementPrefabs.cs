/*
 * Asset holding the prefabs a VisualisationBuilder instantiates. Each is assigned in the Unity
 * inspector through its property's serialized backing field and is read-only in code.
 */
using Normerix.Analyser.UI;
using Normerix.Analyser.Views;
using UnityEngine;

namespace Normerix.Analyser.Visualisation
{
    [CreateAssetMenu(
        fileName = "Visualisation Element Prefabs",
        menuName = "DorlatroAiEdu/Visualisation Element Prefabs")]
    public class VisualisationElementPrefabs : ScriptableObject
    {
        [field: SerializeField] public IntFieldEditor Int { get; private set; }
        [field: SerializeField] public FloatFieldEditor Float { get; private set; }
        [field: SerializeField] public TextFieldEditor Text { get; private set; }
        [field: SerializeField] public BooleanFieldEditor Boolean { get; private set; }
        [field: SerializeField] public DropdownFieldEditor Dropdown { get; private set; }
        /// <summary>
        /// Typed as the abstract base, so any DataFramePreviewBase subclass prefab, such as
        /// DataFrameTextPreview, can be assigned. The builder then calls it through SetDataFrame.
        /// </summary>
        [field: SerializeField] public DataFramePreviewBase DataFramePreview { get; private set; }
        [field: SerializeField] public ImagePreview ImagePreview { get; private set; }
        [field: SerializeField] public RawImagePreview RawImagePreview { get; private set; }
        [field: SerializeField] public FallbackPreview FallbackPreview { get; private set; }
        [field: SerializeField] public LinearChartPreview LinearChartPreview { get; private set; }
        [field: SerializeField] public BoxPlotChartPreview BoxPlotChartPreview { get; private set; }
    }
}
