/*
 * Declares notification setup: async initialization, attaching or detaching a user profile
 * reference, key-value tags, and a synchronous permission prompt.
 */
using System.Threading.Tasks;

namespace Wellevia.ClientApp.Core.Services
{
    public interface INotificationService
    {
        Task Initialize();

        Task AttachUserProfile(string userProfileRef);

        Task DetachUserProfile();

        Task AddTag(string key, string value);

        Task RemoveTag(string key);

        void AskPermissionsIfNeeded();
    }
}
