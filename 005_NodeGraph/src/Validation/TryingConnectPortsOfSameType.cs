/*
 * A validation failure for two ports of the same direction, naming both PortType values.
 */
namespace NodeGraph.Validation
{
    public class TryingConnectPortsOfSameType : ValidationResult
    {
        public TryingConnectPortsOfSameType(Port outPort, Port inPort)
            : base(false, $"Trying to connect ports of the same type: {outPort.PortType} and {inPort.PortType}.")
        {
        }
    }
}
