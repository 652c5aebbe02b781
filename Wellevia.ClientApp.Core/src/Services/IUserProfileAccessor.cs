/*
 * Declares read access to the local user profile through one synchronous call.
 */
using Wellevia.ClientApp.Core.Models;

namespace Wellevia.ClientApp.Core.Services
{
    public interface IUserProfileAccessor
    {
        LocalUserProfile GetProfile();
    }
}
