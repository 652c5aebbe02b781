// Stand-in for Xamarin.Forms.Platform.MacOS (not served): an Image shown in an NSImageView (no image is decoded here).
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ImageRenderer : ViewRenderer<Image, NSImageView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && Control == null)
				SetNativeControl(new NSImageView());
		}
	}
}
