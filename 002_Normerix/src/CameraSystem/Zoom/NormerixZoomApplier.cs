/*
 * Writes one zoom value as field of view to both a Cinemachine virtual camera and a plain Unity
 * camera, so the two views always match after each call.
 */
using Cinemachine;
using UnityEngine;

namespace CameraSystem.Zoom
{
    public class NormerixZoomApplier : IZoomApplier
    {
        private readonly Camera _inspectionCamera;
        private readonly CinemachineVirtualCamera _playerCamera;

        public NormerixZoomApplier(Camera inspectionCamera, CinemachineVirtualCamera playerCamera)
        {
            _inspectionCamera = inspectionCamera;
            _playerCamera = playerCamera;
        }

        public void Apply(float value)
        {
            _playerCamera.m_Lens.FieldOfView = value;
            _inspectionCamera.fieldOfView = value;
        }
    }
}
