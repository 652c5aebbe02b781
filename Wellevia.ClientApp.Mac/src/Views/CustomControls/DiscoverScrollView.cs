/*
 * Lets scroll-wheel input either scroll this view or go to an outer scroll view: when
 * IsScrollEnabled is false, ScrollWheel passes the event to the object four steps up the responder
 * chain instead of scrolling.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using Serilog;
using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register(nameof(DiscoverScrollView))]
    public class DiscoverScrollView : NSScrollView
    {
        /// <summary>
        /// Defaults to false, so a new view forwards every wheel event until the write-only
        /// IsScrollEnabled is set to true.
        /// </summary>
        private bool isScrollEnabled;
        public bool IsScrollEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { isScrollEnabled = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DiscoverScrollView(IntPtr p) : base(p)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ScrollWheel(NSEvent theEvent)
        {
            // The lookup and cast run before the flag is checked, so they must succeed even when
            // scrolling is enabled.
            NSScrollView view = ((NSScrollView)NextResponder.NextResponder.NextResponder.NextResponder);

            if (isScrollEnabled)
                base.ScrollWheel(theEvent);
            else
                view.ScrollWheel(theEvent);
        }
    }
}
