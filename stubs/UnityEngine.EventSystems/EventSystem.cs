// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (engine not shipped): the current event
// system, the selected object (select/deselect events) and raycasts over the UI graphics.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new();

        [SerializeField] private int m_DragThreshold = 10;

        private GameObject _currentSelected;
        private bool _selecting;

        static EventSystem() => UI.UIFrame.EnsureHooks();

        /// <summary>The first enabled event system (or the one made current).</summary>
        public static EventSystem current => _systems.Count > 0 ? _systems[0] : null;

        public GameObject currentSelectedGameObject => _currentSelected;

        public int pixelDragThreshold => m_DragThreshold;

        public bool alreadySelecting => _selecting;

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Deselects the current object (OnDeselect) and selects the new one (OnSelect).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == _currentSelected)
                return;
            _selecting = true;
            try
            {
                ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.deselectHandler);
                _currentSelected = selected;
                ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                _selecting = false;
            }
        }

        /// <summary>UI graphics under the event's position, topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            UIRaycast.Raycast(eventData.position, raycastResults);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_systems.Contains(this))
                _systems.Add(this);
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
            base.OnDisable();
        }

        internal static void ResetAll() => _systems.Clear();
    }
}
