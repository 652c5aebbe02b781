// Stand-in for Xamarin.Forms.Platform.MacOS (not served): an Entry shown in an NSTextField; text goes both ways.
using System.ComponentModel;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
	/// <summary>
	/// Only Text is synced here; Xamarin.Forms also applies font, colour, IsPassword and IsEnabled,
	/// and raises Completed.
	/// </summary>
	public class EntryRenderer : ViewRenderer<Entry, NSTextField>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;

			if (Control == null)
			{
				SetNativeControl(new NSTextField());
				Control.Changed += (sender, args) => ((IElementController)Element)?.SetValueFromRenderer(Entry.TextProperty, Control.StringValue);
			}
			Control.StringValue = e.NewElement.Text ?? string.Empty;
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (e.PropertyName == Entry.TextProperty.PropertyName && Control != null && Control.StringValue != (Element.Text ?? string.Empty))
				Control.StringValue = Element.Text ?? string.Empty;
		}
	}
}
