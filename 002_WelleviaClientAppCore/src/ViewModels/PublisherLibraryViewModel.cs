using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts;

namespace Wellevia.ClientApp.Core.ViewModels
{
    /// <summary>
    /// Same loading pattern as the artist tab, but for publishers and their child publishers.
    /// </summary>
    public class PublisherLibraryViewModel : BaseLibraryTabViewModel<PublisherModel>
    {
        private readonly IPlatformInvoke<IPublisherApi> _platform;

        /// <inheritdoc />
        public override async Task LoadDataAsyncOperations()
        {
            // Sorts by "AuthorName" and requests only the first page of 100.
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

            async Task<Wellevia.Shared.PagedResultModel<PublisherModel>> GetExpandedArtistsAsync(Wellevia.Shared.PageViewModel pageViewModel)
            {
                Wellevia.Shared.PagedResultModel<PublisherModel> artists = await _platform.Invoke(api => api.GetParentPublishersPaged(pageViewModel));

                // Publishers are handled in parallel, while each publisher's children are
                // requested one after another.
                await Task.WhenAll(artists.Items.Select(async artistModel =>
                {
                    // One two-minute token is shared by all child calls of one publisher.
                    using (var cts = new CancellationTokenSource(Constants.RequestOptions.CancellationTokenSourceTimespan))
                    {
                        foreach (PublisherModel child in artistModel.ChildrenPublishers)
                        {
                            await _platform.Invoke(async api =>
                            {
                                PublisherModel publisher = await api.GetPublisher(child.Id);
                                // Copies only the player-inclusion flag onto the child already in
                                // the list.
                                child.IsIncludedInPlayer = publisher.IsIncludedInPlayer;
                            }, cts.Token);
                        }
                    }
                }));
                return artists;
            }
        }
    }
}
