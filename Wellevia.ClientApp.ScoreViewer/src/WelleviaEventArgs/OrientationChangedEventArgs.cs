/*
 * Event data carrying the new orientation, which is set once in the constructor and cannot be
 * changed afterwards.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs
{
    public class OrientationChangedEventArgs : EventArgs
    {
        public OrientationChangedEventArgs(global::KdaViewer.Orientation newOrientation)
        {
            NewOrientation = newOrientation;
        }

        public global::KdaViewer.Orientation NewOrientation { get; }
    }
}
