/*
 * Registers a tooltip canvas singleton created from the prefab. The canvas is resolved once when
 * the container is built, so the instance exists right away instead of waiting for its first user.
 */
using Zenretra.Tiper;
using Reflex.Core;
using UnityEngine;

namespace Normerix.Installers
{
    public class TooltipsInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField]
        private TooltipCanvas tooltipCanvas;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(GetTooltipCanvas);
            containerBuilder.OnContainerBuilt += container => container.Resolve<TooltipCanvas>();
        }

        private TooltipCanvas GetTooltipCanvas(Container container)
        {
            return Instantiate(tooltipCanvas);
        }
    }
}
