/*
 * Shows playlist search results as a library table filled by LibraryItemsViewSource.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// SortEnabled is not overridden here, so whether sorting is on is left to the base class.
    /// </summary>
    public class SearchLibraryPlaylistsView : LibraryTableView<SearchLibraryPlaylistsViewModel>
    {
        /// <summary>
        /// The source is built from the table and view model passed in.
        /// </summary>
        protected override Func<NSTableView, SearchLibraryPlaylistsViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryItemsViewSource(vm, arg1);
    }
}
