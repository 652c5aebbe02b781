namespace Wellevia.ClientApp.Core.Services
{
	/// <summary>
	/// Does nothing when asked for permissions.
	/// </summary>
	public class NotificationServiceStub : INotificationService
	{
		public void AskPermissionsIfNeeded()
		{
		}
	}
}
