/*
 * Replaces one connection with another in a way that can be undone. Execute removes the connection
 * at the old input port and then creates the new one. Undo does the reverse, and Redo repeats
 * Execute.
 */
namespace NodeGraph.History
{
    public class ReplaceConnectionCommand : IGraphCommand
    {
        private readonly Graph _graph;
        private readonly VirtualConnection _oldVirtualConnection;
        private readonly VirtualConnection _newVirtualConnection;

        public ReplaceConnectionCommand(Graph graph, Port oldOutPort, Port oldInPort, Port newOutPort, Port newInPort)
        {
            _graph = graph;
            _oldVirtualConnection = new VirtualConnection(oldOutPort, oldInPort);
            _newVirtualConnection = new VirtualConnection(newOutPort, newInPort);
        }

        public ReplaceConnectionCommand(Graph graph, Connection oldConnection, Port newOutPort, Port newInPort)
        {
            _graph = graph;
            _oldVirtualConnection = new VirtualConnection(oldConnection);
            _newVirtualConnection = new VirtualConnection(newOutPort, newInPort);
        }


        public void Execute()
        {
            // Removal goes by the input port id alone, so whatever connection ends at that port is
            // removed.
            _graph.RemoveConnection(_oldVirtualConnection.inPortId);
            _graph.CreateConnection(_newVirtualConnection);
        }

        public void Undo()
        {
            // Undo mirrors Execute: the new connection is removed by its input port before the old
            // pair is created again.
            _graph.RemoveConnection(_newVirtualConnection.inPortId);
            _graph.CreateConnection(_oldVirtualConnection);
        }

        public void Redo()
        {
            Execute();
        }
    }
}
