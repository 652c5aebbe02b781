using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts;
using Wellevia.Platform.Contracts.Music;
using Wellevia.Platform.Contracts.Playlists;
using Wellevia.Platform.Contracts.Search;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
	public interface IArtistApi
	{

		/// <summary>
		/// Gets an author based on the desired id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		[Get("/v3/artist/{id}")]
		Task<ArtistModel> Get(string id);

		
		/// <summary>
		/// Gets the library for an author identified by id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		[Post("/v3/artist/{id}/library")]
		Task<IList<MusicItemModel>> GetLibrary(string id, [Body] FilterOptions filterOptions = null);

		/// <summary>
		/// Gets the paged library for an author identified by id.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="viewOptions"></param>
		/// <returns></returns>
		[Post("/v3/artist/{id}/librarypaged")]
		Task<PagedResultModel<MusicItemModel>> GetLibraryPaged(string id, [Body] PageViewModel viewOptions);

		/// <summary>
		/// Gets playlist for an author identified by id.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		[Get("/v3/artist/{id}/playlists")]
		Task<IList<PlaylistModel>> GetPlaylists(string id);

		/// <summary>
		/// Search is under /v3/search, not /v3/artist, and takes a PageableQuery rather than a
		/// PageViewModel.
		/// </summary>
		[Post("/v3/search/artist/{id}/editions")]
		Task<PagedResultModel<MusicItemModel>> SearchArtistEditions(string id, [Body] Wellevia.Platform.Contracts.Search.PageableQuery viewOptions);

		/// <summary>
		/// Gets playlist for an author identified by id.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="viewOptions"></param>
		/// <param name="token"></param>
		/// <returns></returns>
		[Post("/v3/artist/{id}/playlistspaged")]
		Task<PagedResultModel<PlaylistModel>> GetPlaylistsPaged(string id, [Body] PageViewModel viewOptions, CancellationToken token);
	}
}
