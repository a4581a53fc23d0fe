/*
 * Registers one HighlightCanvas with the Reflex container, built from a prefab and hidden at once.
 * It resolves the canvas as soon as the container is built, so the canvas exists before anything
 * asks for it.
 */
using Reflex.Attributes;
using Reflex.Core;
using UnityEngine;

namespace HighlightSystem
{
    public class HighlightCanvasInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField] private HighlightCanvas highlightCanvasPrefab;
        
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(CanvasFactory, typeof(HighlightCanvas));
            
            containerBuilder.OnContainerBuilt += container =>
            {
                container.Resolve<HighlightCanvas>();
            };
        }
        
        private HighlightCanvas CanvasFactory(Container container)
        {
            var highlightCanvas = Instantiate(highlightCanvasPrefab);
            highlightCanvas.HideOverlay();
            return highlightCanvas;
        }
    }
}
