/*
 * Renders Image elements; after attaching, it saves each element's InputTransparent value and sets
 * it to true, so images let clicks pass through.
 */
using AppKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    public class MacImageRenderer : ImageRenderer
    {
        bool _isInputTransparent;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Image> e)
        {
            base.OnElementChanged(e);
            if (Element != null)
            {
                _isInputTransparent = Element.InputTransparent;
                Element.InputTransparent = true;
            }
        }
    }
}
