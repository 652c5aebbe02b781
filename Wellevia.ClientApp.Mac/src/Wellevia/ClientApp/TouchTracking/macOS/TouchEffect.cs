/*
 * Wires the score viewer's shared touch effect to a macOS view. OnAttached finds that effect on
 * the element, adds touch, press and magnification recognizers, and installs app-wide monitors for
 * wheel and key-down events. Pinch changes and mouse-wheel turns go to the shared effect as scale
 * and scroll calls, each followed by a timer that ends the gesture once input stops. A token
 * source per gesture kind lets every new event void the previous timer, and a mouse-scroll counter
 * keeps trackpad scrolling out while the mouse is in use.
 */
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Wellevia.ClientApp.ScoreViewer;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using Wellevia.ClientApp.TouchTracking.macOS;
using Wellevia.ClientApp.ViewModel.MvxComponents;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

[assembly: ExportEffect(typeof(Wellevia.ClientApp.TouchTracking.macOS.TouchEffect), nameof(Wellevia.ClientApp.TouchTracking.macOS.TouchEffect))]

namespace Wellevia.ClientApp.TouchTracking.macOS
{
    using System;
    using System.Threading;
    using CoreGraphics;
    using Foundation;
    using Wellevia.ClientApp.Mac.Helpers;
    using Wellevia.ClientApp.Mac.Views.CustomControls.Renderers;

    public class TouchEffect : PlatformEffect
    {
        private const float MouseScrollSpeedFactor = 0.05f;
        /// <summary>
        /// Static, so shared by every instance; each effect is added at the start of OnAttached,
        /// even when attaching then stops early.
        /// </summary>
        private static List<TouchEffect> _activeEffects;
        private NSView _view;
        private TouchRecognizer _touchRecognizer;
        private NSPressGestureRecognizer _pressGestureRecognizer;
        private NSMagnificationGestureRecognizer _magnigicationRecognizer;
        private ScoreViewer.TouchTracking.TouchEffect _effect;
        private nfloat _accumulatedXDelta = 0;
        private nfloat _accumulatedYDelta = 0;
        private bool _isScrolling = false;
        private bool _scrollEndedReceived = false;
        /// <summary>
        /// Counts wheel events since the last scroll stop; while above 0, trackpad scrolls are
        /// dropped, and the stop timers reset it to 0.
        /// </summary>
        private int _mouseScrollsCount = 0;
        /// <summary>
        /// Belongs to the latest scale event; cancelling it lets that event's polling timer turn
        /// gestures back on.
        /// </summary>
        private CancellationTokenSource _cancelationTokenSource;
        /// <summary>
        /// Shared by mouse and trackpad scrolling, so a new scroll of either kind cancels the
        /// pending stop timer and only the last one reports OnScrollStopped.
        /// </summary>
        private CancellationTokenSource _scrollCancellationToken;
        /// <summary>
        /// Both monitor handles are kept so OnDetached can remove them.
        /// </summary>
        private NSObject _keyDownMonitor;
        private NSObject _wheelMonitor;

        static TouchEffect()
        {
            _activeEffects = new List<TouchEffect>();
        }

        public static void Cleanup()
        {
            // An effect whose Element is null is also removed, because the ?. yields null.
            _activeEffects.RemoveAll(x => x.Element?.Parent == null);
        }

        protected override void OnAttached()
        {
            // Recognizers go on the native control when the renderer has one, otherwise on its
            // container view.
            _view = Control ?? Container;
            _activeEffects.Add(this);
            _effect = Element.Effects.FirstOrDefault(e => e is ScoreViewer.TouchTracking.TouchEffect) as ScoreViewer.TouchTracking.TouchEffect;

            // When either is missing nothing further is wired up.
            if (_view == null || _effect == null)
            {
                System.Diagnostics.Debug.WriteLine(
                    $"TouchTracker Error: Unable to attach. View or Effect is null: {((_view == null) ? "view" : "")} {((_effect == null) ? "effect" : "")} ");
                return;
            }
            _effect.AnnotationModeToggled += this.Effect_AnnotationModeToggled;

            _touchRecognizer = new TouchRecognizer(Element, _view, _effect);
            _view.AddGestureRecognizer(_touchRecognizer);
            _pressGestureRecognizer = new NSPressGestureRecognizer(HandlePressure);
            _view.AddGestureRecognizer(_pressGestureRecognizer);

            _magnigicationRecognizer = new NSMagnificationGestureRecognizer(HandleMagnification);
            _view.AddGestureRecognizer(_magnigicationRecognizer);

            // The wheel's events reach the app, not the view: a monitor of the app's events hands them on.
            _wheelMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.ScrollWheel, wheelEvent =>
            {
                if (!IsOverPresetSymbolsPanel(wheelEvent))
                    Handle_WheelScrolled(_view, wheelEvent);
                // The wheel event is always passed on, so the view under the pointer still
                // receives it; the monitor only adds the zoom and scroll handling.
                return wheelEvent;
            });
            // So do the keys: Escape goes to the page's key handlers (leaving the navigation mode), and stops where one takes it.
            _keyDownMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyDown, keyEvent =>
            {
                var args = new KeyPressEventArgs(KeyPressActionType.Escape);
                if (keyEvent.KeyCode == (ushort)KeyboardKey.Escape && AppWideEventsFilter.IsConfiguredForCurrentPage(Element))
                    KeyboardDispatcher.Raise(this, args);
                // Returning null swallows the key press; returning the event lets AppKit deliver
                // it as usual.
                return args.Handled ? null : keyEvent;
            });
        }

        private void Effect_AnnotationModeToggled(object sender, bool isInAnnotationsMode)
        {
            // Marks the view dirty so AppKit redraws it in the new mode on its next display pass.
            _view.NeedsDisplay = true;
        }

        protected override void OnDetached()
        {
            if (_view != null)
            {
                // Unhooks the handler so the shared effect stops holding this instance through its
                // event.
                _effect.AnnotationModeToggled -= Effect_AnnotationModeToggled;
                _view.RemoveGestureRecognizer(_touchRecognizer);
                NSEvent.RemoveMonitor(_wheelMonitor);
                NSEvent.RemoveMonitor(_keyDownMonitor);
            }
        }

        private void HandlePressure(NSPressGestureRecognizer gestureRecognizer)
        {
            // Began turns interaction on with true; Ended calls ToggleInteraction with no
            // argument, leaving the value to its default.
            if (gestureRecognizer.State == NSGestureRecognizerState.Began)
            {
                _touchRecognizer.ToggleInteraction(true);
            }
            else if(gestureRecognizer.State == NSGestureRecognizerState.Ended)
            {
                _touchRecognizer.ToggleInteraction();
            }
        }

        private void HandleMagnification(NSMagnificationGestureRecognizer magnificationRecognizer)
        {
			// Scales the recognizer's magnification before passing it on, e.g. 0.05 becomes a
			// scale delta of 0.5.
			const int INTERNAL_MULTIPLIER = 10;
            switch (magnificationRecognizer.State)
            {
                case NSGestureRecognizerState.Changed:
                    CallMouseScale(magnificationRecognizer.LocationInView(_view), magnificationRecognizer.Magnification * INTERNAL_MULTIPLIER);
                    break;
                case NSGestureRecognizerState.Ended:
                case NSGestureRecognizerState.Cancelled:
                case NSGestureRecognizerState.Failed:
                    // Cancelling the token lets the polling timer started in CallMouseScale see it
                    // on its next tick and re-enable gestures.
                    _cancelationTokenSource?.Cancel();
                    break;
            }
        }

        /// <summary>
        /// The wheel zooms the score only when turned over it: the preset symbol panel laid on the score keeps the wheel
        /// turned over it, as the panel's suppress view does.
        /// </summary>
        private bool IsOverPresetSymbolsPanel(NSEvent wheelEvent)
        {
            // NSView.HitTest expects a point in the receiver's superview coordinates, so the
            // window location is converted into the superview's superview, or used unconverted
            // when there is none; the loop then walks up from the hit view looking for the panel
            // renderer.
            var layers = _view.Superview;
            for (var view = layers?.HitTest(layers.Superview?.ConvertPointFromView(wheelEvent.LocationInWindow, null) ?? wheelEvent.LocationInWindow); view != null; view = view.Superview)
                if (view is PresetSymbolsViewRenderer)
                    return true;
            return false;
        }

        private void Handle_WheelScrolled(object sender, NSEvent e)
        {
            // The monitor fires for wheel events anywhere in the app, so pages the filter does not
            // configure are ignored.
            if (!AppWideEventsFilter.IsConfiguredForCurrentPage(this.Element)) { return; }

            switch (e.Type)
            {
                case NSEventType.ScrollWheel:
                    // Without precise deltas the event comes from a classic mouse wheel; events
                    // with precise deltas, such as a trackpad's, are not forwarded here.
                    bool isMouse = e.HasPreciseScrollingDeltas == false;
                    if (isMouse)
                    {
                        nfloat delta = e.ScrollingDeltaY;
                        // The window location is converted into the view's own coordinates before
                        // it is passed on.
                        CallMouseScroll(_view.ConvertPointFromView(e.LocationInWindow, null).ToPoint(), (float)delta);
                    }
                    break;
            }
        }

        private void CallMouseScale(CGPoint locationInWindow, nfloat scaleDelta)
        {
            // Gestures stay off for the whole scale; the timer below turns them back on.
            _touchRecognizer.DisableGestures();
            this._effect?.OnScaleGesture(locationInWindow.ToPoint(), this._view.Bounds.ToRectangle(), (float)scaleDelta);
            _cancelationTokenSource?.Cancel();
            _cancelationTokenSource = new CancellationTokenSource();
            // Captured locally so each timer checks its own token, not whatever the field holds
            // later.
            var scaleToken = _cancelationTokenSource;
            // A repeating 0 ms timer polls the token, returning true to keep running until the
            // next scale event or the gesture's end cancels it, then enables gestures and stops by
            // returning false.
            Device.StartTimer(TimeSpan.FromMilliseconds(0), () =>
            {
                if (scaleToken.IsCancellationRequested)
                {
                    _touchRecognizer.EnableGestures();
                    return false;
                }
                return true;

            });
        }

        private void CallTrackpadScroll(Point location, float delta, bool isFirstEvent)
        {
            // filter out trackpad scroll if there is mouse interaction happening
            if (_mouseScrollsCount > 0) { return; }
            // Each delta is reported as a scroll start followed by a vertical-only scroll, with
            // deltaX fixed at 0.
            _effect?.OnScrollStarted(location, this._view.Bounds.ToRectangle(), isFirstEvent);
            _effect?.OnScroll(location, this._view.Bounds.ToRectangle(), 0, delta);
            _scrollCancellationToken?.Cancel();
            _scrollCancellationToken = new CancellationTokenSource();
            var scrollToken = _scrollCancellationToken;
            // One-shot stop timer: unless a newer scroll cancels its token, it clears the mouse
            // counter and reports OnScrollStopped 1000 ms after the last delta, so deltas at 0 ms
            // and 400 ms end in a single stop near 1400 ms.
            Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
            {
                if (scrollToken.IsCancellationRequested) { return false; }

                _mouseScrollsCount = 0;
                this._effect?.OnScrollStopped();
                return false;
            });
        }

        private void CallMouseScroll(Point location, float delta)
        {
            // Raised before the token is replaced, so any trackpad delta arriving before this
            // scroll stops is dropped.
            _mouseScrollsCount++;
            this._effect?.OnScroll(location, this._view.Bounds.ToRectangle(), 0, delta);
            _scrollCancellationToken?.Cancel();
            _scrollCancellationToken = new CancellationTokenSource();
            var scrollToken = _scrollCancellationToken;
            // Mouse scrolling ends 200 ms after the last wheel tick, a shorter wait than the
            // trackpad's 1000 ms.
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                if (scrollToken.IsCancellationRequested) { return false; }
                _mouseScrollsCount = 0;
                this._effect?.OnScrollStopped();
                return false;
            });
        }

        private void HandleSwipe(Point point, double deltaX, double deltaY)
        {
            // Forwards the swipe with the view's bounds, as the scale and scroll calls do.
            _effect?.OnSwipe(point, this._view.Bounds.ToRectangle(), deltaX, deltaY);
        }
    }
}
