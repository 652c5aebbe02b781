namespace Wellevia.ClientApp.Mac.Views
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using AppKit;
    using Foundation;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Commands;
    using MvvmCross.Platforms.Mac.Binding.Views;
    using MvvmCross.Platforms.Mac.Views;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.ViewModels.Library;
    using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    [Register("LibraryTableView")]
    public class LibraryTableView<TViewModel> : BaseViewController where TViewModel : BaseLibraryViewModel
    {
        /// <summary>
        /// An 80-point bottom scroller inset keeps the scroller above the floating buttons.
        /// </summary>
        protected const float ScrollerBottomInsetAboveFloatingButtons = 80f;

        RoundedSearchField _searchField;
        RoundedButton _sortButton;

        private readonly bool isEmpty;
        private readonly Func<NSTableView, TViewModel, NSTableViewSource> _tableSource = (tblSource, viewModel) => TableSourceViewCreatorByViewModel.GetTableViewSourceByViewModel(viewModel, tblSource);

        public LibraryTableView() : base("LibraryTableView")
        {
        }

        protected virtual bool SortEnabled => false;

        protected virtual Func<NSTableView, TViewModel, NSTableViewSource> GetTableSource => _tableSource;

        /// <summary>
        /// Each appearance replaces the window's search handler, which passes the field text to
        /// this view model.
        /// </summary>
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            (View.Window.WindowController as MainWindow).SearchHandler = (sender, e) =>
            {
                (ViewModel as TViewModel).HandleSearchCommand((sender as NSSearchField).StringValue);
            };
        }

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();

            ScrollView.DocumentView = tblView;
            tblView.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.Regular;
            tblView.BackgroundColor = NSColor.Clear;
            tblView.EnclosingScrollView.BackgroundColor = NSColor.Clear;
            tblView.EnclosingScrollView.DrawsBackground = false;
            tblView.EnclosingScrollView.ScrollerInsets = new NSEdgeInsets(0, 0, ScrollerBottomInsetAboveFloatingButtons, 0);
            // Hidden for PlaylistTypeViewModel; the CanCreatePlaylists binding may change it
            // later.
            commandCreatePlaylist.Visibility = ViewModel is not PlaylistTypeViewModel;

            // Offline screens get no search view.
            if (!(ViewModel as TViewModel).IsOfflineView)
            {
                this.AddSearchView();
            }

            if (tblView.Superview.Superview != null)
            {
                var v = tblView.Superview.Superview;
                // Only the first bottom constraint is checked; if it points at v itself, it is
                // replaced by one pinning v to its superview's bottom.
                var constraints = v.Constraints.Where(x => x.FirstAttribute == NSLayoutAttribute.Bottom).ToArray();
                if (constraints.Length > 0 && constraints[0].SecondItem == v)
                {
                    v.RemoveConstraint(constraints[0]);
                    LibararyViewExtensions.AddConstraint(v, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, v.Superview, NSLayoutAttribute.Bottom, 1.0f, 0);
                }
            }
        }

        protected AppKit.NSScrollView ScrollView => scrollView;
        protected Wellevia.ClientApp.Mac.Views.CustomControls.ViewWithCommand CommandCreatePlaylist => commandCreatePlaylist;
        protected AppKit.NSTextField LblCreatePlaylist => lblCreatePlaylist;
        protected AppKit.NSTextField LblNoItems => lblNoItems;

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            // The search view is added again on every collection change, as well as once after the
            // bindings apply.
            NotifyCollectionChangedEventHandler prepareCollectionView = (s, e) => this.AddSearchView();

            var set = this.CreateBindingSet<LibraryTableView<TViewModel>, LibraryPlaylistViewModel>();

            // The view model's command is looked up at click time, not when the button is set up.
            CommandCreatePlaylist.Command = new MvxCommand(() => (ViewModel as TViewModel).CreatePlaylistCommand.Execute());
            set.Bind(tblView).For(v => v.Source).To(vm => vm.Collection).WithConversion(new TableSourceValueConverter(TableSourceViewCreatorByViewModel.GetTableViewSourceByViewModel));
            set.Bind(CommandCreatePlaylist).For(c => c.Visibility).To(vm => vm.CanCreatePlaylists);

            set.Apply();

            (ViewModel as TViewModel).Collection.CollectionChanged += prepareCollectionView;

            this.AddSearchView();
        }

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
