/*
 * Registered as the macOS renderer for every BoxView; each attached box has its old
 * InputTransparent value saved and is then made input-transparent, so clicks pass to the views
 * underneath.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: Xamarin.Forms.ExportRenderer(typeof(BoxView), typeof(Wellevia.ClientApp.Mac.Views.CustomControls.Renderers.MacBoxViewRenderer))]

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    public class MacBoxViewRenderer : BoxViewRenderer
    {
        /// <summary>
        /// Holds the value InputTransparent had before OnElementChanged overwrote it.
        /// </summary>
        bool _isInputTransparent;

        protected override void OnElementChanged(ElementChangedEventArgs<BoxView> e)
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
