/*
 * A gesture recognizer that turns mouse down, drag and up on an NSView into Pressed, Moved and
 * Released touch actions for a Xamarin.Forms element. The actions are passed to the touch effect's
 * OnTouchAction. Only one press is tracked at a time: _capture is set on mouse down, gates drags
 * and is cleared on mouse up. Every event of a press shares the id taken from the clock at mouse
 * down. The other public methods switch Enabled on and off.
 */
using System;
using AppKit;
using Foundation;
using System.Collections.Generic;
using Xamarin.Forms;
using Wellevia.ClientApp.ScoreViewer.TouchTracking;

namespace Wellevia.ClientApp.TouchTracking.macOS
{
    class TouchRecognizer : NSGestureRecognizer
    {
        static Dictionary<long, TouchRecognizer> _idToTouchDictionary = new Dictionary<long, TouchRecognizer>();

        readonly Element _element;
        readonly NSView _view;
        bool _capture;
        long _mouseDownId;
        readonly ScoreViewer.TouchTracking.TouchEffect _touchEffect;

        public TouchRecognizer(Element element, NSView view, ScoreViewer.TouchTracking.TouchEffect touchEffect)
        {
            _element = element;
            _view = view;
            _touchEffect = touchEffect;
        }

        /// <summary>
        /// Starts as true, so ToggleInteraction() called without an earlier forced call enables the
        /// recognizer.
        /// </summary>
        bool _enabledBeforeForcedInteraction = true;

        /// <summary>
        /// With forceOn the recognizer is switched on and its previous state kept; without it that
        /// previous state comes back.
        /// </summary>
        public void ToggleInteraction(bool forceOn = false)
        {
            if (forceOn)
            {
                _enabledBeforeForcedInteraction = Enabled;
                Enabled = true;
            }
            else
            {
                Enabled = _enabledBeforeForcedInteraction;
            }
        }

        /// <summary>
        /// No touch actions are recognised while gestures are disabled, e.g. during a pinch.
        /// </summary>
        public void DisableGestures()
        {
            Enabled = false;
        }

        public void EnableGestures()
        {
            Enabled = true;
        }

        public override void MouseDown(NSEvent mouseEvent)
        {
            if (!_capture)
            {
                _capture = true;
                // The press id is the current local time in ticks; the drag and release events
                // reuse it through _mouseDownId.
                long id = _mouseDownId = DateTime.Now.Ticks;
                // The last argument marks contact: it is true for press and move, and false for
                // release.
                FireEvent(this, id, TouchActionType.Pressed, mouseEvent, true);
            }
        }

        public override void MouseDragged(NSEvent mouseEvent)
        {
            if (_capture)
            {
                FireEvent(this, _mouseDownId, TouchActionType.Moved, mouseEvent, true);
            }
        }

        public override void MouseUp(NSEvent mouseEvent)
        {
            if (_capture)
            {
                _capture = false;
                FireEvent(this, _mouseDownId, TouchActionType.Released, mouseEvent, false);
            }
        }

        void FireEvent(TouchRecognizer recognizer, long id, TouchActionType actionType, NSEvent touch, bool isInContact)
        {
            var locationInView = touch.LocationInWindow;
            // Passing null converts the point from window coordinates into the view's own
            // coordinates.
            var newPoint = _view.ConvertPointFromView(locationInView, null);

            // The element must be a VisualElement, or the cast throws. Height minus Bottom equals
            // minus Top, so both coordinates are offset by the bounds origin. For example, with
            // Bounds (10, 20, 200, 100) and view point (50, 70), the result is (40, 50).
            Point screenPointerLocation = new Point
            {
                X =
                    newPoint.X -
                    ((VisualElement)_element).Bounds.Left,
                Y =
                    ((VisualElement)_element).Bounds.Height - ((VisualElement)_element).Bounds.Bottom + newPoint.Y
            };

            // Get the method to call for firing events
            Action<Element, TouchActionEventArgs> onTouchAction = recognizer._touchEffect.OnTouchAction;

            // Bit 20 (1 << 20) is AppKit's Command key flag. Masking the modifier flags with it
            // gives 1048576 when Command is held and 0 otherwise.
            long macCommandModifier = 1048576;

            // Call that method
            onTouchAction(recognizer._element,
                          new TouchActionEventArgs(id, actionType, screenPointerLocation, isInContact, (long)touch.ModifierFlags & macCommandModifier));
        }
    }
}
