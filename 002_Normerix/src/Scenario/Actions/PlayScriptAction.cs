/*
 * Action that runs the script stored in a ScenarioScriptObject as a nested scenario. It awaits
 * that script, so the outer scenario resumes only after the inner one finishes.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Reflex.Attributes;
using Reflex.Core;
using Reflex.Injectors;
using Scenario.Attributes;
using UnityEngine;

namespace Scenario.Actions
{
    [ScenarioAction("Meta/Play Script")]
    public class PlayScriptAction : AScenarioAction
    {
        [SerializeField] private ScenarioScriptObject scriptObject;
        
        [Inject] private Container _container;

        public PlayScriptAction()
        {
        }

        private PlayScriptAction(PlayScriptAction action) : base(action)
        {
            // Copies point at the same asset, and only Play clones its script.
            scriptObject = action.scriptObject;
        }
        
        public override async UniTask Play(CancellationToken cancellationToken)
        {
            // Each play runs a fresh clone of the asset's script instead of the script object held
            // by the asset.
            var script = (ScenarioScript) scriptObject.Script.Clone();
            
            // The clone is injected from the same container this action received, so its
            // dependencies are filled before it plays.
            AttributeInjector.Inject(script, _container);

            await script.Play(cancellationToken);
        }

        public override IScenarioAction Clone()
        {
            return new PlayScriptAction(this);
        }
    }
}
