/*
 * Places a selection at a rectangle and pivot given directly, instead of fitting it to a target.
 */
using Normerix.Extensions;
using UnityEngine;

namespace HighlightSystem
{
    public class ManualSelection : ASelection
    {
        public void Place(Rect posAndSize, Vector2 pivot) 
        {
            RectTransform.SetNormalizedPositionAndSize(posAndSize, pivot);
        }
    }
}
