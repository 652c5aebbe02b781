/*
 * Event data for a tap, constructed from the tapped point in Xamarin.Forms coordinates.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking {
    public class TapEventArgs : EventArgs {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TapEventArgs(Point location) { }
    }
}
