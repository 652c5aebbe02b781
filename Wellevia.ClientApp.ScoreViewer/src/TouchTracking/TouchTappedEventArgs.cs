using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    /// <summary>
    /// Event data for a tap at a location; a handler that acts on it sets Handled.
    /// </summary>
    public class TouchTappedEventArgs : EventArgs {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchTappedEventArgs(Point location) { TouchPoint = location; }

        public Point TouchPoint { get; }

        public bool Handled { get; set; }

        /// <summary>
        /// How many fingers tapped.
        /// </summary>
        public int NumberOfTouches { get; set; } = 1;
    }
}
