/*
 * Specialises CustomViewBase with NSButton and adds no behaviour of its own. Its five constructors
 * only pass their arguments to the base class. The Export attributes let the Objective-C runtime
 * create it through init, initWithFrame: or initWithCoder:, and initWithCoder: is the form used
 * when the view is unarchived from an interface file.
 */
using System;
using System.Runtime.CompilerServices;
using Foundation;
using AppKit;
using Wellevia.ClientApp.Mac.Views.CustomControls.Base;

namespace Wellevia.ClientApp.Mac.Views.CustomControls
{
    public class ButtonWithCommand : CustomViewBase<NSButton>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Export("initWithFrame:")]
        public ButtonWithCommand( CoreGraphics.CGRect frameRect ) : base( frameRect )
        {

        }

        /// <summary>
        /// This form wraps an existing native object rather than creating a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal ButtonWithCommand(IntPtr handle) : base(handle)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ButtonWithCommand(NSObjectFlag t) : base(t)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Export("init")]
        public ButtonWithCommand() : base()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Export("initWithCoder:")]
        public ButtonWithCommand(NSCoder coder) : base(coder)
        {
        }
    }
}
