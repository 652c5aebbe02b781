/*
 * A view controller that shows one print page enlarged, with areas to go to the previous and next
 * page. Bindings connect the page picture and the two navigation commands to a ZoomPageViewModel.
 * The CanGoNext and CanGoPrevious setters store their flag and dim or light the matching arrow.
 * The Cover setter stores the path and reapplies the picture and both arrows. A progress indicator
 * follows the picture's loading state, and removal from the parent resets both flags, dimming both
 * arrows.
 */
using System;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Core;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Extensions;
using MvvmCross.Binding.BindingContext;
using CoreAnimation;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
	/// <summary>
	/// Registers the class under this name for the native runtime.
	/// </summary>
	[Register ("ZoomedPrintPageView")]
	public class ZoomedPrintPageView : BaseViewController
	{
	    /// <summary>
	    /// Passes its own name to the base, naming the interface file to load.
	    /// </summary>
	    public ZoomedPrintPageView() : base(nameof(ZoomedPrintPageView))
	    {
	    }

        /// <summary>
        /// These hold the last values set, so RefreshCover can reapply them.
        /// </summary>
        private string _cover;
        private bool _canGoNext;
        private bool _canGoPrevious;

        public string Cover
        {
            set
            {
                _cover = value;
                RefreshCover();
            }
        }

        public bool CanGoNext
        {
            set
            {
                _canGoNext = value;
                // Next is shown by the up arrow and previous by the down arrow.
                SetArrowColor(arrowUpIcon, _canGoNext);
            }
        }

        public bool CanGoPrevious
        {
            set
            {
                _canGoPrevious = value;
                SetArrowColor(arrowDownIcon, _canGoPrevious);
            }
        }

        /// <summary>
        /// This screen shows no toolbar.
        /// </summary>
        protected override bool IsToolbarVisible => false;

        public override void RemoveFromParentViewController()
        {
            // Both arrows are dimmed before the controller leaves its parent.
            CanGoNext = false;
            CanGoPrevious = false;
            base.RemoveFromParentViewController();
        }

        protected override void InitializeBindings()
		{
            var set = this.CreateBindingSet<ZoomedPrintPageView, ZoomPageViewModel>();
            // The full-size image of the page is loaded from its URI.
            set.Bind(cover).For(v => v.ImagePath).To(x => x.Cover);
            set.Bind(movePreviousCommandView).To(vm => vm.PreviousPageCommand);
            set.Bind(moveNextCommandView).To(vm => vm.NextPageCommand);
            set.Apply();
		}

        protected override void SetElementsAppearance()
        { }

        protected override void InitializeCustomViews()
        {
            // The indicator follows the picture's loading state from here on.
            cover.IsLoadingChanged += Cover_IsLoadingChanged;
        }

        private void Cover_IsLoadingChanged(object sender, EventArgs e)
        {
            // The indicator shows only while the picture is loading.
            loadIndicator.Hidden = !cover.IsLoading;
        }

        /// <summary>
        /// A disabled arrow is drawn at a quarter opacity and an enabled one at full opacity.
        /// </summary>
        private void SetArrowColor(NSImageView arrowIcon, bool enabled)
        {
            switch(enabled)
            {
                case false:
                    arrowIcon.AlphaValue = 0.25f;
                    break;
                case true:
                    arrowIcon.AlphaValue = 1f;
                    break;
            }
        }

        private void RefreshCover()
        {
            // Sets the picture, then redraws both arrows from the stored flags.
            cover.ImagePath = _cover;
            SetArrowColor(arrowUpIcon, _canGoNext);
            SetArrowColor(arrowDownIcon, _canGoPrevious);
        }

        [Outlet]
        NSImageView arrowDownIcon { get; set; }

        [Outlet]
        NSImageView arrowUpIcon { get; set; }

        [Outlet]
        MvxCachedImageView cover { get; set; }

        [Outlet]
        NSProgressIndicator loadIndicator { get; set; }

        [Outlet]
        ViewWithCommand moveNextCommandView { get; set; }

        [Outlet]
        ViewWithCommand movePreviousCommandView { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (arrowDownIcon != null)
            {
                arrowDownIcon.Dispose();
                arrowDownIcon = null;
            }

            if (arrowUpIcon != null)
            {
                arrowUpIcon.Dispose();
                arrowUpIcon = null;
            }

            if (cover != null)
            {
                cover.Dispose();
                cover = null;
            }

            if (loadIndicator != null)
            {
                loadIndicator.Dispose();
                loadIndicator = null;
            }

            if (moveNextCommandView != null)
            {
                moveNextCommandView.Dispose();
                moveNextCommandView = null;
            }

            if (movePreviousCommandView != null)
            {
                movePreviousCommandView.Dispose();
                movePreviousCommandView = null;
            }
        }
    }
}
