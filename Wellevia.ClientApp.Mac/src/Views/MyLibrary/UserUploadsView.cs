/*
 * Library table variant with sorting on, the toolbar context menu hidden and rows built by
 * UploadsViewHelper. It also leaves room under the table for the floating button and binds that
 * button to the view model's upload command.
 */
using System;
using AppKit;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.User;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    public class UserUploadsView : MyLibraryTableView
    {
        protected override bool SortEnabled => true;
        protected override bool IsToolbarContextMenuVisible => false;
        protected override Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource => UploadsViewHelper.GetItemSetSource;

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();
            // Adds 80 points below the last row so it can scroll clear of the floating button.
            ScrollView.ContentInsets = new NSEdgeInsets(0f, 0, ScrollerBottomInsetAboveFloatingButtons, 0f);
        }

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            // The floating button uploads a new file.
            var set = this.CreateBindingSet<UserUploadsView, UserUploadsViewModel>();
            // The Command property is bound by name, after the base bindings have been applied.
            set.Bind(CommandFloatingButton).For(nameof(ViewWithCommand.Command)).To(vm => vm.UploadFileCommand);
            set.Apply();
        }
    }
}
