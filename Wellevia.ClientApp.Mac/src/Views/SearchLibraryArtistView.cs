using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.WeakSubscription;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    public class SearchLibraryArtistView : LibraryTableView<SearchLibraryArtistViewModel>
    {
        /// <summary>
        /// Search artist results reuse LibraryItemsViewSource, the same row source as the library
        /// artists screen, so changes there affect both.
        /// </summary>
        protected override Func<NSTableView, SearchLibraryArtistViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryItemsViewSource(vm, arg1);
    }
}
