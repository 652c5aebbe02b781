/*
 * Styles the native text field behind each Entry it renders: fixed hex fill, text and border
 * colours, a 2-point border with 10-point rounded corners, centred text cut off at the tail, and
 * the square bezel.
 */
using AppKit;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    public class MacEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);
            // The layer is turned on first so the field has the backing layer that the border
            // width, border colour and corner radius below are written to.
            Control.WantsLayer = true;
            Control.BackgroundColor = Xamarin.Forms.Color.FromHex("#262626").ToNSColor();
            Control.TextColor = Xamarin.Forms.Color.FromHex("#FFFFFF").ToNSColor();
            Control.Layer.BorderWidth = 2;
            Control.Layer.BorderColor = Xamarin.Forms.Color.FromHex("#BFC0C2").ToNSColor().CGColor;
            Control.LineBreakMode = NSLineBreakMode.TruncatingTail;
            Control.Alignment = NSTextAlignment.Center;
            Control.BezelStyle = NSTextFieldBezelStyle.Square;

            if (Control.Layer != null)
                Control.Layer.CornerRadius = 10;
        }
    }
}
