using System;
using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// View for "Home for main window" > "My library" > "Recently" 
    /// </summary>
    public class RecentlyItemsView : MyLibraryTableView
    {
        /// <summary>
        /// Recent items are listed without the sort button.
        /// </summary>
        protected override bool SortEnabled => false;
        protected override bool IsToolbarContextMenuVisible => false;
        /// <summary>
        /// Rows come from the recent-items helper, not the default item set source.
        /// </summary>
        protected override Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource => RecentlyItemsViewHelper.GetItemSetSource;
    }
}
