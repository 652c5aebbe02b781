/*
 * Hands mouse clicks on to a scroll view instead of handling them: both MouseDown and MouseUp pass
 * the event to the NSScrollView ancestor that SuperviewOfType returns.
 */
using System;
using AppKit;
using System.Runtime.CompilerServices;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls {
    [Register(nameof(AbsorbingView))]
    public class AbsorbingView : NSView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AbsorbingView(CoreGraphics.CGRect frameRect) : base(frameRect)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal AbsorbingView(IntPtr handle) : base(handle)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AbsorbingView(NSObjectFlag t) : base(t)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseUp(NSEvent theEvent)
        {
            // When SuperviewOfType returns null, the null-conditional call drops the event, and
            // the view keeps no record of it.
            this.SuperviewOfType<NSScrollView>()?.MouseUp(theEvent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseDown(NSEvent theEvent)
        {
            this.SuperviewOfType<NSScrollView>()?.MouseDown(theEvent);
        }
    }
}
