using System;
using AppKit;
using Cirrious.FluentLayouts.Mac;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Platforms.Mac.Presenters.Attributes;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.Analytics;
using Wellevia.ClientApp.Core.Services;
using Wellevia.ClientApp.Core.Services.Multilogin;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Controls;
using Wellevia.ClientApp.Mac.Controls.Tables.SearchLibrary;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.ScorePlayer.Mac.Helpers;
using Wellevia.Fonts;
using RoundedBoxViewMac;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    /// <summary>
    /// Search results for music reuse the shared library table layout; only the row source differs.
    /// </summary>
    public class SearchLibraryMusicView : LibraryTableView<SearchLibraryMusicViewModel>
    {
        /// <summary>
        /// Called with the table and view model; returns a fresh SearchLibraryMusicViewSource,
        /// which supplies rows for music search results and owns nothing else here.
        /// </summary>
        protected override Func<NSTableView, SearchLibraryMusicViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new SearchLibraryMusicViewSource(vm, arg1);
    }
}
