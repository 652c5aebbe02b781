/*
 * Runs a title-and-artist search against the search API and shows the found editions, playlists
 * and artists as one item list. Changing TitleString or ArtistString cancels the shared
 * CancellationTokenSource, then either starts SearchAsync once the text has at least three
 * characters or clears the list. SearchAsync sends a first aggregate query, then keeps asking with
 * each edition continuation token and appends to _allResults. A search stops early when its token
 * is cancelled or when _allResults no longer points to the list it started with, since
 * ClearDisplayedResults swaps in a new list. Results reach the bound Items collection only through
 * FinishLoading on the main thread, while artist suggestions fill ArtistList separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Shared;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.Platform.Contracts.Search;
using Wellevia.ClientApp.Core.Services;
using MvvmCross.Commands;
using MvvmCross.Logging;
using System.Threading;
using System.Threading.Tasks;
using Wellevia.ClientApp.Core.Extensions;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public class TitleSearchViewModel : BaseSearchViewModel
    {
        /// <summary>
        /// Below this length the title clears the results instead of searching; for example "ab"
        /// clears and "abc" searches.
        /// </summary>
        private const int TitleFieldMinimumLength = 3;
        private const int ArtistFieldMinimumLength = 3;
        /// <summary>
        /// Caps both the number of artists asked of the lookup and the number of suggestions kept
        /// from its reply.
        /// </summary>
        private const int ArtistSuggestionListMaxCount = 10;

        private readonly IPlatformInvoke<ISearchApi> _searchPlatform;
        private readonly IUserProfileManager _userProfileManager;
        private readonly ISearchFiltersService _searchFiltersService;
        /// <summary>
        /// Results gathered by the running search. Its reference identity marks which search owns
        /// it, because ClearDisplayedResults replaces it with a new list rather than emptying it.
        /// </summary>
        private List<BaseItemViewModel> _allResults = new List<BaseItemViewModel>();
        private long _publicationsCount;
        private bool _isEmptyResultsShown;
        private string _titleString;
        private string _artistString;
        /// <summary>
        /// Shared by every search path. Each new search or text change cancels the current source
        /// and creates a fresh one, so only the newest token is left uncancelled.
        /// </summary>
        private CancellationTokenSource _cts;

        public TitleSearchViewModel()
            : base(Mvx.Resolve<ILibraryService>(), Mvx.Resolve<IMvxNavigationService>())
        {
            _searchPlatform = Mvx.Resolve<IPlatformInvoke<ISearchApi>>();
            _userProfileManager = Mvx.Resolve<IUserProfileManager>();
            _searchFiltersService = Mvx.Resolve<ISearchFiltersService>();
            _cts = new CancellationTokenSource();
            // Retrying from the offline state starts a fresh search with the current title and
            // artist, without awaiting it.
            OfflineStateViewModel = new OfflineStateViewModel(() => _ = SearchAsync());
            ArtistList = new MvxObservableCollectionEx<string>();
            // Setting an empty string goes through the setter, so clearing also cancels any
            // running search and empties the list.
            ClearTitleStringCommand = new MvxCommand(() => TitleString = string.Empty);
            ClearArtistStringCommand = new MvxCommand(() => ArtistString = string.Empty);
            SuggestArtistCommand = new MvxAsyncCommand(SearchSuggestionsAsync);
        }

        /// <summary>
        /// Title string
        /// </summary>
        public string TitleString
        {
            get => _titleString;
            set
            {
                if (_titleString != value)
                {
                    _titleString = value;
                    // Cancelling before the length check means even a too-short entry stops a
                    // search already under way.
                    _cts.Cancel();
                    _cts = new CancellationTokenSource();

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
            get => _artistString;
            set
            {
                if (_artistString != value)
                {
                    _artistString = value;
                    _cts.Cancel();
                    _cts = new CancellationTokenSource();

                    // Either field alone can start a search; the other field's current value,
                    // possibly null, is still sent in the query.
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

        /// <summary>
        /// Playlists, artists and editions the current search found.
        /// </summary>
        public long PublicationsCount
        {
            get => _publicationsCount;
            private set => SetProperty(ref _publicationsCount, value);
        }

        /// <summary>
        /// True while a finished search found nothing.
        /// </summary>
        public bool IsEmptyResultsShown
        {
            get => _isEmptyResultsShown;
            private set => SetProperty(ref _isEmptyResultsShown, value);
        }

        /// <inheritdoc/>
        public void CheckConnectivity()
        {
            // The three calls run concurrently without being awaited. SearchEmptyResultsAsync
            // cancels the shared token when it starts, so it also stops any SearchAsync still
            // running.
            _ = OfflineStateViewModel.UpdateStatusIfOnlineAsync();
            _ = SearchSuggestionsAsync();
            _ = SearchEmptyResultsAsync();
        }

        /// <summary>
        /// Appends one page in the order editions, playlists, artists, then drops everything if the
        /// shared token is already cancelled. Otherwise the count adds the server's playlist and
        /// artist totals to this page's editions; totals 4 and 2 with 15 editions give 21.
        /// </summary>
        private void OutputResults(
            ArtistSearchResult artistResult,
            PlaylistsSearchResult playlistResult,
            IList<BaseItemViewModel> editionItems)
        {
            _allResults.AddRange(editionItems);
            _allResults.AddRange(ToPlaylistItems(playlistResult));
            _allResults.AddRange(ToArtistItems(artistResult));

            if (_cts.IsCancellationRequested)
            {
                _allResults.Clear();
            }
            else
            {
                PublicationsCount = (playlistResult.TotalItems ?? 0) + (artistResult.TotalItems ?? 0) + editionItems.Count;
            }

            // Only hides the empty-results message here; showing it is left to the end of
            // SearchAsync.
            if (_allResults.Any())
            {
                IsEmptyResultsShown = false;
            }
        }

        private async Task SearchAsync()
        {
            // Clearing first swaps _allResults for a new list, which makes any older search see a
            // changed reference and stop.
            IsEmptyResultsShown = false;
            ClearDisplayedResults();

            // Cancelling any other existing aggregate call
            _cts.Cancel();
            // The token comes from the source created here, so a later text change or search
            // cancels exactly this run.
            var cancellationToken = (_cts = new CancellationTokenSource()).Token;

            ArtistSearchResult artistResult = new ArtistSearchResult { Items = new List<ArtistProfileSearchViewModel>() };
            PlaylistsSearchResult playlistsResult = new PlaylistsSearchResult { Items = new List<PlaylistSearchViewModel>() };
            IList<BaseItemViewModel> editionItems = default!;

            // Cancellation passes ready false, which makes FinishLoading return at once; the using
            // block detaches the callback when the search ends.
            void OnCancellationRequested() => FinishLoading(ready: false, artistResult, playlistsResult);
            using (cancellationToken.Register(OnCancellationRequested))
            {
                // Captured reference, compared later; a different value means
                // ClearDisplayedResults ran and a newer search owns the list.
                IList<BaseItemViewModel> previousResults = _allResults;
                TitleQuery titleQuery = CreateQuery(_titleString, _artistString, null);

                // Only the first query would get the full list.
                string continuationToken = null;
                // A null reply adds nothing and skips the loop; with the empty starting results
                // the search then ends with IsEmptyResultsShown set.
                AggregateSearchResult aggregateSearchResult = await _searchPlatform.Invoke2(api => api.Find(titleQuery, cancellationToken));
                if (aggregateSearchResult != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    // Returning here skips FinishLoading, leaving the display to whichever search
                    // now owns it.
                    if (previousResults != _allResults)
                        return;

                    artistResult = aggregateSearchResult.Artists;
                    playlistsResult = aggregateSearchResult.Playlist;
                    EditionSearchResult editionSearchResult = aggregateSearchResult.Editions;
                    editionItems = ToEditionItems(editionSearchResult);
                    continuationToken = editionSearchResult.ContinuationToken;
                    OutputResults(artistResult, playlistsResult, editionItems);
                }

                // Each pass fetches the next edition page with the same title, artist and filter;
                // a reply without a continuation token ends the loop.
                while (continuationToken != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    if (previousResults != _allResults)
                        break;

                    // The query is rebuilt from the fields as they are now, and the current filter
                    // is read again.
                    titleQuery = CreateQuery(_titleString, _artistString, continuationToken);
                    AggregateSearchResult nextPageResults = await _searchPlatform.Invoke2(api => api.Find(titleQuery, cancellationToken));
                    if (nextPageResults == null ||
                        cancellationToken.IsCancellationRequested ||
                        previousResults != _allResults)
                    {
                        break;
                    }

                    continuationToken = nextPageResults.Editions.ContinuationToken;
                    editionItems = ToEditionItems(nextPageResults.Editions);
                    // Later pages add editions only; playlists and artists come from the first
                    // reply alone.
                    _allResults.AddRange(editionItems);

                    if (cancellationToken.IsCancellationRequested ||
                        previousResults != _allResults)
                    {
                        break;
                    }

                    // The playlist and artist totals here still come from the first reply.
                    PublicationsCount = (playlistsResult.TotalItems ?? 0) + (artistResult.TotalItems ?? 0) + editionItems.Count;
                }

                // A search counts as cancelled if its token fired or its list was replaced; only
                // one that was not shows its items.
                bool wasCancelled = cancellationToken.IsCancellationRequested || previousResults != _allResults;
                FinishLoading(ready: !wasCancelled, artistResult, playlistsResult);

                // The empty message needs no items in the list and none in the artist and playlist
                // replies; a cancelled search never sets it.
                if (!wasCancelled && _allResults.Count == 0 && (artistResult?.Items?.Count ?? 0) == 0 && (playlistsResult?.Items?.Count ?? 0) == 0)
                {
                    IsEmptyResultsShown = true;
                }
            }
        }

        /// <summary>
        /// Runs one query for the current text and, only when that reply has an edition
        /// continuation token, a second query with that token and no title or artist. The second
        /// reply's playlists and artists are appended without clearing first, and no editions are
        /// ever added.
        /// </summary>
        private async Task SearchEmptyResultsAsync()
        {
            IsEmptyResultsShown = false;
            ArtistSearchResult artistResult = new ArtistSearchResult { Items = new List<ArtistProfileSearchViewModel>() };
            PlaylistsSearchResult playlistsResult = new PlaylistsSearchResult { Items = new List<PlaylistSearchViewModel>() };

            // Cancelling any other existing aggregate call
            _cts.Cancel();
            // Like SearchAsync, it replaces the shared source, so it cancels any search in
            // progress.
            var cancellationToken = (_cts = new CancellationTokenSource()).Token;

            void OnCancellationRequested() => FinishEmptyResultsSearch(ready: false, artistResult, playlistsResult);

            using (cancellationToken.Register(OnCancellationRequested))
            {
                // There is no ClearDisplayedResults call here, so the captured list is the one
                // already holding the current results.
                IList<BaseItemViewModel> previousResults = _allResults;
                TitleQuery titleQuery = CreateQuery(_titleString, _artistString, null);

                // Only the first query would get look up artists playlist for empty string.
                string continuationToken = null;
                AggregateSearchResult aggregateSearchResult = await _searchPlatform.Invoke2(api => api.Find(titleQuery, cancellationToken));

                if (aggregateSearchResult != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    if (previousResults != _allResults)
                        return;

                    artistResult = aggregateSearchResult.Artists;
                    playlistsResult = aggregateSearchResult.Playlist;
                    EditionSearchResult editionSearchResult = aggregateSearchResult.Editions;
                    continuationToken = editionSearchResult.ContinuationToken;
                }

                if (continuationToken != null)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return;

                    if (previousResults != _allResults)
                        return;

                    // Search for empty artists and playlists
                    titleQuery = CreateQuery(null, null, continuationToken);

                    aggregateSearchResult = await _searchPlatform.Invoke2(api => api.Find(titleQuery, cancellationToken));
                    if (aggregateSearchResult == null ||
                        cancellationToken.IsCancellationRequested ||
                        previousResults != _allResults)
                    {
                        return;
                    }

                    artistResult = aggregateSearchResult.Artists;
                    playlistsResult = aggregateSearchResult.Playlist;

                    _allResults.AddRange(ToPlaylistItems(playlistsResult));
                    _allResults.AddRange(ToArtistItems(artistResult));
                    // Unlike SearchAsync, this count has no edition part.
                    PublicationsCount = (playlistsResult.TotalItems ?? 0) + (artistResult.TotalItems ?? 0);
                }

                bool wasCancelled = cancellationToken.IsCancellationRequested || previousResults != _allResults;
                FinishEmptyResultsSearch(ready: !wasCancelled, artistResult, playlistsResult);
            }
        }

        private async Task SearchSuggestionsAsync()
        {
            // Suggestions are only fetched for registered, online users once the artist text has
            // at least three characters; otherwise ArtistList keeps its previous content.
            if (_userProfileManager.IsRegistered && OfflineStateViewModel.IsOnline && (_artistString?.Length ?? 0) >= ArtistFieldMinimumLength)
            {
                try
                {
                    // Fills the title backing field from the profile's last recent search only
                    // when it is null; writing the field directly does not start a search.
                    _titleString ??= _userProfileManager.Profile?.RecentSearches?.LastOrDefault();

                    // The lookup is not tied to the shared token, so a new search does not cancel
                    // it.
                    LookupResult searchSuggestionsResult = await _searchPlatform.Invoke2(api => api.LookupArtist(_artistString, ArtistSuggestionListMaxCount, CancellationToken.None));
                    List<string> artistsListResult = (searchSuggestionsResult?.Items ?? new List<LookupResultItem>()).Select(result => result.Text).Take(ArtistSuggestionListMaxCount).ToList();

                    // ArtistList is bound to the view, so its content is replaced on the main
                    // thread.
                    Dispatcher.RequestMainThreadAction(() =>
                    {
                        ArtistList.ReplaceWith(artistsListResult);
                    });
                }
                catch (PlatformInvokeException exception)
                {
                    // Only PlatformInvokeException is caught; the failure is logged and the
                    // suggestions stay as they were.
                    _log?.ErrorException($"Error retrieving search suggestions from server for query: {_artistString}", exception);
                }
            }
        }

        #region BaseSearchViewModel

        /// <summary>
        /// The base token is not passed on; SearchAsync cancels and replaces its own source
        /// instead.
        /// </summary>
        protected override Task LoadItemsInternal(CancellationToken cancellationToken)
        {
            return SearchAsync();
        }

        /// <summary>
        /// SearchAsync already follows every edition page, so there is no further page to load.
        /// </summary>
        protected override Task LoadNextItemsIntenal(string continuationToken, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Joins both fields in one string so a change to either gives another token; a null field
        /// becomes an empty part, so title "abc" with no artist hashes "abc|".
        /// </summary>
        protected override int GetRequestToken()
        {
            return $"{_titleString}|{_artistString}".GetHashCode();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Title and artist with the current filter's ensembles and instruments.
        /// </summary>
        private TitleQuery CreateQuery(string title, string artist, string continuationToken)
        {
            // Without a filter service or current filter both arrays stay null, and empty arrays
            // are sent as null too, so the query then carries no ensemble or instrument
            // restriction.
            var filter = _searchFiltersService?.GetCurrentFilter();
            var groups = filter?.Ensembles.Select(x => x.Id).ToArray();
            // Instruments are sent by their Uic value as text.
            var instruments = filter?.Instruments.Select(x => x.Uic.ToString()).ToArray();
            return new TitleQuery(title, artist, continuationToken,
                groups?.Length > 0 ? groups : null,
                instruments?.Length > 0 ? instruments : null);
        }

        /// <summary>
        /// Opens the page of a found artist, playlist or edition.
        /// </summary>
        private Task Navigate(NavLink link)
        {
            return _navigationService.NavigateToLink(link);
        }

        private IList<BaseItemViewModel> ToEditionItems(EditionSearchResult result)
        {
            // A null result or item list gives an empty list; each item gets Navigate to open its
            // page.
            return (result?.Items ?? new List<EditionSearchViewModel>())
                .Select(x => (BaseItemViewModel)new EditionItemViewModel(x, Navigate, _libraryService))
                .ToList();
        }

        private IEnumerable<BaseItemViewModel> ToPlaylistItems(PlaylistsSearchResult result)
        {
            return (result?.Items ?? new List<PlaylistSearchViewModel>())
                .Select(x => (BaseItemViewModel)new PlaylistInfoViewModel(x, Navigate, _libraryService))
                .ToList();
        }

        private IEnumerable<BaseItemViewModel> ToArtistItems(ArtistSearchResult result)
        {
            return (result?.Items ?? new List<ArtistProfileSearchViewModel>())
                .Select(x => (BaseItemViewModel)new ArtistInfoViewModel(x, Navigate, _libraryService))
                .ToList();
        }

        /// <summary>
        /// A new result list makes every running search outdated.
        /// </summary>
        private void ClearDisplayedResults()
        {
            _allResults = new List<BaseItemViewModel>();
            PublicationsCount = 0;
            // Items is bound to the view, so clearing it and refreshing the search state run on
            // the main thread.
            Dispatcher.RequestMainThreadAction(() =>
            {
                Items.Clear();
                RefreshSearchState();
            });
        }

        /// <summary>
        /// Shows what the search found; a cancelled search leaves the list as it is.
        /// </summary>
        private void FinishLoading(bool ready, ArtistSearchResult artistResult, PlaylistsSearchResult playlistsResult)
        {
            if (!ready)
                return;

            // A copy is taken now, so later changes to _allResults do not alter what the main
            // thread shows.
            var results = _allResults.ToList();
            Dispatcher.RequestMainThreadAction(() =>
            {
                Items.ReplaceWith(results);
                RefreshSearchState();
            });
        }

        /// <summary>
        /// Ends the empty-text search the same way FinishLoading ends a normal one.
        /// </summary>
        private void FinishEmptyResultsSearch(bool ready, ArtistSearchResult artistResult, PlaylistsSearchResult playlistsResult)
        {
            FinishLoading(ready, artistResult, playlistsResult);
        }

        #endregion
    }
}
