/*
 * Event data giving the index of the tapped prediction.
 */
using System;

namespace Wellevia.ClientApp.ScoreViewer.WelleviaEventArgs
{
    public class PredictionTappedEventArgs : EventArgs
    {
        public int PredictionIndex { set; get; }
    }
}
