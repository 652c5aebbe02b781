/*
 * Shows the full content strip as a library table that can be sorted and that shows the toolbar's
 * context menu, with its rows supplied by LibraryItemsViewSource.
 */
using System;
using AppKit;
using CoreGraphics;
using Wellevia.ClientApp.Core.ViewModels;

using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    public class ContentStripAllView : LibraryTableView<ContentStripAllViewModel>
    {
        protected override bool SortEnabled => true;
        /// <summary>
        /// Of the library views here, only this one also turns on the toolbar context menu.
        /// </summary>
        protected override bool IsToolbarContextMenuVisible => true;

        /// <summary>
        /// Builds a LibraryItemsViewSource bound to this view model and table.
        /// </summary>
        protected override Func<NSTableView, ContentStripAllViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryItemsViewSource(vm, arg1);
    }
}
