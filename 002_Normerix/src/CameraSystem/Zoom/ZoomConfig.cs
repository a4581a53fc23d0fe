/*
 * Serializable zoom tuning: step per input unit, SmoothDamp time, field-of-view bounds and
 * starting value.
 */
using System;

namespace CameraSystem.Zoom
{
    [Serializable]
    public class ZoomConfig
    {
        public float Speed = 10;
        public float Smoothness = 0.2f;
        public float Min = 20;
        public float Max = 60;
        public float InitValue = 60;
    }
}
