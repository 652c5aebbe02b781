/*
 * Bridges mouse input on a macOS native view to the cross-platform
 * ScoreViewer.TouchTracking.GestureRecognizerEffect on the same element. OnAttached finds that
 * effect and adds a GestureRecognizer whose mouse down, drag and up events call HandleGesture.
 * HandleGesture asks the effect for a starting Y, then feeds it X and the vertical distance from
 * that start. OnDetached removes the recognizer.
 */
using System;
using System.Linq;
using AppKit;
using Wellevia.ClientApp.Mac.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: ResolutionGroupName("Wellevia")]
[assembly: ExportEffect(typeof(GestureRecognizerEffect), "GestureRecognizerEffect")]
namespace Wellevia.ClientApp.Mac.Effects
{
    public class GestureRecognizerEffect : PlatformEffect
    {
        private double _initialY;

        private bool _gestureIsInHandler;

        private NSView _view;

        private ScoreViewer.TouchTracking.GestureRecognizerEffect _effect;

        private GestureRecognizer _gestureRecognizer;

        protected override void OnAttached ()
        {
            // Control must be an NSView for the recognizer to be added.
            _view = Control as NSView;
            // FirstOrDefault leaves _effect null when the element carries no such effect. Every
            // use below goes through ?., so gestures are then ignored.
            _effect = Element.Effects.FirstOrDefault(e => e is ScoreViewer.TouchTracking.GestureRecognizerEffect) as ScoreViewer.TouchTracking.GestureRecognizerEffect;
            _gestureRecognizer = new GestureRecognizer(HandleGesture);
            _view.AddGestureRecognizer(_gestureRecognizer);
        }

        private void HandleGesture (Point point, NSGestureRecognizerState state)
        {
            switch (state)
            {
                case NSGestureRecognizerState.Ended:
                    _gestureIsInHandler = false;
                    _initialY = 0;
                    break;

                // MouseDragged also reports Began, so this branch runs on every drag as well as on
                // mouse down and fetches a new starting Y each time. With no effect the start is
                // 0.
                case NSGestureRecognizerState.Began:
                    _gestureIsInHandler = true;
                    _initialY = _effect?.SetCurrentDelta(ScoreViewer.TouchTracking.GestureRecognizerEffect.CurrentDeltaState.Began, null).Y ?? 0;
                    break;
            }

            if (_gestureIsInHandler)
            {
                // Sends Y as start minus current: with a start of 300 and a pointer at 250, the
                // delta Y is 50, and X passes through unchanged. Ended clears the flag first, so
                // mouse up sends no Change.
                _effect?.SetCurrentDelta(ScoreViewer.TouchTracking.GestureRecognizerEffect.CurrentDeltaState.Change, new Point(point.X, (_initialY - point.Y)));
            }
        }

        protected override void OnDetached()
        {
            _view.RemoveGestureRecognizer(_gestureRecognizer);
        }
    }

    public class GestureRecognizer : NSGestureRecognizer
    {
        readonly Action<Point, NSGestureRecognizerState> _action;

        public GestureRecognizer(Action<Point, NSGestureRecognizerState> action)
        {
            _action = action;
        }

        public override void MouseDown(NSEvent mouseEvent)
        {
            // The assignment expression sets the recognizer's State and passes the same value to
            // the callback.
            _action(mouseEvent.LocationInWindow.ToPoint(), State = NSGestureRecognizerState.Began);
        }

        public override void MouseDragged(NSEvent mouseEvent)
        {
            _action(mouseEvent.LocationInWindow.ToPoint(), State = NSGestureRecognizerState.Began);
        }

        public override void MouseUp(NSEvent mouseEvent)
        {
            _action(mouseEvent.LocationInWindow.ToPoint(), State = NSGestureRecognizerState.Ended);
        }
    }
}
