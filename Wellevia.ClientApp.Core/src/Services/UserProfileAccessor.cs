using IdentityModel.Client;
using MvvmCross;
using Newtonsoft.Json;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.Services
{
    /// <summary>
    /// Reads the local profile from the profile manager.
    /// </summary>
    public class UserProfileAccessor : IUserProfileAccessor
    {
        /// <summary>
        /// The manager is resolved on each call, so the accessor can be created before it is
        /// registered.
        /// </summary>
        public LocalUserProfile GetProfile()
        {
            return Mvx.IoCProvider.Resolve<IUserProfileManager>().Profile;
        }
    }
}
