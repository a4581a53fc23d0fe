/*
 * Marks a port as the input or output end of a connection.
 */
namespace NodeGraph
{
    public enum PortType
    {
        Input = 0,
        Output = 1
    }
}
