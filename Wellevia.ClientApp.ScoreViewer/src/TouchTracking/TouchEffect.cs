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

        /// <summary>
        /// Raised when a run of scroll events ends (the platform saw no scroll for a while).
        /// </summary>
        public event EventHandler ScrollStopped;

        public bool IsScrolling { get; private set; }

        /// <summary>
        /// A pinch/magnify step: a positive delta scales up, a negative one down.
        /// </summary>
        public void OnScaleGesture(Point location, Rectangle viewBounds, float scaleDelta)
        {
            var type = scaleDelta >= 0 ? TouchActionType.MouseScaleUp : TouchActionType.MouseScaleDown;
            OnTouchAction(Element, new TouchActionEventArgs(0, type, location, false, scaleDelta: scaleDelta));
        }

        /// <summary>
        /// A trackpad scroll sequence; only its first event starts it.
        /// </summary>
        public void OnScrollStarted(Point location, Rectangle viewBounds, bool isFirstEvent)
        {
            if (!isFirstEvent && IsScrolling)
                return;
            IsScrolling = true;
            OnTouchAction(Element, new TouchActionEventArgs(0, TouchActionType.TrackpadScrollStarted, location, false));
        }

        /// <summary>
        /// A scroll step: a positive vertical delta scrolls up, a negative one down.
        /// </summary>
        public void OnScroll(Point location, Rectangle viewBounds, double deltaX, double deltaY)
        {
            IsScrolling = true;
            var type = deltaY >= 0 ? TouchActionType.MouseScrolledUp : TouchActionType.MouseScrolledDown;
            OnTouchAction(Element, new TouchActionEventArgs(0, type, location, false, scrollDelta: (float)deltaY));
        }

        public void OnScrollStopped()
        {
            if (!IsScrolling)
                return;
            IsScrolling = false;
            ScrollStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A swipe, reported along its larger axis.
        /// </summary>
        public void OnSwipe(Point location, Rectangle viewBounds, double deltaX, double deltaY)
        {
            TouchActionType type;
            if (Math.Abs(deltaX) > Math.Abs(deltaY))
                type = deltaX > 0 ? TouchActionType.SwipeRight : TouchActionType.SwipeLeft;
            else
                type = deltaY > 0 ? TouchActionType.SwipeDown : TouchActionType.SwipeUp;
            OnTouchAction(Element, new TouchActionEventArgs(0, type, location, false));
        }
    }
}
