using System;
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
        /// Terms shorter than this number of characters never list artists or playlists.
        /// </summary>
        private const int TextFieldMinimumLength = 3;
       
        private readonly IUserProfileManager _userProfileManager;
        private readonly IPlatformInvoke<ISearchApi> _searchPlatform;
        private readonly bool _searchOnChange;
        private string _freeTextString;
        private RecentSearchesAggregator _recentSearchesAggregator;
        public OfflineStateViewModel OfflineStateViewModel { get; } = new OfflineStateViewModel();

        public string FreeTextString
        {
            set
            {
                // Each change starts a background search with the value at that moment, so several
                // searches can overlap; OutputResults drops any whose term is no longer current.
                _searchTerm = value;
                if (_searchOnChange)
                    Task.Run(() => GetPlatformResultsAndOutputToList(_searchTerm));
            }
        }


        public MvxObservableCollection<SearchRecentModel> RecentSearches { get; } = new MvxObservableCollection<SearchRecentModel>();

        public IMvxCommand ClearFreeTextCommand { get; private set; }

        public void CheckConnectivity()
        {
            if (OfflineStateViewModel.IsOnline)
                EmptyOutputList();
        }

        private void OutputResults(ArtistSearchResult artistResult, PlaylistsSearchResult playlistResult, System.Collections.Generic.IList<BaseItemViewModel> editionItems)
        {
            string term = _searchTerm;
            // A non-empty term that is too short clears the list before the lock is taken. The
            // check inside the lock still runs, so edition items can still be shown for such a
            // term.
            if (!string.IsNullOrEmpty(term) && term.Length < TextFieldMinimumLength)
            {
                EmptyOutputList();
            }

            lock (ItemsLock)
            {
                // Results for an empty or outdated term are discarded, so a slow earlier response
                // cannot overwrite newer results.
                if (string.IsNullOrEmpty(term) || !term.Equals(_searchTerm))
                {
                    return;
                }

                Settings.LastSearchTerm = term;

                Items.Clear();
                LoadRecents();

                bool added = false;
                if (!string.IsNullOrEmpty(term) && term.Length >= TextFieldMinimumLength && artistResult != null && artistResult.Artists != null && artistResult.Artists.Items != null)
                {
                    if (artistResult.Artists.TotalCount > 0)
                    {
                        Items.Add(new SectionTitleItemViewModel { Title = StringResources.SearchArtistsHeading });
                        foreach (ArtistSearchViewModel result in artistResult.Artists.Items)
                        {
                            Items.Add(new ArtistItemViewModel(result));
                        }

                        added = true;
                    }
                }

                if (!string.IsNullOrEmpty(term) && term.Length >= TextFieldMinimumLength && playlistResult != null && playlistResult.Playlists != null && playlistResult.Playlists.Items != null)
                {
                    if (playlistResult.Playlists.TotalCount > 0)
                    {
                        // Sections after the first get a spacer before their heading, so "added"
                        // records whether any section has been written yet.
                        if (added)
                        {
                            Items.Add(new SectionSpaceItemViewModel());
                        }

                        Items.Add(new SectionTitleItemViewModel { Title = StringResources.SearchPlaylistsHeading });
                        foreach (PlaylistSearchViewModel result in playlistResult.Playlists.Items)
                        {
                            Items.Add(new PlaylistItemViewModel(result));
                        }

                        added = true;
                    }
                }

                if (editionItems != null && editionItems.Count > 0)
                {
                    if (added)
                    {
                        Items.Add(new SectionSpaceItemViewModel());
                    }

                    Items.Add(new SectionTitleItemViewModel { Title = StringResources.SearchSheetMusicHeading });

                    foreach (BaseItemViewModel item in editionItems)
                    {
                        Items.Add(item);
                    }
                }
                else
                {
                    // The empty-content item appears only when no artists, playlists or editions
                    // were added.
                    if (!added)
                    {
                        Items.Add(new NoContentItemViewModel());
                    }
                }

                NoContentMessageIsVisible = false;
                HideLoading();
            }
        }
    }
}
