/*
 * Library table variant with the sort button shown, the toolbar context menu hidden, and rows
 * built by OfflineViewHelper's source.
 */
using System;
using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    public class UserOfflineView : MyLibraryTableView
    {
        protected override bool SortEnabled => true;
        protected override bool IsToolbarContextMenuVisible => false;
        protected override Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource => OfflineViewHelper.GetItemSetSource;
    }
}
