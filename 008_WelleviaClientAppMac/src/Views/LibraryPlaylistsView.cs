using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.Resources;


namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Lists the user's playlists in a table; the base class builds the table from GetTableSource
    /// and binds the create-playlist button.
    /// </summary>
    public class LibraryPlaylistsView : LibraryTableView<LibraryPlaylistsViewModel>
    {
        protected override bool SortEnabled => true;

        protected override bool IsToolbarContextMenuVisible => true;

        /// <summary>
        /// Builds the table source for the view model's playlists; a row's click opens its playlist.
        /// </summary>
        protected override Func<NSTableView, LibraryPlaylistsViewModel, NSTableViewSource> GetTableSource =>
            (view, vm) => {
                var source = new LibraryItemsViewSource(vm, view);

                return source;
            };
    }
}
