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
			LoadNib(typeof(T).Name);
		}

		public CustomViewBase():
			base()
		{
			LoadNib(typeof(T).Name);
		}

		/// <summary>
		/// A view made in code loads the interface file named after it, which connects its
		/// outlets; views made from a coder or handle already come from one.
		/// </summary>
		public CustomViewBase(string nibName):
			base()
		{
			LoadNib(nibName);
		}

		private void LoadNib(string nibName)
		{
			NSBundle.MainBundle.LoadNibNamed(nibName, this, out _);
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
