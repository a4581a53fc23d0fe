using NodeGraph.Validation;

namespace Normerix.Analyser.Validators
{
    /// <summary>
    /// Validation result that always fails, rejecting a connection whose two ports belong to the
    /// same node; the message names that node's id.
    /// </summary>
    public class TryingConnectPortsOfSameDataType : ValidationResult
    {
        public TryingConnectPortsOfSameDataType(NodeGraph.Port inPort) : base(
            false,
            $"Trying to connect ports of the same node: {inPort.Node.NodeId}.")
        {
        }
    }
}
