namespace CameraSystem.Zoom
{
    /// <summary>
    /// The sign follows ZoomBy: positive zooms in and negative zooms out.
    /// </summary>
    public interface IZoomInput
    {
        /// <returns>User input (delta).</returns>
        float GetDelta();
    }
}
