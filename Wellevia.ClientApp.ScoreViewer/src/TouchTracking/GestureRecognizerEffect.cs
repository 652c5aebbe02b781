using System;
using Xamarin.Forms;

namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// The drag gesture effect of an element: the platform's "Wellevia.GestureRecognizerEffect"
    /// reports the gesture's delta through SetCurrentDelta, which raises DeltaChanged.
    /// </summary>
    public class GestureRecognizerEffect : RoutingEffect
    {
        public enum CurrentDeltaState
        {
            Began,
            Change,
            Ended
        }

        public GestureRecognizerEffect() : base("Wellevia.GestureRecognizerEffect")
        {
        }

        public event EventHandler<Point> DeltaChanged;

        public Point CurrentDelta { get; private set; }

        /// <summary>
        /// A gesture that begins gets the current delta back, to measure from; a change sets the
        /// new delta.
        /// </summary>
        public Point SetCurrentDelta(CurrentDeltaState state, Point? delta)
        {
            if (state == CurrentDeltaState.Change && delta.HasValue && delta.Value != CurrentDelta)
            {
                CurrentDelta = delta.Value;
                DeltaChanged?.Invoke(this, CurrentDelta);
            }
            return CurrentDelta;
        }
    }
}
