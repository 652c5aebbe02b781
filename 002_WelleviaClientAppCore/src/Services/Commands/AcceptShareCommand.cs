using System.Runtime.CompilerServices;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Platform.Contracts.Music;

namespace Wellevia.ClientApp.Core.Services.Commands
{
    /// <summary>
    /// Holds the user-profile platform client used to accept a share.
    /// </summary>
    public class AcceptShareCommand
    {
        private readonly IPlatformInvoke<IUserProfileApi> _userProfilePlatform;

        /// <summary>
        /// NoInlining keeps this constructor as its own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AcceptShareCommand(IPlatformInvoke<IUserProfileApi> userProfilePlatform)
        {
            _userProfilePlatform = userProfilePlatform;
        }
    }
}
