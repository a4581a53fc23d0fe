/*
 * Registers the inspection presenter and view assigned in the inspector as singletons in the
 * Reflex container, so other components can receive them by injection.
 */
#region

using PhotoSystem;
using Reflex.Core;
using Reflex.Extensions;
using UnityEngine;

#endregion

namespace InspectionSystem
{
    public class InspectableInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField]
        private InspectablePresenter presenter;
        [SerializeField]
        private InspectableView      view;
        
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder
                .AddSingleton(presenter)
                .AddSingleton(view);
        }
    }
}
