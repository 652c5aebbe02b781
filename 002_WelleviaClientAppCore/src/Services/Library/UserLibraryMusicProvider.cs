using System.Runtime.CompilerServices;
using MvvmCross.Logging;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    /// <summary>
    /// Pages through music in the user's own library by calling the user profile API.
    /// </summary>
    public class UserLibraryMusicProvider : ILibraryMusicProvider
    {
        private readonly IPlatformInvoke<IUserProfileApi> _userPlatform;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UserLibraryMusicProvider(IPlatformInvoke<IUserProfileApi> userPlatform)
        {
            _userPlatform = userPlatform;
        }
    }
}
