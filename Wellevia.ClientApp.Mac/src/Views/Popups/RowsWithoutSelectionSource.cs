using AppKit;
using MvvmCross.Platforms.Mac.Binding.Views;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Rows of a table, each a new row view for its item; no row can be selected.
    /// </summary>
    public class RowsWithoutSelectionSource<TRow> : MvxTableViewSource
        where TRow : NSView, new()
    {
        public RowsWithoutSelectionSource(NSTableView tableView) : base(tableView)
        {
        }

        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return new TRow();
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row) => false;
    }
}
