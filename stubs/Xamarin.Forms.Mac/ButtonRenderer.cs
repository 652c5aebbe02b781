// Stand-in for Xamarin.Forms.Platform.MacOS (not served): a Button shown in an NSButton; a click on the native button
// clicks the Forms button.
using System.ComponentModel;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	public class ButtonRenderer : ViewRenderer<Button, NSButton>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;

			if (Control == null)
			{
				SetNativeControl(new NSButton());
				Control.Activated += (sender, args) => ((IButtonController)Element)?.SendClicked();
			}
			Control.Title = e.NewElement.Text ?? string.Empty;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Button.TextProperty.PropertyName && Control != null)
				Control.Title = Element.Text ?? string.Empty;
		}
	}
}
