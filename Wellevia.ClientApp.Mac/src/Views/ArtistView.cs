/*
 * Builds the artist page as two tabs: a Discover table listing the library model's music section,
 * and a Library tab whose table lists the playlists section. The page also has a header, a search
 * field and a loading skeleton. InitializeCustomViews creates the subviews and tab buttons.
 * ViewDidLoad attaches the playlist table and the search field to the view model, and
 * InitializeBindings attaches the music table, the header and change listeners. Changes to either
 * collection, and to the music section's HasItems, rerun the tab logic. That logic shows or hides
 * the Discover button and picks a tab from the playlist count and ShouldHideDiscoverTab.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.MyLibrary;
using Wellevia.ClientApp.Mac.Views.Search;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.HeaderColorfulPanels;
using Wellevia.ClientApp.Mac.Views.Skeletons;
using Wellevia.ClientApp.Mac.Views.TabsLibrary.Library;
using Wellevia.MacOSUtils;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using System.ComponentModel;

namespace Wellevia.ClientApp.Mac.Views
{
    [Register(nameof(ArtistView))]
    public class ArtistView : BaseViewController
    {
        public ArtistView() : base("ArtistView")
        {
        }

        /// <summary>
        /// Casts the base view model on each read, so a view model of another type throws
        /// InvalidCastException here, while a null view model yields null.
        /// </summary>
        private new ArtistViewModel ViewModel => (ArtistViewModel)base.ViewModel;

        /// <summary>
        /// Starts true, so until the property is set the Discover button's visibility depends only
        /// on whether any playlists exist.
        /// </summary>
        private bool _shouldHideDiscoverTab = true;
        private ArtistHeader _header;
        private TabbedButton _btnTabDiscover;
        private TabbedButton _btnTabLibrary;
        private RoundedSearchField _searchField;
        private LibraryMusicSectionTabView _libraryView;
        private ArtistSkeletonView _skeletonView;

        protected override bool IsToolbarContextMenuVisible => true;

        protected override void InitializeCustomViews()
        {
            _header = new ArtistHeader();
            viewHeaderContainer.AddSubview(_header);
            viewHeaderContainer.ConstraintEdgesTo(_header);

            _btnTabDiscover = new TabbedButton
            {
                StringValue = AppResource.Discover
            };
            viewBtnDiscoverContainer.AddSubview(_btnTabDiscover);
            viewBtnDiscoverContainer.ConstraintEdgesTo(_btnTabDiscover);

            _btnTabLibrary = new TabbedButton
            {
                StringValue = AppResource.YourMusic
            };
            viewBtnLibraryContainer.AddSubview(_btnTabLibrary);
            viewBtnLibraryContainer.ConstraintEdgesTo(_btnTabLibrary);

            _searchField = new RoundedSearchField(AppResource.Search);
            viewContainerSearch.AddSubview(_searchField);
            viewContainerSearch.ConstraintEdgesTo(_searchField, new EdgeOffsets(0, 4, 4, 4));

            // The skeleton fills the library tab's view; it gets its DataContext later in
            // DisplayDidChange.
            _skeletonView = new ArtistSkeletonView();
            this.libraryTabView.AddSubview(_skeletonView);
            this.libraryTabView.ConstraintEdgesTo(_skeletonView);

            // The tab buttons select their tabs; a selected tab marks its button.
            tabView.DidSelect += TabView_DidSelect;
            _btnTabDiscover.Callback = _ => tabView.SelectAt(0);
            _btnTabLibrary.Callback = _ => tabView.SelectAt(1);

            _btnTabDiscover.PerformClick(this);
            // The DidSelect handler is attached before this first selection, so it can set the
            // buttons' Enabled state for the starting tab.
            tabView.SelectAt(0);
        }

        public override void ViewDidLoad()
        {
            // Created before the base call because InitializeBindings sets
            // _libraryView.DataContext, so the instance must exist whenever the bindings run.
            _libraryView = new LibraryMusicSectionTabView();

            base.ViewDidLoad();

            // The Library tab's table lists the playlists section with playlist cells, and the
            // same source object then also serves as the table's delegate.
            _libraryView.TblView.Source = LibraryItemsTableSource<PlaylistInfoViewModel, SearchResultPlaylistCell>.Create(_libraryView.TblView, ViewModel.LibraryModel.PlaylistsSection.Items);
            _libraryView.TblView.Delegate = _libraryView.TblView.Source;

            tabItemLibrary.View = _libraryView;
            // Any add, remove or reset of the music items, and likewise of the playlists below,
            // reruns visibility and tab selection.
            ViewModel.LibraryModel.MusicSection.Items.CollectionChanged += delegate {
                UpdateTabMenu();
            };

            ViewModel.LibraryModel.PlaylistsSection.Items.CollectionChanged += delegate {
                UpdateTabMenu();
            };

            // Each search-field notification copies the field's text into the library model's
            // SearchTerm; the null check skips the copy when no view model is set. _searchField
            // must already exist from InitializeCustomViews.
            _searchField.SearchFieldDelegate = new SimpleSearchFieldDelegate(_searchField, (sender) => {
                if (ViewModel != null) ViewModel.LibraryModel.SearchTerm = sender.StringValue;
            });
            // The field's clear button empties the search, which lists the whole library again.
            _searchField.ClearCommand = ViewModel.LibraryModel.ClearSearchFieldCommand;

            // Hands the view model to the skeleton once, after every subview has been created.
            DisplayDidChange(ViewModel);
        }

        /// <summary>
        /// The loading skeleton follows the page's loading state.
        /// </summary>
        void DisplayDidChange(ArtistViewModel state)
        {
            _skeletonView.DataContext = state;
        }

        protected override void InitializeBindings()
        {
            // The library tab view is bound to the music section, while its table, set in
            // ViewDidLoad, lists playlists.
            this._libraryView.DataContext = this.ViewModel.LibraryModel.MusicSection;

            tblViewDiscover.BackgroundColor = Colors.Background;
            // The Discover table lists the music section's items with music cells.
            tblViewDiscover.Source = LibraryItemsTableSource<EditionItemViewModel, SearchResultMusicCell>.Create(tblViewDiscover, ViewModel.LibraryModel.MusicSection.Items);
            tblViewDiscover.AdjustMargisForBigSur();

            _header.ViewModel = ViewModel;

            // This is a second playlist handler; the one attached in ViewDidLoad also runs
            // UpdateTabMenu, so each playlist change reaches both.
            ViewModel.LibraryModel.MusicSection.PropertyChanged += MusicSectionVm_PropertyChanged;
            ViewModel.LibraryModel.PlaylistsSection.Items.CollectionChanged += delegate
            {
                UpdateTabViewVisibility();
            };
        }

        /// <summary>
        /// The Discover button is hidden when Discover is not being hidden, or when there are no
        /// playlists, so no other tab to switch to. The assignment is made only when the value
        /// actually changes.
        /// </summary>
        void UpdateTabViewVisibility()
        {
            // For example, with ShouldHideDiscoverTab true and 3 playlists this is false || false,
            // so the button shows; with 0 playlists it is true and the button hides.
            bool shouldHideTabBarButtons = !ShouldHideDiscoverTab || ViewModel.LibraryModel.PlaylistsSection.Items.Count == 0;
            if (_btnTabDiscover.Hidden != shouldHideTabBarButtons)
            {
                _btnTabDiscover.Hidden = shouldHideTabBarButtons;
            }
        }

        /// <summary>
        /// Refreshes visibility, then picks a tab. It selects Discover when Discover is not hidden
        /// and there are no playlists, and Library whenever playlists exist. With
        /// ShouldHideDiscoverTab true and no playlists, the selection is left as it is.
        /// </summary>
        void UpdateTabMenu()
        {
            UpdateTabViewVisibility();

            // Select Tab
            if (!ShouldHideDiscoverTab && ViewModel.LibraryModel.PlaylistsSection.Items.Count == 0)
            {
                tabView.SelectAt(0);
                return;
            }

            if (ViewModel.LibraryModel.PlaylistsSection.Items.Count > 0)
            {
                tabView.SelectAt(1);
                return;
            }
        }

        public bool ShouldHideDiscoverTab
        {
            get => _shouldHideDiscoverTab;
            // Setting either value first selects the Library tab and then recomputes the Discover
            // button's visibility, so tabView must already be loaded.
            set
            {
                _shouldHideDiscoverTab = value;
                tabView.SelectAt(1);
                UpdateTabViewVisibility();
            }
        }

        #region Subviews
        /// <summary>
        /// Only the selected tab's button is enabled: selecting tabItemLibrary enables the library
        /// button and disables Discover, and an item matching neither disables both.
        /// </summary>
        void TabView_DidSelect(object sender, NSTabViewItemEventArgs e)
        {
            _btnTabDiscover.Enabled = e.TabViewItem == tabItemDiscover;
            _btnTabLibrary.Enabled = e.TabViewItem == tabItemLibrary;
        }

        /// <summary>
        /// When the music state changes while the Library tab is open and empty, the works tab
        /// opens so the user is led to the artist's music.
        /// </summary>
        void MusicSectionVm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any HasItems change qualifies, whether the value became true or false; index 1 is
            // the tab the library button selects.
            if(e.PropertyName == nameof(SectionViewModel.HasItems) && tabView.SelectedIndex == 1 && ViewModel.LibraryModel.PlaylistsSection.Items.Count == 0)
            {
                tabView.SelectAt(0);
            }
        }

        #endregion

        [Outlet]
        AppKit.NSView libraryTabView { get; set; }

        [Outlet]
        AppKit.NSTabViewItem tabItemDiscover { get; set; }

        [Outlet]
        AppKit.NSTabViewItem tabItemLibrary { get; set; }

        [Outlet]
        AppKit.NSTabView tabView { get; set; }

        [Outlet]
        TableSources.WelleviaTableView tblViewDiscover { get; set; }

        [Outlet]
        AppKit.NSView viewBtnDiscoverContainer { get; set; }

        [Outlet]
        AppKit.NSView viewBtnLibraryContainer { get; set; }

        [Outlet]
        AppKit.NSView viewContainerSearch { get; set; }

        [Outlet]
        AppKit.NSView viewHeaderContainer { get; set; }

        [Outlet]
        AppKit.NSView viewTabButtonContainer { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and nulls it, so a repeated call skips the ones
        /// already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (libraryTabView != null)
            {
                libraryTabView.Dispose();
                libraryTabView = null;
            }

            if (tabItemDiscover != null)
            {
                tabItemDiscover.Dispose();
                tabItemDiscover = null;
            }

            if (tabItemLibrary != null)
            {
                tabItemLibrary.Dispose();
                tabItemLibrary = null;
            }

            if (tabView != null)
            {
                tabView.Dispose();
                tabView = null;
            }

            if (tblViewDiscover != null)
            {
                tblViewDiscover.Dispose();
                tblViewDiscover = null;
            }

            if (viewBtnDiscoverContainer != null)
            {
                viewBtnDiscoverContainer.Dispose();
                viewBtnDiscoverContainer = null;
            }

            if (viewBtnLibraryContainer != null)
            {
                viewBtnLibraryContainer.Dispose();
                viewBtnLibraryContainer = null;
            }

            if (viewContainerSearch != null)
            {
                viewContainerSearch.Dispose();
                viewContainerSearch = null;
            }

            if (viewHeaderContainer != null)
            {
                viewHeaderContainer.Dispose();
                viewHeaderContainer = null;
            }

            if (viewTabButtonContainer != null)
            {
                viewTabButtonContainer.Dispose();
                viewTabButtonContainer = null;
            }
        }
    }
}
