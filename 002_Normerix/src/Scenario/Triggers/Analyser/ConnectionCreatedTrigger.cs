/*
 * Trigger that is set while the analyser graph holds a connection from a named output port on one
 * block to a named input port on another, with both blocks found by object ID. StartObserve resets
 * the flag, waits until both IDs resolve to AnalyserBlocks, checks for an existing connection and
 * caches the pair. After that, the graph's ConnectionAdded and ConnectionRemoved events set or
 * clear the flag for the matching link. StopObserve disposes the subscription, clears the cached
 * blocks and detaches the handlers, so start and stop calls go in pairs.
 */
using System;
using Normerix.Analyser;
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Core;
using Normerix.UniqueId;
using Reflex.Attributes;
using Scenario.Attributes;
using UnityEngine;
using Reflex.Injectors;
using R3;

namespace Scenario.Triggers.Analyser
{
    [ScenarioTrigger("Analyser/Connection Created")]
    public class ConnectionCreatedTrigger : IScenarioTrigger
    {
        [SerializeField] private ObjectIdReference block1Id;
        [SerializeField] private string portName1;
        [SerializeField] private ObjectIdReference block2Id;
        [SerializeField] private string portName2;

        [Inject] private ObjectIdsRepository _objectIdsRepository = null;
        [Inject] private readonly AnalyserEditor _editor = null;

        private IDisposable _subscription;

        public ReactiveProperty<bool> IsTriggered { get; } = new ReactiveProperty<bool>();
        
        /// <summary>
        /// The cached blocks stay null until both IDs resolve. While either is null, the graph
        /// handlers ignore every connection.
        /// </summary>
        private AnalyserBlock _analyserBlock1;
        private AnalyserBlock _analyserBlock2;

        public void StartObserve()
        {
            // The flag is reset at each start so that a true value from an earlier run does not
            // stand before the existing-connection check.
            IsTriggered.Value = false;
            // CombineLatest emits once both sides have produced a block, and again whenever either
            // ID registers a new object. Objects without an AnalyserBlock in their children are
            // filtered out.
            _subscription = Observable.CombineLatest(
                    block1Id.ObserveRegistration(_objectIdsRepository).Select(go => go.GetComponentInChildren<AnalyserBlock>()).Where(ab => ab != null),
                    block2Id.ObserveRegistration(_objectIdsRepository).Select(go => go.GetComponentInChildren<AnalyserBlock>()).Where(ab => ab != null),
                    (block1, block2) => (block1, block2))
                .Subscribe(((AnalyserBlock block1, AnalyserBlock block2) blocks) =>
                {
                    (AnalyserBlock block1, AnalyserBlock block2) = blocks;
                        
                    NodeGraph.Port outPort1 = block1.GetOutPortByName(portName1);
                    NodeGraph.Port inPort2 = block2.GetInPortByName(portName2);

                    // Check existing
                    NodeGraph.Connection existingConnection = _editor.Graph.GetConnectionToInPort(inPort2);
                    // Only the connection returned for inPort2 is compared. A different out port
                    // leaves the flag as it is rather than clearing it.
                    if (existingConnection != null && existingConnection.OutPort == outPort1)
                    {
                        IsTriggered.Value = true;
                    }

                    _analyserBlock1 = block1;
                    _analyserBlock2 = block2;
                });

            // The handlers are attached right away, before the blocks resolve. Until then
            // IsBlocksValid turns them into no-ops.
            _editor.Graph.ConnectionAdded += OnConnectionAdded;
            _editor.Graph.ConnectionRemoved += OnConnectionRemoved;
        }

        public void StopObserve()
        {
            _subscription?.Dispose();
            
            _analyserBlock1 = null;
            _analyserBlock2 = null;

            _editor.Graph.ConnectionAdded -= OnConnectionAdded;
            _editor.Graph.ConnectionRemoved -= OnConnectionRemoved;
        }

        private bool IsBlocksValid() => _analyserBlock1 != null && _analyserBlock2 != null;

        private void OnConnectionAdded(NodeGraph.Connection connection)
        {
            // Once the flag is set, further additions cannot change it, so they are skipped.
            if (IsTriggered.Value)
            {
                return;
            }

            // Both ends are matched by node identity and port name, so a link in the reverse
            // direction, or to another port on the same blocks, does not count.
            if (IsBlocksValid()
                && connection.OutPort.Node == _analyserBlock1
                && connection.InPort.Node == _analyserBlock2
                && connection.OutPort.PortName == portName1
                && connection.InPort.PortName == portName2)
            {
                IsTriggered.Value = true;
            }
        }

        private void OnConnectionRemoved(NodeGraph.Connection connection)
        {
            // Removals matter only while the flag is set.
            if (!IsTriggered.Value)
            {
                return;
            }
            
            // The match is the same as in OnConnectionAdded, so only removing the tracked link
            // clears the flag.
            if (IsBlocksValid()
                && connection.OutPort.Node == _analyserBlock1
                && connection.InPort.Node == _analyserBlock2
                && connection.OutPort.PortName == portName1
                && connection.InPort.PortName == portName2)
            {
                IsTriggered.Value = false;
            }
        }

        public IScenarioTrigger Clone()
        {
            // Only the IDs and port names are copied. The clone starts with no cached blocks, no
            // subscription and no handlers attached.
            return new ConnectionCreatedTrigger
            {
                block1Id = new ObjectIdReference(block1Id.Value),
                portName1 = string.Copy(portName1),
                block2Id = new ObjectIdReference(block2Id.Value),
                portName2 = string.Copy(portName2),
            };
        }
    }
}
