/*
 * Gives an image view press feedback by fading to 80% opacity on mouse-down and returning to full
 * opacity on mouse-up. Its five constructors only forward to NSImageView, and the Export
 * attributes expose the init, initWithFrame: and initWithCoder: forms to the Objective-C runtime.
 */
using System;
using System.Runtime.CompilerServices;
using AppKit;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    [Register (nameof(WelleViaImageView))]
	public class WelleViaImageView : NSImageView
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Export("initWithFrame:")]
		public WelleViaImageView( CoreGraphics.CGRect frameRect ) : base( frameRect ) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Export("init")]
		public WelleViaImageView() : base(){ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Export("initWithCoder:")]
		public WelleViaImageView(NSCoder coder) : base(coder){ }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WelleViaImageView(IntPtr handle) : base(handle) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WelleViaImageView(NSObjectFlag t) : base(t) { }

        /// <summary>
        /// Neither override calls base, so NSImageView's own handling of these events does not run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseDown(NSEvent theEvent)
        {
            this.AlphaValue = 0.80f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MouseUp(NSEvent theEvent)
        {
            // This sets opacity to 1 whatever it was before mouse-down, which overrides any alpha
            // set by code that uses this view.
            this.AlphaValue = 1;
        }
    }
}
