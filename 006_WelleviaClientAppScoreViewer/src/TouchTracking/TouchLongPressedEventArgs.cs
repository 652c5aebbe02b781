using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// Event data for a long press: where the finger stayed, and the area it acts on.
    /// </summary>
    public class TouchLongPressedEventArgs : EventArgs
    {
        public TouchLongPressedEventArgs(Point location, TouchManipulationArea manipulationArea)
        {
            Location = location;
            ManipulationArea = manipulationArea;
        }

        public Point Location { get; }

        public TouchManipulationArea ManipulationArea { get; }
    }
}
