/*
 * Registers two singleton views. The overlay screen is instantiated from its prefab at install
 * time; the pause menu view is bound as the serialized object itself.
 */
using Normerix.Gameplay;
using Normerix.UI;
using Reflex.Core;
using UnityEngine;

namespace Normerix.Installers
{
    public class ViewsInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField] private OverlayScreen overlayScreenPrefab;
        [SerializeField] private PauseMenuView pauseMenuView;
        
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            OverlayScreen overlayScreen = Instantiate(overlayScreenPrefab);
            containerBuilder.AddSingleton(overlayScreen);
            containerBuilder.AddSingleton(pauseMenuView);
        }
    }
}
