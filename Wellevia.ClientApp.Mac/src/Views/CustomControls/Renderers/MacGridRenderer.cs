/*
 * Renders a Grid as a plain NSView. The view forces the element input-transparent, marks itself
 * for redraw when HeightRequest drops to 0, and passes each scroll-wheel event on to WheelScrolled
 * listeners after the base view has handled it.
 */
using System.ComponentModel;
using AppKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Wellevia.ClientApp.Mac.Views.CustomControls.Renderers
{
    //used for NSEvents in IPageCarouselView.
    public class MacGridRenderer : ViewRenderer<Xamarin.Forms.Grid, NSView>
    {
        private bool _isInputTransparent;

        /// <summary>
        /// Raised with the raw NSEvent, so subscribers read the scroll deltas from it themselves.
        /// </summary>
        public event System.EventHandler<NSEvent> WheelScrolled;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Grid> e)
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
            // Only a HeightRequest of exactly 0 sets NeedsDisplay here; other heights do not.
            if (e.PropertyName == VisualElement.HeightRequestProperty.PropertyName && Element.HeightRequest == 0)
                NeedsDisplay = true;
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            base.ScrollWheel(theEvent);
            WheelScrolled?.Invoke(this, theEvent);
        }
    }
}
