/*
 * A library table screen for LibraryPlaylistsViewModel with sorting and the toolbar context menu
 * turned on. InitializeBindings binds the create-playlist button and the empty-list label, then
 * gives the table its source from GetTableSource and reloads it. InitializeCustomViews sets the
 * create command directly after the base setup.
 */
using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.Resources;


namespace Wellevia.ClientApp.Mac.Views
{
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

        protected override void InitializeBindings()
        {
            var set = this.CreateBindingSet<LibraryPlaylistsView, LibraryPlaylistsViewModel>();

            set.Bind(this.CommandCreatePlaylist).For(v => v.Command).To(vm => vm.CreatePlaylistCommand);
            // The create button is shown only while IsVisibleNewPlaylist is true.
            set.Bind(this.CommandCreatePlaylist).For(MvxMacPropertyBinding.NSView_Visible).To(vm => vm.IsVisibleNewPlaylist);
            set.Bind(this.LblNoItems).To(vm => vm.NoItemsLabel);
            // The no-items label is hidden while HasAnyItems is true, so it shows only for an
            // empty list.
            set.Bind(this.LblNoItems).For(v => v.Hidden).To(vm => vm.HasAnyItems);

            // The as-cast yields null when the data context is another type, and that null is what
            // LibraryItemsViewSource receives.
            tableView.Source = GetTableSource(tableView, DataContext as LibraryPlaylistsViewModel);

            // The table gets its data source first; ReloadData then makes the table draw with
            // it.
            set.Apply();
            tableView.ReloadData();
        }

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();
            // The null-conditional leaves the command null when there is no
            // LibraryPlaylistsViewModel context.
            CommandCreatePlaylist.Command = (DataContext as LibraryPlaylistsViewModel)?.CreatePlaylistCommand;
        }
    }
}
