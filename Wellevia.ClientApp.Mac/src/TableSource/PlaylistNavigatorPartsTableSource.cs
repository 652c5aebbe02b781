using System.Windows.Input;
using AppKit;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.ViewModels.Navigator;

namespace Wellevia.ClientApp.Mac.TableSource
{
    /// <summary>
    /// The parts of the playlist open in the navigator, one row a part showing its title.
    /// </summary>
    public class PlaylistNavigatorPartsTableSource : MvxTableViewSource
    {
        public PlaylistNavigatorPartsTableSource(NSTableView tableView) : base(tableView)
        {
        }

        /// <summary>
        /// The accessibility identifier of the table.
        /// </summary>
        public string CurrentAccessibilityId
        {
            get => TableView?.AccessibilityIdentifier;
            set
            {
                if (TableView != null)
                    TableView.AccessibilityIdentifier = value;
            }
        }

        /// <summary>
        /// The command of the rows' check box.
        /// </summary>
        public ICommand CheckBoxCommand { get; set; }

        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var cell = tableView.MakeView(nameof(PlaylistNavigatorPartsTableSource), this) as NSTableCellView
                ?? new NSTableCellView { Identifier = nameof(PlaylistNavigatorPartsTableSource), TextField = new NSTextField() };
            cell.TextField.StringValue = (GetItemAt(row) as IPartModel)?.Title ?? string.Empty;
            return cell;
        }
    }
}
