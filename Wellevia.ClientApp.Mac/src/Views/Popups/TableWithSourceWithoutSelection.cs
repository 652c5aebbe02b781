using System;
using System.Collections.Generic;
using System.Globalization;
using AppKit;
using MvvmCross.Converters;

namespace Wellevia.ClientApp.Mac.Views.Popups
{
    /// <summary>
    /// Turns a list into the source of a table that shows each item in a row view of its own and
    /// lets no row be selected.
    /// </summary>
    public class TableWithSourceWithoutSelection<TItem, TRow> : MvxValueConverter<IEnumerable<TItem>, Func<NSTableView, NSTableViewSource>>
        where TRow : NSView, new()
    {
        protected override Func<NSTableView, NSTableViewSource> Convert(IEnumerable<TItem> value, Type targetType, object parameter, CultureInfo culture)
        {
            return tableView => new RowsWithoutSelectionSource<TRow>(tableView) { ItemsSource = value };
        }
    }
}
