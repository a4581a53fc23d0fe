/*
 * Fits a rectangular highlight over a target RectTransform, with padding added on each side.
 */
using Normerix.Extensions;
using UnityEngine;

namespace HighlightSystem
{
    public class RectangleSelection : ASelection
    {
        public Vector2 ExtraPadding { get; set; } = Vector2.zero;

        /// <summary>
        /// Растягивает RectTransform выделения по размеру targetRect с учётом ExtraPadding.
        /// </summary>
        public void FitToRect(RectTransform targetRect) 
        {
            RectTransform.FitTo(targetRect);
            
            // Padding is multiplied by the canvas scale: padding (10, 5) at scale 2 on a 100x50
            // target gives 140x70.
            var extra = ExtraPadding * Canvas.scaleFactor;
            RectTransform.sizeDelta = new Vector2(targetRect.rect.width + extra.x * 2f, targetRect.rect.height + extra.y * 2f);
        }
    }
}
