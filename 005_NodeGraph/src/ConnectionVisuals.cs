/*
 * Colors a connection's line and highlights both of its ports while the pointer is over the line.
 * Start applies the default color and caches each port's PortVisuals; the pointer handlers then
 * switch the color and toggle highlighting.
 */
using Zenretra.UILineDrawer;
using UnityEngine;
using UnityEngine.EventSystems;

namespace NodeGraph
{
    public class ConnectionVisuals : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Connection connection;

        [SerializeField]
        private Color defaultColor = Color.white;

        [SerializeField]
        private Color hoverColor = Color.yellow;

        private PortVisuals _outPortVisuals;
        private PortVisuals _inPortVisuals;

        private void Start()
        {
            // Needs the connection already initialized, since LineDrawer and both ports are read
            // here.
            connection.LineDrawer.color = defaultColor;

            _outPortVisuals = connection.OutPort.GetComponent<PortVisuals>();
            _inPortVisuals = connection.InPort.GetComponent<PortVisuals>();
        }

        /// <summary>
        /// Only stores the color; the line shows it after the next pointer exit.
        /// </summary>
        public void SetDefaultColor(Color color)
        {
            defaultColor = color;
        }

        public void SetHoverColor(Color color)
        {
            hoverColor = color;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            connection.LineDrawer.color = hoverColor;
            // Either cached reference may be null because a port need not carry PortVisuals.
            if (_outPortVisuals != null)
            {
                _outPortVisuals.HighlightPort();
            }

            if (_inPortVisuals != null)
            {
                _inPortVisuals.HighlightPort();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            connection.LineDrawer.color = defaultColor;
            if (_outPortVisuals != null)
            {
                _outPortVisuals.UnhighlightPort();
            }

            if (_inPortVisuals != null)
            {
                _inPortVisuals.UnhighlightPort();
            }
        }
    }
}
