/*
 * Runs a nib-based library list screen for any BaseLibraryViewModel. InitializeCustomViews styles
 * the table and its scroll view. InitializeBindings then sets the table source and binds the
 * create-playlist control and the empty-list label. Each appearance re-attaches the search handler
 * and starts loading when the list is empty. The search field is built once by AddSearchView,
 * which is reached from view setup, from bindings and from every change to the view model's Items.
 * Subclasses can replace the table source through GetTableSource and expose SortEnabled.
 */
namespace Wellevia.ClientApp.Mac.Views
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using AppKit;
    using Foundation;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Mac.Binding;
    using MvvmCross.Platforms.Mac.Binding.Views;
    using MvvmCross.Platforms.Mac.Views;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.Utils;
    using Wellevia.ClientApp.Core.ViewModels.Library;
    using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    /// <summary>
    /// Registered with the Objective-C runtime under the same name that the constructor passes as
    /// the nib name.
    /// </summary>
    [Register("LibraryTableView")]
    public class LibraryTableView<TViewModel> : BaseViewController where TViewModel : BaseLibraryViewModel
    {
        /// <summary>
        /// Bottom inset, in points, applied to the table's scroller insets in
        /// InitializeCustomViews.
        /// </summary>
        protected const float ScrollerBottomInsetAboveFloatingButtons = 80f;

        RoundedSearchField _searchField;
        RoundedButton _sortButton;

        private readonly bool isEmpty;
        /// <summary>
        /// The default table source factory. GetTableSource returns it unless a subclass overrides
        /// it, and InitializeBindings calls it with the outlet table and the current view model.
        /// </summary>
        private readonly Func<NSTableView, TViewModel, NSTableViewSource> _tableSource = (tblSource, viewModel) => new LibraryItemsViewSource(viewModel, tblSource);

        public LibraryTableView() : base("LibraryTableView")
        {
        }

        protected virtual bool SortEnabled => false;

        protected virtual Func<NSTableView, TViewModel, NSTableViewSource> GetTableSource => _tableSource;

        /// <summary>
        /// Each appearance replaces the search handler, which passes the field text to this view
        /// model. An empty list is at its end, so its first page loads.
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Removing before adding keeps exactly one subscription, however many times the view
            // appears.
            _searchField.TextField.Changed -= SearchHandler;
            _searchField.TextField.Changed += SearchHandler;
            if (ViewModel is TViewModel viewModel && viewModel.ItemsCount == 0)
            {
                // The returned task is discarded, so loading runs without ViewDidAppear waiting
                // for it.
                _ = viewModel.LoadNextItems();
            }
        }

        /// <summary>
        /// Every text change pushes the whole field text into SearchTerm; a sender that isn't an
        /// NSTextField sets it to null.
        /// </summary>
        private void SearchHandler(object sender, EventArgs e)
        {
            (ViewModel as TViewModel).SearchTerm = (sender as NSTextField)?.StringValue;
        }

        /// <summary>
        /// Builds the search field in its placeholder once; later calls keep the field.
        /// </summary>
        private void AddSearchView()
        {
            // This guard makes the repeated calls from setup, bindings and collection changes
            // build only one field.
            if (_searchField != null)
            {
                return;
            }

            _searchField = new RoundedSearchField();
            // The placeholder is the localized text for the view model's TextHintResource.
            _searchField.TextField.PlaceholderString = Localization.Default.GetText((ViewModel as TViewModel)?.TextHintResource ?? string.Empty);
            _searchField.ClearCommand = (ViewModel as TViewModel)?.ClearSearchFieldCommand;
            // The search field fills its placeholder view through edge constraints.
            viewSearchPlaceholder.AddSubviewFillXY(_searchField);
        }

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();

            // The table becomes the scroll view's document, so it scrolls inside it.
            ScrollView.DocumentView = tblView;
            tblView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.Regular;
            tblView.BackgroundColor = NSColor.Clear;
            // Clearing the enclosing scroll view's color and turning off its background drawing
            // lets whatever lies behind the list show through.
            tblView.EnclosingScrollView.BackgroundColor = NSColor.Clear;
            tblView.EnclosingScrollView.DrawsBackground = false;
            tblView.EnclosingScrollView.ScrollerInsets = new NSEdgeInsets(0, 0, ScrollerBottomInsetAboveFloatingButtons, 0);
            // Shown only for playlist lists; the IsVisibleNewPlaylist binding may change it later.
            commandCreatePlaylist.Hidden = !(ViewModel is LibraryPlaylistsViewModel || ViewModel is SearchLibraryPlaylistsViewModel);

            this.AddSearchView();

            // Because the table is the scroll view's document, its superview is the clip view, so
            // container here is the table's scroll view.
            if (tblView.Superview.Superview != null)
            {
                var container = tblView.Superview.Superview;
                // Only the first bottom constraint is checked; if it points at container itself, it is
                // replaced by one pinning container to its superview's bottom.
                var constraints = container.Constraints.Where(x => x.FirstAttribute == NSLayoutAttribute.Bottom).ToArray();
                if (constraints.Length > 0 && constraints[0].SecondItem == container)
                {
                    container.RemoveConstraint(constraints[0]);
                    // The new constraint pins container's bottom to its superview's bottom with no
                    // offset.
                    container.AddConstraint(NSLayoutConstraint.Create(container, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, container.Superview, NSLayoutAttribute.Bottom, 1.0f, 0));
                }
            }
        }

        /// <summary>
        /// These protected accessors let subclasses reach the nib outlets, which are private.
        /// </summary>
        protected AppKit.NSScrollView ScrollView => scrollView;
        protected AppKit.NSTableView tableView => tblView;
        protected Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand CommandCreatePlaylist => commandCreatePlaylist;
        protected AppKit.NSTextField LblCreatePlaylist => lblCreatePlaylist;
        protected AppKit.NSTextField LblNoItems => lblNoItems;

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            // Any change to Items re-runs AddSearchView, which returns at once after the field
            // exists.
            NotifyCollectionChangedEventHandler prepareCollectionView = (s, e) => this.AddSearchView();

            var set = this.CreateBindingSet<LibraryTableView<TViewModel>, TViewModel>();

            // Playlist lists carry CreatePlaylistCommand and IsVisibleNewPlaylist; other lists
            // have neither and the bindings stay idle.
            set.Bind(CommandCreatePlaylist).For(nameof(ViewWithCommand.Command)).To("CreatePlaylistCommand");
            // GetTableSource is read here, once ViewModel is set, so a subclass override decides
            // which source the table gets.
            tblView.Source = GetTableSource(tblView, ViewModel as TViewModel);
            set.Bind(CommandCreatePlaylist).For(MvxMacPropertyBinding.NSView_Visible).To("IsVisibleNewPlaylist");
            // Lists with NoItemsLabel and HasAnyItems show the sentence while they have no rows.
            set.Bind(LblNoItems).To("NoItemsLabel");
            set.Bind(LblNoItems).For(v => v.Hidden).To("HasAnyItems");

            // None of the bindings in the set take effect until Apply.
            set.Apply();

            (ViewModel as TViewModel).Items.CollectionChanged += prepareCollectionView;

            // Builds the search field now if an earlier call hasn't, even if Items never changes.
            this.AddSearchView();
        }

        /// <summary>
        /// The outlets are connected from the LibraryTableView nib.
        /// </summary>
        [Outlet]
        AppKit.NSTableView tblView { get; set; }

        [Outlet]
        AppKit.NSScrollView scrollView { get; set; }

        [Outlet]
        Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand commandCreatePlaylist { get; set; }

        [Outlet]
        AppKit.NSTextField lblCreatePlaylist { get; set; }

        [Outlet]
        AppKit.NSTextField lblNoItems { get; set; }

        [Outlet]
        AppKit.NSView viewSearchPlaceholder { get; set; }

        [Outlet]
        AppKit.NSView viewSortButtonPlaceholder { get; set; }

        /// <summary>
        /// Clears every outlet property so the controller no longer holds the nib's views.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            tblView = default;
            scrollView = default;
            commandCreatePlaylist = default;
            lblCreatePlaylist = default;
            lblNoItems = default;
            viewSearchPlaceholder = default;
            viewSortButtonPlaceholder = default;
        }
    }
}
