/*
 * Declares one authorized POST that sends filter options as the body and returns the recently
 * played strip for the user id in the path.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
    public interface IMyLibraryApi
    {
        [Post("/v1/user/{id}/library/recentlyplayed")]
        [Headers("Authorization: Bearer")]
        Task<UserContentStripModel> GetMyLibraryRecentlyPlayedItems(string id, [Body] FilterOptionsV2 filter);
    }
}
