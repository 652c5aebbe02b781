/*
 * Immutable event data for a continuous gesture: a Xamarin.Forms GestureStatus and a vertical
 * delta, both fixed by the constructor and read through getters.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    public class ContinuousGestureEventArgs : EventArgs {
        private readonly GestureStatus _gestureStatus;
        /// <summary>
        /// Stored as passed, in the raiser's units, with no scaling or range check.
        /// </summary>
        private readonly double _deltaY;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContinuousGestureEventArgs(GestureStatus gestureStatus, double deltaY) {
            _gestureStatus = gestureStatus;
            _deltaY = deltaY;
        }

        public GestureStatus Status { [MethodImpl(MethodImplOptions.NoInlining)] get => _gestureStatus; }
        public double DeltaY { [MethodImpl(MethodImplOptions.NoInlining)] get => _deltaY; }
    }
}
