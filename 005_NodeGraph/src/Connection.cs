/*
 * Draws a UI line between two viewport positions through the required UILineDrawer, rebuilding the
 * spline control points only when an endpoint has changed. The three-argument Initialize fetches
 * the drawer, records the graph and both ports, copies the port positions and draws at once; Start
 * logs an error if the drawer was never fetched. The StartPos and EndPos setters only mark the
 * line dirty, and LateUpdate rebuilds it at most about sixty times a second. Drag events on the
 * line are passed to the owning Graph together with this connection.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenretra.UILineDrawer;

namespace NodeGraph
{
    [RequireComponent(typeof(UILineDrawer))]
    public class Connection : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private Vector2 startPos;

        [SerializeField]
        private Vector2 endPos;

        public Port OutPort { get; private set; }
        public Port InPort { get; private set; }
        public Graph Graph { get; private set; }
        public UILineDrawer LineDrawer { get; private set; }

        /// <summary>
        /// Starts true so the first throttled LateUpdate tick draws the line even if no setter has
        /// run.
        /// </summary>
        private bool _isDirty = true;
        /// <summary>
        /// Starts at 1 so the first LateUpdate already passes the 1/60 threshold instead of waiting
        /// a tick.
        /// </summary>
        private float _timeCounter = 1f;
        public Vector2 StartPos
        {
            get => startPos;
            // Only marks the line dirty, so several endpoint changes within one frame cost a
            // single rebuild in LateUpdate.
            set
            {
                startPos = value;
                _isDirty = true;
            }
        }

        public Vector2 EndPos
        {
            get => endPos;
            set
            {
                endPos = value;
                _isDirty = true;
            }
        }

        private void Start()
        {
            if (LineDrawer == null)
            {
                Debug.LogError("Connection must be created by Graph.");
            }
        }

        public void Initialize()
        {
            LineDrawer = GetComponent<UILineDrawer>();
        }

        public void Initialize(Graph graph, Port outPort, Port inPort)
        {
            Initialize();
            Graph = graph;
            OutPort = outPort;
            InPort = inPort;

            UpdatePositionsFromPorts();
            UpdateAllPoints();
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        private void LateUpdate()
        {
            _timeCounter += Time.deltaTime;
            // 1f / 60 is about 0.0167 s; at 120 fps (deltaTime about 0.0083) a rebuild check
            // happens every second frame. The counter is reset to zero, not reduced, so leftover
            // time is dropped.
            if (_timeCounter >= 1f / 60)
            {
                if (_isDirty)
                {
                    UpdateAllPoints();
                }
                _timeCounter = 0f;
            }
        }

        /// <summary>
        /// Runs in the editor when serialized fields change, where Initialize may not have run, so
        /// it fetches the drawer itself before redrawing.
        /// </summary>
        private void OnValidate()
        {
            if(LineDrawer == null)
            {
                LineDrawer = GetComponent<UILineDrawer>();
            }
            UpdateAllPoints();
        }

        private void UpdateAllPoints()
        {
            var horizontalDist = endPos.x - startPos.x;
            var horizontalSign = Mathf.Sign(horizontalDist);
            var horizontalDistAbs = Mathf.Abs(horizontalDist);

            var verticalDist = endPos.y - startPos.y;
            var verticalSign = Mathf.Sign(verticalDist);
            var verticalDistAbs = Mathf.Abs(verticalDist);

            // Overlapping means the end is less than 50 units right of the start or lies to its
            // left; then the line leaves and enters horizontally with 25-unit stubs and crosses
            // back through the vertical midpoint.
            var isOverlapping = horizontalDistAbs < 50f || horizontalSign < 0;

            Spline2DPoint[] points;
            if (isOverlapping)
            {
                // Example: start (0,0), end (30,100) gives (0,0), (25,0), (25,50), (5,50),
                // (5,100), (30,100); points 2 and 3 share the midpoint height because verticalSign
                // times verticalDistAbs equals verticalDist.
                points = new Spline2DPoint[6];
                points[0] = new Spline2DPoint { Position = startPos };
                points[1] = new Spline2DPoint { Position = new Vector3(startPos.x + 25f, startPos.y) };
                points[2] = new Spline2DPoint { Position = new Vector3(startPos.x + 25f, startPos.y + verticalSign * verticalDistAbs / 2f) };
                points[3] = new Spline2DPoint { Position = new Vector3(endPos.x - 25f, endPos.y - verticalSign * verticalDistAbs / 2f) };
                points[4] = new Spline2DPoint { Position = new Vector3(endPos.x - 25f, endPos.y) };
                points[5] = new Spline2DPoint { Position = endPos };
            }
            else
            {
                // Example: start (0,0), end (200,80) gives (0,0), (100,0), (100,80), (200,80);
                // both inner points sit at the horizontal midpoint, keeping horizontal tangents at
                // each end.
                points = new Spline2DPoint[4];
                points[0] = new Spline2DPoint { Position = startPos };
                points[1] = new Spline2DPoint { Position = new Vector3(startPos.x + horizontalDistAbs / 2, startPos.y) };
                points[2] = new Spline2DPoint { Position = new Vector3(endPos.x - horizontalDistAbs / 2f, endPos.y) };
                points[3] = new Spline2DPoint { Position = endPos };
            }

            LineDrawer.UpdatePoints(points);
            // Cleared only after the drawer has received the new points.
            _isDirty = false;
        }

        /// <summary>
        /// OutPort and InPort are assigned only by the three-argument Initialize, so this must not
        /// be called before it.
        /// </summary>
        public void UpdatePositionsFromPorts()
        {
            SetPositions(OutPort.ViewportPosition, InPort.ViewportPosition);
        }

        public void SetPositions(Vector2 start, Vector2 end)
        {
            StartPos = start;
            EndPos = end;
        }

        public float GetNormalizedPosition(Vector3 point)
        {
            return LineDrawer.GetNearestNormalizedPosition(point);
        }

        /// <summary>
        /// Keeps just the two port ids, which is what RemoveNodesCommand stores to recreate the
        /// line on undo.
        /// </summary>
        public VirtualConnection ToVirtualConnection()
        {
            return new VirtualConnection(this);
        }

        /// <summary>
        /// Turning raycastTarget off lets pointer events pass through the line.
        /// </summary>
        public void SetRaycast(bool state)
        {
            LineDrawer.raycastTarget = state;
        }

        /// <summary>
        /// Graph is set only by the three-argument Initialize; all three drag handlers rely on it.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            Graph.HandleConnectionBeginDrag(eventData, this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Graph.HandleConnectionDrag(eventData, this);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Graph.HandleConnectionStopDrag(eventData, this);
        }
    }
}
