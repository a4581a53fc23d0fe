/*
 * Keeps at most one context menu open and closes it when the player clicks outside it. Callers use
 * the static ShowContextMenu and HideContextMenu, which forward to the single scene instance.
 * Update polls the mouse only while a menu is tracked in _activeContextMenu.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Normerix.UI.ContextMenu
{
	public class ContextMenuManager : MonoBehaviour
	{
		#region Editor Fields
		
		/// <summary>
		/// Added to the requested position, so a menu asked for at (100, 200) opens at (108, 208)
		/// with the default.
		/// </summary>
		[SerializeField] private Vector2 offsetFromCursor = new(8, 8);

		#endregion
		
		#region Properties
		
		public static ContextMenuManager Instance { get; private set; }
		
		#endregion

		#region Variables

		private IContextMenu _activeContextMenu;

		#endregion


		#region Monobehaviour Functions

		private void Awake()
		{
			// A second manager destroys its own GameObject, so the first one stays as Instance.
			if (Instance != null && Instance != this)
			{
				Destroy(gameObject);
				
				return;
			}
			
			Instance = this;
		}

		private void OnDestroy()
		{
			if(Instance == this)
				Instance = null;
		}

		private void Update()
		{
			if(_activeContextMenu == null)
				return;
			
			HandleMouseClick();
		}

		#endregion

		#region Functions
		
		private void HandleMouseClick()
		{
			var mouse = Mouse.current;
			// Either button counts, but a press on the menu itself leaves it open.
			if(!mouse.leftButton.wasPressedThisFrame && !mouse.rightButton.wasPressedThisFrame)
				return;
				
			var mousePosition = mouse.position.ReadValue();
			
			if (!IsClickOutsideContextMenu(mousePosition))
				return;
			
			HideContextMenuInternal();
		}

		private bool IsClickOutsideContextMenu(Vector2 mousePosition)
		{
			// No camera is passed, so the screen-point test assumes a screen-space overlay canvas.
			return _activeContextMenu != null && !RectTransformUtility.RectangleContainsScreenPoint(_activeContextMenu.RectTransform, mousePosition);
		}

		private void ShowContextMenuInternal(IContextMenu contextMenu, Vector2 position)
		{
			// A menu still open is hidden first, so only the new one is shown and tracked.
			HideContextMenuInternal();
			_activeContextMenu = contextMenu;
			contextMenu.Show(position + offsetFromCursor);
		}
		
		/// <summary>
		/// Goes through Instance, so a ContextMenuManager must already exist in the scene.
		/// </summary>
		public static void ShowContextMenu(IContextMenu contextMenu, Vector2 position)
		{
			Instance.ShowContextMenuInternal(contextMenu, position);
		}
		
		private void HideContextMenuInternal()
		{
			if (_activeContextMenu != null)
			{
				_activeContextMenu.Hide();
				_activeContextMenu = null;
			}
		}
		
		public static void HideContextMenu()
		{
			Instance.HideContextMenuInternal();
		}

		#endregion
	}
}
