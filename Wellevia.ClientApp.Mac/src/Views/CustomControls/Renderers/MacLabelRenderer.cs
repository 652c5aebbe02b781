/*
 * Renders Label elements as input-transparent and keeps the native field in step with later
 * changes. Height or background changes force a redraw, a font change rebuilds the attributed
 * text, and a text change replaces the string.
 */
using System.ComponentModel;
using AppKit;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Wellevia.ClientApp.Core.Resources;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    public class MacLabelRenderer : LabelRenderer
    {
        private bool _isInputTransparent;

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Element != null)
            {
                _isInputTransparent = Element.InputTransparent;
                Element.InputTransparent = true;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Guards the Element reads below when no element is attached.
            if (Element == null)
                return;

            if (e.PropertyName == VisualElement.HeightRequestProperty.PropertyName ||
                e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
                NeedsDisplay = true;

            // The rebuilt string carries only the font attribute and takes its characters from the
            // field's current text, so any other attributes it had are dropped.
            if (e.PropertyName == Label.FontProperty.PropertyName)
                Control.AttributedStringValue = new NSAttributedString(Control.StringValue, font: Element.Font.ToNSFont());

            if (e.PropertyName == Label.TextProperty.PropertyName)
                Control.StringValue = Element.Text;
        }
    }
}
