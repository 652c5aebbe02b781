using System;
using System.Collections;
using AppKit;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Rows of a list screen: one TView cell for each item.
    /// </summary>
    public class LibraryItemsTableSource<TModel, TView> : BaseTableSource<TModel, TView>
        where TView : BaseTableViewCell<TModel>, new()
    {
        public LibraryItemsTableSource(NSTableView tableView)
        {
            TableView = tableView;
        }

        /// <summary>
        /// The table source for the items; null items give an empty table.
        /// </summary>
        public static NSTableViewSource Create(NSTableView tableView, IEnumerable items)
        {
            return new LibraryItemsTableSource<TModel, TView>(tableView)
            {
                ItemsSource = items
            };
        }

        /// <summary>
        /// A reused cell of the cell type's identifier, or a new cell when the table has none to reuse.
        /// </summary>
        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var identifier = typeof(TView).Name;
            return tableView.MakeView(identifier, this) ?? new TView { Identifier = identifier };
        }
    }
}
