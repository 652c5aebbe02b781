/*
 * Backs the discover page table with one StripCell per content strip view model, reusing cells by
 * identifier and creating a new one when none is free.
 */
using System;
using System.Collections;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.TableSources;

namespace Wellevia.ClientApp.Mac.Views.TabsLibrary.Discover
{
    /// <summary>
    /// Rows of the discover page: one strip cell for each content strip.
    /// </summary>
    public class StripsTableSource : BaseTableSource<IContentStripViewModel, StripCell>
    {
        public StripsTableSource(NSTableView tableView, IEnumerable strips)
        {
            TableView = tableView;
            ItemsSource = strips;
        }

        protected override NSView GetOrCreateViewFor(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // The new cell gets the identifier MakeView looks for, so the table can reuse it
            // later.
            return tableView.MakeView(nameof(StripCell), this) ?? new StripCell { Identifier = nameof(StripCell) };
        }
    }
}
