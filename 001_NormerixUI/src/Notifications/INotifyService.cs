/*
 * Contract for showing a message popup, implemented by NotifyPopupSystem and EmptyNotifyService.
 */
namespace Normerix.UI.Notifications
{
	public interface INotifyService
	{
		void ShowPopup(string message);
	}
}
