/*
 * Fling directions; Unknown is the zero default, apart from None.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking.Transforms
{
    public enum FlingDirection
    {
        Unknown,
        None,

        Up,
        Down,
        Left,
        Right
    }
}
