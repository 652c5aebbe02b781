/*
 * Gives native buttons the large control size once an element is attached, and always runs the
 * base dispose through InvokeOnMainThread.
 */
using AppKit;
using Xamarin.Forms.Platform.MacOS;
using Button = Xamarin.Forms.Button;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
	public class MacButtonRenderer : ButtonRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			base.OnElementChanged(e);

			if (e.NewElement != null)
			{
				Control.ControlSize = NSControlSize.Large;
			}
		}

		protected override void Dispose(bool disposing)
		{
			InvokeOnMainThread(() =>
							   {
								   base.Dispose(disposing);
							   });
		}
	}
}
