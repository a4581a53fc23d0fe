/*
 * Rejects an output-to-input connection if it would close a loop. It walks the graph depth-first
 * from the input port's node along outgoing connections and checks whether the walk reaches the
 * output port's node.
 */
using System.Collections.Generic;

namespace NodeGraph.Validation
{
    /// <summary>
    /// Specifically checks whether connecting an output port to an input port
    /// creates a cycle in the directed graph. If so, the connection is forbidden.
    /// </summary>
    public class GraphCycleValidator : IConnectionValidator
    {
        /// <summary>
        /// Example: with A→B already present, proposing B.out→A.in starts the walk at A, follows
        /// A→B and reaches B, which is the output node, so the result is true. If both ports are on
        /// the same node, the result is true on the first pop.
        /// </summary>
        private bool CheckForCycles(Graph graph, Port outPort, Port inPort)
        {
            var visited = new HashSet<Node>();
            var stack = new Stack<Node>();
            stack.Push(inPort.Node);

            while (stack.Count > 0)
            {
                var current = stack.Pop();
                if (current == outPort.Node)
                {
                    return true;
                }

                // A node can be pushed more than once before it is visited, so repeats are skipped
                // here; this keeps the walk finite even if loops already exist.
                if (!visited.Add(current))
                    continue;

                foreach (var conn in graph.GetOutgoingConnections(current))
                {
                    var nextNode = conn.InPort.Node;
                    if (!visited.Contains(nextNode))
                        stack.Push(nextNode);
                }
            }

            return false;
        }

        public ValidationResult Validate(Port outPort, Port inPort)
        {
            // Neither port is null-checked here, and the graph is taken from the output port's
            // node.
            var graph = outPort.Graph;
            if (CheckForCycles(graph, outPort, inPort))
            {
                return new CycleDetected(outPort, inPort);
            }

            return ValidationResult.Success();
        }
    }
}
