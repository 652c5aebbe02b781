/*
 * Base library list screen, loaded from the MyLibraryTableView interface file. It puts a search
 * field and a sort button into two placeholder views. It binds the search text and the empty-list
 * label to the view model, and hands the table to a source built by the overridable
 * GetTableSource. Subclasses turn sorting on through SortEnabled; the sort button then opens a
 * modal alert, and the answer selects a matching entry in the data context's sort menu. Protected
 * accessors give subclasses the scroll view and the floating button.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.Utils;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.Shared;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    [Register(nameof(MyLibraryTableView))]
    public class MyLibraryTableView : BaseViewController
    {
        public MyLibraryTableView() : base("MyLibraryTableView")
        {
        }

        /// <summary>
        /// Bottom content inset, in points, that a subclass with a floating button gives its scroll
        /// view so the last rows can scroll clear of the button; UserUploadsView uses it.
        /// </summary>
        protected const float ScrollerBottomInsetAboveFloatingButtons = 80;

        private RoundedSearchField _searchField;
        private RoundedButton _sortButton;

        /// <summary>
        /// Off by default: the sort button stays hidden and gets no command unless a subclass
        /// returns true.
        /// </summary>
        protected virtual bool SortEnabled { get; } = false;
        /// <summary>
        /// Called once from InitializeCustomViews with the table outlet and the view model; each
        /// subclass swaps in its own helper's factory.
        /// </summary>
        protected virtual Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource { get; } = MyLibraryTableViewHelper.GetItemSetSource;

        /// <summary>
        /// The bindings name properties as strings taken from ILibraryItemsViewModel and resolve
        /// them against the data context at runtime. _searchField, bound first, is created in
        /// InitializeCustomViews.
        /// </summary>
        protected override void InitializeBindings()
        {
            // The search field's text is the list's search term (each list's view model declares one).
            this.CreateBinding(_searchField).For(v => v.SearchText).To(nameof(ILibraryItemsViewModel<BaseItemViewModel>.SearchTerm)).Apply();
            // The no-items sentence shows while the list has no rows.
            this.CreateBinding(lblNoItems).To(nameof(ILibraryItemsViewModel<BaseItemViewModel>.NoItemsLabel)).Apply();
            this.CreateBinding(lblNoItems).For(v => v.Hidden).To(nameof(ILibraryItemsViewModel<BaseItemViewModel>.HasAnyItems)).Apply();
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
        }

        /// <summary>
        /// Protected access for subclasses: UserUploadsView sets ScrollView's insets and binds
        /// CommandFloatingButton.
        /// </summary>
        protected NSScrollView ScrollView => scrollView;
        protected ViewWithCommand CommandFloatingButton => commandFloatingButton;
        protected NSTextField LblFloatingButton => lblFloatingButton;


        protected override void InitializeCustomViews()
        {
            // Search Field
            viewSearchPlaceholder.AddSubviewFillXY(_searchField = new RoundedSearchField()); _searchField.TextField.PlaceholderString = Localization.Default.GetText("Search");

            // Sort Button
            viewSortButtonPlaceholder.AddSubviewFillXY(_sortButton = new RoundedButton { StringValue = Localization.Default.GetText("Sort") });
            // The command is attached only when sorting is enabled, so with SortEnabled false the
            // button has no action even though it is created.
            if (SortEnabled)
            {
                _sortButton.Command = new MvxCommand(() =>
                {
                    // WithMessage takes the message, then three button titles, then the
                    // informative text, so the final Sort text becomes the alert's body.
                    var alert = NSAlert.WithMessage(
                        Localization.Default.GetText("AlertOptionsTitle"),
                        Localization.Default.GetText("SortArtistsBtnName"),
                        Localization.Default.GetText("SortTitlesBtnName"),
                        Localization.Default.GetText("CloseButtonTitle"),
                        Localization.Default.GetText("Sort"));
                    
                    alert.AlertStyle = NSAlertStyle.Warning;

                    // RunModal blocks until the user answers the alert; its result is cast to int
                    // for the switch.
                    var result = alert.RunModal();
                    
                    // A result of 1000 selects artist order and 1001 selects title order, both
                    // ascending. Any other result leaves the sort unchanged.
                    switch ((int)result)
                    {
                        // A data context without a sort menu makes the choice a no-op, not an
                        // error.
                        case 1000:
                            SelectSort(SortMenuItemType.ArtistAscending);
                            break;
                        case 1001:
                            SelectSort(SortMenuItemType.TitleAscending);
                            break;
                    }
                });
            }
            // Hides the button whenever sorting is off.
            _sortButton.Hidden = !SortEnabled;

            // The rows come from the subclass's table source.
            tblView.Source = GetTableSource(tblView, ViewModel);
        }

        /// <summary>
        /// Selects the sort menu entry of the given kind; the view model re-sorts its items.
        /// </summary>
        private void SelectSort(SortMenuItemType type)
        {
            // Every step is null-conditional, so a data context that isn't ISortableListViewModel,
            // or one without a sort view model or menu, gives null. Only SortMenuItem entries are
            // matched, and if several share the type the first one wins.
            var item = (DataContext as ISortableListViewModel)?.SortViewModel?.MenuItems?
                .OfType<SortMenuItem>().FirstOrDefault(x => x.Type == type);
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        #region IBOutlets

        [Outlet]
        private ViewWithCommand commandFloatingButton { get; set; }

        [Outlet]
        private NSTextField lblFloatingButton { get; set; }

        [Outlet]
        private NSTextField lblNoItems { get; set; }

        [Outlet]
        private NSScrollView scrollView { get; set; }

        [Outlet]
        private TableSources.WelleviaTableView tblView { get; set; }

        [Outlet]
        private NSView viewSearchPlaceholder { get; set; }

        [Outlet]
        private NSView viewSortButtonPlaceholder { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null; outlets that are null are skipped.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (commandFloatingButton != null)
            {
                commandFloatingButton.Dispose();
                commandFloatingButton = null;
            }

            if (lblFloatingButton != null)
            {
                lblFloatingButton.Dispose();
                lblFloatingButton = null;
            }

            if (lblNoItems != null)
            {
                lblNoItems.Dispose();
                lblNoItems = null;
            }

            if (scrollView != null)
            {
                scrollView.Dispose();
                scrollView = null;
            }

            if (tblView != null)
            {
                tblView.Dispose();
                tblView = null;
            }

            if (viewSearchPlaceholder != null)
            {
                viewSearchPlaceholder.Dispose();
                viewSearchPlaceholder = null;
            }

            if (viewSortButtonPlaceholder != null)
            {
                viewSortButtonPlaceholder.Dispose();
                viewSortButtonPlaceholder = null;
            }
        }

        #endregion IBOutlets
    }
}
