/*
 * Registers the serialized MainMenuUI instance as a singleton so Reflex can inject it elsewhere.
 */
using Reflex.Core;
using UnityEngine;

public class MainMenuInstaller : MonoBehaviour, IInstaller
{
    [SerializeField] private MainMenuUI mainMenuUI;
    
    public void InstallBindings(ContainerBuilder containerBuilder)
    {
        containerBuilder.AddSingleton(mainMenuUI);
    }
}
