// Stand-in for Unity Input System's InputActionMap and InputActionReference
// (package not served): named groups of actions that are enabled and disabled together.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        private readonly List<InputAction> _actions = new();

        public InputActionMap(string name = null) => this.name = name;

        public string name { get; }

        /// <summary>True while any action of the map is enabled.</summary>
        public bool enabled => _actions.Any(a => a.enabled);

        public void Enable()
        {
            foreach (var action in _actions.ToArray())
                action.Enable();
        }

        public void Disable()
        {
            foreach (var action in _actions.ToArray())
                action.Disable();
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            var action = _actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (action == null && throwIfNotFound)
                throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            return action;
        }

        internal void Add(InputAction action)
        {
            action.actionMap = this;
            _actions.Add(action);
        }

        public override string ToString() => name ?? "<Unnamed Action Map>";
    }

    /// <summary>An asset that points at one action (in this stand-in, directly at the action object).</summary>
    public class InputActionReference : ScriptableObject
    {
        private InputAction _action;

        public InputAction action => _action;

        public override string ToString() => _action != null ? _action.ToString() : base.ToString();
    }
}
