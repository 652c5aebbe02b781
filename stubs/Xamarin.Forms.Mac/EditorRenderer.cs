// Stand-in for Xamarin.Forms.Platform.MacOS (not served): an Editor shown in an NSTextField; text goes both ways.
using System.ComponentModel;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	/// <summary>
	/// Only Text is synced here; Xamarin.Forms also applies font, colour and IsEnabled, and raises
	/// Completed.
	/// </summary>
	public class EditorRenderer : ViewRenderer<Editor, NSTextField>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;

			if (Control == null)
			{
				SetNativeControl(new NSTextField());
				Control.Changed += (sender, args) => ((IElementController)Element)?.SetValueFromRenderer(Editor.TextProperty, Control.StringValue);
			}
			Control.StringValue = e.NewElement.Text ?? string.Empty;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Editor.TextProperty.PropertyName && Control != null && Control.StringValue != (Element.Text ?? string.Empty))
				Control.StringValue = Element.Text ?? string.Empty;
		}
	}
}
