/*
 * A view, created only from a native handle or from a nib, whose content area, ribbon image, label
 * and clickable area are reached through read-only properties that forward to its outlet fields.
 */
using System;
using System.Runtime.CompilerServices;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls {
    
	public partial class RibbonView : NSView
	{
        /// <summary>
        /// Each getter reads its outlet field on every access instead of copying it once, so it
        /// returns whatever that outlet holds at the moment of the call.
        /// </summary>
        public NSView Content { [MethodImpl(MethodImplOptions.NoInlining)] get => viewContent; }
        public NSImageView Image { [MethodImpl(MethodImplOptions.NoInlining)] get => imgRibbon; }
        public TextViews.CustomAreaClickableTextField Label { [MethodImpl(MethodImplOptions.NoInlining)] get => lblRibbon; }

        public ViewWithCommand ClickableView { [MethodImpl(MethodImplOptions.NoInlining)] get => viewCommand; }
        
        /// <summary>
        /// Used when the runtime wraps an existing native instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RibbonView(IntPtr handle) : base(handle)
		{

        }

        /// <summary>
        /// Used when the view is decoded from a nib.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Export("initWithCoder:")]
        public RibbonView(NSCoder coder) : base(coder) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
        }
    }
}
