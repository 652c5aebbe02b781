namespace Wellevia.ClientApp.ScoreViewer.Models
{
    /// <summary>
    /// How a print task ended: nothing to print, cancelled by the user, printed, or its pages
    /// could not be had.
    /// </summary>
    public enum TaskCompletionType
    {
        NoContent,
        Cancelled,
        Ok,
        Failed
    }
}
