/*
 * Forwards static show, hide and position calls to one Tooltip assigned in the inspector, reached
 * through the static instance; Start sets that instance and hides the tooltip, so calls made
 * before any Start run find instance null.
 */
using UnityEngine;

namespace Zenretra.Tiper
{
    public class TooltipSystem : MonoBehaviour
    {
        public Tooltip tooltip;

        // Singleton design pattern
        private static TooltipSystem instance;

        // Methods
        private void Start()
        {
            // Assigned without a null check, so the last component to start replaces any earlier
            // one.
            instance = this;
            Hide();
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        // Static methods
        public static void Show(string content, string header, Vector2 screenPosition)
        {
            instance.tooltip.Show(screenPosition, content, header);
        }

        public static void Hide()
        {
            instance.tooltip.Hide();
        }

        internal static void UpdatePosition(Vector2 position)
        {
            instance.tooltip.UpdatePosition(position);
        }
    }
}
