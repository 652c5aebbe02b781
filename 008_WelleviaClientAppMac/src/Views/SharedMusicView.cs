using System;
using AppKit;
using Wellevia.ClientApp.Core.Models;
using Wellevia.ClientApp.Core.Utilities;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Tables.Libraries.Playlists;
using Wellevia.ClientApp.Mac.Tables.LibraryTracks.Shared;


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
        /// Forwards play and open-sheet-music clicks from each row to the view model.
        /// </summary>
        protected override Func<NSTableView, SharedMusicViewModel, NSTableViewSource> GetTableSource =>
            (view, vm) =>
            {
                var source = new SharedPlaylistTableSource(view);

                source.PlayClicked += vm.PlayPlaylist;

                source.OpenSheetMusic += vm.OpenSheetMusic;

                return source;
            };

        public SharedMusicView() : base()
        {
        }

    }
}
