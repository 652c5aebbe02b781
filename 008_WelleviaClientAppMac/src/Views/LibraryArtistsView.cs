// Mac
using AppKit;
using CoreGraphics;
using CoreText;
using Cirrious.FluentLayouts.Mac;
using FFImageLoading.Views;

// Wellevia
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Renderers;
using Wellevia.ClientApp.Mac.Controls.Tables.Library;
using Wellevia.ClientApp.ScorePlayer.Mac.Helpers;
using Wellevia.Fonts;

using System;
using RoundedBoxViewMac;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    public class LibraryArtistsView : LibraryTableView<LibraryArtistsViewModel>
    {
        /// <summary>
        /// Sorting is enabled here but not on the artist search screen, which shares the same table
        /// source.
        /// </summary>
        protected override bool SortEnabled => true;

        /// <summary>
        /// The table source is created per table and view model pair, not shared.
        /// </summary>
        protected override Func<NSTableView, LibraryArtistsViewModel, NSTableViewSource> GetTableSource =>
        (arg1, vm) => new LibraryArtistsViewSource(vm, arg1);
    }
}
