/*
 * Carries a swipe's direction to Swiped handlers. The direction is fixed when the object is built,
 * while Handled can still be set by a handler.
 */
using System;
using System.Runtime.CompilerServices;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms {
    /// <summary>
    /// Event data carrying the fling direction for a swipe.
    /// </summary>
    internal class TouchSwipeEventArgs : EventArgs {
        private readonly FlingDirection _direction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchSwipeEventArgs(FlingDirection direction) {
            _direction = direction;
        }

        public FlingDirection Direction { [MethodImpl(MethodImplOptions.NoInlining)] get => _direction; }

        public bool Handled { get; set; }
    }
}
