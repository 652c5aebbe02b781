using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Controls;
using Wellevia.ClientApp.Mac.Controls.Tables.LibraryArtists;
using Wellevia.ClientApp.ScorePlayer.Mac.Helpers;
using Wellevia.Fonts;
using RoundedBoxViewMac;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    public class SearchLibraryArtistView : LibraryTableView<SearchLibraryArtistViewModel>
    {
        /// <summary>
        /// Search artist results reuse LibraryArtistsViewSource, the same row source as the library
        /// artists screen, so changes there affect both.
        /// </summary>
        protected override Func<NSTableView, SearchLibraryArtistViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryArtistsViewSource(vm, arg1);
    }
}
