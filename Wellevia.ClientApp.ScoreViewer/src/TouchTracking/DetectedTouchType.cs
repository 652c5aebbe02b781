namespace Wellevia.ClientApp.ScoreViewer.TouchTracking
{
    /// <summary>
    /// What made a touch: a finger, a pencil or the mouse.
    /// </summary>
    public enum DetectedTouchType
    {
        Finger,
        Pencil,
        Mouse
    }
}
