/*
 * Relays Unity EventSystem pointer, drag and drop callbacks on this GameObject to public delegate
 * fields that Port and PortVisuals subscribe to. When Enabled is false, every handler returns
 * early, so none of the delegates fire. Because this component implements the drag interfaces, a
 * drag that starts over it is sent here instead of to a drag handler higher in its hierarchy.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace NodeGraph
{
    public class PortTrigger : MonoBehaviour,
        IPointerEnterHandler,
        IPointerExitHandler,
        IPointerClickHandler,
        IBeginDragHandler,
        IDragHandler,
        IEndDragHandler,
        IDropHandler
    {
        /// <summary>
        /// Toggled by Port.Enable and Port.Disable; it gates all seven relays, including enter and
        /// exit, so PortVisuals highlighting stops as well.
        /// </summary>
        public bool Enabled = true;

        /// <summary>
        /// These are plain delegate fields rather than events, so any code can replace or clear
        /// them with =.
        /// </summary>
        public Action<PointerEventData> onPointerEnter;
        public Action<PointerEventData> onPointerExit;
        public Action<PointerEventData> onPointerClick;

        public Action<PointerEventData> onBeginDrag;
        public Action<PointerEventData> onDrag;
        public Action<PointerEventData> onEndDrag;

        public Action<PointerEventData> onDrop;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            // The null-conditional call means an unsubscribed callback does nothing.
            onPointerEnter?.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            onPointerExit?.Invoke(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            onPointerClick?.Invoke(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            onBeginDrag?.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            onDrag?.Invoke(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            onEndDrag?.Invoke(eventData);
        }

        public void OnDrop(PointerEventData eventData)
        {
            if (!Enabled)
                return;

            onDrop?.Invoke(eventData);
        }
    }
}
