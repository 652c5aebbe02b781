/*
 * A view acting as a tab, with an outlet image and label set through text, font and image-name
 * members. A mouse press or PerformClick sets Enabled to true, and the StateEnabledChanged
 * override paints the image background and label text with the accent color when the value is true
 * or white when false, then raises EnabledChanged. ReleaseDesignerOutlets disposes and clears each
 * outlet.
 */
using AppKit;
using Foundation;
using Wellevia.ClientApp.Mac.Helpers;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;
using System;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("TabbedButton")]
    public class TabbedButton : CustomViewBase<TabbedButton>
    {
        private NSColor ActiveColor { get; } = Colors.AccentColor;
        private NSColor InactveColor { get; } = Colors.WhiteColor;

        public TabbedButton(CoreGraphics.CGRect frameRect)
        {

        }

        public TabbedButton()
        {

        }

        public TabbedButton(NSCoder coder) : base(coder)
        {

        }

        protected internal TabbedButton(IntPtr handle) : base(handle)
        {
        }

        protected TabbedButton(NSObjectFlag t) : base(t)
        {
        }

        public override void ViewDidMoveToSuperview()
        {

        }

        private void SetupView()
        {
            img.WantsLayer = true;

            base.UpdateState();

            lbl.TextColor = InactveColor;
        }

        public string StringValue
        {
            set
            {
                // A null value is shown as an empty label rather than passed on.
                lbl.StringValue = value ?? "";
            }
        }

        public NSFont Font
        {
            set => lbl.Font = value;
        }

        /// <summary>
        /// Acts as a click of the user on the tab.
        /// </summary>
        public void PerformClick(NSObject sender)
        {
            // Passes no event, so a programmatic click takes the same path as a real press and
            // ends with Enabled set to true.
            MouseDown(null);
        }

        public void SetLeftImage(string imageName)
        {
            // Null or empty names clear the image instead of looking one up.
            img.Image = string.IsNullOrEmpty(imageName)? null: NSImage.ImageNamed(imageName);
        }

        protected override void StateEnabledChanged(bool currentValue)
        {
            // True picks the accent color and false picks white, for both the image background and
            // the label text.
            img.Layer.BackgroundColor = (currentValue ? ActiveColor : InactveColor).CGColor;

            lbl.TextColor = currentValue ? ActiveColor : InactveColor;
            // Raised after recoloring, so handlers see the tab already painted for its new state.
            EnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the tab turns active or inactive, such as by a click.
        /// </summary>
        public event EventHandler EnabledChanged;

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);

            // Only sets Enabled to true; a press here never turns the tab inactive.
            Enabled = true;
        }

        [Outlet]
        private NSImageView img { get; set; }

        [Outlet]
        private NSTextField lbl { get; set; }

        [Outlet]
        private NSView underline { get; set; }

        /// <summary>
        /// Each outlet is nulled after disposal, so a second call skips outlets already released.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (img != null)
            {
                img.Dispose();
                img = null;
            }

            if (lbl != null)
            {
                lbl.Dispose();
                lbl = null;
            }

            if (underline != null)
            {
                underline.Dispose();
                underline = null;
            }
        }
    }
}
