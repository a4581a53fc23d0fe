// Stand-in for Reflex's Reflex.Injectors.GameObjectInjector (package not served): attribute
// injection for the MonoBehaviours of GameObjects, inactive ones included.
using System.Collections.Generic;
using Reflex.Core;
using UnityEngine;

namespace Reflex.Injectors
{
    public static class GameObjectInjector
    {
        /// <summary>Every MonoBehaviour of the object and all its descendants, active or not.</summary>
        public static void InjectRecursive(GameObject gameObject, Container container)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
                AttributeInjector.Inject(behaviour, container);
        }

        public static void InjectRecursiveMany(List<GameObject> gameObjects, Container container)
        {
            foreach (var gameObject in gameObjects)
                InjectRecursive(gameObject, container);
        }
    }
}
