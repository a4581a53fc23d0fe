/*
 * A UI node that lives under a Graph, owns the Port components found among its children, and
 * passes every pointer and drag event up to the Graph. Initialize binds the node to a graph,
 * assigns its id and then collects its ports, in that order, because port ids are built from
 * NodeId and errors are logged through Graph. It then rebuilds the layout and calls the
 * AfterInitialize hook. Moving the node through Position or LocalPosition asks the graph to
 * refresh connection lines. Disable and Destroy run subclass hooks before Unity deactivates or
 * destroys the GameObject. NodeLink refers to a node by graph and id and looks it up again on each
 * Get.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NodeGraph.Misc;
using System.Collections.Generic;

namespace NodeGraph
{
    /// <summary>
    /// GetRectTransform casts transform to RectTransform, so that cast relies on this attribute.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Node : MonoBehaviour,
        INodeOriginator,
        IPointerDownHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler,
        IPointerUpHandler,
        IPointerClickHandler
    {
        /// <summary>
        /// Raised only from SetSelected; the node does not track its own selection state.
        /// </summary>
        public Action OnSelected;
        public Action OnDeselected;

        #region Public Fields

        [field: SerializeField] public bool CanRemove { get; set; } = true;
        [field: SerializeField] public bool CanDuplicate { get; set; } = true;

        #endregion

        #region Public Properties

        /// <summary>
        /// Assigned only through Initialize; a node that never goes through it keeps the default 0.
        /// </summary>
        public uint NodeId { get; private set; }
        /// <summary>
        /// Builds a new NodeLink on every read from the current NodeId; separate instances still
        /// compare equal because NodeLink uses value equality.
        /// </summary>
        public NodeLink Link => new(this.Graph, this);
        public Graph Graph { get; private set; }

        public List<Port> InputPorts { get; } = new();
        public List<Port> OutputPorts { get; } = new();

        public bool IsActive => gameObject.activeSelf;

        /// <summary>
        /// World-space position; the setter needs Graph to be assigned, because it calls
        /// UpdateNodeConnections right after moving the transform.
        /// </summary>
        public Vector2 Position
        {
            get => transform.position;
            set
            {
                transform.position = value;
                Graph.UpdateNodeConnections(this);
            }
        }

        /// <summary>
        /// Position in the viewport pivot's local space; setting it converts back to world space
        /// and goes through Position, so connections are refreshed too.
        /// </summary>
        public Vector2 LocalPosition
        {
            get => Graph.Viewport.ToLocalPoint(Position);
            set => Position = Graph.Viewport.ToWorldPoint(value);
        }

        #endregion

        #region Unity Methods

        private void Start()
        {
            // If Initialize has already run, this just reassigns the same graph; otherwise it
            // finds a Graph in a parent and registers this node with it.
            SetGraphField(Graph);
        }

        #endregion

        #region Public Methods

        internal void Initialize(Graph graph, Node prefab = null, uint nodeId = 0)
        {
            // The graph must be set first, because the duplicate-port error in
            // FindAndInitializePorts logs through Graph.Logger.
            SetGraphField(graph);
            // The id must be set before the ports are initialized, because Port.Initialize builds
            // its PortId from NodeId.
            SetNodeId(nodeId);
            FindAndInitializePorts();

            // Rebuild the layout to avoid errors with line placement
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform());
            // Runs after the layout rebuild, so overrides see final sizes and port positions.
            AfterInitialize();
        }

        private void SetGraphField(Graph graph)
        {
            // Only a null argument triggers the parent lookup and registration; an explicit graph
            // is stored without registering.
            if (graph == null)
            {
                var graphInParent = GetComponentInParent<Graph>();
                if (graphInParent == null)
                {
                    // When no parent Graph exists, the method logs and returns, leaving Graph as
                    // it was (null on first use).
                    Debug.LogError("[NodeGraph] Node is not assigned to parent with Graph component.");
                    return;
                }

                graph = graphInParent;
                graph.RegisterNode(this);
            }

            Graph = graph;
        }

        private void SetNodeId(uint nodeId)
        {
            NodeId = nodeId;
        }

        private void FindAndInitializePorts()
        {
            // Passing true includes ports on inactive children, so hidden ports are still
            // registered.
            var ports = GetComponentsInChildren<Port>(true);
            var portNames = new HashSet<string>();

            foreach (var port in ports)
            {
                port.Initialize(this);

                // A duplicate name is only logged: the port is still added, and the name lookups
                // below return the first port in list order.
                if (!portNames.Add(port.PortName))
                {
                    Graph.Logger.Error(
                        $"[NodeGraph] Duplicate port name '{port.PortName}' found in node '{this.NodeId}'. Port names must be unique in a node.");
                }

                // A port whose PortType matches neither case is initialized but ends up in neither
                // list.
                switch (port.PortType)
                {
                    case PortType.Input:
                        InputPorts.Add(port);
                        break;
                    case PortType.Output:
                        OutputPorts.Add(port);
                        break;
                }
            }
        }

        public void Enable()
        {
            // Repeated calls are no-ops; BeforeDisable below runs only when the node actually goes
            // from active to inactive.
            if (IsActive)
                return;

            gameObject.SetActive(true);
        }

        public void Disable()
        {
            if (!IsActive)
                return;

            BeforeDisable();
            gameObject.SetActive(false);
        }

        internal void Destroy()
        {
            // The order is Disable (which runs BeforeDisable only if the node was active), then
            // BeforeDestroy, then Unity's Object.Destroy, which removes the GameObject at the end
            // of the frame.
            Disable();
            BeforeDestroy();
            Destroy(gameObject);
        }

        /// <summary>
        /// Moves the whole node so that the given port's trigger lands on a world position. For
        /// example, with the port at viewport (10,5) and the target at viewport (30,20), the offset
        /// is (20,15) and LocalPosition shifts by that amount.
        /// </summary>
        public void AlignPortToPosition(Port port, Vector2 position)
        {
            if (port == null)
            {
                Graph.Logger.Error("[NodeGraph] Port is null.");
                return;
            }

            // Only ports held in this node's lists can be aligned, because the offset is applied
            // to this node's position.
            if (!InputPorts.Contains(port) && !OutputPorts.Contains(port))
            {
                Graph.Logger.Error("[NodeGraph] Port is not part of this node. Cannot align to position.");
                return;
            }

            var localPoint = Graph.Viewport.ToLocalPoint(position);
            var offset = localPoint - port.ViewportPosition;

            // The Vector3 offset is cut down to x and y; the += goes through the LocalPosition
            // setter, so connections update once.
            LocalPosition += (Vector2)offset;
        }

        public void SetSelected(bool selected)
        {
            if (selected)
            {
                OnSelected?.Invoke();
            }
            else
            {
                OnDeselected?.Invoke();
            }
        }

        public void SetAsLastSibling()
        {
            transform.SetAsLastSibling();
        }

        public void SetSiblingIndex(int index)
        {
            transform.SetSiblingIndex(index);
        }

        public int GetSiblingIndex()
        {
            return transform.GetSiblingIndex();
        }

        public RectTransform GetRectTransform()
        {
            return (RectTransform)transform;
        }

        public Rect GetRect()
        {
            return GetRectTransform().WorldRect();
        }

        /// <summary>
        /// Linear search that returns the first input port with a matching name, or null if there
        /// is none.
        /// </summary>
        public Port GetInPortByName(string portName)
        {
            foreach (var port in InputPorts)
            {
                if (port.PortName == portName)
                {
                    return port;
                }
            }

            return null;
        }

        public bool TryGetInPortByName(string portName, out Port port)
        {
            port = GetInPortByName(portName);
            return port != null;
        }

        /// <summary>
        /// Same search as GetInPortByName, but over the output ports.
        /// </summary>
        public Port GetOutPortByName(string portName)
        {
            foreach (var port in OutputPorts)
            {
                if (port.PortName == portName)
                {
                    return port;
                }
            }

            return null;
        }

        public bool TryGetOutPortByName(string portName, out Port port)
        {
            port = GetOutPortByName(portName);
            return port != null;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// These handlers forward each event with this node attached, so the Graph decides what
        /// dragging, clicking and selection do.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Graph.HandleNodePointerDown(eventData, this);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Graph.HandleNodePointerUp(eventData, this);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Graph.HandleNodePointerClick(eventData, this);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Graph.HandleNodeBeginDrag(eventData, this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Graph.HandleNodeDrag(eventData, this);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Graph.HandleNodeEndDrag(eventData, this);
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// Extension hooks with empty default bodies; subclasses override them to react at each
        /// lifecycle step.
        /// </summary>
        protected internal virtual void AfterInitialize()
        {
        }

        protected virtual void BeforeDisable()
        {
        }

        protected internal virtual void BeforeRemove()
        {
        }

        protected internal virtual void BeforeDestroy()
        {
        }

        public virtual INodeMemento Save()
        {
#pragma warning disable CS8603
            return null;
#pragma warning restore CS8603
        }

        public virtual void Restore(INodeMemento memento)
        {
        }

        #endregion
    }

    /// <summary>
    /// Holds an id instead of a Node reference, so Get returns whatever node the graph currently
    /// maps to that id.
    /// </summary>
    public class NodeLink
    {
        private readonly Graph _graph;
        private readonly uint _nodeId;

        /// <summary>
        /// Initializes a new NodeLink with a strong reference to the graph and the node's unique ID.
        /// </summary>
        public NodeLink(Graph graph, Node node)
        {
            _graph = graph;
            _nodeId = node.NodeId;
        }

        /// <summary>
        /// Retrieves the Node from the graph by its ID.
        /// </summary>
        public Node Get() => _graph.GetNodeById(_nodeId);

        /// <summary>
        /// Used to uniquely identify the link in collections (Dictionary, HashSet, etc.).
        /// </summary>
        public override int GetHashCode() => _nodeId.GetHashCode();

        /// <summary>
        /// Implements equality logic: two links are equal if they reference the same node ID from the same graph.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Equality needs the same id and the same graph, while GetHashCode uses only the id,
            // so links with the same id in different graphs share a hash but are not equal.
            return obj is NodeLink other && _nodeId == other._nodeId && _graph == other._graph;
        }
    }
}
