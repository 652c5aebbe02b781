using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Base
{
	public abstract partial class CustomRoundedViewBase<T> : CustomViewBase<T> where T : NSView
	{
		/// <summary>
		/// Subclasses override this to turn off corner rounding. It is read from the base
		/// constructors, before any subclass constructor body has run.
		/// </summary>
		protected virtual bool RoundCornersByDefault { get => true; }

		public CustomRoundedViewBase(CGRect frameRect):
			base(frameRect)
		{
			DoRoundCorners(RoundCornersByDefault);
		}

		public CustomRoundedViewBase():
			base()
		{
			DoRoundCorners(RoundCornersByDefault);
		}

		public CustomRoundedViewBase(NSCoder coder) :
			base(coder)
		{
			DoRoundCorners(RoundCornersByDefault);
		}

		protected internal CustomRoundedViewBase(IntPtr handle) :
			base(handle)
		{
			DoRoundCorners(RoundCornersByDefault);
		}

		protected CustomRoundedViewBase(NSObjectFlag t) :
			base(t)
		{
			DoRoundCorners(RoundCornersByDefault);
		}

		/// <summary>
		/// Corners are rounded again after every frame change, so the rounding follows the new
		/// size.
		/// </summary>
		public override CGRect Frame
		{
			set
			{
				base.Frame = value;

				DoRoundCorners(RoundCornersByDefault);
			}
		}

		/// <summary>
		/// A bounds change rounds the corners again for the same reason as a frame change.
		/// </summary>
		public override CGRect Bounds
		{
			set
			{
				base.Bounds = value;

				DoRoundCorners(RoundCornersByDefault);
			}
		}
	}
}
