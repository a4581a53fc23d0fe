/*
 * Duplicates a set of nodes as one undoable step, storing only links to the nodes. Execute clones
 * each eligible node at an offset and selects the copies. The first Undo creates and runs a
 * RemoveNodesCommand over the copies, and later Undos replay it. Redo reverses that command and
 * reselects the copies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NodeGraph
{
    public class DuplicateNodesCommand : NodeGraph.History.IGraphCommand
    {
        private readonly Graph _graph;
        private readonly List<NodeLink> _nodesToDuplicate;
        private readonly Vector2 _offset;
        private List<NodeLink> _duplicatedNodes;
        private RemoveNodesCommand _removeCommand;
        
        public DuplicateNodesCommand(Graph graph, IEnumerable<Node> nodes, Vector2 offset)
        {
            _graph = graph;
            _nodesToDuplicate = new List<NodeLink>();
            _offset = offset;

            foreach (var node in nodes)
            {
                // Nodes whose CanDuplicate is false are dropped here, so they are never copied.
                if(node.CanDuplicate)
                    _nodesToDuplicate.Add(node.Link);
            }
        }

        private List<Node> GetDuplicatedNodes()
        {
            return _duplicatedNodes.ConvertAll(link => link.Get());
        }
        
        public void Execute()
        {
            _duplicatedNodes = new List<NodeLink>();

            foreach (var nodeLink in _nodesToDuplicate)
            {
                var node = nodeLink.Get();
                // For example, with offset (20, -20), a source at (100, 50) gives a copy placed at
                // the viewport-local point for (120, 30).
                var localPos = _graph.Viewport.ToLocalPoint(node.Position + _offset);
                var duplicate = _graph.CreateNodeInternal(node, localPos);
                duplicate.Restore(node.Save());
                // These flags are set after Restore, so copies end up removable and duplicable
                // whatever state was copied from the source.
                duplicate.CanRemove = true;
                duplicate.CanDuplicate = true;
                _duplicatedNodes.Add(duplicate.Link);
            }
            
            _graph.SelectNodes(GetDuplicatedNodes(), false);
        }

        public void Undo()
        {
            if (_removeCommand == null)
            {
                _removeCommand = new RemoveNodesCommand(_graph, GetDuplicatedNodes());
                _removeCommand.Execute();
            }
            else
            {
                _removeCommand.Redo();
            }
        }

        public void Redo()
        {
            _removeCommand?.Undo();
            _graph.SelectNodes(GetDuplicatedNodes(), false);
        }

        public void Dispose()
        {
            // Stays null if the command was never undone, and then nothing is disposed here.
            _removeCommand?.Dispose();
        }
    }
}
