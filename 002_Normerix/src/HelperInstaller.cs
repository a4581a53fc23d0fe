/*
 * Registers the scene's HelperView as a singleton so other components can have it injected.
 */
using Reflex.Core;
using UnityEngine;

public class HelperInstaller :MonoBehaviour, IInstaller
{
    [SerializeField] 
    private HelperView view;
    
    public void InstallBindings(ContainerBuilder containerBuilder)
    {
        containerBuilder.AddSingleton(view);
    }
}
