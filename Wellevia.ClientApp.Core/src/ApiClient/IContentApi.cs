using System.Threading;
using System.Threading.Tasks;
using Wellevia.Platform.Contracts.Content;
using Wellevia.Shared;
using Refit;

namespace Wellevia.ClientApp.Core.ApiClient
{
	public interface IContentApi
	{
		/// <summary>
		/// Gets the selected strips(Editions, Playlists, etc)
		/// </summary>
		/// <param name="id">Represents the name of the strip, eg: latest, in progress, etc.</param>
		/// <returns><see cref="ContentStripModel"/></returns>
		[Post("/v3/strip/{id}")]
		Task<ContentStripModel> GetContentStrip(string id, [Body] FilterOptions filterOptions = null);

		/// <summary>
		/// Gets the selected strips(Editions, Playlists, etc)
		/// </summary>
		/// <param name="id">Represents the name of the strip, eg: latest, in progress, etc.</param>
		/// <returns><see cref="ContentStripModel"/></returns>
		[Post("/v3/strip/{id}")]
		Task<ContentStripModel> GetContentStrip(string id, [Body] FilterOptionsV2 filterOptions = null);

        /// <summary>
        /// Gets the selected strips(Editions, Playlists, etc)
        /// </summary>
        /// <param name="id">Represents the name of the strip, eg: latest, in progress, etc.</param>
        /// <returns><see cref="ContentStripModel"/></returns>
        [Post("/v3/strip/{id}/items")]
		Task<PagedResultModel<StripItemModel>> GetContentStripPaged(string id, [Body] PageViewModel viewOptions, CancellationToken token = default);

	}
}
