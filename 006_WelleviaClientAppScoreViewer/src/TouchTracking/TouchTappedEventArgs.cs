using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    /// <summary>
    /// The location passed in is not stored, so handlers receive no position from this type.
    /// </summary>
    public class TouchTappedEventArgs : EventArgs {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TouchTappedEventArgs(Point location) { }
    }
}
