/*
 * Clickable tab header made of a label and an underline from its nib, with an optional painted
 * background. Being enabled stands for being the selected tab: StateEnabledChanged colours the
 * label and line with the theme blue for true, and a black label with a clear line for false.
 * MouseDown on a tab that is not yet enabled enables it and calls Handler, which the preset
 * symbols panel uses to select the tab; Controller only holds the page's view controller.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using Wellevia.ClientApp.Mac.Services.Theme;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.PresetSymbols
{
    [Register(nameof(PresetTabItem))]
    public class PresetTabItem : CustomViewBase<PresetTabItem>
    {
        #region Member Variables
        private NSColor SelectedColor => ApplicationThemeHelper.ApplicationThemeBlueColor;
        private NSColor UnSelectedColor => NSColor.Black;
        #endregion

        #region Constructors
        public PresetTabItem(CGRect frameRect) : base(frameRect)
        {

        }

        public PresetTabItem() : base(nameof(PresetTabItem))
        {

        }

        public PresetTabItem(NSCoder coder) : base(coder)
        {

        }

        protected PresetTabItem(NSObjectFlag t) : base(t)
        {

        }

        protected internal PresetTabItem(IntPtr handle) : base(handle)
        {

        }
        #endregion

        #region Outlets
        /// <summary>
        /// Gets or sets the tab lbl.
        /// </summary>
        /// <value>The tab lbl.</value>
        [Outlet]
        NSTextField TabLbl { get; set; }

        /// <summary>
        /// Gets or sets the tab line.
        /// </summary>
        /// <value>The tab line.</value>
        [Outlet]
        NSBox TabLine { get; set; }
        #endregion

        #region Private Methods
        private void SetupView()
        {
            // Only the line is set here, from Enabled, when the tab is placed in a superview; the
            // label colour is left to StateEnabledChanged.
            TabLine.FillColor = Enabled ? SelectedColor : NSColor.Clear;
        }
        #endregion

        #region Life Cycle
        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            SetupView();
        }
        #endregion

        #region Properties
        public string StringValue
        {
            set
            {
                // Writes straight into the label outlet, so the nib's outlets must be loaded
                // first.
                TabLbl.StringValue = value;
            }
        }

        /// <summary>
        /// The view controller of the page this tab shows.
        /// </summary>
        public MvvmCross.Platforms.Mac.Views.MvxViewController Controller { get; set; }

        /// <summary>
        /// Runs when a click selects this tab.
        /// </summary>
        public EventHandler Handler { get; set; }

        private bool _noTransparency;
        private NSColor _backgroundColor;

        /// <summary>
        /// When set, the tab paints BackgroundColor behind itself instead of staying see-through.
        /// </summary>
        public bool NoTransparency
        {
            set
            {
                _noTransparency = value;
                ApplyBackground();
            }
        }

        public NSColor BackgroundColor
        {
            set
            {
                _backgroundColor = value;
                ApplyBackground();
            }
        }

        /// <summary>
        /// Turns on layer backing before touching Layer. With NoTransparency on, the layer takes
        /// BackgroundColor (none while that is unset); otherwise it is clear. Both setters call
        /// this, so the result combines the latest values of both.
        /// </summary>
        private void ApplyBackground()
        {
            WantsLayer = true;
            Layer.BackgroundColor = _noTransparency ? _backgroundColor?.CGColor : NSColor.Clear.CGColor;
        }
        #endregion
        protected override void StateEnabledChanged(bool currentValue)
        {
            if (currentValue)
            {
                this.TabLbl.TextColor = SelectedColor;
                this.TabLine.FillColor = SelectedColor;
            }
            else
            {
                this.TabLbl.TextColor = UnSelectedColor;
                this.TabLine.FillColor = NSColor.Clear;
            }
        }

        #region Mouse Overrides
        public override void MouseDown(NSEvent theEvent)
        {
            // A click on the already-enabled tab does nothing; otherwise the tab enables itself
            // before Handler runs, so the handler sees it as selected.
            if (Enabled != true)
            {
                Enabled = true;
                Handler?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        private void ReleaseDesignerOutlets()
        {
            if (TabLbl != null)
            {
                TabLbl.Dispose();
                TabLbl = null;
            }
            if (TabLine != null)
            {
                TabLine.Dispose();
                TabLine = null;
            }
        }
    }
}
