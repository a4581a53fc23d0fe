/*
 * Removes the connection that ends at a given input port, in a way that can be undone. The command
 * is built either from two ports or from an existing Connection. Undo recreates the connection
 * from the stored port ids.
 */
namespace NodeGraph.History
{
    public class RemoveConnectionCommand : IGraphCommand
    {
        private readonly Graph _graph;
        private readonly VirtualConnection _virtualConnection;
        /// <summary>
        /// _destroy is passed to Graph.RemoveConnection on Execute.
        /// </summary>
        private bool _destroy;


        public RemoveConnectionCommand(Graph graph, Port inPort, Port outPort, bool destroy = true)
        {
            _graph = graph;
            // Callers may pass the ports in either order; if the first is an output they are
            // swapped so the out/in order is always right.
            if (inPort.PortType == PortType.Output)
            {
                (inPort, outPort) = (outPort, inPort);
            }

            _destroy = destroy;

            _virtualConnection = new VirtualConnection(outPort, inPort);
        }

        public RemoveConnectionCommand(Graph graph, Connection connection, bool destroy = true)
        {
            _graph = graph;
            _destroy = destroy;
            _virtualConnection = new VirtualConnection(connection);
        }
        
        public void Execute()
        {
            var connectionToRemove = _graph.GetConnectionToInPort(_virtualConnection.inPortId);
            // If nothing is connected to that input port any more, Execute does nothing.
            if (connectionToRemove != null)
                _graph.RemoveConnection(connectionToRemove, _destroy);
        }

        public void Undo()
        {
            _graph.CreateConnection(_virtualConnection.outPortId, _virtualConnection.inPortId);
        }

        public void Redo()
        {
            // Redo always removes with destroy set to true. It then restores the flag, so a later
            // Execute uses the value given at construction.
            var oldDestroy = _destroy;
            _destroy = true;
            Execute();
            _destroy = oldDestroy;
        }
    }
}
