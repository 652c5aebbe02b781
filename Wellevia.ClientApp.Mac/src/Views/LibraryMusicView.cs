/*
 * Shows the library's music as a sortable table whose rows come from LibraryItemsViewSource.
 */
using AppKit;
using CoreGraphics;
using Cirrious.FluentLayouts.Mac;
using Wellevia.ClientApp.Core.ViewModels.Library;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Enumerations;
using System;
using MvvmCross.Binding.BindingContext;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views
{
    public class LibraryMusicView : LibraryTableView<LibraryMusicViewModel>
    {

        protected override bool SortEnabled => true;

        protected override Func<NSTableView, LibraryMusicViewModel, NSTableViewSource> GetTableSource =>
            (arg1, vm) => new LibraryItemsViewSource(vm, arg1);

        /// <summary>
        /// This override only calls the base, so it adds no bindings beyond those of the base table
        /// view. Any binding added here would go after that call.
        /// </summary>
        protected override void InitializeBindings()
        {
            base.InitializeBindings();
        }
    }
}
