/*
 * Wraps a profile with a flag saying whether data is waiting to sync.
 */
namespace Wellevia.Platform.Contracts.Profiles
{
    public class UserProfileWithSyncInfoModel
    {
        public UserProfileModel Profile { get; set; }
        public bool HasDataToSync { get; set; }
    }
}
