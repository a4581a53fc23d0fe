/*
 * Visualisation element that shows a Sprite in a UI Image. Clear removes the sprite without
 * destroying it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.Views
{
    public class ImagePreview : MonoBehaviour
    {
        [SerializeField] private Image _image;

        public void SetImage(Sprite sprite)
        {
            _image.sprite = sprite;
        }

        public void Clear()
        {
            _image.sprite = null;
        }
    }
}
