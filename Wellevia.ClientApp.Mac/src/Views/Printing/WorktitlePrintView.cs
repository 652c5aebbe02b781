/*
 * Shows the print screen for a work: its title, artist, cover, price and remaining print time,
 * plus a table with one row per part, all bound to a WorktitlePrintViewModel.
 * InitializeCustomViews builds a RoundedButton over the viewButton placeholder and styles the
 * cover. InitializeBindings binds that button's label along with the other controls. Binding _btn
 * depends on InitializeCustomViews having created it before InitializeBindings runs.
 * ReleaseDesignerOutlets disposes only that button.
 */
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    [Register("WorktitlePrintView")]
    public class WorktitlePrintView : BaseViewController
    {
        public WorktitlePrintView() : base(nameof(WorktitlePrintView))
        {
        }

        #region Private Fields
        /// <summary>
        /// Created in InitializeCustomViews from viewButton and given the same message; it stays
        /// null until then.
        /// </summary>
        Wellevia.ClientApp.Mac.Views.CustomControls.RoundedButton _btn;
        #endregion

        #region Outlets

        [Outlet]
        NSStackView viewPriceGroupContainer { get; set; }

        [Outlet]
        NSStackView viewTimeWindowContainer { get; set; }

        [Outlet]
        NSTextField editionIncludesLabel { get; set; }

        [Outlet]
        NSTextField printIndividualPartsLabel { get; set; }

        [Outlet]
        MvxCachedImageView imgCover { get; set; }

        [Outlet]
        NSImageView imgCoverFrame { get; set; }

        [Outlet]
        NSTableView layersTableView { get; set; }

        [Outlet]
        WelleviaTextField lblArtist { get; set; }

        [Outlet]
        WelleviaTextField lblExpiresIn { get; set; }

        [Outlet]
        WelleviaTextField lblPrice { get; set; }

        [Outlet]
        WelleviaTextField lblPrintFor { get; set; }

        [Outlet]
        WelleviaTextField lblPrintPeriod { get; set; }

        [Outlet]
        WelleviaTextField lblTime { get; set; }

        [Outlet]
        WelleviaTextField lblTitle { get; set; }

        [Outlet]
        NSLayoutConstraint tableViewHeightConstraint { get; set; }

        [Outlet]
        ViewWithCommand viewButton { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Fixed at true for this view, whatever the view model's state.
        /// </summary>
        protected override bool IsToolbarVisible
        {
            get
            {
                return true;
            }
        }

        protected WorktitlePrintViewModel TypedViewModel
        {
            // The as cast yields null instead of throwing when the view model is of another type.
            get { return ViewModel as WorktitlePrintViewModel; }
        }

        #endregion

        #region Overridden Methods

        protected override void SetElementsAppearance ()
        {
            // The base appearance is applied first, then both headings are set to black over it.
            base.SetElementsAppearance ();
            printIndividualPartsLabel.TextColor = NSColor.Black;
            editionIncludesLabel.TextColor = NSColor.Black;
        }

        protected override void InitializeBindings ()
        {
            base.InitializeBindings();

            // The edition's parts, one row each; a row opens its part's print window.
            var parts = new PrintItemTableSource<InstrumentViewModel, PrintInstrumentCell> { TableView = layersTableView, Owner = this };
            // The source is set on the table before the binding set is applied, so Parts fill a
            // table that already has its source.
            layersTableView.Source = parts;
            var set = this.CreateBindingSet<WorktitlePrintView, WorktitlePrintViewModel>();
            set.Bind(parts).For(v => v.ItemsSource).To(vm => vm.Parts);
            // The button reads Print All; the price shows until every part is paid.
            set.Bind(_btn).For(v => v.StringValue).To(vm => vm.OkButtonLabel);
            set.Bind(lblPrice).For(v => v.StringValue).To(vm => vm.Price);
            // The price text stays bound while hidden, so it is current if IsPaid turns false
            // again.
            set.Bind(viewPriceGroupContainer).For(v => v.Hidden).To(vm => vm.IsPaid);
            // The work's title, artist and cover, 'Print for ...', the time left on its print and the
            // hint that a part prints from its row.
            set.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.Title);
            set.Bind(lblArtist).For(v => v.StringValue).To(vm => vm.Artist);
            // The cover loads through the cached image view's ImagePath from the Cover value.
            set.Bind(imgCover).For(v => v.ImagePath).To(vm => vm.Cover);
            set.Bind(lblPrintFor).For(v => v.StringValue).To(vm => vm.PrintForLabel);
            set.Bind(lblTime).For(v => v.StringValue).To(vm => vm.RemainedPrintTimeLabel);
            set.Bind(printIndividualPartsLabel).For(v => v.StringValue).To(vm => vm.PrintHintNavigateLabel);
            // Apply activates every binding declared above in one step.
            set.Apply();
        }

        protected override void InitializeCustomViews ()
        {
            // The print button fills its place in the layout and sends what its place sends.
            _btn = new RoundedButton(viewButton) { Message = WorktitlePrintViewModel.OpenPrintMessage };
            // Fills the new button's layer with dark blue grey.
            _btn.Layer.BackgroundColor = Colors.DarkBlueGrey.CGColor;
            // The headings of the print period and of the parts the full edition holds.
            lblPrintPeriod.StringValue = AppResource.PrintPeriod;
            editionIncludesLabel.StringValue = AppResource.Print_FullEditionIncludes;

            // Required as after dragging the stack, and then dragging the scrollview with content
            // makes unrestrainable increase in size of stack.
            viewPriceGroupContainer.TranslatesAutoresizingMaskIntoConstraints = false;
            viewTimeWindowContainer.TranslatesAutoresizingMaskIntoConstraints = false;

            // The cover clips to square corners on a grey backing, which shows wherever the image
            // leaves space.
            imgCover.Layer.BackgroundColor = Colors.GrayBackground.CGColor;
            imgCover.Layer.MasksToBounds = true;
            imgCover.Layer.CornerRadius = 0;

            // The frame behind the cover gets the same grey and a one-point Wellevia red border
            // drawn by its layer.
            imgCoverFrame.Layer.BackgroundColor = Colors.GrayBackground.CGColor;
            imgCoverFrame.Layer.BorderColor = Colors.WelleviaRed.CGColor;
            imgCoverFrame.Layer.MasksToBounds = true;
            imgCoverFrame.Layer.CornerRadius = 0;
            imgCoverFrame.Layer.BorderWidth = 1;
            imgCoverFrame.Layer.BorderColor = Colors.WelleviaRed.CGColor;
            // The placeholder carries the same message as the button built on it.
            viewButton.Message = WorktitlePrintViewModel.OpenPrintMessage;
        }

        #endregion

        #region Private and Protected Methods

        private void ReleaseDesignerOutlets()
        {
            // Only the created button is disposed here; the outlets are left alone.
            if (_btn != null)
                _btn.Dispose();
        }

        #endregion
    }
}
