using UnityEngine;

namespace Zenretra.Tiper
{
    /// <summary>
    /// A MonoBehaviour-based class used to control the tooltip system.
    /// </summary>
    public class TooltipCanvas : MonoBehaviour
    {
        /// <summary>
        /// The first controller to wake registers itself here. The static members all read this
        /// field, so a controller must exist in the scene before any of them is called.
        /// </summary>
        static TooltipCanvas instance;

        [SerializeField] Canvas        canvas;
        public static    float         ScaleFactor   { get { return instance.canvas.scaleFactor; } }
        public           TooltipBase   ActiveTooltip { get; private set; }


        // Unity Callbacks
        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                // The whole duplicate object is destroyed, so only one controller stays alive in
                // the scene.
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            // A destroyed duplicate never registered itself, so it must not clear the live
            // controller.
            if (instance == this)
            {
                instance = null;
            }
        }


        // Public Interface
        /// <summary>
        /// Shows a tooltip according to data parameter.
        /// </summary>
        /// <param name="data">data to construct and display tooltip with</param>
        public static void Show(TooltipData data)
        {
            // The current popup is hidden first, even when the new data turns out to be blank.
            // Blank data therefore just clears whatever is showing.
            Hide();

            // When both texts are blank, no clone is made and ActiveTooltip stays null.
            if (string.IsNullOrWhiteSpace(data.Header) && string.IsNullOrWhiteSpace(data.Content))
                return;

            TooltipBase clone = Instantiate(data.Config.TooltipPrefab, instance.transform);

            // The override is applied to the clone before Initialize and Show run.
            if (data.IsPositionOverridden)
            {
                clone.Position = data.PositionOverride;
            }

            instance.ActiveTooltip = clone;
            instance.ActiveTooltip.Initialize(instance.canvas);
            instance.ActiveTooltip.Show(data.ScreenPosition, data.Header, data.Content);
        }

        /// <summary>
        /// Hides any visible tooltip
        /// </summary>
        public static void Hide()
        {
            if (instance.ActiveTooltip != null && instance.ActiveTooltip.IsActive)
            {
                instance.ActiveTooltip.Hide();
                instance.ActiveTooltip = null;
            }
        }

        /// <summary>
        /// Forces update of tooltip position and orientation, if a tooltip is present
        /// </summary>
        /// <param name="screenPosition">position to orient around, usually the mouse position</param>
        public static void UpdatePosition(Vector2 screenPosition)
        {
            if (instance.ActiveTooltip != null && instance.ActiveTooltip.IsActive)
                instance.ActiveTooltip.UpdatePosition(screenPosition);
        }
    }
}
