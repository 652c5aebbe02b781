using System;
using AppKit;
using Foundation;
using MvvmCross.Platforms.Mac.Binding.BindingContext;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.Extensions;
using Wellevia.ClientApp.Core.ViewModel;
using Wellevia.ClientApp.Mac.Extensions.Helper;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.Shared;
using Wellevia.Shared.Extension;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Base for the library list screens; subclasses choose whether sorting is offered and which
    /// table source builds the rows.
    /// </summary>
    [Register(nameof(MyLibraryTableView))]
    public class MyLibraryTableView : BaseViewController
    {
        /// <summary>
        /// Bottom content inset in points, so the last rows can scroll clear of the floating
        /// buttons drawn over the list.
        /// </summary>
        protected const float ScrollerBottomInsetAboveFloatingButtons = 80;

        private RoundedSearchField _searchField;
        private RoundedButton _sortButton;

        /// <summary>
        /// Read during InitializeCustomViews, so an override must return a fixed value before the
        /// view is built.
        /// </summary>
        protected virtual bool SortEnabled { get; } = false;
        /// <summary>
        /// Factory that makes the table source from the table view and the view model; subclasses
        /// swap in their own helper.
        /// </summary>
        protected virtual Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource { get; } = MyLibraryTableViewHelper.GetItemSetSource;

        protected override void InitializeBindings()
        {
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
        }

        protected NSScrollView ScrollView => scrollView;
        protected ViewWithCommand CommandFloatingButton => commandFloatingButton;
        protected NSTextField LblFloatingButton => lblFloatingButton;


        /// <summary>
        /// Search and sort controls are built inside placeholder views from the designer, so the
        /// outlets must already be connected here.
        /// </summary>
        protected override void InitializeCustomViews()
        {
            // Search Field
            _searchField = new RoundedSearchField(viewSearchPlaceholder, "Search".ToLocalized());

            // Sort Button
            _sortButton = new RoundedButton(viewSortButtonPlaceholder, "Sort".ToLocalized());
            // The tap handler is only attached when sorting is on; otherwise the button is still
            // created but hidden below.
            if (SortEnabled)
            {
                _sortButton.OnTap(() =>
                {
                    var alert = NSAlert.WithMessage(
                        "AlertOptionsTitle".ToLocalized(),
                        "Sort".ToLocalized(),
                        "SortArtistsBtnName".ToLocalized(),
                        "SortTitlesBtnName".ToLocalized(),
                        "CloseButtonTitle".ToLocalized());
                    
                    alert.AlertStyle = NSAlertStyle.Warning;

                    // RunModal blocks until a button is chosen and returns a code for the button
                    // that was pressed.
                    var result = alert.RunModal();
                    
                    // Codes start at 1000 for the first button and rise by one in the order given:
                    // artist is 1000, title 1001, close 1002. Reordering the buttons in
                    // WithMessage changes which sort each code applies.
                    switch ((int)result)
                    {
                        // A data context that is not a LibraryCategoryViewModel makes the choice a
                        // no-op, not an error.
                        case 1000:
                            (DataContext as LibraryCategoryViewModel)?.OnSortBy(SortBy.Artist);
                            break;
                        case 1001:
                            (DataContext as LibraryCategoryViewModel)?.OnSortBy(SortBy.Title);
                            break;
                    }
                });
            }
            _sortButton.SetIsHidden(!SortEnabled);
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
        private NSTableView tblView { get; set; }

        [Outlet]
        private NSView viewSearchPlaceholder { get; set; }

        [Outlet]
        private NSView viewSortButtonPlaceholder { get; set; }

        /// <summary>
        /// Disposes each outlet and nulls it so a second call does nothing.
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
