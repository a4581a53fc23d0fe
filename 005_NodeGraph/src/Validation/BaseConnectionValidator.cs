/*
 * Checks a proposed output-to-input pair and returns the first failure it finds, or success when
 * all checks pass.
 */
namespace NodeGraph.Validation
{
    /// <summary>
    /// Validates that a connection between two ports is legal.
    /// - Different types
    /// - Different nodes
    /// - Not already connected in this direction
    /// </summary>
    public class BaseConnectionValidator : IConnectionValidator
    {
        public ValidationResult Validate(Port outPort, Port inPort)
        {
            // Runs first because every later check dereferences both ports.
            if (outPort == null || inPort == null)
            {
                return ValidationResult.Failure("Output or Input port is null.");
            }

            if (outPort.Node == inPort.Node)
            {
                return new TryingConnectPortsOfSameNode(inPort);
            }

            if (outPort.PortType == inPort.PortType)
            {
                return new TryingConnectPortsOfSameType(outPort, inPort);
            }

            // Looks up the one connection the graph holds for this input port; only a repeat of
            // the same output port fails here, so a different output already attached to the input
            // passes this validator.
            var existingConnection = inPort.Graph.GetConnectionToInPort(inPort);
            if (existingConnection != null && existingConnection.OutPort == outPort)
            {
                return ValidationResult.Failure(
                    $"Connection between {outPort.Id} and {inPort.Id} already exists.");
            }

            return ValidationResult.Success();
        }
    }
}
