/*
 * Base for scenario actions: it holds the trigger that gates the action and an active flag.
 * Subclasses implement Play and Clone, and copy both fields through the protected copy
 * constructor.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Scenario.Triggers;
using UnityEngine;

namespace Scenario.Actions
{
    [System.Serializable]
    public abstract class AScenarioAction : IScenarioAction
    {
        /// <summary>
        /// SerializeReference lets the inspector store any trigger implementation here, and a new
        /// action starts with a TriggerReference.
        /// </summary>
        [SerializeReference] protected IScenarioTrigger m_Trigger = new TriggerReference();
        [SerializeField, HideInInspector] private bool m_IsActive = true;
        
        public IScenarioTrigger Trigger => m_Trigger;
        public bool IsActive => m_IsActive;

        protected AScenarioAction()
        {
        }

        protected AScenarioAction(AScenarioAction action)
        {
            // The trigger is cloned rather than shared, so the copy observes on its own.
            m_Trigger = action.Trigger.Clone();
            m_IsActive = action.IsActive;
        }

        public abstract UniTask Play(CancellationToken cancellationToken);
        public abstract IScenarioAction Clone();
    }
}
