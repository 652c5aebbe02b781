/*
 * Fetches a page of library music items for an entity id and paging request.
 */
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public interface ILibraryMusicProvider
    {
        Task<PagedResultModel<MusicItemModel>> GetLibraryMusicItems(string entityId, PageViewModel request);
    }
}
