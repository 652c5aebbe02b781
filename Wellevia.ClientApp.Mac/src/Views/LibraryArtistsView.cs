// Mac
using AppKit;
using CoreGraphics;
using Cirrious.FluentLayouts.Mac;

// Wellevia
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Enumerations;

using System;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Lists the library's artists in a sortable table and leaves the toolbar context menu setting
    /// to the base class.
    /// </summary>
    public class LibraryArtistsView : LibraryTableView<LibraryArtistsViewModel>
    {
        protected override bool SortEnabled => true;

        /// <summary>
        /// Each call builds a new LibraryItemsViewSource for the given table and view model. The
        /// music, artist and search tables use this same source class.
        /// </summary>
        protected override Func<NSTableView, LibraryArtistsViewModel, NSTableViewSource> GetTableSource =>
        (arg1, vm) => new LibraryItemsViewSource(vm, arg1);
    }
}
