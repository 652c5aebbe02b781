/*
 * Forwards paged requests for a library's music to the user profile API and returns its task as
 * is. Nothing is cached, logged or caught here, so a failure from the invoker reaches the caller
 * when the task is awaited.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<PagedResultModel<MusicItemModel>> GetLibraryMusicItems(string entityId, PageViewModel request)
        {
            // The entity id and page request go to the server unchanged.
            return _userPlatform.Invoke(a => a.GetLibraryPaged(entityId, request));
        }
    }
}
