// Stand-in for PolyAndCode's RecyclableScrollRect (package not served): a ScrollRect whose rows are
// copies of a prototype cell, filled by a data source.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PolyAndCode.UI
{
    /// <summary>A row of the list; the data source fills it in SetCell.</summary>
    public interface ICell
    {
    }

    public interface IRecyclableScrollRectDataSource
    {
        int GetItemCount();
        void SetCell(ICell cell, int index);
    }

    /// <summary>
    /// Vertical list: <see cref="ReloadData()"/> makes one copy of <see cref="PrototypeCell"/> per item
    /// under <c>content</c>, stacked top-down by the prototype's height, and asks the data source to
    /// fill each. (Every item gets a cell; the original recycles only the visible ones.)
    /// </summary>
    public class RecyclableScrollRect : ScrollRect
    {
        /// <summary>The row template (kept inactive); it needs a component that implements <see cref="ICell"/>.</summary>
        public RectTransform PrototypeCell;
        public IRecyclableScrollRectDataSource DataSource;

        private readonly List<RectTransform> _cells = new();

        public void ReloadData() => ReloadData(DataSource);

        public void ReloadData(IRecyclableScrollRectDataSource dataSource)
        {
            DataSource = dataSource;
            foreach (var cell in _cells)
            {
                if (cell != null)
                    Destroy(cell.gameObject);
            }
            _cells.Clear();
            if (DataSource == null || PrototypeCell == null || content == null)
                return;
            PrototypeCell.gameObject.SetActive(false);
            var height = PrototypeCell.rect.height > 0f ? PrototypeCell.rect.height : PrototypeCell.sizeDelta.y;
            var count = DataSource.GetItemCount();
            for (var i = 0; i < count; i++)
            {
                var cell = Instantiate(PrototypeCell, content, false);
                cell.name = PrototypeCell.name + " " + i;
                cell.anchorMin = new Vector2(0f, 1f);
                cell.anchorMax = new Vector2(1f, 1f);
                cell.pivot = new Vector2(0.5f, 1f);
                cell.sizeDelta = new Vector2(0f, height);
                cell.anchoredPosition = new Vector2(0f, -i * height);
                cell.gameObject.SetActive(true);
                _cells.Add(cell);
                DataSource.SetCell(cell.GetComponent<ICell>(), i);
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, count * height);
        }
    }
}
