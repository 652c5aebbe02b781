/*
 * Shows a scrollable strip of dynamic symbols, a color picker and a size slider, and wires them to
 * a DynamicSymbolsViewModel taken from DataContext. Initialize must run after DataContext is set
 * and before the control enters a window. It first styles the controls and scrolls to the last
 * selected row. It then builds the MvvmCross bindings and stores the view model that
 * ViewWillMoveToWindow later uses to load symbols. Self-triggered scrolls and the scroll handler
 * coordinate through ScrollingStateHelper.CanControllCollectionView, which is lowered while this
 * control scrolls itself.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Mac.Binding.Views;
using Wellevia.ClientApp.Core.Resources;
using Wellevia.ClientApp.Mac.Extensions;
using Wellevia.ClientApp.Mac.Views.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols;
using Wellevia.ClientApp.Mac.Views.CustomControls.ItemList;
using Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols;
using Wellevia.ClientApp.Mac.Views.CustomControls.Table;
using Wellevia.ClientApp.Mac.Views.Helper;
using Wellevia.ClientApp.ScoreViewer.ViewModels.DynamicSymbols;
using Wellevia.ClientApp.ScoreViewer.ViewModels.PresetSymbols;
using ScrollPosition = Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols.ScrollPosition;
using Colors = Wellevia.ClientApp.Mac.Views.Themes.Colors;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.DynamicSymbols
{
    [Register("DynamicSymbolsViewControl")]
    public class DynamicSymbolsViewControl : MvxView
    {
        /// <summary>
        /// Assigned only in SetupBindings. Until Initialize has run it is null, and
        /// ViewWillMoveToWindow and the slider lambdas dereference it.
        /// </summary>
        DynamicSymbolsViewModel _dynamicSymbolViewModel;
        /// <summary>
        /// Stays 0 unless set first, so SetupControls then scrolls to the first item.
        /// </summary>
        int _lastSelectedDynamicSymbolRow;
        /// <summary>
        /// Objective-C selector name; the trailing colon means the action receives the sender.
        /// </summary>
        const string _selectorAction = "ValueChanged:";

        public DynamicSymbolsViewControl(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DynamicSymbolsViewControl(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Write-only. It takes effect only if set before Initialize, because the stored row is
        /// read just once, in SetupControls.
        /// </summary>
        public int LastSelectedDynamcicSymbolRow
        {
            set { _lastSelectedDynamicSymbolRow = value; }
        }

        [Outlet]
        AppKit.NSCollectionView ColorPickerCollectionView { get; set; }

        [Outlet]
        AppKit.NSCollectionView DynamicSymbolsCollectionView { get; set; }

        [Outlet]
        ViewWithCommand LeftArrowClickableView { get; set; }

        [Outlet]
        AppKit.NSImageView LeftArrowImg { get; set; }

        [Outlet]
        ViewWithCommand RightArrowClickableView { get; set; }

        [Outlet]
        AppKit.NSImageView RightArrowImg { get; set; }

        [Outlet]
        AppKit.NSTextField SizeLbl { get; set; }

        [Outlet]
        PresetSymbolSlider SizeSlider { get; set; }

        /// <summary>
        /// Controls are styled and scrolled before bindings are built. Neither step needs the view
        /// model.
        /// </summary>
        public void Initialize()
        {
            SetupControls();

            SetupBindings();
        }

        private void SetupBindings()
        {
            var set = this.CreateBindingSet<DynamicSymbolsViewControl, DynamicSymbolsViewModel>();

            // The as cast yields null for any other DataContext type, and every later use of the
            // field would then fail.
            _dynamicSymbolViewModel = this.DataContext as DynamicSymbolsViewModel;

            ColorPickerCollectionController.GetController().CollectionView = ColorPickerCollectionView;
            var colorPickerSource = ColorPickerCollectionController.GetController().GetSourceForViewModel(_dynamicSymbolViewModel);

            // Feeds the color list into the picker's source.
            set.Bind(colorPickerSource)
                .For(v => v.ItemsSource)
                .To(vm => vm.DynamicSymbolColorList);

            // One-way, so the view model drives the picker's highlighted color; a pick in the view
            // is not written back through this binding.
            set.Bind(colorPickerSource)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedDynamicSymbolItemCell).OneWay();

            DynamicSymbolItemCollectionController.GetController().CollectionView = DynamicSymbolsCollectionView;

            var dynamicSymbolViewSource = (DynamicSymbolItemCollectionController.GetController())
                .GetSourceForPresetSymbolDataViewModel(_dynamicSymbolViewModel);

            set.Bind(dynamicSymbolViewSource)
                .For(v => v.ItemsSource)
                .To(vm => vm.Items);

            set.Bind(dynamicSymbolViewSource)
                .For(v => v.SelectedItem)
                .To(vm => vm.SelectedDynamicSymbol);

            // Each selection change in the symbol strip also runs the preview command.
            set.Bind(dynamicSymbolViewSource)
                .For(v => v.SelectionChangedCommand)
                .To(vm => vm.DynamicSymbolPreviewCommand);

            // Scroll positions are observed on the scroll view that encloses the symbol
            // collection, not on the collection view itself.
            var collectionViewDynamicSymbolsScroller = NSScrollViewFinder.FindRecusively(DynamicSymbolsCollectionView);

            var scrollView = collectionViewDynamicSymbolsScroller.GetControl();

            // This control is passed as the owner of the handler subscription.
            scrollView
               .BindScrollChanged(this, ScrollView_Scrolled);

            // Both arrow views scroll the symbol collection, not the color picker.
            LeftArrowClickableView.SetUpPresetSymbolScrollLeft(DynamicSymbolsCollectionView, this);

            RightArrowClickableView.SetUpPresetSymbolScrollRight(DynamicSymbolsCollectionView, this); 

            // The getter and setter lambdas read the field at call time, so they see the view
            // model stored above. The setter narrows the slider's double value to float.
            this.AddControl(this, SizeLbl, SizeSlider, 1,
                    () => _dynamicSymbolViewModel.SelectedDynamicSymbolSize,
                    () => _dynamicSymbolViewModel.SelectedDynamicSymbolSize = (float)SizeSlider.DoubleValue);

            // Declared bindings take effect only here, so Apply must stay after every set.Bind
            // call.
            set.Apply();
        }

        private void SetupControls()
        {
            SizeSlider.SetUpOptimizedSizeSlider(this);

            var colorPickerScroller = NSScrollViewFinder.FindRecusively(ColorPickerCollectionView);
            var dynamicSymbolsScroller = NSScrollViewFinder.FindRecusively(DynamicSymbolsCollectionView);

            colorPickerScroller.BackgroundColor = Colors.DarkBackground.ToNSColor();

            // Black at 10% opacity, letting the content behind show through.
            dynamicSymbolsScroller.BackgroundColor = NSColor.FromWhite(0, 0.1f);

            ScrollViewButtonHelper.AddButton(3, LeftArrowClickableView, RightArrowClickableView, LeftArrowImg, RightArrowImg, DynamicSymbolsCollectionView);

            // Uses whatever row was set through LastSelectedDynamcicSymbolRow before Initialize.
            ScrollToLastVisible(_lastSelectedDynamicSymbolRow);
        }

        private void ScrollToLastVisible(int rowToScroll)
        {
            // When another programmatic scroll holds the flag, this request is dropped rather than
            // queued.
            if (!ScrollingStateHelper.CanControllCollectionView)
            {
                return;
            }
            // Lowered so that scroll notifications raised by this call skip the row-tracking part
            // of ScrollView_Scrolled, preventing one scroll from triggering another.
            ScrollingStateHelper.CanControllCollectionView = false;
            // All symbols live in section 0.
            var indexPath = NSIndexPath.FromItemSection(rowToScroll, 0);

            var scrollPosition = NSCollectionViewScrollPosition.CenteredHorizontally;

            DynamicSymbolsCollectionView.ScrollToItems(new NSSet<NSIndexPath>(indexPath), scrollPosition);

            // Restored so that scrolls made by the user are tracked again.
            ScrollingStateHelper.CanControllCollectionView = true;
        }

        private void ScrollView_Scrolled(object sender, ScrollPosition[] e)
        {
            // Arrow visibility is refreshed on every scroll, including this control's own
            // programmatic scrolls.
            ScrollViewButtonHelper.RefreshArrowVisibility(LeftArrowClickableView, RightArrowClickableView, LeftArrowImg, RightArrowImg, DynamicSymbolsCollectionView, e);

            if (!ScrollingStateHelper.CanControllCollectionView)
            {
                return;
            }

            // Only the first reported position is used; the break ends the loop after it, and an
            // empty array does nothing.
            foreach (var scroll in e)
            {
                // The item width is truncated to int. A negative result means there is no row to
                // scroll to.
                var row = ScrollPositionHelper.HandlePositionFromOutside(scroll.ScrolledItem, scroll.ScrollItOf, (int)DynamicSymbolsCollectionView.MaxItemSize.Width, scroll.Position.X);

                // The scroll runs on the main queue, because AppKit views may only be changed
                // there.
                this.DoOnMainQueueIfRequired(() =>
                {
                    if (row >= 0)
                    {
                        ScrollToLastVisible(row);
                    }
                });

                break;
            }
        }

        /// <summary>
        /// Registers ValueChanged: as an action target; the method does nothing when called.
        /// </summary>
        [Action(_selectorAction)]
        void ValueChanged(NSObject sender)
        {
        }


        /// <summary>
        /// The nib's arrangement: each collection scrolls in its own scroll view.
        /// </summary>
        public override void AwakeFromNib()
        {
            // Outlets are connected by the time AwakeFromNib runs, so both collection views exist
            // here.
            base.AwakeFromNib();
            AddSubview(new NSScrollView { DocumentView = ColorPickerCollectionView });
            AddSubview(new NSScrollView { DocumentView = DynamicSymbolsCollectionView });
        }

        public override void ViewWillMoveToWindow(NSWindow newWindow)
        {
            base.ViewWillMoveToWindow(newWindow);

            // A null window means the control is leaving its window, and nothing is loaded then.
            if (newWindow == null)
            {
                return;
            }

            // Runs on every move into a window, so the symbols are reloaded each time the control
            // is reattached.
            _dynamicSymbolViewModel.LoadDynamicSymbolsCommand.Execute(null);
        }

        public override void ViewWillDraw()
        {
            base.ViewWillDraw();

            // Reapplied before every draw pass.
            ViewHelper.ApplyColorsToView(this, Colors.Black, Colors.Foreground, true, Colors.Transparent, 16, xInset: 20f);

        }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks let the method be called again
        /// without effect.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (ColorPickerCollectionView != null)
            {
                ColorPickerCollectionView.Dispose();
                ColorPickerCollectionView = null;
            }

            if (DynamicSymbolsCollectionView != null)
            {
                DynamicSymbolsCollectionView.Dispose();
                DynamicSymbolsCollectionView = null;
            }

            if (LeftArrowClickableView != null)
            {
                LeftArrowClickableView.Dispose();
                LeftArrowClickableView = null;
            }

            if (LeftArrowImg != null)
            {
                LeftArrowImg.Dispose();
                LeftArrowImg = null;
            }

            if (RightArrowClickableView != null)
            {
                RightArrowClickableView.Dispose();
                RightArrowClickableView = null;
            }

            if (RightArrowImg != null)
            {
                RightArrowImg.Dispose();
                RightArrowImg = null;
            }

            if (SizeLbl != null)
            {
                SizeLbl.Dispose();
                SizeLbl = null;
            }

            if (SizeSlider != null)
            {
                SizeSlider.Dispose();
                SizeSlider = null;
            }
        }
    }
}
