/*
 * A validation failure for a connection that would close a loop, naming both ports' node ids.
 */
namespace NodeGraph.Validation
{
    public class CycleDetected : ValidationResult
    {
        public CycleDetected(Port outPort, Port inPort)
            : base(false, $"Cycle detected between ports: {outPort.Node.NodeId} and {inPort.Node.NodeId}.")
        {
        }
    }
}
