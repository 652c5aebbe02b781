using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// Event data for a long press: where the finger stayed.
    /// </summary>
    public class TouchLongPressedEventArgs : EventArgs
    {
        public TouchLongPressedEventArgs(Point location)
        {
            Location = location;
        }

        public Point Location { get; }
    }
}
