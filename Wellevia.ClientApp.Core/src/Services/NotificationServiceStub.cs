/*
 * Satisfies the notification service interface without any effect: each task-returning member
 * returns an already completed task, so awaiting callers continue at once.
 */
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
	/// <summary>
	/// Does nothing when asked for permissions.
	/// </summary>
	public class NotificationServiceStub : INotificationService
	{
		public Task Initialize() => Task.CompletedTask;

		/// <summary>
		/// The profile reference is ignored, so nothing is attached or later detached.
		/// </summary>
		public Task AttachUserProfile(string userProfileRef) => Task.CompletedTask;

		public Task DetachUserProfile() => Task.CompletedTask;

		public Task AddTag(string key, string value) => Task.CompletedTask;

		public Task RemoveTag(string key) => Task.CompletedTask;

		public void AskPermissionsIfNeeded()
		{
		}
	}
}
