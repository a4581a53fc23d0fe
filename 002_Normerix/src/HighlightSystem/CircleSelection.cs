using Normerix.Extensions;
using UnityEngine;

namespace HighlightSystem
{
    /// <summary>
    /// Selection whose size is the target rect plus ExtraRadius on every side.
    /// </summary>
    public class CircleSelection : ASelection
    {
        public float ExtraRadius { get; set; } = 0f;

        /// <summary>
        /// Растягивает RectTransform выделения по размеру targetRect с учётом ExtraRadius.
        /// </summary>
        public void FitToRect(RectTransform targetRect) 
        {
            RectTransform.FitTo(targetRect);
        
            // fit по масштабу канваса:
            var extra = ExtraRadius * Canvas.scaleFactor;
            // Padding is scaled by the canvas scale factor. For example, a target of 100x50 with
            // ExtraRadius 10 and scaleFactor 2 gives 140x90.
            RectTransform.sizeDelta = new Vector2(targetRect.rect.width + extra * 2f, targetRect.rect.height + extra * 2f);
        }
    }
}
