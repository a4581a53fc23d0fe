using Reflex.Core;
using UnityEngine;

namespace Normerix.Core
{
    
    /// <summary>
    /// Registers no bindings.
    /// </summary>
    public class GameEntryPoint : MonoBehaviour, IInstaller
    {
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
        }
    }
    
}
