namespace CameraSystem.Zoom
{
    public interface IZoomStrategy
    {
        /// <param name="delta">Positive - zoom in. Negative - zoom out.</param>
        /// <returns>Current zoom value.</returns>
        float ZoomBy(float delta);
        /// <summary>
        /// Sets an absolute zoom value, unlike the relative delta of ZoomBy.
        /// </summary>
        void SetZoom(float value);
    }
}
