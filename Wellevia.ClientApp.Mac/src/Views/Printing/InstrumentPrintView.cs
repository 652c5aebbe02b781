using System.Diagnostics.CodeAnalysis;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Core.ViewModels.Printing;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls;
using Wellevia.ClientApp.Mac.Views.Printing;
using ObjCRuntime;

namespace Wellevia.ClientApp.Mac.Views.Printing
{
    /// <summary>
    /// The Objective-C runtime registers this controller under its own class name, so the
    /// storyboard or XIB can refer to it by that name.
    /// </summary>
    [Register(nameof(InstrumentPrintView))]
    public class InstrumentPrintView : BaseViewController
    {
        public InstrumentPrintView() : base(nameof(InstrumentPrintView))
        {
        }

        private RoundedButton _callPrintApiButton;

        protected override bool IsToolbarVisible => false;

        /// <summary>
        /// This is null when the bound view model is a different type, so callers must handle a
        /// null result.
        /// </summary>
        protected Wellevia.ClientApp.Core.ViewModels.Printing.InstrumentPrintViewModel TypedViewModel =>
            ViewModel as Wellevia.ClientApp.Core.ViewModels.Printing.InstrumentPrintViewModel;

        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        protected override void InitializeBindings()
        {
            base.InitializeBindings();
            // The print button runs the view model's print command with no parameter.
            _callPrintApiButton.Callback = _ =>
            {
                TypedViewModel?.PrintCommand.Execute(null);
            };
            // The page selection opens the page selector of the instrument.
            viewPageSelection.Command = TypedViewModel?.NavigateToPageSelectCommand;
            // Select all selects or clears all the print layers, as on the page selector; its mark
            // shows while all are selected, read again at each change of the layers.
            var layers = TypedViewModel?.Layers;
            viewCommandSelectAll.Command = layers?.ClickSelectAllLayersSection;
            boxCheckMarkSelectAll.Hidden = !(layers?.AreAllLayersSelected ?? false);
            if (layers != null)
                layers.PropertyChanged += (sender, args) => boxCheckMarkSelectAll.Hidden = !layers.AreAllLayersSelected;
            // The part's layers, one row each; a row's click selects its layer.
            var rows = new PrintItemTableSource<PrintLayerItemModel, PrintLayerCell> { TableView = tbl, Owner = this };
            tbl.Source = rows;
            // The header shows the work's title and opens the edition's print page.
            worktitleLabel.StringValue = TypedViewModel?.Title ?? string.Empty;
            worktitleContainer.Command = TypedViewModel?.NavigateToEditionCommand;
            // The part's title and cover, the time left on its print, its price until it is paid,
            // and the print button's label.
            var set = this.CreateBindingSet<InstrumentPrintView, InstrumentPrintViewModel>();
            set.Bind(rows).For(v => v.ItemsSource).To(vm => vm.Layers.Items);
            set.Bind(lblTitle).For(v => v.StringValue).To(vm => vm.InstrumentTitle);
            set.Bind(imgCover).For(v => v.ImagePath).To(vm => vm.Cover);
            set.Bind(lblTime).For(v => v.StringValue).To(vm => vm.RemainedPrintTimeLabel);
            set.Bind(lblPrintFor).For(v => v.StringValue).To(vm => vm.PrintForLabel);
            set.Bind(lblPrice).For(v => v.StringValue).To(vm => vm.Price);
            set.Bind(viewPriceGroupContainer).For(v => v.Hidden).To(vm => vm.IsPaid);
            set.Bind(_callPrintApiButton).For(v => v.StringValue).To(vm => vm.OkButtonLabel);
            // The hint under the header: the edition's page, where the full edition prints.
            set.Bind(navigateHintLabel).For(v => v.StringValue).To(vm => vm.PrintHintNavigateLabel);
            set.Apply();
        }

        protected override void SetElementsAppearance()
        {
            // The parent layer's background is set before this view is made layer-backed and
            // before the base styling runs.
            SetParentLayerBackroundColor();
            View.WantsLayer = true;

            base.SetElementsAppearance();
            SetBodyLabel(lblTime);
            // A dark background style lets the cell draw its text for a dark backdrop.
            layersLabel.Cell.BackgroundStyle = NSBackgroundStyle.Dark;
            lblPrintPeriod.TextColor = NSColor.White;
            lblPrintPeriod.Cell.BackgroundStyle = lblPrintPeriod.Cell.BackgroundStyle = NSBackgroundStyle.Dark;
            lblExpiresIn.TextColor = NSColor.White;
            lblExpiresIn.Alignment = NSTextAlignment.Center;
            lblExpiresIn.SizeToFit();
            // The expiry text is centred and may wrap onto several lines instead of being clipped.
            lblExpiresIn.Cell.Wraps = true;

            worktitleLabel.Font = NSFont.SystemFontOfSize(15);
            worktitleLabel.TextColor = Colors.AccentColor;
            lblSelectAll.Font = NSFont.SystemFontOfSize(15);
            lblSelectAll.TextColor = Colors.DarkBlue;
            // A custom box type is needed for the fill, border and corner settings below to take
            // effect.
            boxCheckMarkSelectAll.BoxType = NSBoxType.Custom;
            boxCheckMarkSelectAll.FillColor = Colors.Background;
            boxCheckMarkSelectAll.BorderWidth = 2;
            boxCheckMarkSelectAll.BorderColor = Colors.AccentColor;
            boxCheckMarkSelectAll.CornerRadius = 5;
            boxCheckMarkSelectAll.Hidden = false;
            goToWorktitleIcon.Image = NSImage.ImageNamed(ButtonIcons.Arrow);
            // The two cast lines below assume each backing layer is a CAShapeLayer, and the cast
            // throws if it is not. Each path is built from the current bounds, so it is not
            // recomputed if the view is resized later.
            layersIcon.Image = NSImage.ImageNamed("layers-4");
            ((CAShapeLayer) boxCheckMarkSelectAll.Layer).Path =
                BezierPathForSelectAllBox(boxCheckMarkSelectAll.Bounds).CGPath;
            ((CAShapeLayer) imgCoverFrame.Layer).Path = BezierPathForSelectAllBox(imgCoverFrame.Bounds).CGPath;


            // Long work titles break between characters and are limited to two lines.
            worktitleLabel.LineBreakMode = NSLineBreakMode.CharWrapping;
            worktitleLabel.MaximumNumberOfLines = 2;

            // This requests a layout pass so the font, wrapping and line-limit changes are
            // measured.
            View.NeedsLayout = true;
        }

        protected override void InitializeCustomViews()
        {
            // The print button fills its place in the layout.
            _callPrintApiButton = new RoundedButton(viewButton);
            // The headings of the print period and the layers, select all and the page selection.
            lblPrintPeriod.StringValue = AppResource.PrintPeriod;
            layersLabel.StringValue = AppResource.PrintLayers;
            lblSelectAll.StringValue = AppResource.SelectAll;
            pageSelectorLabel.StringValue = AppResource.ViewPageSelection;
        }

        /// <summary>The view this screen sits in gets the dark print background.</summary>
        private void SetParentLayerBackroundColor()
        {
            var parent = View.Superview;
            if (parent == null)
                return;
            parent.WantsLayer = true;
            parent.Layer.BackgroundColor = Colors.DarkBlueGrey.CGColor;
        }

        /// <summary>Body text: white on the dark background, wrapping instead of being clipped.</summary>
        private void SetBodyLabel(NSTextField label)
        {
            label.TextColor = NSColor.White;
            label.Cell.BackgroundStyle = NSBackgroundStyle.Dark;
            label.Cell.Wraps = true;
        }

        /// <summary>The rounded outline of the select-all box (corner radius 5, as the box).</summary>
        private static NSBezierPath BezierPathForSelectAllBox(CGRect bounds)
        {
            return NSBezierPath.FromRoundedRect(bounds, 5, 5);
        }

        [Outlet]
        private NSBox boxCheckMarkSelectAll { get; set; }

        [Outlet]
        private NSImageView goToWorktitleIcon { get; set; }

        [Outlet]
        private MvxCachedImageView imgCover { get; set; }

        [Outlet]
        private NSImageView imgCoverFrame { get; set; }

        [Outlet]
        private NSCollectionView instrumentsCollectionView { get; set; }

        [Outlet]
        private NSLayoutConstraint instrumentsWidthConstraint { get; set; }

        [Outlet]
        private NSImageView layersIcon { get; set; }

        [Outlet]
        private NSTextField layersLabel { get; set; }

        [Outlet]
        private WelleviaTextField lblExpiresIn { get; set; }

        [Outlet]
        private WelleviaTextField lblPrice { get; set; }

        [Outlet]
        private WelleviaTextField lblPrintFor { get; set; }

        [Outlet]
        private WelleviaTextField lblPrintPeriod { get; set; }

        [Outlet]
        private NSTextField lblSelectAll { get; set; }

        [Outlet]
        private WelleviaTextField lblTime { get; set; }

        [Outlet]
        private WelleviaTextField lblTitle { get; set; }

        [Outlet]
        private NSTextField navigateHintLabel { get; set; }

        [Outlet]
        private NSTextField pageSelectorLabel { get; set; }

        [Outlet]
        private NSLayoutConstraint tableHeightConstraint { get; set; }

        [Outlet]
        private Wellevia.ClientApp.Mac.TableSources.WelleviaTableView tbl { get; set; }

        [Outlet]
        private ViewWithCommand viewButton { get; set; }

        [Outlet]
        private ViewWithCommand viewCommandSelectAll { get; set; }

        [Outlet]
        private NSView viewLayersContainer { get; set; }

        [Outlet]
        private ViewWithCommand viewPageSelection { get; set; }

        [Outlet]
        private NSStackView viewPriceGroupContainer { get; set; }

        [Outlet]
        private NSStackView viewTimeWindowContainer { get; set; }

        [Outlet]
        private ViewWithCommand worktitleContainer { get; set; }

        [Outlet]
        private NSTextField worktitleLabel { get; set; }
    }
}
