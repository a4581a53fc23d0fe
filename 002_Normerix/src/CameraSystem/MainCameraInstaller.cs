/*
 * Supplies the container's singleton Camera, preferring the camera assigned in the Inspector.
 */
using Reflex.Core;
using UnityEngine;

namespace CameraSystem
{
    public class MainCameraInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField]
        private Camera instance;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder
                .AddSingleton(Create);
        }

        private Camera Create(Container container)
        {
            // Unity's bool check is false for an unassigned or destroyed camera, so Camera.main is
            // used in either case.
            if(!instance)
                return Camera.main;

            return instance;
        }
    }
}
