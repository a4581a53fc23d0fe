/*
 * Action that asks the injected loading service to load a configured scene. The copy constructor
 * builds a new SceneReference from the Guid instead of sharing the existing object.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Reflex.Attributes;
using Scenario.Attributes;
using Normerix.Core;
using Eflatun.SceneReference;
using UnityEngine;

namespace Scenario.Actions
{
    [ScenarioAction("Misc/Load Scene")]
    public class LoadSceneAction : AScenarioAction
    {
        [SerializeField] private SceneReference sceneToLoad;

        [Inject] private readonly LoadingService _loadingService = null;

        public LoadSceneAction()
        {
        }

        public LoadSceneAction(LoadSceneAction action) : base(action)
        {
            sceneToLoad = new SceneReference(action.sceneToLoad.Guid);
        }

        public override UniTask Play(CancellationToken cancellationToken)
        {
            // The load is started with Forget and not awaited, so Play returns a completed task
            // and the scenario carries on while loading runs.
            _loadingService.LoadSceneAsync(sceneToLoad).Forget();

            return new UniTask();
        }

        public override IScenarioAction Clone()
        {
            return new LoadSceneAction(this);
        }
    }
}
