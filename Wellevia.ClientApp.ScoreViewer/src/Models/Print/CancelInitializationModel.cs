namespace Wellevia.ClientApp.ScoreViewer.Models.Print
{
    /// <summary>
    /// The answer to the alert shown while a print is prepared: whether the user cancelled it.
    /// </summary>
    public class CancelInitializationModel
    {
        public bool IsCancelled { get; set; }
    }
}
