using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Wellevia.ClientApp.Core.ViewModels.Menu;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// The rows of a context menu: one title a menu entry; selecting a row picks its entry.
    /// </summary>
    public class ContextMenuTableSource : NSTableViewSource
    {
        private readonly IList<ContextMenuItem> _items;
        private readonly Action<ContextMenuItem> _picked;

        public ContextMenuTableSource(IList<ContextMenuItem> items, Action<ContextMenuItem> picked)
        {
            _items = items ?? new List<ContextMenuItem>();
            _picked = picked;
        }

        public override nint GetRowCount(NSTableView tableView) => _items.Count;

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var item = _items[(int)row];
            var title = new WelleviaTextField
            {
                StringValue = item.Title ?? string.Empty,
                Editable = false,
                Bordered = false,
                DrawsBackground = false
            };
            // An entry decided after the menu draws (save or remove, once the library is read)
            // shows its new title.
            item.PropertyChanged += (sender, e) => title.InvokeOnMainThread(() => title.StringValue = item.Title ?? string.Empty);
            return title;
        }

        public override bool ShouldSelectRow(NSTableView tableView, nint row) => _items[(int)row].Enabled;

        public override void SelectionDidChange(NSNotification notification)
        {
            var row = ((NSTableView)notification.Object).SelectedRow;
            if (row >= 0 && row < _items.Count)
                _picked(_items[(int)row]);
        }
    }
}
