/*
 * Records node creation as an undoable step. Execute asks the graph to build the node and keeps
 * its link. Undo only disables that node, and Redo re-enables the same instance. The node is
 * removed from the graph only if the command is disposed while undone.
 */
using UnityEngine;

namespace NodeGraph
{
    public class CreateNodeCommand : NodeGraph.History.IGraphCommand
    {
        private readonly Graph _graph;
        private readonly Node _nodePrefab;
        private readonly Vector2 _localPosition;
        private readonly uint _nodeId;

        /// <summary>
        /// Set by Execute. Undo and Redo resolve the node through this link, so Execute must have
        /// run before either of them.
        /// </summary>
        private NodeLink _nodeLink;
        private bool _isUndone;

        public Node Result { get; private set; }

        public CreateNodeCommand(Graph graph, Node nodePrefab, Vector2 localPosition, uint nodeId = 0)
        {
            _graph = graph;
            _nodePrefab = nodePrefab;
            _localPosition = localPosition;
            _nodeId = nodeId;
        }

        public void Execute()
        {
            var node = _graph.CreateNodeInternal(_nodePrefab, _localPosition, _nodeId);
            _nodeLink = node.Link;
            Result = node;
        }

        public void Undo()
        {
            _nodeLink.Get().Disable();
            _isUndone = true;
        }

        public void Redo()
        {
            var node = _nodeLink.Get();
            node.Enable();
            node.SetAsLastSibling();
            Result = node;
            _isUndone = false;
        }

        public void Dispose()
        {
            if (_isUndone)
            {
                _graph.RemoveNodeInternal(_nodeLink.Get());
            }
        }
    }
}
