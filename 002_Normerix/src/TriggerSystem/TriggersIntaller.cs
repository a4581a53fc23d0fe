using Reflex.Attributes;
using Reflex.Core;
using UnityEngine;

namespace TriggerSystem
{
    public class TriggersIntaller : MonoBehaviour, IInstaller
    {
        [SerializeField] private PhotoableTriggersConfig photoableConfig;
        [SerializeField] private InputTriggersConfig inputConfig;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder
                .AddSingleton(photoableConfig)
                .AddSingleton(typeof(PhotoableTriggers))
                .AddSingleton(inputConfig)
                .AddSingleton(typeof(InputTriggers));
        }

        /// <summary>
        /// Requesting the triggers here makes the container build them, and building them is what
        /// subscribes them to the presenter and the input.
        /// </summary>
        [Inject]
        public void Inject(PhotoableTriggers _, InputTriggers __)
        {
        }
    }
}
