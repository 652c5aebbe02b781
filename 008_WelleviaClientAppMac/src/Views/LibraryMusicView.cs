using AppKit;
using CoreGraphics;
using CoreText;
using Cirrious.FluentLayouts.Mac;
using FFImageLoading.Views;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Enumerations;
using Wellevia.ClientApp.Mac.Renderers;
using Wellevia.ClientApp.Mac.Controls.Tables.Library;
using System;
using Wellevia.ClientApp.ScorePlayer.Mac.Helpers;
using MvvmCross.Binding.BindingContext;
using RoundedBoxViewMac;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    public class LibraryMusicView : LibraryTableView<LibraryMusicViewModel>
    {

        /// <summary>
        /// Sorting is allowed for the library music table, unlike its search counterpart.
        /// </summary>
        protected override bool SortEnabled => true;

        protected override Func<NSTableView, LibraryMusicViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryMusicViewSource(vm, arg1);

        /// <summary>
        /// Only defers to the base bindings; any music-specific binding added here must follow the
        /// base call.
        /// </summary>
        protected override void InitializeBindings()
        {
            base.InitializeBindings();
        }
    }
}
