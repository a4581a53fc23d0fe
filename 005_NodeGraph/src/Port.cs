/*
 * A connection point on a Node. Node.Initialize calls Port.Initialize, which sets the owning node,
 * builds a PortId from the node id and PortName, finds a PortTrigger and subscribes to its
 * pointer, drag and drop callbacks. Those callbacks forward to the Graph together with this port.
 * The graph's connection bookkeeping drives ConnectionsCount, whose setter raises connect or
 * disconnect events that PortVisuals listens to. CanConnect applies the basic pairing rules
 * between two ports.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using System;

namespace NodeGraph
{
    public class Port : MonoBehaviour
    {
        /// <summary>
        /// The name is part of the PortId and is used for name lookups on Node, so it should be
        /// unique within its node.
        /// </summary>
        [field: SerializeField] public string PortName { get; private set; } = "Port";
        [field: SerializeField] public PortType PortType { get; private set; }
        [SerializeField] private TMP_Text portTitleLabel;
        [SerializeField] private PortTrigger portTrigger;

        public Node Node { get; private set; }
        /// <summary>
        /// Resolves through Node, so it throws until Initialize has set Node.
        /// </summary>
        public Graph Graph => Node.Graph;

        public PortTrigger Trigger => portTrigger;

        public PortId Id { get; private set; }
        public Vector3 Position => portTrigger.transform.position;
        /// <summary>
        /// Trigger position in the viewport pivot's local space; Node.AlignPortToPosition uses it
        /// to compute its offset.
        /// </summary>
        public Vector3 ViewportPosition => Graph.Viewport.ToLocalPoint(Position);

        public event Action onPortConnected;
        public event Action onPortDisconnected;

        private int _connectionsCount;

        #region Public Properties

        /// <summary>
        /// Events follow the direction of any change, not just 0↔1: going from 1 to 2 raises
        /// onPortConnected again, and setting the same value raises nothing.
        /// </summary>
        public int ConnectionsCount
        {
            get => _connectionsCount;
            set
            {
                var oldCount = _connectionsCount;
                _connectionsCount = value;

                if (oldCount < value)
                    onPortConnected?.Invoke();
                else if (oldCount > value)
                    onPortDisconnected?.Invoke();
            }
        }

        public bool IsConnected => ConnectionsCount > 0;

        #endregion

        #region Public Methods

        public void Initialize(Node node)
        {
            Node = node;
            Id = new PortId(node.NodeId, PortName);
            // Falls back to a PortTrigger on the same GameObject when none is assigned in the
            // Inspector.
            portTrigger = portTrigger != null ? portTrigger : GetComponent<PortTrigger>();
            if (portTrigger == null)
            {
                Graph.Logger.Warning(
                    "[NodeGraph] PortTrigger is not assigned. Port events will not be triggered.");
                return;
            }

            // Each call adds another set of subscriptions, so Initialize is meant to run once per
            // port.
            portTrigger.onPointerEnter += OnPortTriggerPointerEnter;
            portTrigger.onPointerExit += OnPortTriggerPointerExit;

            portTrigger.onPointerClick += OnPortTriggerPointerClick;

            portTrigger.onBeginDrag += OnPortTriggerBeginDrag;
            portTrigger.onDrag += OnPortTriggerDrag;
            portTrigger.onEndDrag += OnPortTriggerEndDrag;
            portTrigger.onDrop += OnPortTriggerDrop;
        }

        public void Enable()
        {
            Trigger.Enabled = true;
        }

        public void Disable()
        {
            Trigger.Enabled = false;
        }

        /// <summary>
        /// Resolves only for input ports, through the single connection the graph stores for that
        /// input; output ports get null.
        /// </summary>
        public Node GetConnectedNode()
        {
            if (!IsConnected)
                return null;

            if (PortType == PortType.Input)
            {
                return Graph.GetConnectionToInPort(this).OutPort.Node;
            }

            return null;
        }

        /// <summary>
        /// Rejects null, a port on the same node, a port of the same direction, or one whose id
        /// string matches this port's.
        /// </summary>
        public bool CanConnect(Port port)
        {
            if (port == null)
                return false;

            if (port.Node == Node)
                return false;

            if (port.PortType == PortType)
                return false;

            if ((string)port.Id == (string)Id)
                return false;

            return true;
        }

        #endregion

        #region Event Receivers

        private void OnPortTriggerPointerEnter(PointerEventData eventData)
        {
            Graph.HandlePortPointerEnter(eventData, this);
        }

        private void OnPortTriggerPointerExit(PointerEventData eventData)
        {
            Graph.HandlePortPointerExit(eventData, this);
        }

        /// <summary>
        /// Clicks reach this handler but do nothing; they are not forwarded to the Graph.
        /// </summary>
        private void OnPortTriggerPointerClick(PointerEventData eventData)
        {
        }

        private void OnPortTriggerBeginDrag(PointerEventData eventData)
        {
            Graph.HandleStartDraggingFromPort(eventData, this);
        }

        private void OnPortTriggerDrag(PointerEventData eventData)
        {
            // Unlike the other drag callbacks, this one does not pass the port, so the Graph must
            // remember it from HandleStartDraggingFromPort.
            Graph.HandleDragFromPort(eventData);
        }

        private void OnPortTriggerEndDrag(PointerEventData eventData)
        {
            Graph.HandleStopDraggingFromPort(eventData, this);
        }

        private void OnPortTriggerDrop(PointerEventData eventData)
        {
            Graph.HandleDropOnPort(eventData, this);
        }

        #endregion
    }
}
