using Wellevia.ClientApp.ScoreViewer.TouchTracking;
using SkiaSharp;

namespace Wellevia.ClientApp.ScoreViewer.Tools
{
    /// <summary>
    /// A tool of the score view: it acts on each touch of the annotation canvas.
    /// </summary>
    public interface ITool
    {
        /// <summary>
        /// Handles one touch event at the given location (score coordinates) on the page with the given bounds.
        /// </summary>
        void Perform(long actionId, TouchActionEventArgs touchArgs, SKPoint location, SKRect pageBounds);
    }
}
