/*
 * Base for actions that carry a nested scenario script, and copies that script through its own
 * Clone when the action is copied.
 */
using UnityEngine;

namespace Scenario.Actions
{
    public abstract class CompositeAction : AScenarioAction
    {
        [SerializeField] protected ScenarioScript m_Script;

        protected CompositeAction()
        {
        }

        protected CompositeAction(CompositeAction action) : base(action)
        {
            m_Script = (ScenarioScript) action.m_Script.Clone();
        }
    }
}
