using UnityEngine;
using Reflex.Core;

namespace Normerix.SaveSystem
{
    public class GameplayCollectorManagerInstaller : MonoBehaviour, IInstaller
    {
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(typeof(GameplayCollectorManager));
            
            containerBuilder.OnContainerBuilt += container =>
            {
                // Resolving eagerly runs the constructor, which registers the gameplay handlers
                // with NormerixSave.
                container.Resolve<GameplayCollectorManager>();
            };
        }
    }
}
