/*
 * Keeps one blackboard per scene scope while scenes are loaded. The constructor subscribes to
 * SceneManager, so each scene load maps the scene path to a scope and loads that scope's
 * blackboard from the repository, and each unload removes it and saves it back. Dispose detaches
 * those handlers, because the static events otherwise keep this instance reachable and still
 * reacting to scene changes.
 */
using ContextSystem.Blackboards;
using ContextSystem.Miscs;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ContextSystem.ContextProviders
{
    public sealed class ContextProvider : IContextProvider, IEnumerable<KeyValuePair<int, IBlackboard>>, IDisposable
    {
        private readonly ISceneScopeProvider _sceneScopeProvider;
        private readonly IBlackboardRepository _blackboardRepository;
        private readonly Dictionary<int, IBlackboard> _blackboards = new();

        public ContextProvider(ISceneScopeProvider sceneScopeProvider, IBlackboardRepository blackboardRepository)
        {
            _sceneScopeProvider = sceneScopeProvider;
            _blackboardRepository = blackboardRepository;

            Initiazlize();
        }

        private void Initiazlize()
        {
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        public bool TryGetBlackboard(int scope, out IBlackboard blackboard)
        {
            return _blackboards.TryGetValue(scope, out blackboard);
        }

        public IEnumerator<KeyValuePair<int, IBlackboard>> GetEnumerator()
        {
            return _blackboards.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode _)
        {
            int scope = _sceneScopeProvider.GetScope(scene.path);
            IBlackboard blackboard = _blackboardRepository.Load(scope);
            // Indexer assignment replaces any blackboard already held for the scope, so if two
            // loaded scenes map to the same scope, only the later one's blackboard is kept.
            _blackboards[scope] = blackboard;
        }

        private void OnSceneUnloaded(Scene scene)
        {
            int scope = _sceneScopeProvider.GetScope(scene.path);
            // Only a scope that is still held here is saved, so an unload without a matching load
            // saves nothing.
            if (_blackboards.Remove(scope, out IBlackboard blackboard))
            {
                _blackboardRepository.Save(scope, blackboard);
            }
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }
    }
}
