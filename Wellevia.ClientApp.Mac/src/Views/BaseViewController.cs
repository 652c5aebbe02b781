namespace Wellevia.ClientApp.Mac.Views
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AppKit;
    using MvvmCross.Platforms.Mac.Presenters;
    using MvvmCross.Platforms.Mac.Views;
    using MvvmCross.ViewModels;
    using Wellevia.ClientApp.Core.Constants;
    using Wellevia.ClientApp.Core.Models;
    using Wellevia.ClientApp.Core.Utils;
    using Wellevia.ClientApp.Core.ViewModels;
    using Wellevia.ClientApp.Core.ViewModels.Library;
    using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
    using Wellevia.ClientApp.Mac.Views.CustomControls;

    /// <summary>
    /// Base for screens: subclasses fill the Initialize hooks and override the toolbar flags, and
    /// the ribbon is built from RibbonSource.
    /// </summary>
    public abstract class BaseViewController : MvxViewController
    {
        public IList<LinkTextModel> _ribbonSource;
        private RibbonView _ribbonView;

        protected BaseViewController(string nibName) : base(nibName, null)
        {
        }

        /// <summary>
        /// Write-only; every assignment rebuilds the ribbon, and null keeps the current one.
        /// </summary>
        public IList<LinkTextModel> RibbonSource
        {
            set
            {
                _ribbonSource = value;

                SetRibbonText();
            }
        }

        /// <summary>
        /// This is a hack for automatically resizing the ribbon text if all text do not fit into a single row.
        /// The AutosizesCell property does not work. 
        /// </summary>
        public override void ViewWillLayout()
        {
            SqueezeRibbonIntoView();
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // Custom views are created before bindings, because subclass bindings target those
            // views.
            InitializeCustomViews();

            InitializeBindings();

            if (_ribbonView is not null)
            {
                SetRibbonText();
            }
        }

        protected virtual void ConfigWindow()
        {

        }

        /// <summary>
        /// A screen sets up its window and the main window's toolbar as it appears; its window is
        /// the app's main window.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            ConfigWindow();
            if ((View.Window ?? NSApplication.SharedApplication.MainWindow) is MainWindow mainWindow)
            {
                ConfigToolbar(mainWindow);
            }
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            // Handlers are detached only when the window controller is MainWindow, the type
            // ConfigToolbar attaches them on.
            if (View.Window is MainWindow mainWindow)
            {
                this.UnsubscribeToolbarEventHandlers(mainWindow);
            }
        }

        protected virtual void InitializeCustomViews()
        {
        }

        protected virtual void InitializeBindings()
        {
        }

        /// <summary>
        /// Actions are assigned rather than added, so each screen replaces the previous screen's
        /// toolbar handlers.
        /// </summary>
        protected virtual void ConfigToolbar(MainWindow mainWindow)
        {
            mainWindow.BtnContextMenu.Hidden = !IsToolbarContextMenuVisible;
            // The tabs work only on screens that show the toolbar.
            mainWindow.BtnTabDiscover.Enabled = mainWindow.BtnTabYou.Enabled = mainWindow.BtnTabSearch.Enabled = IsToolbarVisible;
            // The window title shows the view model's Title.
            mainWindow.Title = (ViewModel as BaseViewModel)?.Title ?? string.Empty;
            mainWindow.BtnHelp.Hidden = !IsToolbarHelpPossiblyVisible;
            // A screen with help gives the toolbar's Help its command.
            mainWindow.BtnHelp.Command = null;
            mainWindow.BtnEdit.Hidden = !IsToolbarBtnEditVisible;
            mainWindow.BtnDone.Hidden = !IsToolbarBtnDoneVisible;
            // A screen's Done is enabled unless the screen says otherwise (Filters, as a filter is chosen).
            mainWindow.BtnDone.Enabled = true;

            UnsubscribeToolbarEventHandlers(mainWindow);
            mainWindow.BtnContextMenu.Activated += this.ShowContextMenu;
            mainWindow.BtnDone.Activated += this.DoneHandler;
            mainWindow.BtnEdit.Activated += this.EditHandler;
        }

        protected virtual void UnsubscribeToolbarEventHandlers(MainWindow mainWindow)
        {
            mainWindow.BtnContextMenu.Activated -= this.ShowContextMenu;
            mainWindow.BtnDone.Activated -= this.DoneHandler;
            mainWindow.BtnEdit.Activated -= this.EditHandler;
        }

        protected virtual void SetElementsAppearance()
        {
        }

        protected virtual void ShowContextMenu(object sender, EventArgs e)
        {
        }

        protected virtual void DoneHandler(object sender, EventArgs e)
        {
        }

        protected virtual void EditHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The toolbar shows unless a screen hides it; every other toolbar flag defaults to false,
        /// and screens opt in by overriding.
        /// </summary>
        protected virtual bool IsToolbarVisible => true;
        protected virtual bool IsToolbarHelpPossiblyVisible => false;

        protected virtual bool IsToolbarContextMenuVisible => false;
        protected virtual bool IsToolbarBtnEditVisible => false;
        protected virtual bool IsToolbarBtnDoneVisible => false;

        protected RibbonView RibbonView { set => _ribbonView = value; }

        private void SetRibbonText()
        {
            // A null source leaves the existing ribbon in place.
            if (_ribbonSource is null)
            {
                return;
            }

            // With no view yet there is nothing to show the ribbon in.
            if (_ribbonView is null || View is null)
            {
                return;
            }

            // The ribbon's label joins the plain and clickable pieces of the source.
            _ribbonView.Label.Source = _ribbonSource;
            View.NeedsLayout = true;
        }

        private void SqueezeRibbonIntoView()
        {
            // Any exception, such as no ribbon existing yet, is swallowed so layout continues.
            try
            {
                // A throwaway text view measures the cached string at one line; the ribbon's
                // bounds width is set to that width.
                var measuringView = new NSTextView()
                {
                    Alignment = NSTextAlignment.Center,
                    Value = this._ribbonView.Label.StringValue
                };
                this._ribbonView.Bounds = new CoreGraphics.CGRect(this._ribbonView.Bounds.X, this._ribbonView.Bounds.Y, measuringView.FittingSize.Width, this._ribbonView.Bounds.Height);
            }
            catch (Exception)
            {
            }
        }
    }
}
