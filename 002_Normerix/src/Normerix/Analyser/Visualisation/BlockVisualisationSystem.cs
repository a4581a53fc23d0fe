/*
 * Builds visualisation panels out of prefab instances. BlockVisualisationSystem holds one
 * VisualisationElementPrefabs set and hands out a VisualisationBuilder per container transform.
 * Each builder adds elements as children of that container in call order and can empty it. Data
 * previews are filled on creation, while chart previews come back empty for the caller to fill
 * through BasedOn.
 */
using System.Linq;
using Normerix.Analyser.UI;
using Normerix.Analyser.Views;
using UnityEngine;

namespace Normerix.Analyser.Visualisation
{
    public class BlockVisualisationSystem
    {
        private readonly VisualisationElementPrefabs _elementPrefabs;

        public BlockVisualisationSystem(VisualisationElementPrefabs elementPrefabs)
        {
            _elementPrefabs = elementPrefabs;
        }

        /// <summary>
        /// Each call returns a fresh builder, and builders made for the same container share its
        /// children.
        /// </summary>
        public VisualisationBuilder NewBuilder(Transform elementsParent)
        {
            return new VisualisationBuilder(_elementPrefabs, elementsParent);
        }
    }

    public class VisualisationBuilder : IVisualisationBuilder
    {
        private readonly VisualisationElementPrefabs _elementPrefabs;
        private readonly Transform _elementsParent;

        public VisualisationBuilder(VisualisationElementPrefabs elementPrefabs, Transform elementsParent)
        {
            _elementPrefabs = elementPrefabs;
            _elementsParent = elementsParent;
        }

        public bool IsContainerEmpty => _elementsParent.childCount == 0;

        public void ClearContainer()
        {
            // DestroyImmediate removes the child at once, so childCount drops on each pass, the
            // loop ends, and IsContainerEmpty is true right afterwards.
            while (_elementsParent.childCount > 0)
                Object.DestroyImmediate(_elementsParent.GetChild(0).gameObject);
        }

        public DropdownFieldEditor AddDropdown(string[] options)
        {
            DropdownFieldEditor dropdown = Object.Instantiate(_elementPrefabs.Dropdown, _elementsParent);
            // The array is copied into a list for SetOptions, with 0 passed as the second
            // argument.
            dropdown.SetOptions(options.ToList(), 0);
            return dropdown;
        }

        public LinearChartPreview AddLinearChartPreview()
        {
            return Object.Instantiate(_elementPrefabs.LinearChartPreview, _elementsParent);
        }

        public BoxPlotChartPreview AddBoxPlotChartPreview()
        {
            return Object.Instantiate(_elementPrefabs.BoxPlotChartPreview, _elementsParent);
        }

        public DataFramePreviewBase AddDataFramePreview(Daany.DataFrame dataFrame)
        {
            DataFramePreviewBase dataFramePreview = Object.Instantiate(
                _elementPrefabs.DataFramePreview,
                _elementsParent);

            dataFramePreview.SetDataFrame(dataFrame);
            return dataFramePreview;
        }

        public ImagePreview AddImagePreview(Sprite sprite)
        {
            ImagePreview imagePreview = Object.Instantiate(_elementPrefabs.ImagePreview, _elementsParent);

            imagePreview.SetImage(sprite);
            return imagePreview;
        }

        /// <summary>
        /// The texture is handed over as is, and RawImagePreview sizes itself from it.
        /// </summary>
        public RawImagePreview AddRawImagePreview(Texture2D texture)
        {
            RawImagePreview imagePreview = Object.Instantiate(_elementPrefabs.RawImagePreview, _elementsParent);

            imagePreview.SetRawImage(texture);
            return imagePreview;
        }

        /// <summary>
        /// Unlike the other Add methods, this one returns nothing.
        /// </summary>
        public void AddFallback(string message)
        {
            FallbackPreview fallbackPreview = Object.Instantiate(_elementPrefabs.FallbackPreview, _elementsParent);
            fallbackPreview.SetMessage(message);
        }
    }
}
