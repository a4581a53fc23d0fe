/*
 * Holds a connection's out and in port ids as an immutable value, so it can be recreated later
 * without keeping the Connection or Port objects.
 */
namespace NodeGraph
{
    public readonly struct VirtualConnection
    {
        public readonly PortId outPortId;
        public readonly PortId inPortId;

        public VirtualConnection(Connection connection)
        {
            outPortId = connection.OutPort.Id;
            inPortId = connection.InPort.Id;
        }

        public VirtualConnection(Port outPort, Port inPort)
        {
            outPortId = outPort.Id;
            inPortId = inPort.Id;
        }
    }
}
