using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Base
{
	/// <summary>
	/// Every constructor forwards to ViewWithCommand unchanged, so each way of creating a view,
	/// from code, a coder, a native handle or a flag, reaches the base class.
	/// </summary>
	public abstract class CustomViewBase<T> : ViewWithCommand where T : NSView
	{
		public CustomViewBase(CGRect frameRect):
			base(frameRect)
		{
		}

		public CustomViewBase():
			base()
		{
		}

		public CustomViewBase(NSCoder coder) :
			base(coder)
		{
		}

		protected internal CustomViewBase(IntPtr handle) :
			base(handle)
		{
		}

		/// <summary>
		/// The NSObjectFlag overload lets derived types chain to it without running the usual
		/// initialisation.
		/// </summary>
		protected CustomViewBase(NSObjectFlag t):
			base(t)
		{

		}
	}
}
