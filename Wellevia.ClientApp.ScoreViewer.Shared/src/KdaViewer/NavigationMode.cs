namespace Wellevia.ClientApp.ScoreViewer.Shared.KdaViewer
{
    /// <summary>
    /// How the score view helps to navigate: by hints over the score or by bars.
    /// </summary>
    public enum NavigationMode
    {
        Hints,
        Bars
    }
}
