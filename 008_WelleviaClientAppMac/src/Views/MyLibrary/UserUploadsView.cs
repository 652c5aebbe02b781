using System;
using AppKit;
using MvvmCross.ViewModels;
using Wellevia.ClientApp.Core.ViewModel;
using Wellevia.ClientApp.Mac.Extensions.Helper;
using Wellevia.ClientApp.Mac.Views.Pdf;

namespace Wellevia.ClientApp.Mac.Views.MyLibrary
{
    /// <summary>
    /// Uploads list with sorting, and extra bottom space so rows are not hidden by the floating
    /// buttons.
    /// </summary>
    public class UserUploadsView : MyLibraryTableView
    {
        protected override bool SortEnabled => true;
        protected override bool IsToolbarContextMenuVisible => false;
        protected override Func<NSTableView, IMvxViewModel, NSTableViewSource> GetTableSource => UploadsViewHelper.GetItemSetSource;

        protected override void InitializeCustomViews()
        {
            base.InitializeCustomViews();
            // Set after base setup so the scroll view outlet is wired and the sort and search
            // controls already exist.
            ScrollView.ContentInsets = new NSEdgeInsets(0f, 0, ScrollerBottomInsetAboveFloatingButtons, 0f);
        }

        protected override void InitializeBindings()
        {
            var vm = DataContext as IMvxViewModel;
            // Every step is skipped when there is no main window controller, when its window is
            // not key, or when no tool pane exists.
            if (WindowManager.Default.TryGetMainWindowController(out var mainWindowController))
            {
                if (mainWindowController.ContentViewController.View.Window.IsKeyWindow && mainWindowController._myLibraryVCEmbedViewController?.ToolPaneViewController != null)
                {
                    // Runs only when the tool pane is not presenting anything, so an open sheet or
                    // popover keeps focus.
                    if (mainWindowController._myLibraryVCEmbedViewController?.ToolPaneViewController?.PresentedViewControllers == null || mainWindowController._myLibraryVCEmbedViewController?.ToolPaneViewController?.PresentedViewControllers?.Length == 0)
                    {
                        mainWindowController._libraryCategoryVCEmbedViewController.View.Window.MakeKeyAndOrderFront(this);
                        // Captured vm is checked inside the callback; a view model of another type
                        // skips the edit-file lookup.
                        InvokeOnMainThread(async () =>
                          {
                              if (vm is LibraryCategoryViewModel libraryCategoryVM)
                              {
                                  await libraryCategoryVM.TryToGetEditFileViewModelIfExisted();
                              }
                          });
                    }
                }
            }
        }
    }
}
