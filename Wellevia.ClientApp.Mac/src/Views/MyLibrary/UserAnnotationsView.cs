/*
 * Subclasses the library list screen, turning off its toolbar context menu and supplying the row
 * source that the base's InitializeCustomViews puts on the table.
 */
using System;
using AppKit;
using MvvmCross.ViewModels;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Annotated scores list; sorting is off.
    /// </summary>
    public class UserAnnotationsView : MyLibraryTableView
    {
        /// <summary>
        /// The base still creates the sort button but hides it and attaches no command.
        /// </summary>
        protected override bool SortEnabled => false;
        protected override bool IsToolbarContextMenuVisible => false;
        protected override Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource => AnnotationsViewHelper.GetItemSetSource;
    }
}
