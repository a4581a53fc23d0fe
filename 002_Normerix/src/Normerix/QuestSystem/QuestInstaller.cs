/*
 * Registers the scene's serialized quest view as a singleton in the container.
 */
using Reflex.Core;
using UnityEngine;

namespace Normerix.QuestSystem
{
    public class QuestInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField]
        private QuestView questView;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(questView);
        }
    }
}
