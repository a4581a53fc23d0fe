/*
 * Lets ContextMenuManager show and hide a menu, and test clicks against its RectTransform.
 */
using UnityEngine;

namespace Normerix.UI.ContextMenu
{
	public interface IContextMenu
	{
		RectTransform RectTransform { get; }

		void Show(Vector2 position);
		void Hide();
	}
}
