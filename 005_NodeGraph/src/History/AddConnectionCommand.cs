/*
 * Keeps the output and input ports of a new connection as a VirtualConnection. Execute and Redo
 * create that connection in the graph, and Undo removes it.
 */
namespace NodeGraph.History
{
    public class AddConnectionCommand : IGraphCommand
    {
        private readonly Graph _graph;

        private readonly VirtualConnection _virtualConnection;


        public AddConnectionCommand(Graph graph, Port outPort, Port inPort)
        {
            _graph = graph;
            _virtualConnection = new VirtualConnection(outPort, inPort);
        }

        public void Execute()
        {
            _graph.CreateConnection(_virtualConnection.outPortId, _virtualConnection.inPortId);
        }

        public void Undo()
        {
            // Undo finds the connection by its input port id alone.
            _graph.RemoveConnection(_virtualConnection.inPortId);
        }

        public void Redo()
        {
            Execute();
        }
    }
}
