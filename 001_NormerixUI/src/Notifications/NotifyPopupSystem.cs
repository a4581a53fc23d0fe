/*
 * An INotifyService that creates a NotifyPopup from the prefab under popupsParent for each
 * message. Each popup then handles its own fade, timeout and destruction.
 */
using UnityEngine;

namespace Normerix.UI.Notifications
{
	public class NotifyPopupSystem : MonoBehaviour, INotifyService
	{
		#region Editor Fields

		[SerializeField] private NotifyPopup notifyPopupPrefab;
		[SerializeField] private Transform   popupsParent;

		#endregion

		#region Functions

		public void ShowPopup(string message)
		{
			Instantiate(notifyPopupPrefab, popupsParent).Initialize(message);
		}

		#endregion
	}
}
