/*
 * An INotifyService that drops every message, for use where no popup should appear.
 */
namespace Normerix.UI.Notifications
{
	public class EmptyNotifyService : INotifyService
	{
		public void ShowPopup(string message) { }
	}
}
