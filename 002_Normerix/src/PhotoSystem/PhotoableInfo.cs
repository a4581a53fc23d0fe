using UnityEngine;

namespace PhotoSystem
{
    /// <summary>
    /// Per-object result of the last visibility check, updated in place by the presenter. The
    /// rects are in screen pixels: the projected outline, the outline clipped to the photo area,
    /// and the bordered frame clipped to the area.
    /// </summary>
    public class PhotoableInfo
    {
        public bool IsVisible { get; set; }
        public float LookPercentage { get; set; }
        public Rect OutlineRect { get; set; }
        public Rect ClippedRect { get; set; }
        public Rect FrameRect { get; set; }
        /// <summary>
        /// Why the last check failed; it keeps its value after a check that passes.
        /// </summary>
        public Reason Reason { get; set; }
    }

    public enum Reason
    {
        None,
        OuOfRange,
        LookPercentage,
        Blocked,
        TooSmall
    }
}
