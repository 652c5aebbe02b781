/*
 * Source of a touch: finger, pen, or anything else as Other.
 */
namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    public enum TouchInputType
    {
        Finger,
        Pen,
        Other
    }
}
