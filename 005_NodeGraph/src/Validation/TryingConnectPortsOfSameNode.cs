/*
 * A validation failure for two ports on one node, naming the input port's node id.
 */
namespace NodeGraph.Validation
{
    public class TryingConnectPortsOfSameNode : ValidationResult
    {
        public TryingConnectPortsOfSameNode(Port inPort)
            : base(false, $"Trying to connect ports of the same node: {inPort.Node.NodeId}.")
        {
        }
    }
}
