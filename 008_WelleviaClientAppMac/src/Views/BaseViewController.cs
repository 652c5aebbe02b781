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
    using Wellevia.ClientApp.Core.Interfaces.Services;
    using Wellevia.ClientApp.Core.Models;
    using Wellevia.ClientApp.Core.Utils;
    using Wellevia.ClientApp.Core.ViewModels;
    using Wellevia.ClientApp.Core.ViewModels.Library;
    using Wellevia.ClientApp.Mac.UIKitLikeExtensions;
    using Wellevia.ClientApp.Mac.Views.CustomControls;
    using Wellevia.ClientApp.Mac.Views.Factory;
    using Wellevia.ClientApp.Services;

    /// <summary>
    /// Base for screens: subclasses fill the Initialize hooks and override the toolbar flags, and
    /// the ribbon is built from RibbonSource.
    /// </summary>
    public abstract class BaseViewController : MvxViewController
    {
        public IList<LinkTextModel> _ribbonSource;
        private RibbonView tc;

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

            // The delegate writes titles back into _ribbonSource without rebuilding; the rebuild
            // happens in SetRibbonText.
            if (tc is not null)
            {
                tc.InsertTitleDelegate = t => _ribbonSource = t;

                SetRibbonText();
            }
        }

        protected virtual void ConfigWindow()
        {

        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();

            // Handlers are detached only when the window controller is MainWindow, the type
            // ConfigToolbar attaches them on.
            if (View.Window?.WindowController is MainWindow mainWindow)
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
            var toolbar = mainWindow.ToolbarController;
            toolbar.ContextMenuVisibility = IsToolbarContextMenuVisible;
            // While a library playlist is searching, the header shows the search filter name;
            // otherwise the view model's Name.
            toolbar.HeaderText = ViewModel is LibraryPlaylistViewModel vm && vm.IsSearching
                ? ((ViewModel as LibraryPlaylistViewModel).Track.SearchFilterName)
                : (ViewModel as BaseViewModel)?.Name;
            toolbar.HelpPossiblyVisible = IsToolbarHelpPossiblyVisible;
            toolbar.HelpVisibility = ViewModel is LibraryPlaylistViewModel vm2 && vm2.IsSearching;
            toolbar.BtnEditVisibility = IsToolbarBtnEditVisible;
            toolbar.BtnDoneVisibility = IsToolbarBtnDoneVisible;
            if (ViewModel is LibraryPlaylistViewModel vm3 && vm3.IsSearching)
            {
                toolbar.HintText = "welleVia library";
            }
            toolbar.Visibility = IsToolbarVisible;

            toolbar.ContextMenuVisibility = IsToolbarContextMenuVisible;

            mainWindow.ToolbarController.ShowMenuAction = this.ShowContextMenu;
            mainWindow.ToolbarController.DoneAction = this.DoneHandler;
            mainWindow.ToolbarController.EditAction = this.EditHandler;
        }

        protected virtual void UnsubscribeToolbarEventHandlers(MainWindow mainWindow)
        {
            mainWindow.ToolbarController.ShowMenuAction -= this.ShowContextMenu;
            mainWindow.ToolbarController.DoneAction -= this.DoneHandler;
            mainWindow.ToolbarController.EditAction -= this.EditHandler;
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
        /// Every toolbar flag defaults to false; screens opt in by overriding.
        /// </summary>
        protected virtual bool IsToolbarVisible => false;
        protected virtual bool IsToolbarHelpPossiblyVisible => false;

        protected virtual bool IsToolbarContextMenuVisible => false;
        protected virtual bool IsToolbarBtnEditVisible => false;
        protected virtual bool IsToolbarBtnDoneVisible => false;

        protected RibbonView RibbonView { set => tc = value; }

        private void SetRibbonText()
        {
            // A null source leaves the existing ribbon in place.
            if (_ribbonSource is null)
            {
                return;
            }

            if (tc is not null)
            {
                // The old ribbon is removed before a new one is built, so only one stays attached.
                tc.RemoveFromSuperview();
            }

            // With no subviews yet the method returns, and the old ribbon has already been removed
            // by this point.
            if (View is null || View?.Subviews.Any() == false)
            {
                return;
            }

            //accomodate text with arrow icons as well
            var ribbonText = new RichTextRibbonView
            {
                AutosizesCell = false,
                UsesSingleLineMode = true,
                Alignment = NSTextAlignment.Center,
                Height = 30,
                TranslatesAutoresizingMaskIntoConstraints = false,
            };

            // init font for ribbon
            ribbonText.Initialize(ref ribbonText);

            ribbonText.PreferredMaxLayoutWidth = 300;

            if (View is not null)
            {
                if (View.Subviews.Contains(ribbonText))
                {
                    ribbonText.RemoveFromSuperview();
                }
            }

            // The ribbon goes into the window's content view while constraints go on View, so View
            // must already be in a window.
            View.Window.ContentView.AddSubview(ribbonText);

            virtualViewLayout(View, ribbonText);

            View.AddConstraint(NSLayoutConstraint.Create(ribbonText, NSLayoutAttribute.Top, NSLayoutRelation.Equal, View.Window.ContentView, NSLayoutAttribute.Bottom, 1f, 0));

            ribbonText.UpdateRibbonText();

            ribbonText.UserInterfaceLayoutDirection = View.UserInterfaceLayoutDirection;
            ribbonText.Delegate = new RibbonViewDelegate();
            // Size changes mark View for layout, which runs ViewWillLayout and the squeeze.
            ribbonText.NotifySizeChanged += (_, _) => View.NeedsLayout = true;
            ribbonText.TopAnchor.ConstraintEqualTo(View.TopAnchor).Active = true;

            this.tc = ribbonText;

            // ViewWillLayout doesn't always get triggered when we need to squeeze the ribbon text to make it display in a single row.
            // So we are also forcing it in strategic locations to build that extra 'always responsive' behavior.
            static void virtualViewLayout(NSView v, RichTextRibbonView r)
            {
                v.AddConstraint(NSLayoutConstraint.Create(r, NSLayoutAttribute.Left, NSLayoutRelation.Equal, v, NSLayoutAttribute.Left, 1f, 0));
                v.AddConstraint(NSLayoutConstraint.Create(r, NSLayoutAttribute.Right, NSLayoutRelation.Equal, v, NSLayoutAttribute.Right, 1f, 0));

                r.InvalidateIntrinsicContentSize();
            }
        }

        private void SqueezeRibbonIntoView()
        {
            // Any exception, such as no ribbon existing yet, is swallowed so layout continues.
            try
            {
                // A throwaway text view measures the cached string at one line; the ribbon's
                // bounds width is set to that width.
                var c = new NSTextView()
                {
                    Alignment = NSTextAlignment.Center,
                    Value = Helpers.Core._lastCachedString
                };
                this.tc.Bounds = new CoreGraphics.CGRect(this.tc.Bounds.X, this.tc.Bounds.Y, c.SizeWidthForNumberOfLines(1), this.tc.Bounds.Height);
            }
            catch (Exception)
            {
            }
        }
    }
}
