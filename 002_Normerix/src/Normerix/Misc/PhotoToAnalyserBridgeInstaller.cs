/*
 * Registers PhotoToAnalyserBridge as a Reflex singleton and resolves it once the container is
 * built, so it is created right away rather than on first request.
 */
using Reflex.Core;

namespace Normerix.Misc
{
    public class PhotoToAnalyserBridgeInstaller : UnityEngine.MonoBehaviour, IInstaller
    {
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(typeof(PhotoToAnalyserBridge));
            containerBuilder.OnContainerBuilt += c =>
            {
                c.Resolve<PhotoToAnalyserBridge>();
            };
        }
    }
}
