/*
 * Inspector asset holding every setting for SkiaLinearChartDrawer: canvas size, layout paddings,
 * data-range padding, and the colours, sizes and toggles for each chart layer. All values are
 * read-only at runtime and are set in the inspector.
 */
using UnityEngine;

namespace Normerix.Analyser.Charts
{
    [CreateAssetMenu(fileName = "NewSkiaLinearChartParams", menuName = "Normerix/Charts/Linear Chart Parameters")]
    public class SkiaLinearChartParameters : ScriptableObject
    {
        [field: Header("Chart Settings")]
        [field: SerializeField] public int Width { get; private set; } = 1024;
        [field: SerializeField] public int Height { get; private set; } = 1024;
        [field: SerializeField] public FilterMode FilterMode { get; private set; } = FilterMode.Bilinear;
        
        [field: Header("Paddings")]
        [field: SerializeField] public float PaddingLeft { get; private set; }
        [field: SerializeField] public float PaddingRight { get; private set; }
        [field: SerializeField] public float PaddingTop { get; private set; }
        [field: SerializeField] public float PaddingBottom { get; private set; }
        
        [field: Header("Data Padding (%)")]
        [field: SerializeField, Range(0f, 0.5f), Tooltip("Padding before first X value as percentage of data range")] 
        public float XStartPadding { get; private set; } = 0.05f;
        [field: SerializeField, Range(0f, 0.5f), Tooltip("Padding after last X value as percentage of data range")] 
        public float XEndPadding { get; private set; } = 0.05f;
        [field: SerializeField, Range(0f, 0.5f), Tooltip("Padding before minimum Y value as percentage of data range")] 
        public float YStartPadding { get; private set; } = 0.1f;
        [field: SerializeField, Range(0f, 0.5f), Tooltip("Padding after maximum Y value as percentage of data range")] 
        public float YEndPadding { get; private set; } = 0.1f;

        [field: Header("Line Settings")]
        [field: SerializeField] public Color LineColor { get; private set; } = Color.blue;
        [field: SerializeField] public float LineWidth { get; private set; } = 3f;
        /// <summary>
        /// When on, each segment is drawn as a cubic curve with horizontal tangents at the data
        /// points instead of a straight line.
        /// </summary>
        [field: SerializeField] public bool SmoothLine { get; private set; }
        
        [field: Header("Point Settings")]
        [field: SerializeField] public bool ShowPoints { get; private set; } = true;
        [field: SerializeField] public Color PointColor { get; private set; } = Color.red;
        [field: SerializeField] public float PointRadius { get; private set; } = 5f;

        [field: Header("Grid Settings")]
        [field: SerializeField] public bool ShowGrid { get; private set; } = true;
        [field: SerializeField] public Color GridColor { get; private set; } = new(0.8f, 0.8f, 0.8f, 1f);
        [field: SerializeField] public float GridLineWidth { get; private set; } = 1f;
        /// <summary>
        /// Number of grid intervals: 5 gives 6 lines and 6 labels along that axis. The label values
        /// are spaced by the same count.
        /// </summary>
        [field: SerializeField] public int HorizontalGridLines { get; private set; } = 5;
        [field: SerializeField] public int VerticalGridLines { get; private set; } = 5;
        
        [field: Header("Axis Settings")]
        [field: SerializeField] public bool ShowAxes { get; private set; } = true;
        [field: SerializeField] public Color AxisColor { get; private set; } = Color.black;
        [field: SerializeField] public float AxisWidth { get; private set; } = 2f;
        
        [field: Header("Background Settings")]
        [field: SerializeField] public Color BackgroundColor { get; private set; } = Color.white;
        [field: SerializeField] public Color ChartAreaColor { get; private set; } = new(0.95f, 0.95f, 0.95f, 1f);
        
        [field: Header("Label Settings")]
        [field: SerializeField] public bool ShowLabels { get; private set; } = true;
        [field: SerializeField] public Color LabelColor { get; private set; } = Color.black;
        /// <summary>
        /// Raw font file bytes, loaded into a typeface once and cached by the drawer. When it is
        /// empty, Skia's default typeface is used.
        /// </summary>
        [field: SerializeField] public TextAsset FontAsset { get; private set; }
        /// <summary>
        /// Also used as the vertical offset of the X-axis labels below the bottom axis, so larger
        /// sizes need a larger PaddingBottom.
        /// </summary>
        [field: SerializeField] public float LabelFontSize { get; private set; } = 42f;
        [field: SerializeField] public bool LabelAntialias { get; private set; } = true;
        /// <summary>
        /// Becomes the .NET fixed-point format "F" plus this number for every axis label.
        /// </summary>
        [field: SerializeField] public int LabelDecimalPlaces { get; private set; } = 1;
        
        [field: Header("Title Settings")]
        [field: SerializeField] public bool ShowTitle { get; private set; } = true;
        [field: SerializeField] public Color TitleColor { get; private set; } = Color.black;
        /// <summary>
        /// The title is drawn centred horizontally and roughly centred vertically in the PaddingTop
        /// band, so this size should fit within that band.
        /// </summary>
        [field: SerializeField] public float TitleFontSize { get; private set; } = 48f;
        [field: SerializeField] public bool TitleAntialias { get; private set; } = true;
    }
}
