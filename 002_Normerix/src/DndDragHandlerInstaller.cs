using Normerix.DragAndDrop;
using Reflex.Core;
using UnityEngine;

/// <summary>
/// Installing drag and drop handler in container
/// </summary>
public class DndDragHandlerInstaller : MonoBehaviour, IInstaller
{
    [SerializeField] private DndDragHandler dndDragHandler;

    public void InstallBindings(ContainerBuilder containerBuilder)
    {
        // Registers this scene-assigned handler instance, so every injected consumer shares it.
        containerBuilder.AddSingleton(dndDragHandler);
    }
}
