/*
 * Hosts the print flow in a tab view. It shows one child screen, chosen from whichever print
 * window the main print view model has set, and chooses again on every property change of the view
 * model, on the main thread. Each switch builds a new child view controller, drives its appear and
 * disappear calls by hand and drops the old tab. While the screen is visible, its window and that
 * window's parent are kept out of screen capture.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    [Foundation.Register(nameof(MainPrintView))]
    public class MainPrintView : BaseViewController
    {
        public MainPrintView() : base(nameof(MainPrintView))
        {
        }

        public PrintWindowOption Option { set; private get; }
        protected override bool IsToolbarVisible => false;

        protected Wellevia.ClientApp.Core.ViewModels.Printing.MainPrintViewModel TypedViewModel =>
            ViewModel as Wellevia.ClientApp.Core.ViewModels.Printing.MainPrintViewModel;

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            // Screen capture of this window and its parent is blocked while the print screen is
            // shown.
            SetScreenshotSharing(NSWindowSharingType.None);
        }

        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
            // Capture is allowed again, read-only, once the screen has gone.
            SetScreenshotSharing(NSWindowSharingType.ReadOnly);
        }

        protected override void InitializeBindings()
        {
            base.InitializeBindings();

            // The view model must be a MainPrintViewModel here, because the direct cast throws
            // otherwise, unlike TypedViewModel, which gives null.
            back.Command = ((MainPrintViewModel) ViewModel).BackCommand;
            cancel.Command = ((MainPrintViewModel) ViewModel).CancelCommand;

            // The window the view model is on shows in the tab view, again on each change.
            TypedViewModel.PropertyChanged += (sender, args) => InvokeOnMainThread(ShowPrintWindow);
            ShowPrintWindow();
        }

        /// <summary>
        /// Shows the view of the print window that is set (the zoomed page over the page selector,
        /// the page selector over the instrument, the instrument over the edition) in the tab view.
        /// </summary>
        private void ShowPrintWindow()
        {
            var viewModel = TypedViewModel;
            // Takes the first window that is set, in priority order; the casts let the ?? chain
            // join the different view model types. For example, with no zoomed page but both a
            // page selector and an instrument set, the page selector shows.
            var window = (MvvmCross.ViewModels.IMvxViewModel) viewModel?.ZoomPageWindow ?? viewModel?.PageSelectorWindow
                ?? (MvvmCross.ViewModels.IMvxViewModel) viewModel?.InstrumentPrintWindow ?? viewModel?.EditionPrintWindow;
            var shown = tabView.Selected?.ViewController as BaseViewController;
            // Every property change comes here, so a window that is already shown is kept rather
            // than rebuilt.
            if (window == null || shown?.ViewModel == window)
                return;

            // Any other window, that is the edition's, gets the work title print view.
            BaseViewController view = window is ZoomPageViewModel ? new ZoomedPrintPageView()
                : window is PageSelectorViewModel ? new PageSelectorPrintView()
                : window is InstrumentPrintViewModel ? new InstrumentPrintView()
                : (BaseViewController) new WorktitlePrintView();
            view.ViewModel = window;
            var shownItem = tabView.Selected;
            var item = new NSTabViewItem { ViewController = view };
            // The tab view makes no lifecycle calls here, so the new view is loaded first and both
            // views get their will-calls before the switch.
            view.LoadViewIfNeeded();
            shown?.ViewWillDisappear();
            view.ViewWillAppear();
            tabView.Add(item);
            tabView.Select(item);
            // The old tab goes only after the new one is selected, and its view hears it has
            // disappeared before the new view's did-appear.
            if (shownItem != null)
            {
                tabView.Remove(shownItem);
                shown?.ViewDidDisappear();
            }
            view.ViewDidAppear();
        }

        protected override void SetElementsAppearance()
        {
            base.SetElementsAppearance();
            this.titleLabel.Cell.BackgroundStyle = NSBackgroundStyle.Dark;
            this.backLabel.Cell.BackgroundStyle = NSBackgroundStyle.Dark;
            this.cancelLabel.Cell.BackgroundStyle = NSBackgroundStyle.Dark;
        }

        protected override void InitializeCustomViews()
        {
        }

        /// <summary>
        /// White 20-point right-aligned text, wrapping by character over at most two lines.
        /// </summary>
        private void SetStyleForNavigationTabLabels(NSTextField label, string text)
        {
            label.TextColor = Colors.WhiteColor;
            label.Font = NSFont.SystemFontOfSize(20);
            label.Alignment = NSTextAlignment.Right;
            label.Cell.LineBreakMode = NSLineBreakMode.CharWrapping;
            label.Cell.Wraps = true;
            label.MaximumNumberOfLines = 2;
            label.StringValue = text;
        }

        [SuppressMessage("ReSharper", "RedundantExplicitArrayCreation")]
        private void SetScreenshotSharing(NSWindowSharingType type)
        {
            // The view's window; once the screen has left, its window is the main window it was shown in.
            var window = View.Window ?? NSApplication.SharedApplication.MainWindow;
            window.SharingType = type;

            // The parent window, if any, gets the same sharing type; the assignments in Select run
            // only because ToArray enumerates the query.
            NSApplication.SharedApplication.Windows
                .Where(w => new NSWindow[] {window, window.ParentWindow}.Contains(w))
                .Select(w =>
                {
                    w.SharingType = type;
                    return 0;
                })
                .ToArray();
        }

        [Foundation.Outlet]
        private ViewWithCommand back { get; set; }

        [Foundation.Outlet]
        private NSTextField backLabel { get; set; }

        [Foundation.Outlet]
        private ViewWithCommand cancel { get; set; }

        [Foundation.Outlet]
        private NSTextField cancelLabel { get; set; }

        [Foundation.Outlet]
        private NSTabView tabView { get; set; }

        [Foundation.Outlet]
        private NSTextField titleLabel { get; set; }
    }
}
