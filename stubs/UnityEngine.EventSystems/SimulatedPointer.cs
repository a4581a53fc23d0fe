// Host-facing pointer for the stand-in (Unity's input module is not shipped): clicks, hovers, drags
// and scrolls aimed at named objects, dispatched as Unity's pointer input module does. One mouse
// pointer is kept between calls (what it hovers, its last press for click counting).
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class SimulatedPointer
    {
        private const float DoubleClickTime = 0.3f;

        private static PointerEventData _data;

        static SimulatedPointer() => UIFrame.EnsureHooks();

        /// <summary>The pointer's event data (position, hovered objects, last press...).</summary>
        public static PointerEventData Current
        {
            get
            {
                _data ??= new PointerEventData(EventSystem.current);
                _data.EventSystemRef = EventSystem.current;
                return _data;
            }
        }

        internal static void ResetState() => _data = null;

        /// <summary>
        /// Centre of the object's RectTransform in screen pixels (screen-space canvases put world x/y
        /// on screen pixels); for other objects their position through Camera.main, or zero without one.
        /// </summary>
        public static Vector2 ScreenPosition(GameObject target)
        {
            if (target == null)
                return Vector2.zero;
            if (target.transform is RectTransform rt)
            {
                var centre = rt.TransformPoint(rt.rect.center);
                return new Vector2(centre.x, centre.y);
            }
            var cam = Camera.main;
            if (cam == null)
                return Vector2.zero;
            var p = cam.WorldToScreenPoint(target.transform.position);
            return new Vector2(p.x, p.y);
        }

        /// <summary>Active, and no enabled CanvasGroup above it stops interaction or raycasts.</summary>
        private static bool Reachable(GameObject target) =>
            target != null && target.activeInHierarchy &&
            CanvasGroup.AllowAbove(target.transform, true) && CanvasGroup.AllowAbove(target.transform, false);

        private static RaycastResult Hit(GameObject target, Vector2 position) => target == null
            ? default
            : new RaycastResult { gameObject = target, screenPosition = position, worldPosition = new Vector3(position.x, position.y, target.transform.position.z) };

        /// <summary>Moves the pointer onto <paramref name="target"/> for a new command.</summary>
        private static PointerEventData Begin(GameObject target, PointerEventData.InputButton button)
        {
            UIFrame.UpdateCanvases();
            var data = Current;
            data.Reset();
            data.button = button;
            var position = ScreenPosition(target);
            data.delta = position - data.position;
            data.position = position;
            data.scrollDelta = Vector2.zero;
            data.pointerCurrentRaycast = Hit(target, position);
            return data;
        }

        /// <summary>
        /// Left-clicks (or right/middle) the object: pointer enter, down, up and click, each sent to the
        /// first object up the hierarchy that handles it. False (and nothing sent) when the object is
        /// inactive or a CanvasGroup above it is not interactable or does not block raycasts.
        /// </summary>
        public static bool Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Reachable(target))
                return false;
            var data = Begin(target, button);
            EnterAndExit(data, target);
            Press(data, target);
            Release(data, target);
            return true;
        }

        /// <summary>Moves the pointer over the object: exit to what it leaves, enter to what it reaches.</summary>
        public static bool Hover(GameObject target)
        {
            if (!Reachable(target))
                return false;
            var data = Begin(target, PointerEventData.InputButton.Left);
            EnterAndExit(data, target);
            return true;
        }

        /// <summary>Moves the pointer off every UI object (exit events).</summary>
        public static void Unhover()
        {
            var data = Current;
            data.Reset();
            data.pointerCurrentRaycast = default;
            EnterAndExit(data, null);
        }

        /// <summary>
        /// Presses on <paramref name="from"/>, moves in <paramref name="steps"/> steps (and a first one
        /// to the drag threshold) to the centre of
        /// <paramref name="to"/> (begin-drag once past the drag threshold, a drag event per step; the
        /// pointer enters whatever lies under it, and <paramref name="to"/> at the end) and releases
        /// there: up, click if still eligible, drop up the hierarchy from <paramref name="to"/>, end-drag.
        /// <paramref name="offset"/> moves the release point off the centre of <paramref name="to"/>.
        /// </summary>
        public static bool Drag(GameObject from, GameObject to, int steps = 5, Vector2 offset = default,
            PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (!Reachable(from) || !Reachable(to))
                return false;
            var data = Begin(from, button);
            EnterAndExit(data, from);
            Press(data, from);
            var start = data.position;
            var end = ScreenPosition(to) + offset;
            var n = Mathf.Max(1, steps);
            // As with a real mouse, the drag begins just past the threshold, near the press.
            var threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
            var first = threshold / Mathf.Max(Vector2.Distance(start, end), 0.001f);
            for (var i = first < 1f / n ? 0 : 1; i <= n; i++)
            {
                var position = Vector2.Lerp(start, end, i == 0 ? first : i / (float)n);
                data.delta = position - data.position;
                data.position = position;
                var over = i == n ? to : UIRaycast.TopObject(position);
                data.pointerCurrentRaycast = Hit(over, position);
                EnterAndExit(data, over);
                DragStep(data);
            }
            Release(data, to);
            return true;
        }

        /// <summary>Scrolls over the object: the scroll goes to the first scroll handler up the hierarchy.</summary>
        public static bool Scroll(GameObject target, Vector2 delta)
        {
            if (!Reachable(target))
                return false;
            var data = Begin(target, PointerEventData.InputButton.Left);
            EnterAndExit(data, target);
            data.scrollDelta = delta;
            var handler = ExecuteEvents.GetEventHandler<IScrollHandler>(target);
            ExecuteEvents.ExecuteHierarchy(handler, data, ExecuteEvents.scrollHandler);
            data.scrollDelta = Vector2.zero;
            return true;
        }

        /// <summary>Exit to the objects left (up to the common parent), enter to each newly reached one.</summary>
        private static void EnterAndExit(PointerEventData data, GameObject newEnter)
        {
            if (newEnter == null || data.pointerEnter == null)
            {
                // Leaving everything: the innermost object first, then any other still hovered.
                for (var t = data.pointerEnter != null ? data.pointerEnter.transform : null; t != null; t = t.parent)
                {
                    if (data.hovered.Remove(t.gameObject))
                        ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                }
                foreach (var h in data.hovered.ToArray())
                    ExecuteEvents.Execute(h, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Clear();
                if (newEnter == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnter)
                return;
            var common = CommonParent(data.pointerEnter, newEnter);
            if (data.pointerEnter != null)
            {
                for (var t = data.pointerEnter.transform; t != null && t.gameObject != common; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnter;
            for (var t = newEnter.transform; t != null && t.gameObject != common; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                if (!data.hovered.Contains(t.gameObject))
                    data.hovered.Add(t.gameObject);
            }
        }

        private static GameObject CommonParent(GameObject a, GameObject b)
        {
            if (a == null || b == null)
                return null;
            for (var t = a.transform; t != null; t = t.parent)
            {
                if (b.transform.IsChildOf(t))
                    return t.gameObject;
            }
            return null;
        }

        private static void Press(PointerEventData data, GameObject over)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;

            // Pressing elsewhere than the selected object deselects it.
            var es = EventSystem.current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(over) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, data);

            var pressed = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (pressed == null)
                pressed = click;
            var time = Time.unscaledTime;
            data.clickCount = pressed == data.lastPress && time - data.clickTime < DoubleClickTime ? data.clickCount + 1 : 1;
            data.clickTime = time;
            data.pointerPress = pressed;
            data.rawPointerPress = over;
            data.pointerClick = click;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
            if (data.pointerDrag != null)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
        }

        private static void DragStep(PointerEventData data)
        {
            if (data.pointerDrag == null)
                return;
            if (!data.dragging)
            {
                var threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10;
                if (data.useDragThreshold && (data.pressPosition - data.position).sqrMagnitude < threshold * threshold)
                    return;
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            // Once a drag starts, a press made on another object is released and cannot click.
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        private static void Release(PointerEventData data, GameObject over)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            var click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerClick != null && data.pointerClick == click && data.eligibleForClick)
                ExecuteEvents.Execute(data.pointerClick, data, ExecuteEvents.pointerClickHandler);
            if (data.pointerDrag != null && data.dragging)
            {
                ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            }
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.pointerClick = null;
            data.dragging = false;
            data.pointerDrag = null;
        }
    }
}
