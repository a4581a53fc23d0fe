using Reflex.Attributes;
using Reflex.Core;
using UnityEngine;

namespace TriggerSystem
{
    public class TriggersIntaller : MonoBehaviour, IInstaller
    {
        [SerializeField] private PhotoableTriggersConfig photoableConfig;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder
                .AddSingleton(photoableConfig)
                .AddSingleton(typeof(PhotoableTriggers));
        }

        /// <summary>
        /// Requesting PhotoableTriggers here makes the container build it, and building it is what
        /// subscribes it to the presenter.
        /// </summary>
        [Inject]
        public void Inject(PhotoableTriggers _)
        {
        }
    }
}
