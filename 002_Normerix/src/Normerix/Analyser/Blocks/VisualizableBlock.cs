/*
 * Base for blocks that can show their result in a separate visualisation block attached to
 * visualisationPort. Whether that port is in use is tracked in a reactive flag, kept in step by
 * the port's connect and disconnect events and by the create and remove methods. The initialise
 * and remove hooks are sealed: they wire the port events and then hand over to
 * AfterVisualizableBlockInitialize and BeforeVisualizableBlockRemoved. Creating a visualisation
 * block requires the port to be an output whose TypedPort carries the editor's visualisation data
 * type.
 */
using System.Linq;
using Normerix.Analyser.Ports;
using Normerix.Analyser.Visualisation;
using NodeGraph;
using R3;
using UnityEngine;

namespace Normerix.Analyser.Blocks
{
    public abstract class VisualizableBlock : AnalyserBlock, IVisualisable
    {
        [SerializeField]
        private Port visualisationPort;

        public Port VisualisationPort => visualisationPort;
        public Observable<bool> VisualisationConnected => _visualisationConnected;
        public bool IsVisualisationEnabled => _visualisationConnected.Value;
        public abstract bool ReadyToVisualise { get; }

        public abstract void Visualize(IVisualisationBuilder builder);
        
        private readonly ReactiveProperty<bool> _visualisationConnected = new(false);

        protected sealed override void AfterBlockInitialize()
        {
            // With no port assigned, the method returns before AfterVisualizableBlockInitialize,
            // so state a subclass creates there, such as the loaders' SelectedDataset, stays null.
            if (visualisationPort == null)
            {
                Logger.Error("Visualisation port is not assigned in " + name + " block.");
                return;
            }

            visualisationPort.onPortConnected += HandleVisualisationPortConnected;
            visualisationPort.onPortDisconnected += HandleVisualisationPortDisconnected;
            
            AfterVisualizableBlockInitialize();
        }

        protected sealed override void BeforeBlockRemoved()
        {
            visualisationPort.onPortConnected -= HandleVisualisationPortConnected;
            visualisationPort.onPortDisconnected -= HandleVisualisationPortDisconnected;
            BeforeVisualizableBlockRemoved();
        }

        protected virtual void AfterVisualizableBlockInitialize() { }

        protected virtual void BeforeVisualizableBlockRemoved() { }
        
        private void HandleVisualisationPortConnected()
        {
            // If TryCreateVisualisationBlock has already set the flag, a later connect event
            // leaves it unchanged.
            if (IsVisualisationEnabled)
                return;

            _visualisationConnected.Value = true;
        }

        private void HandleVisualisationPortDisconnected()
        {
            if (!IsVisualisationEnabled)
                return;

            _visualisationConnected.Value = false;
        }

        public void TryCreateVisualisationBlock()
        {
            if (IsVisualisationEnabled)
                return;

            // The port's viewport position plus the editor offset is turned into a world point, so
            // the new block appears beside the port.
            Vector2 screenPosition = (Vector2)visualisationPort.ViewportPosition + Editor.VisualisationBlockOffset;
            Vector3 worldPosition = Graph.Viewport.ToWorldPoint(screenPosition);
            
            TryCreateVisualisationBlock(worldPosition);
        }

        public void TryCreateVisualisationBlock(Vector2 position)
        {
            if (IsVisualisationEnabled)
                return;

            if (visualisationPort.PortType != PortType.Output)
                return;

            if (!visualisationPort.TryGetComponent(out TypedPort dataPort))
                return;

            if (dataPort.DataType != Editor.VisualisationPortType)
                return;
            
            // The flag is set only once the port checks pass, just before the block is created.
            _visualisationConnected.Value = true;
            
            VisualisationBlock visualisationBlock =
                (VisualisationBlock)Graph.CreateNode(Editor.VisualisationBlockPrefab, position);
            
            // Correctly position connection port of created visualisation block
            visualisationBlock.AlignPortToPosition(visualisationBlock.VisualisationInPort, position);
            
            // Linking the new block to this output port is what later lets
            // RemoveVisualisationBlock find it.
            Graph.TryCreateConnection(visualisationPort, visualisationBlock.VisualisationInPort);
        }
        
        public void TryCreateVisualisationBlockFromPort(Port port, Vector2 position)
        {
            if (port != visualisationPort)
                return;
            
            TryCreateVisualisationBlock(position);
        }

        public void RemoveVisualisationBlock()
        {
            if (!IsVisualisationEnabled)
                return;
            
            // The flag is cleared before removal, so any disconnect event that follows finds it
            // already false.
            _visualisationConnected.Value = false;
            
            // Connections are copied to a list first, so the loop works on a fixed snapshot while
            // nodes are removed; every node fed by this port is deleted, not just one.
            var connectionsFromVisualisationPort = Graph.GetConnectionsFromOutPort(visualisationPort).ToList();
            
            foreach (var connection in connectionsFromVisualisationPort)
            {
                Graph.RemoveNode(connection.InPort.Node);
            }
        }
    }
}
