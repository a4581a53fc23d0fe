/*
 * Action that writes its configured message to the Unity console when played, then finishes at
 * once. Clone copies the message along with the base trigger and active flag.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Scenario.Attributes;
using UnityEngine;

namespace Scenario.Actions
{
    [ScenarioAction("Misc/Log Action")]
    public class LogAction : AScenarioAction
    {
        [SerializeField] private string message;

        public LogAction()
        {
        }

        private LogAction(LogAction action) : base(action)
        {
            message = action.message;
        }
        
        public override async UniTask Play(CancellationToken cancellationToken)
        {
            Debug.Log(message);
            // Awaiting an already completed task keeps the method async without any real wait.
            await UniTask.CompletedTask;
        }

        public override IScenarioAction Clone()
        {
            return new LogAction(this);
        }
    }
}
