namespace Wellevia.ClientApp.ScoreViewer.Views
{
    /// <summary>
    /// What the score page shows: a score, or the container of the imported scores.
    /// </summary>
    public enum ScorePageModeType
    {
        ScoreMode,
        InportedScoresContainerMode
    }
}
