/*
 * Shows a box-plot chart in a RawImage by copying the drawer's current texture into a texture this
 * component owns. Later redraws of the drawer's texture therefore do not change the preview.
 */
using Normerix.Analyser.Charts;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Views
{
    public class BoxPlotChartPreview : MonoBehaviour
    {
        [SerializeField] private RawImage chartImage;

        private Texture2D _copiedTexture;

        public BoxPlotChartPreview BasedOn(SkiaBoxPlotChartDrawer chartDrawer)
        {
            // A Texture2D created in code stays in memory until destroyed, so the previous copy is
            // released before it is replaced.
            if (_copiedTexture)
                Destroy(_copiedTexture);

            _copiedTexture = new Texture2D(
                chartDrawer.ChartTexture.width,
                chartDrawer.ChartTexture.height);

            _copiedTexture.SetPixels(chartDrawer.ChartTexture.GetPixels());
            _copiedTexture.Apply();

            chartImage.texture = _copiedTexture;

            return this;
        }

        private void OnDestroy()
        {
            if (_copiedTexture)
                Destroy(_copiedTexture);
        }
    }
}
