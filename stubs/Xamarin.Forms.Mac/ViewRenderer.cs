// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a renderer that shows its element through a native control.
using AppKit;
using CoreGraphics;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : NSView
	{
		public TNativeView Control { get; private set; }

		protected override NSView EffectControl => (NSView)Control ?? this;

		/// <summary>The control becomes a subview, filling this view, unless it already sits in one of this renderer's views.</summary>
		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			if (control != null && control.Superview == null)
			{
				AddSubview(control);
				control.Frame = Bounds;
			}
		}

		/// <summary>A control that is this renderer's own subview fills it, as the renderer follows its element's bounds.</summary>
		public override CGRect Frame
		{
			get => base.Frame;
			set
			{
				base.Frame = value;
				if (Control?.Superview == this)
					Control.Frame = Bounds;
			}
		}
	}
}
