using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// The touch effect of an element: the platform's "Wellevia.TouchEffect" reports every touch,
    /// mouse and trackpad action through OnTouchAction, which raises TouchAction.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public TouchEffect() : base("Wellevia.TouchEffect")
        {
        }

        public event TouchActionEventHandler TouchAction;

        /// <summary>
        /// Raised with true when annotating starts and false when it ends.
        /// </summary>
        public event EventHandler<bool> AnnotationModeToggled;

        public bool IsInAnnotationMode { get; private set; }

        public void SetAnnotationMode(bool isInAnnotationMode)
        {
            if (IsInAnnotationMode == isInAnnotationMode)
                return;
            IsInAnnotationMode = isInAnnotationMode;
            AnnotationModeToggled?.Invoke(this, isInAnnotationMode);
        }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }
}
