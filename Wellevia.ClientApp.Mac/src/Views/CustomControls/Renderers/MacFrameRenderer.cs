/*
 * Registered as the macOS renderer for Frame; each attached frame has its old InputTransparent
 * value saved and is then made input-transparent, so its clicks reach the views beneath.
 */
using AppKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Frame), typeof(Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.MacFrameRenderer))]

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    public class MacFrameRenderer : FrameRenderer
    {
        bool _isInputTransparent;

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            // Element is null when the renderer is detached, so only a newly attached element is
            // changed.
            if (Element != null)
            {
                _isInputTransparent = Element.InputTransparent;
                Element.InputTransparent = true;
            }
        }
    }
}
