/*
 * Reads this frame's zoom delta as a float from the Zoom action in the Photography action map of
 * GameInput.
 */
using UnityEngine;

namespace CameraSystem.Zoom
{
    public class NormerixZoomInput : IZoomInput
    {
        private readonly GameInput _gameInput;

        public NormerixZoomInput(GameInput gameInput)
        {
            _gameInput = gameInput;
        }

        public float GetDelta()
        {
            return _gameInput.Photography.Zoom.ReadValue<float>();
        }
    }
}
