// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a Label shown in an NSTextField.
using System.ComponentModel;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public class LabelRenderer : ViewRenderer<Label, NSTextField>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;

			if (Control == null)
				SetNativeControl(new NSTextField());
			// Only the text is copied to the native field, and later only a Text change is copied
			// again; unlike Xamarin.Forms, the stub ignores formatted text, font, colour and
			// alignment.
			Control.StringValue = e.NewElement.Text ?? string.Empty;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Label.TextProperty.PropertyName && Control != null)
				Control.StringValue = Element.Text ?? string.Empty;
		}
	}
}
