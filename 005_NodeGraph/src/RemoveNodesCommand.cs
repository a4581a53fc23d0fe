/*
 * Removes nodes in an undoable way. The constructor keeps links only for nodes whose CanRemove is
 * true. Execute snapshots and removes each node's connections, then disables the node; Undo
 * re-enables the nodes and recreates their connections from the snapshots. Redo repeats Execute,
 * so snapshots are taken afresh, and Dispose deletes the nodes for good only while they are in the
 * removed state.
 */
using NodeGraph.History;
using System;
using System.Collections.Generic;

namespace NodeGraph
{
    public class RemoveNodesCommand : IGraphCommand, IDisposable
    {
        private readonly Graph _graph;
        /// <summary>
        /// Links rather than nodes are held, and each step resolves the node through Get.
        /// </summary>
        private readonly List<NodeLink> _nodeLinks;
        private readonly Dictionary<NodeLink, VirtualConnection[]> _virtualConnections;
        private bool _isRemoved;


        public RemoveNodesCommand(Graph graph, IEnumerable<Node> nodes)
        {
            _graph = graph;

            _nodeLinks = new List<NodeLink>();
            _virtualConnections = new Dictionary<NodeLink, VirtualConnection[]>();

            foreach (var node in nodes)
            {
                if (node.CanRemove)
                {
                    _nodeLinks.Add(node.Link);
                }
            }
        }

        public void Execute()
        {
            foreach (var link in _nodeLinks)
            {
                var node = link.Get();

                var connectionsToNode = _graph.GetConnectionsToNode(node);

                var connectionsVirtual = new VirtualConnection[connectionsToNode.Count];
                for (int i = 0; i < connectionsToNode.Count; i++)
                {
                    connectionsVirtual[i] = connectionsToNode[i].ToVirtualConnection();
                }
                // Replaced on every Execute, so Undo always restores the connections present at
                // the latest removal.
                _virtualConnections[link] = connectionsVirtual;
                _graph.RemoveConnections(connectionsToNode);

                // Disabling rather than deleting keeps the node available for Undo.
                node.Disable();
            }

            _isRemoved = true;
        }

        public void Undo()
        {
            foreach (var link in _nodeLinks)
            {
                link.Get().Enable();

                if(_virtualConnections.TryGetValue(link, out var virtualConnections))
                {
                    foreach (var virtualConnection in virtualConnections)
                    {
                        // Connections are rebuilt from port ids alone, through the graph.
                        _graph.CreateConnection(virtualConnection);
                    }
                }
            }

            _isRemoved = false;
        }

        public void Redo()
        {
            Execute();
        }

        public void Dispose()
        {
            // True only when the last Execute was not undone; after Undo the nodes are live and
            // are kept.
            if (_isRemoved)
            {
                foreach (var link in _nodeLinks)
                {
                    var node = link.Get();
                    _graph.RemoveNodeInternal(node);
                }
            }
        }
    }
}
