using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Playlist;
using Wellevia.ClientApp.Mac.TableSources.Cells;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Rows of the playlist being edited: a row dragged to another place moves its item there, and
    /// the playlist keeps the new order.
    /// </summary>
    public class EditPlaylistTableSource : LibraryItemsViewSource
    {
        private const string RowType = "com.wellevia.playlist.row";

        private readonly PlaylistEditViewModel _viewModel;

        public EditPlaylistTableSource(PlaylistEditViewModel viewModel, NSTableView tableView) : base(viewModel, tableView)
        {
            _viewModel = viewModel;
            tableView.RegisterForDraggedTypes(new[] { RowType });
        }

        /// <summary>
        /// Each row is the edit row, whose check box picks its item.
        /// </summary>
        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var view = tableView.MakeView(nameof(PlaylistEditCell), this) ?? new PlaylistEditCell();
            view.Identifier = nameof(PlaylistEditCell);
            return view;
        }

        /// <summary>
        /// The dragged row's index goes onto the pasteboard.
        /// </summary>
        public override bool WriteRows(NSTableView tableView, NSIndexSet rowIndexes, NSPasteboard pboard)
        {
            if (rowIndexes == null || rowIndexes.Count != 1)
                return false;
            pboard.DeclareTypes(new[] { RowType }, this);
            return pboard.SetStringForType(rowIndexes.ToArray()[0].ToString(), RowType);
        }

        /// <summary>
        /// A row is dropped between rows, never onto one.
        /// </summary>
        public override NSDragOperation ValidateDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
            => dropOperation == NSTableViewDropOperation.Above ? NSDragOperation.Move : NSDragOperation.None;

        /// <summary>
        /// A row dropped above a later row lands just before it, one place up once the row is
        /// taken out of its old place.
        /// </summary>
        public override bool AcceptDrop(NSTableView tableView, NSDraggingInfo info, nint row, NSTableViewDropOperation dropOperation)
        {
            if (!int.TryParse(info?.DraggingPasteboard?.GetStringForType(RowType), out var from))
                return false;
            var to = row > from ? (int)row - 1 : (int)row;
            _viewModel.MoveItem(from, to);
            return true;
        }
    }
}
