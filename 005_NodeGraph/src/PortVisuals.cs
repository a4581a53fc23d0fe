/*
 * Turns a port's state into Inspector-wired UnityEvents for styling. At Start it fires OnConnected
 * or OnDisconnected once to match the port's current state. It then subscribes to the port's
 * connection changes and to its trigger's enter and exit callbacks, which drive highlight and
 * unhighlight. Nothing is subscribed when no port is assigned.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace NodeGraph
{
    public class PortVisuals : MonoBehaviour
    {
        [field: SerializeField] public UnityEvent OnConnected { get; private set; }
        [field: SerializeField] public UnityEvent OnDisconnected { get; private set; }
        [field: SerializeField] public UnityEvent OnHighlight { get; private set; }
        [field: SerializeField] public UnityEvent OnUnhighlight { get; private set; }

        [SerializeField] private Port port;

        private void Start()
        {
            if (port != null)
            {
                if (port.IsConnected)
                    OnConnected?.Invoke();
                else
                    OnDisconnected?.Invoke();

                port.Trigger.onPointerEnter += OnPortTriggerPointerEnter;
                port.Trigger.onPointerExit += OnPortTriggerPointerExit;

                port.onPortConnected += OnPortConnected;
                port.onPortDisconnected += OnPortDisconnected;
            }
        }

        /// <summary>
        /// onPortConnected fires on every increase, so a second connection (1 to 2) raises
        /// OnConnected again; the check only guarantees the port really is connected.
        /// </summary>
        private void OnPortConnected()
        {
            if (port.IsConnected)
            {
                OnConnected?.Invoke();
            }
        }

        /// <summary>
        /// A decrease such as 2 to 1 raises onPortDisconnected while the port is still connected,
        /// so OnDisconnected fires only when the count has dropped to zero.
        /// </summary>
        private void OnPortDisconnected()
        {
            if (!port.IsConnected)
            {
                OnDisconnected?.Invoke();
            }
        }

        private void OnPortTriggerPointerEnter(PointerEventData data)
        {
            HighlightPort();
        }

        private void OnPortTriggerPointerExit(PointerEventData data)
        {
            UnhighlightPort();
        }

        /// <summary>
        /// Public, so highlighting can also be driven directly, without pointer events.
        /// </summary>
        public void HighlightPort()
        {
            OnHighlight?.Invoke();
        }

        public void UnhighlightPort()
        {
            OnUnhighlight?.Invoke();
        }
    }
}
