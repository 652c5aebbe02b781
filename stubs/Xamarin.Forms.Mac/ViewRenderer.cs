// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a renderer that shows its element through a native control.
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : NSView
	{
		public TNativeView Control { get; private set; }

		protected override NSView EffectControl => (NSView)Control ?? this;

		/// <summary>The control becomes a subview unless it already sits in one of this renderer's views.</summary>
		protected void SetNativeControl(TNativeView control)
		{
			Control = control;
			if (control != null && control.Superview == null)
				AddSubview(control);
		}
	}
}
