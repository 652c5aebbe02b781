/*
 * Scroll view whose scroll-wheel override does nothing and does not call the base, so wheel and
 * trackpad scrolling leave its content where it is.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register("NotScrollableScrollView")]
    public class NotScrollableScrollView : NSScrollView
    {      
        public NotScrollableScrollView(CGRect frameRect) : base(frameRect)
        {
        }

        public NotScrollableScrollView()
        {
        }

        public NotScrollableScrollView(NSCoder coder) : base(coder)
        {
        }

        protected internal NotScrollableScrollView(IntPtr handle) : base(handle)
        {
        }

        protected NotScrollableScrollView(NSObjectFlag t) : base(t)
        {
        }

        /// <summary>
        /// The event is neither handled nor handed to the next responder, so an enclosing scroll
        /// view does not scroll either.
        /// </summary>
        public override void ScrollWheel(NSEvent theEvent)
        {
            
        }
        
        #region IDisposable

        private void ReleaseDesignerOutlets()
        {
            
        }

        #endregion
    }
}
