/*
 * Moves one or more nodes in a way that can be undone. The constructor sets each MoveNodeInfo's
 * end position from the node's current position, so the command must be built after the nodes have
 * reached their new places. Execute and Undo then switch each node between its end and start
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NodeGraph.History
{
    public class MoveNodeCommand : IGraphCommand
    {
        private readonly Graph _graph;
        private readonly List<MoveNodeInfo> _nodeMovesInfo;
        public Vector2 newLocalPosition;

        public MoveNodeCommand(Graph graph, List<MoveNodeInfo> movedNodes)
        {
            _graph = graph;

            foreach (var nodeMove in movedNodes)
                nodeMove.EndPosition = nodeMove.Node.LocalPosition;

            _nodeMovesInfo = movedNodes;
        }

        public void Execute()
        {
            foreach (var nodeMove in _nodeMovesInfo)
            {
                // Nodes are looked up through Link on every call, not through the Node reference
                // read in the constructor.
                var node = nodeMove.Link.Get();
                node.LocalPosition = nodeMove.EndPosition;
                node.SetAsLastSibling();
            }
        }

        public void Undo()
        {
            foreach (var nodeMove in _nodeMovesInfo)
            {
                var node = nodeMove.Link.Get();
                node.LocalPosition = nodeMove.StartPosition;
                // Undo puts back the sibling order that Execute replaced with last place.
                node.SetSiblingIndex(nodeMove.PreviousSiblingIndex);
            }
        }

        public void Redo()
        {
            Execute();
        }
    }
}
