// Stand-in for Unity's BaseRaycaster and UnityEngine.UI.GraphicRaycaster (engine not shipped). The
// stand-in's event system raycasts every canvas's graphics itself, so these only mark a canvas as
// Unity's scenes do.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        /// <summary>Hits of this raycaster's canvas at the event's position, topmost first.</summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            var hits = new List<RaycastResult>();
            UIRaycast.Raycast(eventData.position, hits);
            foreach (var hit in hits)
            {
                var owner = hit.gameObject.GetComponentInParent<Canvas>();
                if (owner != null && owner.rootCanvas == canvas.rootCanvas)
                {
                    var r = hit;
                    r.module = this;
                    resultAppendList.Add(r);
                }
            }
        }
    }
}
