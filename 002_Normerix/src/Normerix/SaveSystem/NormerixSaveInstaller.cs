using Normerix.Core;
using Reflex.Core;
using Reflex.Injectors;
using UnityEngine;

namespace Normerix.SaveSystem
{
    public class NormerixSaveInstaller : MonoBehaviour, IInstaller
    {
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            // Bound as a singleton so the scene handler shares its NormerixSave and loading service
            // with this container.
            containerBuilder.AddSingleton(typeof(ActiveSceneSaveHandler));

            containerBuilder.AddSingleton(CreateNormerixSave);

            // The scene handler is registered after the container is built, once NormerixSave can be
            // resolved.
            containerBuilder.OnContainerBuilt +=  InitializeNormerixSave;
        }

        private NormerixSave CreateNormerixSave(Container container)
        {
            // Every save under this instance uses the storage key "normerix".
            var normerixSave = new NormerixSave("normerix");
            AttributeInjector.Inject(normerixSave, container);
            return normerixSave;
        }

        private void InitializeNormerixSave(Container container)
        {
            var normerixSave = container.Resolve<NormerixSave>();
            normerixSave.Register("scene", container.Resolve<ActiveSceneSaveHandler>());
        }
    }
}
