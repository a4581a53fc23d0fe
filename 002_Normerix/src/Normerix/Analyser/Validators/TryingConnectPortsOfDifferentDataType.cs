using NodeGraph.Validation;

namespace Normerix.Analyser.Validators
{
    /// <summary>
    /// Validation result that always fails, rejecting a connection whose ports carry different
    /// data types; the message names the input port's node id.
    /// </summary>
    public class TryingConnectPortsOfDifferentDataType : ValidationResult
    {
        public TryingConnectPortsOfDifferentDataType(NodeGraph.Port inPort) : base(
            false,
            $"Trying to connect ports of the same node: {inPort.Node.NodeId}.")
        {
        }
    }
}
