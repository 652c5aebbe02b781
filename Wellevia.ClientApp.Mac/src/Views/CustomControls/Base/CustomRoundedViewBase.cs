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
		/// <summary>
		/// Corner radius, border width and border colour of the view's own layer.
		/// </summary>
		public nfloat CornerRadius
		{
			get => Layer?.CornerRadius ?? 0;
			set { WantsLayer = true; Layer.CornerRadius = value; }
		}

		public nfloat BorderWidth
		{
			get => Layer?.BorderWidth ?? 0;
			set { WantsLayer = true; Layer.BorderWidth = value; }
		}

		public CGColor BorderColor
		{
			get => Layer?.BorderColor;
			set { WantsLayer = true; Layer.BorderColor = value; }
		}

		private bool _enabledAnimation;
		private bool _disabledAnimation;

		/// <summary>
		/// Rounds the layer's corners to half the view's height, or squares them.
		/// </summary>
		protected void DoRoundCorners(bool round)
		{
			WantsLayer = true;
			if (Layer == null)
				return;
			Layer.CornerRadius = round ? Frame.Height / 2 : 0;
			Layer.MasksToBounds = round;
		}

		/// <summary>
		/// The view's own background is cleared, so only the layers' colours and corners show.
		/// </summary>
		protected void MakeViewTransparent()
		{
			WantsLayer = true;
			Layer.BackgroundColor = NSColor.Clear.CGColor;
		}

		/// <summary>
		/// Applies the colour to this view's layer and to every subview that has its own layer.
		/// </summary>
		protected void SetBackgroundColorForLayers(NSColor color)
		{
			ForEachLayer(this, layer => layer.BackgroundColor = color?.CGColor);
		}

		public void SetCornerRadiusForLayers(nfloat radius)
		{
			ForEachLayer(this, layer => { layer.CornerRadius = radius; layer.MasksToBounds = radius > 0; });
		}

		/// <summary>
		/// A null width or colour removes the border.
		/// </summary>
		public void SetBorderForLayers(nfloat? width, NSColor color)
		{
			ForEachLayer(this, layer => { layer.BorderWidth = width ?? 0; layer.BorderColor = color?.CGColor; });
		}

		protected void SetEnabledAnimation(bool animate) => _enabledAnimation = animate;

		protected void SetDisabledAnimation(bool animate) => _disabledAnimation = animate;

		private static void ForEachLayer(NSView view, Action<CoreAnimation.CALayer> apply)
		{
			if (view.WantsLayer && view.Layer != null)
				apply(view.Layer);
			foreach (var subview in view.Subviews)
				ForEachLayer(subview, apply);
		}
	}
}
