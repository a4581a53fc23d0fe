/*
 * Shows a texture in a RawImage and sizes the layout element to keep its aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Views
{
    public class RawImagePreview : MonoBehaviour
    {
        public RawImage RawImageComponent => _rawImage;

        [SerializeField] private RawImage _rawImage;
        [SerializeField] private LayoutElement _layoutElement;
        [SerializeField] private float maxPreviewWidth = 500f;

        public void SetRawImage(Texture2D texture)
        {
            _rawImage.texture = texture;

            // Width is capped at maxPreviewWidth and height follows the ratio: 1000x500 gives
            // 500x250, while 300x600 stays 300x600. The texture is referenced, not copied, and
            // Clear does not destroy it.
            float aspectRatio = (float)texture.width / texture.height;
            float width = Mathf.Min(texture.width, maxPreviewWidth);
            float height = width / aspectRatio;

            _layoutElement.preferredWidth = width;
            _layoutElement.preferredHeight = height;
        }

        public void Clear()
        {
            _rawImage.texture = null;
        }
    }
}
