using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Infrastructure.Events.Logout;
using Wellevia.Platform.Contracts.Search;
using Wellevia.ClientApp.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Converters.Search;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Factories.Search;
using Wellevia.ClientApp.Core.Infrastructure.Connectivity;
using Wellevia.ClientApp.Core.Infrastructure.Events.Connectivity;
using Wellevia.ClientApp.Core.Services.Restrictions;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class TitleSearchViewModel : BaseSearchViewModel
    {
        private const int TitleFieldMinimumLength = 3;
        private const int ArtistFieldMinimumLength = 3;
        private const int ArtistSuggestionListMaxCount = 10;

        private readonly IPlatformInvoke<ISearchApi> _searchPlatform;
        private string _titleString;
        private string _artistString;
        private CancellationTokenSource _cts;

        /// <summary>
        /// Title string
        /// </summary>
        public string TitleString
        {
            set
            {
                if (_titleString != value)
                {
                    _titleString = value;
                    _digitalTitleAndArtistContentViewModel?.Update(_titleString, _artistString);
                    _physicalTitleAndArtistContentViewModel?.UpdateTitle(_titleString);
                    // The old source is cancelled before it is replaced, so its registered
                    // callback finishes that search with ready false.
                    _cts.Cancel();
                    _cts = new CancellationTokenSource();

                    // Below three characters nothing is searched and the shown results are
                    // cleared. A null value here would throw on Length.
                    if (_titleString.Length >= TitleFieldMinimumLength)
                        _ = SearchAsync();
                    else
                        ClearDisplayedResults();
                }
            }
        }

        /// <summary>
        /// Artist string
        /// </summary>
        public string ArtistString
        {
            set
            {
                if (_artistString != value)
                {
                    _artistString = value;
                    _digitalTitleAndArtistContentViewModel?.Update(_titleString, _artistString);
                    _physicalTitleAndArtistContentViewModel?.UpdateArtist(_artistString);
                    _cts.Cancel();
                    _cts = new CancellationTokenSource();

                    if (_artistString.Length >= ArtistFieldMinimumLength)
                        _ = SearchAsync();
                    else
                        ClearDisplayedResults();
                }
            }
        }

        public OfflineStateViewModel OfflineStateViewModel { get; }

        /// <summary>
        /// Gets the list of suggested artists.
        /// </summary>
        public MvxObservableCollectionEx<string> ArtistList { get; }

        public IMvxCommand ClearTitleStringCommand { get; private set; }
        public IMvxCommand ClearArtistStringCommand { get; private set; }
        public IMvxCommand SuggestArtistCommand { get; private set; }

        /// <inheritdoc/>
        public void CheckConnectivity()
        {
            _ = OfflineStateViewModel.UpdateStatusIfOnlineAsync();
            _ = SearchSuggestionsAsync();
            _ = SearchEmptyResultsAsync();
        }

        private void OutputResults(
            ArtistSearchResult artistResult,
            PlaylistsSearchResult playlistResult,
            IList<BaseItemViewModel> editionItems)
        {
            _allResults.AddRange(editionItems);
            _allResults.AddRange(playlistResult.Items);
            _allResults.AddRange(artistResult.Items);

            if (_cts.IsCancellationRequested)
            {
                _allResults.Clear();
            }
            else
            {
                MarkAsSubscribed(playlistResult.Items);
                // Example: 12 playlists, 5 artists and 20 editions on this page give a count of
                // 37.
                PublicationsCount = playlistResult.TotalCount + artistResult.TotalCount + editionItems.Count;
            }

            if (_allResults.Any())
            {
                EmptyResultsViewModel.IsShown = false;
            }
        }

        private async Task SearchAsync()
        {
            EmptyResultsViewModel.IsShown = false;
            ClearDisplayedResults();

            // Cancelling any other existing aggregate call
            _cts.Cancel();
            var cancellationToken = (_cts = new CancellationTokenSource()).Token;

            ArtistSearchResult artistResult = ArtistSearchResult.Empty;
            PlaylistsSearchResult playlistsResult = PlaylistsSearchResult.Empty;
            IList<BaseItemViewModel> editionItems = default!;

            // If the token is cancelled mid-flight, loading ends with ready false and whatever
            // artists and playlists were already set.
            void OnCancellationRequested() => FinishLoading(ready: false, artistResult, playlistsResult);
            using (cancellationToken.Register(OnCancellationRequested))
            {
                // Holds a reference to the current list. If the list is replaced elsewhere, this
                // search is treated as outdated.
                IList<BaseItemViewModel> previousResults = _allResults;
                TitleQuery titleQuery = _titleAndArtistContentViewQueryFactory.CreateAggregatedQuery(_titleString, _artistString);

                // Only the first query would get the full list.
                string continuationToken = null;
                AggregateSearchResult aggregateSearchResult = await _searchPlatform.InvokeAsync(api => api.GetAggregateAsync(titleQuery, null, cancellationToken));
                if (aggregateSearchResult != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    if (previousResults != _allResults)
                        return;

                    artistResult = aggregateSearchResult.Artists;
                    playlistsResult = aggregateSearchResult.Playlists;
                    EditionSearchResult editionSearchResult = aggregateSearchResult.Editions;
                    editionItems = _editionViewConverter.Convert(editionSearchResult);
                    continuationToken = editionSearchResult.ContinuationToken;
                    OutputResults(artistResult, playlistsResult, editionItems);
                }

                // Further edition pages are fetched until the server returns no continuation
                // token. Each round checks cancellation and list replacement before and after the
                // await.
                while (continuationToken != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    if (previousResults != _allResults)
                        break;

                    // Later pages use the edition query and add only editions. Artists and
                    // playlists come from the first reply only.
                    titleQuery = _titleAndArtistContentViewQueryFactory.CreateEditionQuery(_titleString, _artistString);
                    AggregateSearchResult nextPageResults = await _searchPlatform.InvokeAsync(api => api.GetAggregateAsync(titleQuery, continuationToken, cancellationToken));
                    if (nextPageResults == null ||
                        cancellationToken.IsCancellationRequested ||
                        previousResults != _allResults)
                    {
                        break;
                    }

                    continuationToken = nextPageResults.Editions.ContinuationToken;
                    editionItems = _editionViewConverter.Convert(nextPageResults.Editions);
                    _allResults.AddRange(editionItems);

                    if (cancellationToken.IsCancellationRequested ||
                        previousResults != _allResults)
                    {
                        break;
                    }

                    // The edition part counts only the latest page, not every edition loaded so
                    // far.
                    PublicationsCount = playlistsResult.TotalCount + artistResult.TotalCount + editionItems.Count;
                }

                // A replaced result list counts as cancelled, so the loading state and the empty
                // message never come from an outdated search.
                bool wasCancelled = cancellationToken.IsCancellationRequested || previousResults != _allResults;
                FinishLoading(ready: !wasCancelled, artistResult, playlistsResult);

                // The empty message is shown only when a search that was not cancelled found
                // nothing of any kind.
                if (!wasCancelled && _allResults.Count == 0 && artistResult.Items.Count == 0 && playlistsResult.Items.Count == 0)
                {
                    TitleSearchResultEmpty();
                    EmptyResultsViewModel.IsShown = true;
                }
            }
        }

        private async Task SearchEmptyResultsAsync()
        {
            EmptyResultsViewModel.IsShown = false;
            ArtistSearchResult artistResult = ArtistSearchResult.Empty;
            PlaylistsSearchResult playlistsResult = PlaylistsSearchResult.Empty;

            // Cancelling any other existing aggregate call
            _cts.Cancel();
            var cancellationToken = (_cts = new CancellationTokenSource()).Token;

            void OnCancellationRequested() => FinishEmptyResultsSearch(ready: false, artistResult, playlistsResult);

            using (cancellationToken.Register(OnCancellationRequested))
            {
                IList<BaseItemViewModel> previousResults = _allResults;
                TitleQuery titleQuery = _titleAndArtistContentViewQueryFactory.CreateAggregatedQuery(_titleString, _artistString);

                // Only the first query would get look up artists playlist for empty string.
                string continuationToken = null;
                AggregateSearchResult aggregateSearchResult = await _searchPlatform.InvokeAsync(api => api.GetAggregateAsync(titleQuery, null, cancellationToken));

                if (aggregateSearchResult != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    if (previousResults != _allResults)
                        return;

                    artistResult = aggregateSearchResult.Artists;
                    playlistsResult = aggregateSearchResult.Playlists;
                    EditionSearchResult editionSearchResult = aggregateSearchResult.Editions;
                    continuationToken = editionSearchResult.ContinuationToken;
                }

                // With no continuation token, nothing is added and loading finishes with the first
                // reply's artists and playlists.
                if (continuationToken != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    if (previousResults != _allResults)
                        return;

                    // Search for empty artists and playlists
                    titleQuery = _titleAndArtistContentViewQueryFactory.CreateDefaultQuery();

                    aggregateSearchResult = await _searchPlatform.InvokeAsync(api => api.GetAggregateAsync(titleQuery, continuationToken, cancellationToken));
                    if (aggregateSearchResult == null ||
                        cancellationToken.IsCancellationRequested ||
                        previousResults != _allResults)
                    {
                        return;
                    }

                    artistResult = aggregateSearchResult.Artists;
                    playlistsResult = aggregateSearchResult.Playlists;

                    MarkAsSubscribed(playlistsResult.Items);
                    _allResults.AddRange(playlistsResult.Items);
                    _allResults.AddRange(artistResult.Items);
                    // No editions are added here, so the count is playlists plus artists only.
                    PublicationsCount = playlistsResult.TotalCount + artistResult.TotalCount;
                }

                bool wasCancelled = cancellationToken.IsCancellationRequested || previousResults != _allResults;
                FinishEmptyResultsSearch(ready: !wasCancelled, artistResult, playlistsResult);
            }
        }

        private async Task SearchSuggestionsAsync()
        {
            if (!_userAccount.IsLoginRequired() && IsOnlineState() && (_artistString?.Length ?? 0) >= ArtistFieldMinimumLength)
            {
                try
                {
                    // A null title falls back to the last searched title, and that value stays
                    // stored in the field.
                    _titleString ??= _lastSearchDataRepository.GetLastSearchedTitle();

                    LookupResult searchSuggestionsResult = await _searchPlatform.InvokeAsync(api => api.GetLookupAsync(_titleString, _artistString));
                    // Keeps at most ten artist names, in server order, duplicates included.
                    List<string> artistsListResult = searchSuggestionsResult.Results.Select(result => result.Artist).Take(ArtistSuggestionListMaxCount).ToList();

                    // The collections are bound to the UI, so they are replaced on the main
                    // thread.
                    Dispatcher.RequestMainThreadAction(() =>
                    {
                        ArtistList.ReplaceWith(artistsListResult);
                        _digitalTitleAndArtistContentViewModel?.UpdateArtistsSuggestions(artistsListResult);
                    });
                }
                catch (PlatformInvokeException exception)
                {
                    _log.ErrorException($"Error retrieving search suggestions from server for query: {_artistString}", exception);
                }
            }
        }
    }
}
