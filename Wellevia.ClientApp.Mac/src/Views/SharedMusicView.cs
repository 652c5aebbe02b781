using System;
using AppKit;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.ViewModels;


namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Lists music shared with the user; unlike the playlists view it has no sorting.
    /// </summary>
    public class SharedMusicView : LibraryTableView<SharedMusicViewModel>
    {
        protected override bool SortEnabled => false;

        protected override bool IsToolbarContextMenuVisible => true;

        /// <summary>
        /// Rows show the shared items; clicking one opens it.
        /// </summary>
        protected override Func<NSTableView, SharedMusicViewModel, NSTableViewSource> GetTableSource =>
            (view, vm) =>
            {
                // Each row's item opens itself through its own click command.
                var source = new LibraryItemsViewSource(vm, view);

                return source;
            };

        public SharedMusicView() : base()
        {
        }

    }
}
