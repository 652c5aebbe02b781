/*
 * Hosts the title search and the free text search as two tabs of one screen, switched by two
 * custom tab buttons, with filter buttons and a reset button bound to the search view model.
 * InitializeCustomViews builds the buttons and the two embedded search views. InitializeBindings
 * links the filter controls, the context menu and the chosen tab to the view model. The chosen tab
 * flows both ways: the view model's Option sets CurrentTab, and a button click sets CurrentTab and
 * writes Option back. The embedded views get their appear and disappear calls forwarded from this
 * screen.
 */
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Search;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Register(nameof(SearchExView))]
    public partial class SearchExView : BaseViewController
    {
        /// <summary>
        /// Last tab set through CurrentTab; InternalSelectTab looks up the tab item by this value's
        /// name.
        /// </summary>
        private Wellevia.ClientApp.Core.ViewModels.SearchOption _currentTab;
        private SearchTabbedButton _tabButton1;
        private SearchTabbedButton _tabButton2;
        private SearchView _titleSearchView;
        private SearchView _freeTextSearchView;

        public SearchExView() : base(nameof(SearchExView))
        {
        }

        /// <summary>
        /// Write-only, and set by the Option binding and by clicks. Tab items are matched by
        /// identifier, which holds the option's name, and buttons by Tag, which holds its int
        /// value; for FreeText, the "FreeText" item and the second button get selected. It uses the
        /// tab buttons, so it needs InitializeCustomViews to have created them.
        /// </summary>
        public SearchOption CurrentTab
        {
            set
            {
                ResetTabButtons();
                
                for (int i = 0; i < tabView.Items.Length; i++)
                {
                    var item = tabView.Items[i];
                    
                    if (item.Identifier.ToString() == value.ToString())
                    {
                        tabView.Select(item);
                    }
                }

                foreach (var button in new[] {_tabButton1, _tabButton2})
                {
                    if (button.Tag == (int) value)
                    {
                        button.IsSelected = true;
                    }
                }

                _currentTab = value;
            }
        }

        public bool IsContextMenuVisible
        {
            // Does nothing while the view is not in a MainWindow, for example before it is placed
            // in a window.
            set { if (View.Window is MainWindow mainWindow) mainWindow.BtnContextMenu.Hidden = !value; }
        }

        protected Wellevia.ClientApp.Core.ViewModels.SearchExViewModel TypedViewModel => ViewModel as Wellevia.ClientApp.Core.ViewModels.SearchExViewModel;

        protected override bool IsToolbarHelpPossiblyVisible => true;

        protected override bool IsToolbarContextMenuVisible => false;


        protected override void InitializeCustomViews()
        {
            // Setup tab buttons for PlaceHolder-NSView
            _tabButton1 = new SearchTabbedButton(tabBtnPlaceholder1, OnTabButtonClick);
            _tabButton1.ButtonText.StringValue = AppResource.Search_TabTitle;
            // The tag stores the option's int value, so a click can be cast back to the option and
            // matched in CurrentTab.
            _tabButton1.Tag = (int) Wellevia.ClientApp.Core.ViewModels.SearchOption.Title;

            _tabButton2 = new SearchTabbedButton(tabBtnPlaceholder2, OnTabButtonClick);
            _tabButton2.ButtonText.StringValue = AppResource.Search_TabFreeText;
            _tabButton2.Tag = (int) Wellevia.ClientApp.Core.ViewModels.SearchOption.FreeText;

            // The title tab shows the title search, with its result tabs.
            _titleSearchView = new SearchView { ViewModel = TypedViewModel.TitleSearch };
            // Identifiers are the option names, so CurrentTab and InternalSelectTab can find the
            // item by the option's ToString().
            tabView.Add(new NSTabViewItem(new NSString(nameof(SearchOption.Title))) { View = _titleSearchView.View });
            // The free text tab shows the free text search, with its recent searches.
            _freeTextSearchView = new SearchView { ViewModel = TypedViewModel.FreeTextSearch };
            tabView.Add(new NSTabViewItem(new NSString(nameof(SearchOption.FreeText))) { View = _freeTextSearchView.View });

            // Select Tab1
            InternalSelectTab();
        }

        protected override void InitializeBindings()
        {
            var b = this.CreateBindingSet<SearchExView, SearchExViewModel>();

            // The filter buttons' container is hidden whenever filtering is not available, through
            // the inverting converter.
            b.Bind(viewFilterButtonsContainer)
                .For(v => v.Hidden)
                .To(v => v.IsFilteringAvailable)
                .WithConversion("BoolInvertion");

            b.Bind(btnResetFilter)
                .For("Activated")
                .To(v => v.ClearFiltersCommand);
            // Reset shows only while a filter is chosen.
            b.Bind(btnResetFilter).For("Visibility").To(v => v.IsFilterSelectedAndAvailable).WithConversion("Visibility");

            // Either filter button opens the filter options.
            b.Bind(btnFilterInactive).For("Activated").To(v => v.FilterOptionsCommand);
            b.Bind(btnFilterActive).For("Activated").To(v => v.FilterOptionsCommand);

            b.Bind(this)
                .For(nameof(IsContextMenuVisible))
                .To(v => v.IsContextMenuAvailable);


            b.Bind(this)
                .For(nameof(CurrentTab))
                .To(v => v.Option);


            // This button follows IsFilterUnselectedAndAvailable, while the active button below
            // follows the same flag as reset, IsFilterSelectedAndAvailable.
            b.Bind(btnFilterInactive)
                .For("Visibility")
                .To(v => v.IsFilterUnselectedAndAvailable)
                .WithConversion("Visibility");

            b.Bind(btnFilterActive)
                .For("Visibility")
                .To(v => v.IsFilterSelectedAndAvailable)
                .WithConversion("Visibility");

            b.Apply();
        }

        protected override void ConfigToolbar(MainWindow mainWindow)
        {
            base.ConfigToolbar(mainWindow);
            // The toolbar's Help shows the search's tutorials.
            mainWindow.BtnHelp.Command = ((SearchExViewModel)ViewModel).HelpCommand;
        }

        /// <summary>
        /// The title and free text searches' views are in this screen's tabs, so they appear and
        /// disappear with the screen: they appear first (wiring their search fields), then the
        /// screen sets up the toolbar.
        /// </summary>
        public override void ViewWillAppear()
        {
            _titleSearchView.ViewWillAppear();
            _freeTextSearchView.ViewWillAppear();
            base.ViewWillAppear();
        }

        public override void ViewWillDisappear()
        {
            // Mirrors ViewWillAppear in reverse: the screen goes first, then the embedded views.
            base.ViewWillDisappear();
            _titleSearchView.ViewWillDisappear();
            _freeTextSearchView.ViewWillDisappear();
        }


        private void OnTabButtonClick(SearchTabbedButton sender)
        {
            ResetTabButtons();
            sender.IsSelected = true;

            // Updates the buttons and the tab here, then tells the view model, whose Option
            // binding may set CurrentTab again with the same value.
            CurrentTab = (Wellevia.ClientApp.Core.ViewModels.SearchOption) sender.Tag;
            TypedViewModel.Option = (Wellevia.ClientApp.Core.ViewModels.SearchOption) sender.Tag;

            // Selects the tab again from _currentTab, which the CurrentTab setter has just
            // updated.
            InternalSelectTab();
        }

        private void ResetTabButtons()
        {
            foreach (var button in new[] {_tabButton1, _tabButton2})
            {
                button.IsSelected = false;
            }
        }

        /// <summary>
        /// If no item carries the current option's name, FirstOrDefault yields null, and that is
        /// what gets passed to Select.
        /// </summary>
        private void InternalSelectTab()
        {
            // Choose the actually visible Tab
            var newTabItem = tabView.Items.FirstOrDefault(v => v.Identifier.ToString() == _currentTab.ToString());

            tabView.Select(newTabItem);
        }

        [Outlet]
        private NSButton btnFilterActive { get; set; }

        [Outlet]
        private NSButton btnFilterInactive { get; set; }

        [Outlet]
        private NSButton btnResetFilter { get; set; }

        [Outlet]
        private NSView tabBtnPlaceholder1 { get; set; }

        [Outlet]
        private NSView tabBtnPlaceholder2 { get; set; }

        [Outlet]
        private NSTabView tabView { get; set; }

        [Outlet]
        private NSStackView viewFilterButtonsContainer { get; set; }

        /// <summary>
        /// Disposes each outlet and clears it; the null checks make a second call skip what was
        /// already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (btnFilterActive != null)
            {
                btnFilterActive.Dispose();
                btnFilterActive = null;
            }

            if (btnFilterInactive != null)
            {
                btnFilterInactive.Dispose();
                btnFilterInactive = null;
            }

            if (btnResetFilter != null)
            {
                btnResetFilter.Dispose();
                btnResetFilter = null;
            }

            if (tabBtnPlaceholder1 != null)
            {
                tabBtnPlaceholder1.Dispose();
                tabBtnPlaceholder1 = null;
            }

            if (tabBtnPlaceholder2 != null)
            {
                tabBtnPlaceholder2.Dispose();
                tabBtnPlaceholder2 = null;
            }

            if (tabView != null)
            {
                tabView.Dispose();
                tabView = null;
            }

            if (viewFilterButtonsContainer != null)
            {
                viewFilterButtonsContainer.Dispose();
                viewFilterButtonsContainer = null;
            }
        }
    }
}
