/*
 * Builds a world-space Rect from a RectTransform's corners and tests two such rects for overlap,
 * optionally allowing negative width or height.
 */
using UnityEngine;

namespace NodeGraph.Misc
{
    public static class RectTransformExtensions
    {
        public static bool Overlaps(this RectTransform a, RectTransform b)
        {
            return a.WorldRect().Overlaps(b.WorldRect());
        }

        public static bool Overlaps(this RectTransform a, RectTransform b, bool allowInverse)
        {
            return a.WorldRect().Overlaps(b.WorldRect(), allowInverse);
        }

        public static Rect WorldRect(this RectTransform rectTransform)
        {
            var corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);

            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corner 0
            // gives the origin and corner 2 minus corner 0 gives the size; under rotation this is
            // only the span between those two corners.
            var x = corners[0].x;
            var y = corners[0].y;
            var width = corners[2].x - corners[0].x;
            var height = corners[2].y - corners[0].y;

            return new Rect(x, y, width, height);
        }
    }
}
