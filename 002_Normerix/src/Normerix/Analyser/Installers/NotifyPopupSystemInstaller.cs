/*
 * Exposes the scene's NotifyPopupSystem to the container as the INotifyService singleton, so
 * consumers depend only on the interface.
 */
using Normerix.UI.Notifications;
using Reflex.Core;
using UnityEngine;

namespace Normerix.Analyser.Installers
{
    public class NotifyPopupSystemInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField] private NotifyPopupSystem notifyPopupSystem;
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(notifyPopupSystem, typeof(INotifyService));
        }
    }
}
