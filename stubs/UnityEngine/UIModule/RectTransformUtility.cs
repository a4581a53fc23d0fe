// Stand-in for Unity's UnityEngine.RectTransformUtility (engine not shipped): screen/rect conversions.
// Screen-space canvases are laid out so that world x/y are screen pixels, so screen points map
// straight onto the rect's plane; the camera argument is not used for that mapping.
using System;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>Where the screen point's line of sight (along world z) meets the rect's plane.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null)
                return false;
            var n = rect.rotation * Vector3.back;
            var p = rect.position;
            if (Math.Abs(n.z) < 1e-6f)
                return false;
            var z = p.z - (n.x * (screenPoint.x - p.x) + n.y * (screenPoint.y - p.y)) / n.z;
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world))
                return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            RectangleContainsScreenPoint(rect, screenPoint, null);

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out var local) && rect.rect.Contains(local);
    }
}
