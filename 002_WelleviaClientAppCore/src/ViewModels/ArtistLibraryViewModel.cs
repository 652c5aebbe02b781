using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.Platform.Contracts;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels.Playlists;
using Wellevia.ClientApp.Core.Utils;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Library tab that lists parent artists and refreshes the player-inclusion flag of each child
    /// artist.
    /// </summary>
    public class ArtistLibraryViewModel : BaseLibraryTabViewModel<ArtistModel>
    {
        private readonly IPlatformInvoke<IArtistApi> _platform;

        /// <inheritdoc />
        public override async Task LoadDataAsyncOperations()
        {
            // Requests only the first 100 artists sorted by name; nothing here fetches further
            // pages.
            var pageViewModel = new Wellevia.Shared.PageViewModel(false)
            {
                CamelCaseSort = true,
                ContinuationToken = PageSettings.ContinuationToken.DefaultContinuationToken,
                Page = 1,
                SortBy = "AuthorName",
                SortDesc = false,
                PageSize = 100
            };

            // StartModalTask wraps the load in IsSearchingProgress.
            await _platform.StartModalTask(IsSearchingProgress, async () =>
            {
                await Authors.UpdateAsync(() => GetExpandedArtistsAsync(pageViewModel));
            });

            async Task<Wellevia.Shared.PagedResultModel<ArtistModel>> GetExpandedArtistsAsync(Wellevia.Shared.PageViewModel pageViewModel)
            {
                Wellevia.Shared.PagedResultModel<ArtistModel> artists = await _platform.Invoke(api => api.GetParentArtistsPaged(pageViewModel));

                // Parents are handled in parallel, while each parent's children are requested one
                // after another.
                await Task.WhenAll(artists.Items.Select(async artistModel =>
                {
                    // A single two-minute token covers all child calls of one parent, so with many
                    // children the later calls may be cancelled.
                    using (var cts = new CancellationTokenSource(Constants.RequestOptions.CancellationTokenSourceTimespan))
                    {
                        foreach (ArtistModel child in artistModel.ChildrenArtists)
                        {
                            await _platform.Invoke(async api =>
                            {
                                ArtistModel artist = await api.Get(child.Id);
                                // Copies only IsIncludedInPlayer from the full record onto the
                                // child in the list.
                                child.IsIncludedInPlayer = artist.IsIncludedInPlayer;
                            }, cts.Token);
                        }
                    }
                }));
                return artists;
            }
        }
    }
}
