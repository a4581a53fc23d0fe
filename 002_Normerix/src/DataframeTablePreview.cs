/*
 * Renders a Daany DataFrame as a grid of TextMeshPro labels under a horizontal-layout container,
 * with one vertical-layout column per data column plus a leading row-number column. SetDataFrame
 * does all the building: it clears the previous children, builds the data columns, then calls
 * AddNoColumn, AddVerticalLines and AddHorizontalLines in that order, because each later step
 * relies on the children the earlier ones left. The largest value count seen across columns is
 * passed along to size the number column and the horizontal grid. Colours, fonts, sizes and
 * spacing come from the serialized fields and are read only while building, so changes show on the
 * next SetDataFrame call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daany;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using AYellowpaper.SerializedCollections;
using Normerix.Analyser.Views;
using EditorAttributes;

public class DataframeTablePreview : DataFramePreviewBase
{
    /// <summary>
    /// Parent of the whole table; SetDataFrame expects it to carry a HorizontalLayoutGroup, and
    /// every column, every vertical line and the overlay of horizontal lines become its direct
    /// children.
    /// </summary>
    [SerializeField] private RectTransform container;
    [SerializeField] private float columnSpacing;
    [SerializeField] private float rowSpacing;
    /// <summary>
    /// Thickness of both kinds of separator: the preferred height of each horizontal line and the
    /// preferred width of each vertical line.
    /// </summary>
    [SerializeField] private float rowThickness = 1f;

    [Header("Table Colors")]
    [SerializeField] private Color headerColor = Color.black;
    [SerializeField] private Color cellColor = Color.black;
    /// <summary>
    /// Text colour for cells whose value is null; those cells also show a fixed placeholder text in
    /// place of a value.
    /// </summary>
    [SerializeField] private Color nullCellColor = Color.grey;
    [SerializeField] private Color lineColor = Color.black;

    [Header("Table Fonts")]
    [SerializeField] private TMP_FontAsset headerFont;
    [SerializeField] private TMP_FontAsset cellFont;

    [Header("Table Font Sizes")]
    [SerializeField] private float headerFontSize = 14;
    [SerializeField] private float cellFontSize = 14;
    /// <summary>
    /// Font size for the row-number column's header only; its number cells use cellFontSize.
    /// </summary>
    [SerializeField] private float noHeaderFontSize = 16;

    [Header("Table Font Styles")]
    [SerializeField] private FontStyles headerFontStyle = FontStyles.Bold;
    [SerializeField] private FontStyles cellFontStyle = FontStyles.Normal;

    /// <summary>
    /// These setters only change the stored colours; labels and lines already built keep their old
    /// colours until SetDataFrame rebuilds the table.
    /// </summary>
    public void SetHeaderColor(Color color) => headerColor = color;
    public void SetCellColor(Color color) => cellColor = color;
    public void SetNullCellColor(Color color) => nullCellColor = color;
    public void SetLineColor(Color color) => lineColor = color;

    /// <summary>
    /// Runs from the component's context menu in the Inspector and rebuilds the table from the
    /// built-in sample frame.
    /// </summary>
    [ContextMenu("Tester")]
    public void Tester()
    {
        var dataFrame = GetTestDataframe();
        SetDataFrame(dataFrame);
    }

    public override void SetDataFrame(DataFrame dataFrame)
    {
        // Children are removed from the last index down so removal never shifts the indices still
        // to visit; each is detached first, as Destroy is deferred in play mode and would leave it
        // counted among the new columns. DestroyImmediate is used outside play mode.
        for (int i = container.childCount - 1; i >= 0; i--)
        {
            var child = container.GetChild(i);
            child.SetParent(null);
            if (Application.isPlaying) Destroy(child.gameObject);
            else DestroyImmediate(child.gameObject);
        }

        // The column gap is applied to the container's HorizontalLayoutGroup, which must already
        // be present on it.
        container.GetComponent<HorizontalLayoutGroup>().spacing = columnSpacing;

        // These three columns are left out of the table; Except also drops repeated column names
        // and keeps the first-seen order.
        var columns = dataFrame.Columns.Except(new[] { "texture", "photoable", "meta" });

        // Largest value count over all shown columns; it decides how many rows get a number and
        // how many horizontal lines are drawn.
        int maxValuesCount = 0;

        foreach (var columnName in columns)
        {
            var columnGO = new GameObject(columnName);
            var columnLayout = columnGO.AddComponent<VerticalLayoutGroup>();
            columnLayout.transform.SetParent(container, false);
            // Width is forced to fill the column, while height follows each label's preferred
            // size, so rows stack at their text height.
            columnLayout.childForceExpandHeight = false;
            columnLayout.childForceExpandWidth = true;
            columnLayout.childControlWidth = true;
            columnLayout.childControlHeight = true;
            columnLayout.spacing = rowSpacing;
            // The cast happens before the division, so the padding is a whole number: a rowSpacing
            // of 5.8 becomes 5 and then 2 on each side.
            columnLayout.padding.top = (int)rowSpacing / 2;
            columnLayout.padding.bottom = (int)rowSpacing / 2;

            var headerGO = new GameObject(columnName);
            var headerTMP = headerGO.AddComponent<TextMeshProUGUI>();
            headerTMP.transform.SetParent(columnLayout.transform, false);
            headerTMP.text = columnName;
            headerTMP.color = headerColor;
            headerTMP.fontSize = headerFontSize;
            headerTMP.fontStyle = headerFontStyle;
            headerTMP.alignment = TextAlignmentOptions.Center;
            headerTMP.enableWordWrapping = false;
            if (headerFont != null) headerTMP.font = headerFont;
            int valuesCount = 0;

            var columnValues = dataFrame[columnName];

            foreach (var value in columnValues)
            {
                // A null value, or one whose ToString returns null, shows the placeholder text,
                // but only a real null gets nullCellColor below.
                var valueStr = value?.ToString() ?? "пустое";
                valuesCount++;

                var cellGO = new GameObject($"Cell_{valueStr}");

                var cellTMP = cellGO.AddComponent<TextMeshProUGUI>();
                cellTMP.transform.SetParent(columnLayout.transform, false);
                cellTMP.text = valueStr;
                cellTMP.color = value is null ? nullCellColor : cellColor;
                cellTMP.fontSize = cellFontSize;
                cellTMP.fontStyle = cellFontStyle;
                cellTMP.enableWordWrapping = false;
                if (cellFont != null) cellTMP.font = cellFont;
            }

            maxValuesCount = Mathf.Max(maxValuesCount, valuesCount);
        }

        // The order matters: the number column is added first so AddVerticalLines counts and
        // frames it, and the horizontal overlay comes last so it is not counted as a column.
        AddNoColumn(maxValuesCount);
        AddVerticalLines();
        AddHorizontalLines(maxValuesCount);
    }

    private void AddHorizontalLines(int maxValuesCount)
    {
        // One line above the header and one below the header and each row: with 3 values per
        // column that is 3 + 2 = 5 lines.
        int totalLinesCount = maxValuesCount + 2;

        var linesContainer = new GameObject("HorizontalLines");
        var containerLayout = linesContainer.AddComponent<VerticalLayoutGroup>();
        containerLayout.transform.SetParent(container, false);
        containerLayout.childForceExpandHeight = false;
        containerLayout.childForceExpandWidth = true;
        containerLayout.childControlWidth = true;
        containerLayout.childControlHeight = true;

        // Игнорируем для контейнера layout, чтобы линии были вне лэйаута
        var layoutElement = linesContainer.AddComponent<LayoutElement>();
        layoutElement.ignoreLayout = true;
        // Растягиваем контейнер под родительский размер, чтобы линии рисовались поверх
        var rt = linesContainer.GetComponent<RectTransform>();
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;

        // Every line but the last is followed by a flexible spacer, and the spacers share the free
        // height equally, so 5 lines with 4 spacers cut the table into 4 equal bands, one for the
        // header and one per row.
        for (int i = 0; i < totalLinesCount; i++)
        {
            var lineGO = new GameObject($"Line_{i + 1}");
            var lineImage = lineGO.AddComponent<Image>();
            lineImage.transform.SetParent(linesContainer.transform, false);
            lineImage.color = lineColor;

            var lineLayout = lineGO.AddComponent<LayoutElement>();
            lineLayout.preferredHeight = rowThickness;

            // Добавляем пустое пространство между линиями
            if (i < totalLinesCount - 1)
            {
                var spaceGO = new GameObject($"EmptySpace_{i + 1}");
                var spaceLayoutElement = spaceGO.AddComponent<LayoutElement>();
                spaceLayoutElement.transform.SetParent(linesContainer.transform, false);
                spaceLayoutElement.flexibleHeight = 1;
            }
        }
    }

    private void AddVerticalLines()
    {
        // Counted before any line is added, so this is the number of columns, the number column
        // included.
        var columnCount = container.childCount;

        // The inclusive bound gives one more line than there are columns, so both outer edges get
        // a line.
        for (int i = 0; i <= columnCount; i++)
        {
            var lineGO = new GameObject($"VLine_{i}");
            var lineImage = lineGO.AddComponent<Image>();
            lineImage.color = lineColor;
            var layout = lineGO.AddComponent<LayoutElement>();
            layout.flexibleHeight = 1;
            layout.preferredWidth = rowThickness;

            lineGO.transform.SetParent(container, false);
            // Index i * 2 interleaves lines with columns: for columns A and B the order grows to
            // L0 A B, then L0 A L1 B, then L0 A L1 B L2.
            lineGO.transform.SetSiblingIndex(i * 2);
        }
    }

    /// <summary>
    /// Builds the row-number column with the same layout settings as the data columns and numbers
    /// its rows from 1 to maxValuesCount; with zero it holds only the header.
    /// </summary>
    private void AddNoColumn(int maxValuesCount)
    {
        var columnGO = new GameObject("No");
        var columnLayout = columnGO.AddComponent<VerticalLayoutGroup>();
        columnLayout.transform.SetParent(container, false);
        columnLayout.childForceExpandHeight = false;
        columnLayout.childForceExpandWidth = true;
        columnLayout.childControlWidth = true;
        columnLayout.childControlHeight = true;
        columnLayout.spacing = rowSpacing;
        columnLayout.padding.top = (int)rowSpacing / 2;
        columnLayout.padding.bottom = (int)rowSpacing / 2;

        var headerGO = new GameObject("NoHeader");
        var headerTMP = headerGO.AddComponent<TextMeshProUGUI>();
        headerTMP.transform.SetParent(columnLayout.transform, false);
        headerTMP.text = "№";
        headerTMP.color = headerColor;
        headerTMP.fontSize = noHeaderFontSize;
        headerTMP.alignment = TextAlignmentOptions.Center;
        headerTMP.enableWordWrapping = false;
        if (headerFont != null) headerTMP.font = headerFont;

        headerTMP.fontStyle = headerFontStyle;
        var headerLayoutElement = headerGO.AddComponent<LayoutElement>();
        headerLayoutElement.flexibleWidth = 1;

        for (int i = 0; i < maxValuesCount; i++)
        {
            var cellGO = new GameObject($"No_{i + 1}");
            var cellTMP = cellGO.AddComponent<TextMeshProUGUI>();
            cellTMP.transform.SetParent(columnLayout.transform, false);
            cellTMP.text = (i + 1).ToString();
            cellTMP.color = cellColor;
            cellTMP.fontSize = cellFontSize;
            // Number cells are centred, unlike data cells, which keep the default alignment.
            cellTMP.alignment = TextAlignmentOptions.Center;
            cellTMP.enableWordWrapping = false;
            if (cellFont != null) cellTMP.font = cellFont;
            cellTMP.fontStyle = cellFontStyle;
        }

        // Moved to the front so the numbers sit left of every data column.
        columnGO.transform.SetSiblingIndex(0);
    }

    /// <summary>
    /// Sample frame for Tester: six columns of three rows each, with launch dates counted back from
    /// the current time.
    /// </summary>
    DataFrame GetTestDataframe()
    {
        var data = new Dictionary<string, List<object>>
        {
            { "ProductID", new List<object> { 101, 102, 103 } },
            { "ProductName", new List<object> { "Laptop", "Smartphone", "Tablet" } },
            { "Price", new List<object> { 1200.50, 800.75, 450.30 } },
            { "Stock", new List<object> { 50, 150, 200 } },
            { "Category", new List<object> { "Electronics", "Electronics", "Electronics" } },
            { "LaunchDate", new List<object>
                {
                    DateTime.Now.AddMonths(-12),
                    DateTime.Now.AddMonths(-6),
                    DateTime.Now.AddMonths(-3)
                }
            }
        };
        return new DataFrame(data);
    }
}
