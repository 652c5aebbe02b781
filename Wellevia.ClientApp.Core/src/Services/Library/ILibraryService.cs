/*
 * Library contract: add, remove and check links, follow or unfollow playlists, add links to a
 * local cache, and reset. Add and Remove take lists, so several links go in one call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public interface ILibraryService
    {
        Task<bool> Add(IList<LinkModel> linkModel);
        Task<bool> CheckIsInLibrary(LinkModel link);
        Task<bool> FollowPlaylist(LinkModel link);
        Task<bool> Remove(IList<LinkModel> items);
        Task<bool> UnfollowPlaylist(LinkModel link);
        Task AddToLocalCache(IList<LinkModel> linkModels);
        void Reset();
    }
}
