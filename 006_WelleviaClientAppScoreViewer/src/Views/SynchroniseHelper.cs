namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// The synchronisation of the score viewer's annotations.
    /// </summary>
    public static class SynchroniseHelper
    {
        public static Synchroniser Synchroniser { get; } = new Synchroniser();
    }
}
