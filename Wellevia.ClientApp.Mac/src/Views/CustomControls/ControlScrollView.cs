using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    /// <summary>
    /// A scroll view whose content size its screen sets.
    /// </summary>
    [Register("ControlScrollView")]
    public class ControlScrollView : NSScrollView
    {
        public ControlScrollView()
        {
        }

        public ControlScrollView(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// The size of the scrolled content.
        /// </summary>
        public CGSize ContentSize
        {
            get => DocumentView?.Frame.Size ?? CGSize.Empty;
            set => DocumentView?.SetFrameSize(value);
        }
    }
}
