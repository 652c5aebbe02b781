/*
 * Event data for one touch-effect report: a pointer id, an action type, a location and contact
 * state, plus an optional device type and optional scale and scroll deltas. Those are fixed at
 * construction, while the attributes, Handled, DetectedTouchType and HandlingMode stay settable
 * for handlers.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    public class TouchActionEventArgs : EventArgs {
        /// <summary>
        /// TouchManipulationProcessor keys its per-touch tracking by this id, so a press and its
        /// later moves and release must share it.
        /// </summary>
        private readonly long _id;
        private readonly TouchActionType _type;
        private readonly bool _isInContact;
        private readonly long _pointerDeviceType;
        private readonly float _scaleDelta;
        /// <summary>
        /// For MouseScrolledUp and MouseScrolledDown the processor zooms by 1 + ScrollDelta * 0.05,
        /// so a delta of 3 gives 1.15. The MouseScale actions use ScaleDelta the same way, and a
        /// Wheel action zooms by ScaleDelta directly, zooming in when it is above 1.
        /// </summary>
        private readonly float _scrollDelta;
        private TouchAttributes _touchAttributes;

        /// <summary>
        /// The optional values default to 0, so plain touches need only the first four arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact, long pointerDeviceType = 0, float scaleDelta = 0, float scrollDelta = 0) {
            _id = id;
            _type = type;
            _isInContact = isInContact;
            Location = location;
            _pointerDeviceType = pointerDeviceType;
            _scaleDelta = scaleDelta;
            _scrollDelta = scrollDelta;
        }

        public long Id { [MethodImpl(MethodImplOptions.NoInlining)] get => _id; }
        public TouchActionType Type { [MethodImpl(MethodImplOptions.NoInlining)] get => _type; }
        public bool IsInContact { [MethodImpl(MethodImplOptions.NoInlining)] get => _isInContact; }
        public long PointerDeviceType { [MethodImpl(MethodImplOptions.NoInlining)] get => _pointerDeviceType; }
        public float ScaleDelta { [MethodImpl(MethodImplOptions.NoInlining)] get => _scaleDelta; }
        public float ScrollDelta { [MethodImpl(MethodImplOptions.NoInlining)] get => _scrollDelta; }
        /// <summary>
        /// Where the touch is, in the element's coordinates.
        /// </summary>
        public Point Location { get; }
        /// <summary>
        /// Null until a handler or the raiser sets it.
        /// </summary>
        public TouchAttributes TouchAttributes { [MethodImpl(MethodImplOptions.NoInlining)] get => _touchAttributes; [MethodImpl(MethodImplOptions.NoInlining)] set => _touchAttributes = value; }
        /// <summary>
        /// Set by a handler that acted on the touch, so later handlers leave it.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// What made the touch, and whether it may annotate or navigate only.
        /// </summary>
        public DetectedTouchType DetectedTouchType { get; set; }

        public TouchHandlingMode HandlingMode { get; set; }
    }
}
