/*
 * Registers the serialized ZoomConfig and a ZoomHandler singleton, building the handler from game
 * input, a SmoothDamp strategy and a field-of-view applier, then ticks that handler in every
 * LateUpdate.
 */
using Reflex.Core;
using UnityEngine;
using Cinemachine;

namespace CameraSystem.Zoom
{
    public class ZoomInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField]
        private ZoomConfig zoomConfig;

        private ZoomHandler _zoomHandler;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(zoomConfig)
                            .AddSingleton(Create);
        }

        private ZoomHandler Create(Container container)
        {
            // The inspection camera is the first child of the registered Camera, and the player
            // camera is whichever CinemachineVirtualCamera FindObjectOfType returns.
            _zoomHandler = new ZoomHandler(
                zoomConfig,
                new NormerixZoomInput(container.Resolve<GameInput>()),
                new SmoothDampZoomStrategy(zoomConfig),
                new NormerixZoomApplier(container.Resolve<Camera>().transform.GetChild(0).GetComponent<Camera>(), FindObjectOfType<CinemachineVirtualCamera>()));
            return _zoomHandler;
        }

        private void LateUpdate()
        {
            // Stays null until Create runs, so frames before that skip zoom.
            _zoomHandler?.OnLateUpdate();
        }
    }
}
