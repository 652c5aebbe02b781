using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.ScoreViewer.Shared.Services;

namespace Wellevia.ClientApp.Mac.Infrastructure
{
    /// <summary>
    /// The signed-in user's id for the score viewer's stores, read from the local user profile;
    /// while no one is signed in, the stores use the user-independent database.
    /// </summary>
    public class ProfileIdentityService : ScoreViewer.Shared.Interfaces.IIdentityService
    {
        private readonly IUserProfileManager _userProfileManager;

        public ProfileIdentityService(IUserProfileManager userProfileManager)
        {
            _userProfileManager = userProfileManager;
        }

        public int? UserId => int.TryParse(_userProfileManager.Profile?.UserId, out var userId) ? userId : UserIrrelevant.UserId;
    }
}
