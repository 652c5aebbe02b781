/*
 * Registers an NSButton subclass under the Objective-C name DisclosureButton so interface files
 * and the runtime can create it by that name; it adds no drawing or event handling, and every
 * constructor only passes its argument to the matching NSButton constructor.
 */
using System;
using AppKit;
using System.Runtime.CompilerServices;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls {
	[Register(nameof(DisclosureButton))]
	public class DisclosureButton : NSButton {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DisclosureButton (CoreGraphics.CGRect frameRect) : base (frameRect)
		{
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected DisclosureButton(NSObjectFlag t) : base(t)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal DisclosureButton(IntPtr handle) : base(handle)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DisclosureButton() : base()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DisclosureButton(NSCoder coder) : base(coder)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetButton()
		{
		}
	}
}
