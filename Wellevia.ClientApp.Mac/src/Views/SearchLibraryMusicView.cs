using System;
using AppKit;
using Cirrious.FluentLayouts.Mac;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Mac.Enumerations;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Search results for music reuse the shared library table layout; only the row source differs.
    /// </summary>
    public class SearchLibraryMusicView : LibraryTableView<SearchLibraryMusicViewModel>
    {
        /// <summary>
        /// Called with the table and view model; returns a fresh LibraryItemsViewSource,
        /// which supplies rows for music search results and owns nothing else here.
        /// </summary>
        protected override Func<NSTableView, SearchLibraryMusicViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryItemsViewSource(vm, arg1);
    }
}
