using AppKit;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Scrolling a table to one of its rows.
    /// </summary>
    public static class TableViewScrollExtensions
    {
        /// <summary>
        /// Scrolls the table so the row at the index shows, unless the skeleton stands in for the
        /// table while it loads.
        /// </summary>
        public static void EnsureIndexIsVisibleOnScroll(this NSTableView tableView, nint index, NSTableRowView rowView, NSView skeletonView)
        {
            if (rowView == null || (skeletonView != null && !skeletonView.Hidden))
                return;
            tableView.ScrollRowToVisible(index);
        }
    }
}
