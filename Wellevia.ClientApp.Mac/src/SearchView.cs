/*
 * A search screen that shows one tab per search state and wires the toolbar's title and artist
 * fields to a title search or free text search view model. InitializeCustomViews resolves the
 * state views from their outlets and fills the tab control. InitializeBindings reads those
 * resolved views, so it expects InitializeCustomViews to have run first; it binds State and
 * IsOnline, which together pick the visible tab. ConfigToolbar wires the field events once and
 * sets up the title field that ViewWillAppear focuses. The flag _isArtistSearchFieldFocused alone
 * decides whether the artist suggestion box shows: editing the artist field sets it, and clicking
 * the title field, clicking the background or picking a suggestion clears it.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Views;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Search;
using System;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;

namespace Wellevia.ClientApp.Mac
{
    /// <summary>
    /// Registers the class with the Objective-C runtime under this name, so the layout can refer to
    /// it.
    /// </summary>
    [Register("SearchView")]
    public class SearchView : BaseViewController
    {
        public SearchView() : base("SearchView")
        {
        }

        #region private fields

        /// <summary>
        /// These state views are resolved by type from the outlet views in InitializeCustomViews
        /// and stay null until it runs.
        /// </summary>
        private SearchBlankView _searchBlankView;
        private SearchResultsView _searchResultsView;
        private SearchNoResultsView _searchNoResultsView;
        private SearchOfflineView _searchOfflineView;
        private SearchRecentView _searchRecentView;
        /// <summary>
        /// Set once in ConfigToolbar; while it is null the toolbar fields have not been wired, and
        /// ViewWillAppear would find no field to focus.
        /// </summary>
        private UnderlinedSearchField _titleSearchField;
        private UnderlinedSearchField _artistSearchField;
        /// <summary>
        /// The only input to SetArtistSuggesionVisibility: true shows the suggestion box, false
        /// hides it.
        /// </summary>
        private bool _isArtistSearchFieldFocused;
        /// <summary>
        /// Starts at the enum's default value, and the State setter selects a tab only on a change,
        /// so a first State equal to that default selects no tab by itself.
        /// </summary>
        private LayoutSearchState _state;
        /// <summary>
        /// Defaults to false, so until IsOnline is set, any State change selects the Offline tab.
        /// </summary>
        private bool _isOnline;

        #endregion

        #region Outlets

        /// <summary>
        /// Outlets are connected from the layout; ReleaseDesignerOutlets disposes them and sets
        /// them to null.
        /// </summary>
        [Outlet]
        private SearchBlankView _searchBlank { get; set; }

        [Outlet]
        private SearchNoResultsView _searchNoResults { get; set; }

        [Outlet]
        private SearchOfflineView _searchOffline { get; set; }

        [Outlet]
        private AppKit.NSView _searchPlaceholder { get; set; }

        [Outlet]
        private SearchRecentView _searchRecent { get; set; }

        [Outlet]
        private SearchResultsView _searchResults { get; set; }

        [Outlet]
        private AppKit.NSTabView _tabcontrol { get; set; }

        [Outlet]
        private UnderlinedSearchField _titleField { get; set; }

        [Outlet]
        private UnderlinedSearchField _artistField { get; set; }

        [Outlet]
        private NSArrayController artistSuggestionsArray { get; set; }

        [Outlet]
        private NSStackView extendedSearchFieldsContainer { get; set; }

        [Outlet]
        private NSLayoutConstraint suggestionHeightConstraint { get; set; }

        [Outlet]
        private NSTableView tblArtistSuggestions { get; set; }

        [Outlet]
        private NSBox viewArtistSuggestions { get; set; }

        /// <summary>
        /// Its command hides the suggestion box when the area behind the suggestions is clicked.
        /// </summary>
        [Outlet]
        private ViewWithCommand viewBackgroundCommandForArtistSuggestions { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Write-only, so it can be set only by the binding. The state is cast to int and used as a
        /// tab index, which works only while AddStateTabs adds the tabs in the enum's order.
        /// </summary>
        public LayoutSearchState State 
        { 
            set
            {
                if (_state != value)
                {
                    _state = value;
                    _tabcontrol.SelectAt((int)(_isOnline ? value : LayoutSearchState.Offline));
                }
                // Runs on every set, even when the state is unchanged, so the suggestion box
                // follows the flag after each state update.
                SetArtistSuggesionVisibility(); 
            }
        }

        /// <summary>
        /// Offline, the offline tab shows its notice in place of the state's tab.
        /// </summary>
        public bool IsOnline
        {
            set
            {
                _isOnline = value;
                // Unlike State, this setter reselects the tab on every set. For example, going
                // back online reselects the tab of the last stored state.
                _tabcontrol.SelectAt((int)(value ? _state : LayoutSearchState.Offline));
            }
        }

        #endregion

        #region UIViewController

        /// <summary>
        /// The result tabs follow the search's state, and the results view lists what it found.
        /// </summary>
        protected override void InitializeBindings()
        {
            // The binding set is typed to BaseSearchViewModel, and these bindings push view model
            // values into the write-only setters by name.
            var bindingSet = this.CreateBindingSet<SearchView, BaseSearchViewModel>();
            bindingSet.Bind(this).For(nameof(State)).To(viewModel => viewModel.State);
            // The offline notice shows while offline; its Try again runs the search's reconnect.
            bindingSet.Bind(this).For(nameof(IsOnline)).To("OfflineStateViewModel.IsOnline");
            // The offline view's inner view gets the OfflineStateViewModel as its DataContext, so
            // its own bindings resolve against it.
            bindingSet.Bind(_searchOfflineView.OfflineView).For(v => v.DataContext).To("OfflineStateViewModel");
            bindingSet.Apply();

            // The cast yields null when the view model is not a BaseSearchViewModel. The results
            // view is initialised only after its view model is assigned.
            _searchResultsView.ViewModel = ViewModel as BaseSearchViewModel;
            _searchResultsView.InitializeCustomViews();

            // The free text search lists its recent searches; choosing one searches it again.
            if (ViewModel is FreeTextSearchViewModel freeTextSearch)
            {
                // The recent view is initialised before its TableSource is given items and a
                // command.
                _searchRecentView.InitializeCustomViews();
                _searchRecentView.TableSource.ItemsSource = freeTextSearch.RecentSearches;
                // The selected recent search runs its own DoSearch command with a null parameter.
                _searchRecentView.TableSource.SelectionChangedCommand = new MvxCommand<Wellevia.ClientApp.Core.Models.SearchRecentModel>(recent => recent.DoSearch.Execute(null));
            }

            // The title search suggests artists for the artist field; choosing one searches for it.
            if (ViewModel is TitleSearchViewModel titleSearch)
            {
                // Writes the picked artist into both the field and the view model, then clears the
                // focus flag so the suggestion box hides.
                Action<string> pickArtist = artist =>
                {
                    _artistSearchField.StringValue = artist;
                    titleSearch.ArtistString = artist;
                    _isArtistSearchFieldFocused = false;
                    SetArtistSuggesionVisibility();
                };
                // Each suggestion shows in its cell; clicking it, or selecting its row, picks it.
                var suggestions = new LibraryItemsViewSource(null, tblArtistSuggestions)
                {
                    ItemsSource = titleSearch.ArtistList,
                    CellMade = cell => (cell as Wellevia.ClientApp.Mac.TableSources.Cells.ArtistSuggestionCell)?.SetClickAction(pickArtist)
                };
                // Selecting a row runs the same pick action as clicking the cell.
                suggestions.SelectionChangedCommand = new MvxCommand<string>(pickArtist);
                // The table takes its rows from ArtistList through this source.
                tblArtistSuggestions.Source = suggestions;
            }
        }

        protected override void InitializeCustomViews()
        {
            // Each outlet view is searched for a subview of the given type, and the field holds
            // what that search returns.
            _searchBlankView = _searchBlank.ViewWithType<SearchBlankView>();
            _searchResultsView = _searchResults.ViewWithType<SearchResultsView>();
            _searchNoResultsView = _searchNoResults.ViewWithType<SearchNoResultsView>();
            _searchOfflineView = _searchOffline.ViewWithType<SearchOfflineView>();
            // Only the offline view is initialised here; the results view and the recent view are
            // initialised in InitializeBindings.
            _searchOfflineView.InitializeCustomViews();
            _searchRecentView = _searchRecent.ViewWithType<SearchRecentView>();
            // Must run before any State or IsOnline set, because those setters select tabs by
            // index.
            AddStateTabs();

            // The flag is still false here, so the suggestion box starts hidden.
            SetArtistSuggesionVisibility();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            DashboardView.SetContentAlternativeView(null);
            // Relies on ConfigToolbar having already set _titleSearchField; otherwise the field is
            // null here.
            _titleSearchField.BecomeFirstResponder();
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
        }

        #endregion

        #region UIWindowController

        /// <summary>
        /// Overrides the base window configuration with nothing.
        /// </summary>
        protected override void ConfigWindow()
        {
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            base.ConfigToolbar(mainWindow);
            // Shown again, the screen keeps the fields as they were wired the first time.
            if (_titleSearchField != null)
                return;
            _titleSearchField = _titleField.ViewWithType<UnderlinedSearchField>();
            // The title or free text search this screen shows, which the field searches in.
            var titleSearchViewModel = ViewModel as TitleSearchViewModel;
            var freeTextSearchViewModel = ViewModel as FreeTextSearchViewModel;
            // The free text search has the one field.
            extendedSearchFieldsContainer.Hidden = freeTextSearchViewModel != null;
            // Binds the field's ViewModel to the whole view model; the binding set is typed to
            // TitleSearchViewModel.
            var bindingSet = this.CreateBindingSet<SearchView, TitleSearchViewModel>();
            bindingSet.Bind(_titleSearchField).For(view => view.ViewModel).To(viewModel => viewModel);
            bindingSet.Apply();

            // A null or empty selection becomes an empty string in both the field and the view
            // model. For example, null gives "" for both the field text and TitleString or
            // FreeTextString.
            _titleSearchField.SelectionChanged += (selecetedString) => 
            {
                _titleSearchField.StringValue = (string.IsNullOrEmpty(selecetedString)) ? string.Empty : selecetedString;
                if (freeTextSearchViewModel != null)
                    freeTextSearchViewModel.FreeTextString = selecetedString ?? string.Empty;
                else
                    titleSearchViewModel.TitleString = (selecetedString == null) ? string.Empty : selecetedString;
            };

            // Clicking the title field counts as leaving the artist field, so the suggestion box
            // hides.
            _titleSearchField.Clicked += (sender, args) => 
            {
                _isArtistSearchFieldFocused = false;
                SetArtistSuggesionVisibility();
            };

            _artistSearchField = _artistField.ViewWithType<UnderlinedSearchField>();
            // Begin editing shows the suggestions, each edit updates ArtistString and asks for
            // suggestions, and end editing stores the final text.
            _artistSearchField.BeginEditing += _artistSearchField_BeginEditing;
            _artistSearchField.Edited += ArtistSearchField_Edited;
            _artistSearchField.EndEditing += ArtistSearchField_EndEditing;
            viewBackgroundCommandForArtistSuggestions.Command = new MvxCommand(() =>
            {
                _isArtistSearchFieldFocused = false;
                SetArtistSuggesionVisibility();
            });
            // When either field finishes filtering, filtering ends in the other one as well; the
            // null checks cover a field that has not been resolved.
            _titleSearchField.FinishFiltering += () => 
            {
                if (_artistSearchField != null)
                {
                    _artistSearchField.EndFiltering();
                }
            };
            _artistSearchField.FinishFiltering += () => 
            {
                if (_titleSearchField != null)
                {
                    _titleSearchField.EndFiltering();
                }
            };
        }

        /// <summary>
        /// The tab control holds a tab for each state, in the order of LayoutSearchState, each
        /// showing its state's view, as the layout has them.
        /// </summary>
        private void AddStateTabs()
        {
            // Keeps the call idempotent: if the tab control already holds tabs, nothing is added,
            // so tabs are not duplicated on a repeated call.
            if (_tabcontrol.Count > 0)
            {
                return;
            }

            // Each view's position is the index that the State and IsOnline setters select by
            // casting a LayoutSearchState to int.
            foreach (var stateView in new NSView[] { _searchBlank, _searchOffline, _searchRecent, _searchNoResults, _searchResults })
            {
                _tabcontrol.Add(new NSTabViewItem { View = stateView });
            }
        }

        private void _artistSearchField_BeginEditing(object sender, EventArgs e)
        {
            _isArtistSearchFieldFocused = true;
            SetArtistSuggesionVisibility();
        }

        /// <summary>
        /// Each change of the artist field searches for it and asks for artist suggestions.
        /// </summary>
        private void ArtistSearchField_Edited(object sender, EventArgs e)
        {
            if (ViewModel is TitleSearchViewModel titleSearch)
            {
                // ArtistString is updated before SuggestArtistCommand runs, so the suggestions are
                // asked for the text just typed.
                titleSearch.ArtistString = _artistSearchField.StringValue;
                titleSearch.SuggestArtistCommand.Execute(null);
            }
        }

        /// <summary>
        /// The artist settled on is the one searched for.
        /// </summary>
        private void ArtistSearchField_EndEditing(object sender, EventArgs e)
        {
            // Does nothing for a free text search, which has no artist field.
            if (ViewModel is TitleSearchViewModel titleSearch)
                titleSearch.ArtistString = _artistSearchField.StringValue;
        }

        private void SetArtistSuggesionVisibility()
        {
            viewArtistSuggestions.Hidden = !_isArtistSearchFieldFocused;
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes each outlet and sets it to null; the null checks make a repeated call harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (_searchBlank != null)
            {
                _searchBlank.Dispose();
                _searchBlank = null;
            }

            if (_searchNoResults != null)
            {
                _searchNoResults.Dispose();
                _searchNoResults = null;
            }

            if (_searchOffline != null)
            {
                _searchOffline.Dispose();
                _searchOffline = null;
            }

            if (_searchPlaceholder != null)
            {
                _searchPlaceholder.Dispose();
                _searchPlaceholder = null;
            }

            if (_searchRecent != null)
            {
                _searchRecent.Dispose();
                _searchRecent = null;
            }

            if (_searchResults != null)
            {
                _searchResults.Dispose();
                _searchResults = null;
            }

            if (_tabcontrol != null)
            {
                _tabcontrol.Dispose();
                _tabcontrol = null;
            }

            if (artistSuggestionsArray != null)
            {
                artistSuggestionsArray.Dispose();
                artistSuggestionsArray = null;
            }

            if (extendedSearchFieldsContainer != null)
            {
                extendedSearchFieldsContainer.Dispose();
                extendedSearchFieldsContainer = null;
            }

            if (suggestionHeightConstraint != null)
            {
                suggestionHeightConstraint.Dispose();
                suggestionHeightConstraint = null;
            }

            if (tblArtistSuggestions != null)
            {
                tblArtistSuggestions.Dispose();
                tblArtistSuggestions = null;
            }

            if (viewArtistSuggestions != null)
            {
                viewArtistSuggestions.Dispose();
                viewArtistSuggestions = null;
            }

            if (viewBackgroundCommandForArtistSuggestions != null)
            {
                viewBackgroundCommandForArtistSuggestions.Dispose();
                viewBackgroundCommandForArtistSuggestions = null;
            }
        }

        #endregion
    }
}
