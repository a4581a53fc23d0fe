// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (engine not shipped): the base of UI
// components, with the lifecycle methods declared protected virtual so subclasses can override.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        /// <summary>Active in the hierarchy and enabled.</summary>
        public virtual bool IsActive() => isActiveAndEnabled;

        protected virtual void OnRectTransformDimensionsChange() { }

        protected virtual void OnTransformParentChanged() { }

        protected virtual void OnCanvasGroupChanged() { }
    }
}
