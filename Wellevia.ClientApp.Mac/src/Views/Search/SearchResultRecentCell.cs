/*
 * A row for one recent search term, bound to SearchRecentModel. Initialize runs at the start of
 * each SetBindings but does its work only once. It adds mouse tracking and a click recognizer on
 * the action view, which runs the item's delete command with the item itself as the parameter. The
 * binding shows the search term.
 */
using Wellevia.ClientApp.Core.Models;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.Services;
using System.Windows.Input;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Search
{
    [Register("SearchResultRecentCell")]
    public class SearchResultRecentCell : BaseTableViewCell<SearchRecentModel>
    {
        private bool isInitialized;
        private void Initialize()
        {
            if (isInitialized)
                return;

            // The area is created from Frame, but InVisibleRect makes AppKit track the visible
            // rectangle instead.
            this.AddTrackingArea(new NSTrackingArea(this.Frame, NSTrackingAreaOptions.ActiveInKeyWindow | NSTrackingAreaOptions.EnabledDuringMouseDrag | NSTrackingAreaOptions.FastMouseTracking | NSTrackingAreaOptions.InVisibleRect | NSTrackingAreaOptions.MouseEnteredAndExited, this, null));
            this.vwAction.AddGestureRecognizer(new NSClickGestureRecognizer((s) =>
            {
                // The command is read at click time, so a reused cell deletes its current item. A
                // null command does nothing.
                ICommand deleteCommand = ViewModel.DeleteCommand;
                deleteCommand?.Execute(ViewModel);
            }));

            isInitialized = true;
        }

        #region Binding
        protected override void SetBindings()
        {
            this.Initialize();

            base.SetBindings();
            // The row shows the recent search's term.
            BindControl(lblText, vm => vm.SearchTerm);
        }
        #endregion

        #region Outlets
        [Outlet]
        NSTextField lblText { get; set; }

        [Outlet]
        ViewWithCommand vwAction { get; set; }
        #endregion

        #region ReleaseOutlets
        void ReleaseDesignerOutlets()
        {
        }
        #endregion
    }
}
