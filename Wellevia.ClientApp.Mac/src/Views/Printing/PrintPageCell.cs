/*
 * Draws one page tile of the print screen: the page picture, page number, selection tick and
 * placeholder, a hidden-page icon, a remaining print time box, a zoom target and a loading
 * skeleton. Each constructor runs Initialize, which binds the outlets to a PrintPageItemModel and
 * then styles them. The parameterless constructor loads the cell's interface file first so the
 * outlets exist. Styling runs again in AwakeFromNib and does nothing while any of five outlets is
 * still unset, so the call that comes after the outlets are connected is the one that applies it.
 */
using System;
using System.Drawing;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Converters;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.TableSources;
using Wellevia.ClientApp.Mac.TableSources.Cells.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.Skeletons;
using CoreAnimation;
using MvvmCross.Binding;
using Wellevia.ClientApp.Core.Infrastructure;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// Registers the class under this name for the native runtime and the interface file.
    /// </summary>
    [Register("PrintPageCell")]
    public class PrintPageCell : BaseCollectionView
    {
        #region Constructors

        public PrintPageCell()
        {
            // Made in code, the cell loads the interface file named after it, which connects its
            // outlets.
            NSBundle.MainBundle.LoadNibNamed(nameof(PrintPageCell), this, out _);
            // Runs after the interface file has loaded, so the bindings and styling can reach the
            // outlets.
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public PrintPageCell(NSCoder coder) : base(coder)
        {
            // Here the outlets may not be connected yet, and ApplyStyleToViews then returns early
            // until AwakeFromNib.
            Initialize();
        }

        // Call to load from the XIB/NIB file
        protected internal PrintPageCell(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Write-only. Null shows as an empty label, and the container is hidden for null, empty or
        /// whitespace, so " " sets the label but hides the box.
        /// </summary>
        public string RemainedTimeString
        {
            set
            {
                remainedPrintTimeLabel.StringValue = value ?? "";
                remainedPrintTimeContainer.Hidden = string.IsNullOrWhiteSpace(value);
            }
        }

        /// <summary>
        /// The image path is passed on only when the cover outlet is connected; otherwise the value
        /// is dropped.
        /// </summary>
        public string Cover
        {
            set
            {
                if (cover != null)
                {
                    cover.ImagePath = value;
                }
            }
        }

     
        #endregion

        #region Private Methods


        /// <summary>
        /// The bindings target PrintPageItemModel properties and take values once the cell's data
        /// context holds such a model.
        /// </summary>
        private void Initialize()
        {
            var set = this.CreateBindingSet<PrintPageCell, PrintPageItemModel>();

            // Only the label is hidden when RemainedPrintTime is null or empty; the container's
            // visibility is set through RemainedTimeString.
            set.Bind(remainedPrintTimeLabel).For(v => v.Hidden)
                .ToExpression(x => string.IsNullOrEmpty(x.RemainedPrintTime));
            set.Bind(cover).For(v => v.ImagePath).To(vm => vm.Cover);
            set.Bind(pageNumberLabel).For(v => v.StringValue).To(vm => vm.NumberText);
            // With the inverting converter, the selection placeholder and the tick show only while
            // IsSelected is true.
            set.Bind(pageSelectedPlaceHolder).For(v => v.Hidden).To(vm => vm.IsSelected).WithConversion(new BoolInvertionConverter());
            set.Bind(tickIcon).For(v => v.Hidden).To(vm => vm.IsSelected).WithConversion(new BoolInvertionConverter());
            set.Bind(clickCommandView).To(vm => vm.ClickCommand);
            set.Bind(magnifierCommandView).To(vm => vm.ZoomPageCommand);
            // The hidden-page icon shows while the model's Hidden flag is true.
            set.Bind(invisibleIcon).For(v => v.Hidden).To(vm => vm.Hidden).WithConversion(new BoolInvertionConverter());
            // The skeleton is visible only while IsSkeleton is true.
            set.Bind(skeletonView).For(v => v.Hidden).To(x => x.IsSkeleton).WithConversion(new BoolInvertionConverter());
            set.Apply();

            // Styling runs after the bindings are applied.
            ApplyStyleToViews();
        }


        private void OnPreviewClicked()
        {
        }

        /// <summary>
        /// The tile's own page picture goes away when another view takes its place.
        /// </summary>
        public void ViewWillDisappear()
        {
            // Goes through the Cover setter, so nothing happens when the cover outlet is not
            // connected.
            Cover = null;
        }

        #endregion

        #region Styling

        /// <summary>
        /// The outlets are connected by now, so styling that was skipped at construction applies
        /// here.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            ApplyStyleToViews();
        }

        public void ApplyStyleToViews()
        {
            // If any one of these five outlets is missing, no styling is applied at all.
            if (cover == null || pageNumberLabel == null || remainedPrintTimeLabel == null
                || remainedPrintTimeContainer == null || pageSelectedPlaceHolder == null)
            {
                return;
            }

            // Sets Border
            cover.Layer.BorderColor = Colors.DisabledColor.CGColor;
            cover.Layer.BorderWidth = 1;

            // Set Font & Color
            var fontSize = 12;
            pageNumberLabel.Font = NSFont.FromFontName("Calibre-Regular", fontSize);
            remainedPrintTimeLabel.Font = NSFont.FromFontName("Calibre-Regular", fontSize);

            remainedPrintTimeContainer.Layer.BorderColor = Colors.DisabledColor.CGColor;
            remainedPrintTimeContainer.Layer.BorderWidth = 1;
            // A 4-point corner radius on the time box; its layer also takes the progress popup
            // background colour.
            remainedPrintTimeContainer.Layer.CornerRadius =4;
            remainedPrintTimeContainer.Layer.BackgroundColor = Colors.ProgressPopupBackground.CGColor;

            // Fills the selection placeholder box, which shows only while the page is selected.
            pageSelectedPlaceHolder.FillColor = Colors.Botticelli;
        }

        #endregion

        #region Outlets

        [Outlet]
        ViewWithCommand clickCommandView { get; set; }

        [Outlet]
        MvxCachedImageView cover { get; set; }

        [Outlet]
        NSImageView invisibleIcon { get; set; }

        [Outlet]
        ViewWithCommand magnifierCommandView { get; set; }

        [Outlet]
        NSBox magnifierIconContainer { get; set; }

        [Outlet]
        NSTextField pageNumberLabel { get; set; }

        [Outlet]
        NSBox pageSelectedPlaceHolder { get; set; }

        [Outlet]
        NSStackView remainedPrintTimeContainer { get; set; }

        [Outlet]
        NSTextField remainedPrintTimeLabel { get; set; }

        [Outlet]
        NSBox skeletonView { get; set; }

        [Outlet]
        NSImageView tickIcon { get; set; }

        #endregion

        #region Special Methods

        /// <summary>
        /// Disposes each connected outlet and clears its reference, leaving null outlets alone.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (clickCommandView != null)
            {
                clickCommandView.Dispose();
                clickCommandView = null;
            }

            if (cover != null)
            {
                cover.Dispose();
                cover = null;
            }

            if (invisibleIcon != null)
            {
                invisibleIcon.Dispose();
                invisibleIcon = null;
            }

            if (magnifierCommandView != null)
            {
                magnifierCommandView.Dispose();
                magnifierCommandView = null;
            }

            if (magnifierIconContainer != null)
            {
                magnifierIconContainer.Dispose();
                magnifierIconContainer = null;
            }

            if (pageNumberLabel != null)
            {
                pageNumberLabel.Dispose();
                pageNumberLabel = null;
            }

            if (pageSelectedPlaceHolder != null)
            {
                pageSelectedPlaceHolder.Dispose();
                pageSelectedPlaceHolder = null;
            }

            if (remainedPrintTimeContainer != null)
            {
                remainedPrintTimeContainer.Dispose();
                remainedPrintTimeContainer = null;
            }

            if (remainedPrintTimeLabel != null)
            {
                remainedPrintTimeLabel.Dispose();
                remainedPrintTimeLabel = null;
            }

            if (skeletonView != null)
            {
                skeletonView.Dispose();
                skeletonView = null;
            }

            if (tickIcon != null)
            {
                tickIcon.Dispose();
                tickIcon = null;
            }
        }

        #endregion
    }
}
