/*
 * Runs free-text search against the search platform and lays out the results as one flat list of
 * titled sections, while keeping a list of recent searches. Each assignment to FreeTextString
 * starts a search on the thread pool; terms shorter than three characters clear the list instead.
 * A response is turned into artist, playlist and edition rows under ItemsLock. The term is then
 * recorded as a recent search and RecentSearches is reloaded from the aggregator. Picking a recent
 * search sets FreeTextString through the aggregator's callback, which starts a new search the same
 * way.
 */
using System;
using Wellevia.ClientApp.Core.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MvvmCross;
using MvvmCross.Navigation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.Services.Library;
using Wellevia.Shared;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ApiClient;
using Wellevia.ClientApp.Core.Exceptions;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.UserProfile;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.Platform.Contracts.Search;

namespace Wellevia.ClientApp.Core.ViewModels.Search
{
    public partial class FreeTextSearchViewModel : BaseSearchViewModel
    {
        /// <summary>
        /// A term needs at least this many characters before the platform is queried: with 3, "ba"
        /// clears the list and "bac" searches.
        /// </summary>
        private const int TextFieldMinimumLength = 3;
       
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPlatformInvoke<ISearchApi> _searchPlatform;
        private readonly bool _searchOnChange;
        private string _freeTextString;
        private RecentSearchesAggregator _recentSearchesAggregator;
        private string _searchTerm;
        private bool _noContentMessageIsVisible;
        private bool _isLoading;
        /// <summary>
        /// Guards Items, because several searches started from FreeTextString can finish on
        /// different threads at once.
        /// </summary>
        protected readonly object ItemsLock = new object();
        public OfflineStateViewModel OfflineStateViewModel { get; } = new OfflineStateViewModel();

        /// <summary>
        /// Dependencies come from the Mvx service locator rather than from constructor parameters.
        /// </summary>
        public FreeTextSearchViewModel()
            : base(Mvx.Resolve<ILibraryService>(), Mvx.Resolve<IMvxNavigationService>())
        {
            _userProfileManager = Mvx.Resolve<IUserProfileManager>();
            _searchPlatform = Mvx.Resolve<IPlatformInvoke<ISearchApi>>();
            // Always true here, so every assignment to FreeTextString searches.
            _searchOnChange = true;
            _recentSearchesAggregator = new RecentSearchesAggregator(_userProfileManager, term => FreeTextString = term);
            // A recent search deleted from its row leaves the list the table shows as well.
            _recentSearchesAggregator.RecentSearches.CollectionChanged += (s, e) => { if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove) RecentSearches.Remove((SearchRecentModel)e.OldItems[0]); };
            ClearFreeTextCommand = new MvxCommand(() => FreeTextString = string.Empty);
            // RecentSearches is filled at construction, so the list shows before any search runs.
            LoadRecents();
        }

        public string FreeTextString
        {
            get => _searchTerm;
            // The search task is not awaited: the setter returns at once and the results arrive
            // later through OutputResults.
            set
            {
                _searchTerm = value;
                if (_searchOnChange)
                    Task.Run(() => GetPlatformResultsAndOutputToList(_searchTerm));
            }
        }


        public MvxObservableCollection<SearchRecentModel> RecentSearches { get; } = new MvxObservableCollection<SearchRecentModel>();

        public IMvxCommand ClearFreeTextCommand { get; private set; }

        public bool NoContentMessageIsVisible
        {
            get => _noContentMessageIsVisible;
            set => SetProperty(ref _noContentMessageIsVisible, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        /// <summary>
        /// Clears the result list only while OfflineStateViewModel reports online; when offline the
        /// list stays.
        /// </summary>
        public void CheckConnectivity()
        {
            if (OfflineStateViewModel.IsOnline)
                EmptyOutputList();
        }

        /// <summary>
        /// Builds the result rows in a fixed order: artists, then playlists, then editions under
        /// the Music title. An untitled SearchItemTitleViewModel sits between sections as a spacer.
        /// For example, 2 artists, 0 playlists and 3 editions give the Artists title, 2 artist
        /// rows, a spacer, the Music title and 3 edition rows, 8 items in all.
        /// </summary>
        private void OutputResults(ArtistSearchResult artistResult, PlaylistsSearchResult playlistResult, System.Collections.Generic.IList<BaseItemViewModel> editionItems)
        {
            // Reads the current field once, not the term the request was made for. The check
            // inside the lock returns when that value is empty or has changed since this read.
            string term = _searchTerm;
            if (!string.IsNullOrEmpty(term) && term.Length < TextFieldMinimumLength)
            {
                EmptyOutputList();
            }

            lock (ItemsLock)
            {
                if (string.IsNullOrEmpty(term) || !term.Equals(_searchTerm))
                {
                    return;
                }

                // A term becomes a recent search only once results are being laid out.
                _recentSearchesAggregator.AddSearchTermToRecent(term);
                // The term is stored in the profile, from which the recent searches reload.
                _recentSearchesAggregator.FixRecents();

                // Items is cleared before the sections are added, so rows from an earlier search
                // do not mix with these.
                Items.Clear();
                LoadRecents();

                bool added = false;
                if (!string.IsNullOrEmpty(term) && term.Length >= TextFieldMinimumLength && artistResult != null && artistResult.Items != null)
                {
                    if (artistResult.Items.Count > 0)
                    {
                        Items.Add(new SearchItemTitleViewModel { Title = AppResource.Artists });
                        foreach (ArtistProfileSearchViewModel result in artistResult.Items)
                        {
                            Items.Add(new ArtistInfoViewModel(result, Navigate, _libraryService));
                        }

                        added = true;
                    }
                }

                if (!string.IsNullOrEmpty(term) && term.Length >= TextFieldMinimumLength && playlistResult != null && playlistResult.Items != null)
                {
                    if (playlistResult.Items.Count > 0)
                    {
                        if (added)
                        {
                            Items.Add(new SearchItemTitleViewModel());
                        }

                        Items.Add(new SearchItemTitleViewModel { Title = AppResource.Playlists });
                        foreach (PlaylistSearchViewModel result in playlistResult.Items)
                        {
                            Items.Add(new PlaylistInfoViewModel(result, Navigate, _libraryService));
                        }

                        added = true;
                    }
                }

                if (editionItems != null && editionItems.Count > 0)
                {
                    if (added)
                    {
                        Items.Add(new SearchItemTitleViewModel());
                    }

                    Items.Add(new SearchItemTitleViewModel { Title = AppResource.Music });

                    foreach (BaseItemViewModel item in editionItems)
                    {
                        Items.Add(item);
                    }
                }
                else
                {
                    // With no editions and no other section added, a single title row carries the
                    // no-result text.
                    if (!added)
                    {
                        Items.Add(new SearchItemTitleViewModel { Title = AppResource.Search_NoResult_Title });
                    }
                }

                // Reaching this point means a response was laid out, so a no-content message left
                // by an earlier failed call is hidden.
                NoContentMessageIsVisible = false;
                HideLoading();
            }
        }

        #region Search

        protected override Task LoadItemsInternal(CancellationToken cancellationToken)
        {
            return GetPlatformResultsAndOutputToList(_searchTerm);
        }

        /// <summary>
        /// One call already lists every section, so there is no further page.
        /// </summary>
        protected override Task LoadNextItemsIntenal(string continuationToken, CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Equal terms give equal tokens, and a null term counts as empty.
        /// </summary>
        protected override int GetRequestToken()
        {
            return (_searchTerm ?? string.Empty).GetHashCode();
        }

        /// <summary>
        /// Asks the server for artists, playlists and editions matching the term and lists them.
        /// </summary>
        private async Task GetPlatformResultsAndOutputToList(string term)
        {
            // Whitespace-only terms count as empty. The length test counts every character, spaces
            // included, so "a b" passes.
            if (string.IsNullOrWhiteSpace(term) || term.Length < TextFieldMinimumLength)
            {
                EmptyOutputList();
                return;
            }

            IsLoading = true;
            try
            {
                // One SearchAll call returns artists, playlists and editions together.
                var result = await _searchPlatform.Invoke2(api => api.SearchAll(new SimpleQuery { QueryStr = term }));
                // A null response only hides the spinner; the list stays as it was.
                if (result == null)
                {
                    HideLoading();
                    return;
                }

                // Missing editions become an empty list, so OutputResults always gets a list and
                // can fall back to the no-result row.
                IList<BaseItemViewModel> editionItems = (result.Editions?.Items ?? new List<EditionSearchViewModel>())
                    .Select(x => (BaseItemViewModel)new EditionItemViewModel(x, Navigate, _libraryService))
                    .ToList();
                OutputResults(result.Artists, result.Playlist, editionItems);
                // The flag passed is whether the aggregator holds any recent search after this
                // term was added.
                RefreshSearchState(_recentSearchesAggregator.RecentSearches.Count > 0);
            }
            catch (PlatformInvokeException)
            {
                HideLoading();
                NoContentMessageIsVisible = true;
            }
        }

        /// <summary>
        /// Clears the results under ItemsLock but keeps RecentSearches, whose count decides the
        /// state passed on.
        /// </summary>
        private void EmptyOutputList()
        {
            lock (ItemsLock)
            {
                Items.Clear();
            }
            NoContentMessageIsVisible = false;
            HideLoading();
            RefreshSearchState(RecentSearches.Count > 0);
        }

        /// <summary>
        /// Reloads the aggregator and then replaces the whole contents of RecentSearches with the
        /// aggregator's list.
        /// </summary>
        private void LoadRecents()
        {
            _recentSearchesAggregator.Load();
            RecentSearches.ReplaceWith(_recentSearchesAggregator.RecentSearches);
        }

        private void HideLoading()
        {
            IsLoading = false;
        }

        /// <summary>
        /// Opens the page of a found artist, playlist or edition.
        /// </summary>
        private Task Navigate(NavLink link)
        {
            return _navigationService.NavigateToLink(link);
        }

        #endregion
    }
}
