/*
 * The directions the text tool can shift in, plus None and Stop.
 */
namespace Wellevia.ClientApp.ScoreViewer.Views
{
    internal enum TextToolShiftDirection
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        Stop
    }
}
