/*
 * Maps scenes to scope entries: GetScope turns a scene path into a SceneReference, finds the first
 * pair with an equal reference, and returns its entry reference as an int; unmapped scenes return
 * 0.
 */
using System;
using System.Collections.Generic;
using ContextSystem.Entries;
using Eflatun.SceneReference;
using UnityEngine;
using ContextSystem.Attributes;

namespace ContextSystem.Miscs
{
    [CreateAssetMenu(menuName = "Normerix/ContextSystem/Create SceneScopeProvider")]
    public class SceneScopeProvider : ScriptableObject, ISceneScopeProvider
    {
        [Serializable]
        public struct Pair
        {
            public SceneReference sceneReference;
            /// <summary>
            /// The filter limits this field's choices to ScopeEntry entries.
            /// </summary>
            [EntryFilter(BaseType = typeof(ScopeEntry))]
            public EntryReference entryReference;
        }

        [SerializeField]
        private List<Pair> map;

        public int GetScope(string scenePath)
        {
            var sceneRef = SceneReference.FromScenePath(scenePath);
            var index = map.FindIndex((x) => x.sceneReference == sceneRef);

            if (index != -1)
                return map[index].entryReference;

            return 0;
        }
    }
}
