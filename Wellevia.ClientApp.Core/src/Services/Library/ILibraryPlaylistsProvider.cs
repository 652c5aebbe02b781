/*
 * Fetches a page of library playlists for an entity, cancellably; providers are IDisposable, so
 * whoever obtains one owns its disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Core.Services.Library
{
    public interface ILibraryPlaylistsProvider : IDisposable
    {
        Task<PagedResultModel<PlaylistModel>> GetLibraryPlaylistsItems(string entityId, PageViewModel request, CancellationToken token);
    }
}
