/*
 * Undoable command that sets one value on a graph node through a getter and setter pair, reaching
 * the node through a NodeLink on each call.
 */
using System;
using NodeGraph.History;

namespace Normerix.Analyser.Blocks
{
    public class SetFieldCommand<TTarget, TValue> : IGraphCommand
        where TTarget : NodeGraph.Node
    {
        private readonly NodeGraph.NodeLink _targetLink;
        private readonly Func<TTarget, TValue> _getter;
        private readonly Action<TTarget, TValue> _setter;

        private readonly TValue _oldValue;
        private readonly TValue _newValue;

        private TTarget Target => _targetLink.Get() as TTarget;

        public SetFieldCommand(
            NodeGraph.NodeLink target,
            TValue newValue,
            Func<TTarget, TValue> getter,
            Action<TTarget, TValue> setter)
        {
            _targetLink = target;
            _getter = getter;
            _setter = setter;

            // The old value is read at construction, so the command must be built before the field
            // is changed; Undo restores exactly this value.
            _oldValue = _getter(Target);
            _newValue = newValue;
        }

        public void Execute() => _setter(Target, _newValue);

        public void Undo() => _setter(Target, _oldValue);

        public void Redo() => Execute();
    }
}
