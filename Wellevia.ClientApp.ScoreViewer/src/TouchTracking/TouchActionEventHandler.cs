/*
 * Delegate for touch events, taking the sender and a TouchActionEventArgs.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
}
