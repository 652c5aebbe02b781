/*
 * Feeds an AppKit table from a playlist collection through MvvmCross. It makes or reuses one text
 * cell per row and fills it with the row's playlist title.
 */
using System.Collections;
using AppKit;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels;

namespace Wellevia.ClientApp.Mac.TableSource
{
    /// <summary>
    /// The user's playlists in the navigator, one row a playlist showing its title.
    /// </summary>
    public class PlaylistsTableSource : MvxTableViewSource
    {
        public PlaylistsTableSource(NSTableView tableView, IEnumerable playlists) : base(tableView)
        {
            ItemsSource = playlists;
        }

        /// <summary>
        /// The accessibility identifier of the table.
        /// </summary>
        public string CurrentAccessibilityId
        {
            // Reads and writes go through to the table view. With no table view, the getter gives
            // null and the setter does nothing.
            get => TableView?.AccessibilityIdentifier;
            set
            {
                if (TableView != null)
                    TableView.AccessibilityIdentifier = value;
            }
        }

        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // Cells are reused by identifier. A new cell gets the same identifier, so the table
            // can hand it back to MakeView later.
            var cell = tableView.MakeView(nameof(PlaylistsTableSource), this) as NSTableCellView
                ?? new NSTableCellView { Identifier = nameof(PlaylistsTableSource), TextField = new NSTextField() };
            // A row whose item is not a PlaylistInfoViewModel, or has no title, shows an empty
            // string.
            cell.TextField.StringValue = (GetItemAt(row) as PlaylistInfoViewModel)?.Title ?? string.Empty;
            return cell;
        }
    }
}
